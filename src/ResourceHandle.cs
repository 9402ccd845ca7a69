/// <summary>
/// A resource an ILoadable needs loaded before it is finished.
/// </summary>
public class ResourceHandle
{
}
