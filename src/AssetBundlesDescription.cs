/*
 * Holds a serialized list of asset bundles, each with its size, asset GUIDs, dependencies, preload
 * flag, Unity hash and CRC. OnEnable builds a GUID-to-bundles index from that list, and the two
 * query methods read only that index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class AssetBundlesDescription : ScriptableObject {
	[Serializable]
	public class Bundle {
		[SerializeField]
		public string Name;
		[SerializeField]
		public long BundleSize;
		[SerializeField]
		public string[] AssetGuids;
		[SerializeField]
		public string[] BundleDependencies;
		[SerializeField]
		public bool Preload;
		[SerializeField]
		public string UnityHash;
		[SerializeField]
		public uint UnityCrc;
	}

	[SerializeField]
	private List<Bundle> bundles;
	private Dictionary<string, List<Bundle>> assetGuidsToDescription;
	public List<Bundle> Bundles { get { return bundles; } }

	/// <summary>
	/// Rebuilds the index from scratch. A GUID listed by several bundles maps to all of them, and a
	/// GUID repeated within one bundle adds that bundle twice.
	/// </summary>
	void OnEnable() {
		assetGuidsToDescription = new Dictionary<string, List<Bundle>>();

		if(bundles != null) {
			foreach(Bundle bundle in this.bundles) {
				if(bundle.AssetGuids != null) {
					foreach (string assetGuid in bundle.AssetGuids) {
						assetGuidsToDescription.Ensure(assetGuid).Add(bundle);
					}
				}
			}
		}
	}

	public bool IsInAssetBundle(string assetGuid) {
		return assetGuidsToDescription.ContainsKey(assetGuid);
	}

	public string[] GetAssetBundleNames(string assetGuid) {
		List<Bundle> assetBundleDescriptions;

		assetGuidsToDescription.TryGetValue(assetGuid, out assetBundleDescriptions);
		// Unknown GUIDs return null rather than an empty array; a GUID listed by bundles "a" and
		// then "b" returns {"a", "b"} in list order.
		return assetBundleDescriptions == null ? null : assetBundleDescriptions.Select(abd => abd.Name).ToArray();
	}

	/// <summary>
	/// Only the serialized list changes here; the index stays as it was until OnEnable runs again.
	/// </summary>
	public void AddBundle(Bundle assetBundleDescription) {
		if(bundles == null) {
			bundles = new List<Bundle>();
		}

		bundles.Add(assetBundleDescription);
	}
}
