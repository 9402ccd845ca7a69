/// <summary>
/// A resource an ILoadable needs loaded before it is finished, named by its asset id.
/// </summary>
public class ResourceHandle
{
	public readonly string AssetId;

	public ResourceHandle(string assetId)
	{
		AssetId = assetId;
	}
}
