using System.Collections.Generic;

/// <summary>
/// This interface is used during the first step of the asset import pipeline by the AssetProcessor to get
/// the list of asset bundles each asset belongs to. Non multiton assets will have one bundle, but multiton
/// assets can belong to multiple bundles.
///
/// Implementers of this interface should specialize it with the type of asset they handle. e.g. ShipConfig
/// and IGetBundlesVisitor&lt;ShipConfig>.
/// </summary>
public interface IGetBundlesVisitor<T>
{
	void Visit (T asset);
}

/// <summary>
/// Adds convenience methods to IGetBundlesVisitor. Needed because UnityScript lacks templated interface
/// methods.
///
/// Example:
/// handler.Visit (new List <ShipConfig> () { ... });
/// </summary>
public static class GetBundlesVisitorExt
{
	public static void VisitList<T> (this IGetBundlesVisitor<T> visitor, IEnumerable<T> items)
	{
		if (items != null) {
			foreach (T item in items) {
				if (item != null)
					visitor.Visit (item);
			}
		}
	}
}
