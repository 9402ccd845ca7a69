/// <summary>
/// Marks a component as a symbol: a reusable widget that symbol definitions and references point at.
/// </summary>
public interface Symbolic
{
}
