/// <summary>
/// Outcome reported to requirement callbacks: whether the action succeeded or was cancelled.
/// </summary>
public class RequirementActionResult
{
    public bool Success;
    public bool Cancelled;    
}
