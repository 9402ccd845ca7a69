using UnityEngine;

/// <summary>
/// Marks a string field as the id of a CMS asset of the given type.
/// </summary>
public class CmsAssetReferenceAttribute : PropertyAttribute
{
  public System.Type assetType;

  public CmsAssetReferenceAttribute(System.Type assetType)
  {
    this.assetType = assetType;
  }
}
