/*
 * Chooses effect nodes and effect assets by node type. GetNodeOfType maps a type to configured
 * node names and picks one matching GameObject, by cycle position or at random. The Find methods
 * take the first template of a type in a set, apply a faction override, and, in two of them, pick
 * the node at cycle position 0. SpawnVFXForType creates a model for every matching template and
 * node and attaches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using UnityEngine;

public static class VFXUtils
{
	public static GameObject GetNodeOfType(ICollection<GameObject> fxNodes, VFXNodeType nodeType, int cyclePosition=-1) 
	{
		// Returns null when the collection is empty, no node config is loaded, the type has no
		// entry, or no node carries a configured name.
		if (fxNodes != null && fxNodes.Count > 0 && Config.VFXNodeConfig != null)
		{
			VFXNodeNames fxNamesData = null;
			// There is no break, so if several entries share the type, the last one wins.
			foreach (VFXNodeNames datum in Config.VFXNodeConfig.vfxNodeNames)
			{
				if (datum.type == nodeType)
				{
					fxNamesData = datum;
				}
			}			
			
			List<GameObject> fxNodeObjects = new List<GameObject>();
			if(fxNamesData!=null)
			{
				// Results follow configured-name order, and a node matching more than one name is
				// added once per name, which weights the random pick.
				foreach (string selectedNodeName in fxNamesData.nodeNames) 
				{
					foreach (GameObject go in fxNodes) 
					{
						if (go.name == selectedNodeName) 
						{
							fxNodeObjects.Add(go);
						}
					}
				}
			}	

			if (fxNodeObjects.Count > 0)
			{
				int cycleIndex = 0;
				if(cyclePosition >-1)
				{
					int size = fxNodeObjects.Count;					
					// Example: 3 matches and cyclePosition 7 give index 7 % 3 = 1, while position
					// 0 gives the first match.
					cycleIndex = cyclePosition % size;
				}
				else
				{
					// The int overload excludes the upper bound, so the index falls in 0 to
					// Count-1.
					cycleIndex = UnityEngine.Random.Range (0, fxNodeObjects.Count);
				}
				return fxNodeObjects[cycleIndex];
			}
		}

		return null;
	}
	
	public static bool GetNodeTypeFromNodeId(string nodeId, out VFXNodeType nodeType) {
		nodeType = VFXNodeType.NoType;
		
		// The first name equal to nodeId decides the type. If nothing matches, nodeType stays
		// NoType and false is returned.
		foreach (VFXNodeNames fxNamesData in Config.VFXNodeConfig.vfxNodeNames) {
			foreach (string name in fxNamesData.nodeNames) {
				if (name == nodeId) {
					nodeType = fxNamesData.type;
					
					return true;
				}
			}
		}
		
		return false;
	}
	
	public static bool FindAssetByType(VFXSetTemplate vfxSet, ICollection<GameObject> fxNodes, VFXNodeType nodeType, FactionConfig faction, out UnityAsset asset) {
		asset = null;
		
		if (vfxSet != null) {
			// Only the first template of the type is used, and a non-null faction result replaces
			// its base asset.
			foreach (VFXTemplate template in vfxSet.vfx) {
				if (template.vfxType == nodeType) {
					asset = template.vfxEffect;
					UnityAsset assetOverrideByFaction = FactionUtils.Resolve(template.factionPrefab, faction);
					if (assetOverrideByFaction != null) 
						asset = assetOverrideByFaction;
					break;
				}
			}
			
			if (asset != null) {
				return true;
			}
		}
		
		return false;
	}
	
	public static bool FindAssetAndNodeByType(VFXSetTemplate vfxSet, ICollection<GameObject> fxNodes, VFXNodeType nodeType, FactionConfig faction, out UnityAsset asset, out GameObject node) {
		asset = null;
		node = null;
		
		if (vfxSet != null) {
			foreach (VFXTemplate template in vfxSet.vfx) {
				if (template.vfxType == nodeType) {
					asset = template.vfxEffect;
					UnityAsset assetOverrideByFaction = FactionUtils.Resolve(template.factionPrefab, faction);
					if (assetOverrideByFaction != null) 
						asset = assetOverrideByFaction;
					break;
				}
			}
			
			if (asset != null) {				
				// Cycle position 0 takes the first match in configured-name order instead of a
				// random node.
				node = GetNodeOfType(fxNodes, nodeType, 0);
				if (node != null) {
					return true;
				} 				
			}
		}
		
		return false;
	}
	
	
	public static bool FindAssetAndNodeByString(VFXSetTemplate vfxSet, ICollection<GameObject> fxNodes, string nodeTypeString, FactionConfig faction, out UnityAsset asset, out GameObject node) {
		asset = null;
		node = null;
		
		if (vfxSet != null) {
			VFXNodeType vfxNodeType = VFXNodeType.NoType;
			
			foreach (VFXTemplate template in vfxSet.vfx) {
				// Compares enum names without regard to case, so nodeTypeString must not be null.
				if (template.vfxType.ToString().ToLower() == nodeTypeString.ToLower()) {
					asset = template.vfxEffect;
					UnityAsset assetOverrideByFaction = FactionUtils.Resolve(template.factionPrefab, faction);
					if (assetOverrideByFaction != null) 
						asset = assetOverrideByFaction;
					vfxNodeType = template.vfxType;
					break;
				}
			}
			
			if (asset != null) {				
				node = GetNodeOfType(fxNodes, vfxNodeType, 0);
				if (node != null) {
					return true;
				} 				
			}
		}
		
		return false;
	}	
	
	public static List<GameObject> SpawnVFXForType(VFXSetTemplate vfxSet, ICollection<GameObject> fxNodes, VFXNodeType nodeType, FactionConfig faction, bool onlyOne) {
		List<GameObject> spawnedVFX = new List<GameObject>();
		
		if (vfxSet != null) {
			// Unlike the Find methods, this has no break, so every template of the type adds
			// effects.
			foreach (VFXTemplate template in vfxSet.vfx) {
				if (template.vfxType == nodeType) {
					UnityAsset asset = template.vfxEffect;
					UnityAsset assetOverrideByFaction = FactionUtils.Resolve(template.factionPrefab, faction);
					if (assetOverrideByFaction != null) 
						asset = assetOverrideByFaction;
					
					if (asset != null && fxNodes != null) {
						List<GameObject> nodesToAttachTo = new List<GameObject>();
												
						// Nodes named in specificNodes are chosen in fxNodes order. onlyOne keeps
						// only the first, and the typed path below returns at most one node
						// anyway.
						if (template.specificNodes.Length > 0) {
							foreach (GameObject node in fxNodes) {
								if (ArrayUtils.Contains(template.specificNodes, node.name)) {
									nodesToAttachTo.Add(node);
									if (onlyOne) {
										break;
									}
								}
							}				
						} else {
							// No cycle position is passed, so the node is picked at random.
							GameObject node = GetNodeOfType(fxNodes, nodeType);
							if (node != null) {
								nodesToAttachTo.Add(node);
							}
						}
						
						foreach (GameObject node in nodesToAttachTo) {
							// The factory supplies one model per target node.
							Model model = EntityModelFactory.Instance.GetModelForAsset(asset);
							if (model != null) {
								// Models carrying VFXAutoReleaser skip attachment but are still
								// returned.
								if (model.gameObject.GetComponent<VFXAutoReleaser>()==null) 
								{
									Attachment.AttachTo(model.gameObject, node.transform);
								}
								spawnedVFX.Add(model.gameObject);
							}
						}						
					}
				}
			}			
		}
		
		return spawnedVFX;
	}
}
