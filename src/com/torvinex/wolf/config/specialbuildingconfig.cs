/*
 * Defines configuration action types that each extend BaseAction with their own fields, and read
 * and write those fields through raksha.ProtoInput and ProtoOutput as numbered keys. Each class
 * writes its base fields first, then writes itself as one nested entry under its own class key. On
 * read, it recognizes that same key and reads the nested entry back into the same object. A
 * private _rwself flag, used by both ReadKey and Write on the instance, switches them between the
 * outer level (base keys plus the class key) and the nested level (the class's own field keys). Id
 * strings back JsonIgnore properties that fetch the matching GameConfig entry on demand and cache
 * it.
 */
using UnityEngine;
using JsonFx.Json;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace com.torvinex.wolf.config
{
	//
	//  FakeBattleTimeAction
	//
	public class FakeBattleTimeAction : BaseAction
	{
		public FakeBattleTimeAction()
		{
		}
		public FakeBattleTimeAction(raksha.RakshaRoot root)
			: base(root) { }

		/// <summary>
		/// True only while this object's own nested entry is being read or written. Each method
		/// sets it just around the nested call and clears it right after, so the next outer key is
		/// handled at the outer level again.
		/// </summary>
		private bool _rwself = false;
/// <summary>
/// Called once per key. At the outer level, key 51 marks this class's nested entry, and any other
/// key goes to BaseAction. At the nested level, the flag sends keys to the first branch.
/// </summary>
protected override void ReadKey(int _key, raksha.ProtoInput _input)
{
	// This class has no fields of its own, so every nested key is skipped. The entry's presence
	// alone marks the type.
	if (_rwself)
	{
		int _whole = _key;
		_input.Skip();
	}
	else
	{
		// The flag is set before ReadObject so the nested keys reach the branch above, and cleared
		// afterwards. The return keeps key 51 from also reaching base.ReadKey.
		if (_key == 51) { _rwself = true; _input.ReadObject(this); _rwself = false; return; }
		base.ReadKey(_key, _input);
	}
}

/// <summary>
/// Base fields go out first, then this object as a nested entry under key 51. If writing that entry
/// calls back into Write, the set flag routes the call past this block.
/// </summary>
public override void Write(raksha.ProtoOutput _output)
{
	if (!_rwself)
	{
		base.Write(_output);
		_rwself = true;
		_output.Write((uint)51, this);
		_rwself = false;
		return;
	}
}
	}

	//
	//  GotoCampaignAction
	//
	public class GotoCampaignAction : BaseAction
	{
		public GotoCampaignAction()
		{
		}
		public GotoCampaignAction(raksha.RakshaRoot root)
			: base(root) { }

		/// <summary>
		/// The campaign level is looked up again by level_id whenever _IsPropertyDirty reports the
		/// cache out of step with the id; otherwise the cached _level is returned. JsonIgnore keeps
		/// the object out of JSON, so only the id is stored.
		/// </summary>
		[JsonIgnore]
		public CampaignLevel level { get { if (_IsPropertyDirty(_level, level_id)) _level = GetDb<GameConfig>().GetCampaignLevelById(level_id); return _level; } }
		private CampaignLevel _level;

		[DefaultValue("")]
		public string level_id = string.Empty;

		private bool _rwself = false;
protected override void ReadKey(int _key, raksha.ProtoInput _input)
{
	if (_rwself)
	{
		int _whole = _key;
		// Nested key 5 holds the level id. Other nested keys are skipped, so the rest of the entry
		// can still be read.
		if (_whole == 5) { level_id = _input.ReadString(); return; }
		_input.Skip();
	}
	else
	{
		// Outer key 15 is this class's tag. Because it is tested before base.ReadKey, a BaseAction
		// key with the same number would be captured here.
		if (_key == 15) { _rwself = true; _input.ReadObject(this); _rwself = false; return; }
		base.ReadKey(_key, _input);
	}
}

public override void Write(raksha.ProtoOutput _output)
{
	if (!_rwself)
	{
		base.Write(_output);
		_rwself = true;
		_output.Write((uint)15, this);
		_rwself = false;
		return;
	}
	// At the nested level, only a non-empty id is written. An empty id leaves the entry empty, and
	// a reader then keeps string.Empty from the initializer.
	if (!string.IsNullOrEmpty(level_id)) _output.Write((uint)5, level_id);
}
	}

	//
	//  GotoHomeworldAction
	//
	public class GotoHomeworldAction : BaseAction
	{
		public GotoHomeworldAction()
		{
		}
		public GotoHomeworldAction(raksha.RakshaRoot root)
			: base(root) { }
		private bool _rwself = false;
protected override void ReadKey(int _key, raksha.ProtoInput _input)
{
	if (_rwself)
	{
		int _whole = _key;
		_input.Skip();
	}
	else
	{
		// Outer key 14 tags this class. The class keys in this file all differ from each other,
		// because they share the outer level with the base keys.
		if (_key == 14) { _rwself = true; _input.ReadObject(this); _rwself = false; return; }
		base.ReadKey(_key, _input);
	}
}

public override void Write(raksha.ProtoOutput _output)
{
	// Nothing follows this block, so the nested entry for this class is written empty.
	if (!_rwself)
	{
		base.Write(_output);
		_rwself = true;
		_output.Write((uint)14, this);
		_rwself = false;
		return;
	}
}
	}

	//
	//  GotoShopAction
	//
	public class GotoShopAction : BaseAction
	{
		public GotoShopAction()
		{
		}
		public GotoShopAction(raksha.RakshaRoot root)
			: base(root) { }

		/// <summary>
		/// Cached like level in GotoCampaignAction, but looked up by category id through
		/// GetShopCategoryById.
		/// </summary>
		[JsonIgnore]
		public ShopCategory shopCategory { get { if (_IsPropertyDirty(_shopCategory, shopCategory_id)) _shopCategory = GetDb<GameConfig>().GetShopCategoryById(shopCategory_id); return _shopCategory; } }
		private ShopCategory _shopCategory;

		[DefaultValue("")]
		public string shopCategory_id = string.Empty;

		private bool _rwself = false;
protected override void ReadKey(int _key, raksha.ProtoInput _input)
{
	if (_rwself)
	{
		int _whole = _key;
		// Nested key 1 is the category id. Nested keys are numbered per class, so key 1 here does
		// not clash with key 1 in the other actions.
		if (_whole == 1) { shopCategory_id = _input.ReadString(); return; }
		_input.Skip();
	}
	else
	{
		if (_key == 38) { _rwself = true; _input.ReadObject(this); _rwself = false; return; }
		base.ReadKey(_key, _input);
	}
}

public override void Write(raksha.ProtoOutput _output)
{
	if (!_rwself)
	{
		base.Write(_output);
		_rwself = true;
		_output.Write((uint)38, this);
		_rwself = false;
		return;
	}
	// An empty category id is left out and reads back as string.Empty.
	if (!string.IsNullOrEmpty(shopCategory_id)) _output.Write((uint)1, shopCategory_id);
}
	}

	//
	//  GotoURLAction
	//
	public class GotoURLAction : BaseAction
	{
		public GotoURLAction()
		{
		}
		public GotoURLAction(raksha.RakshaRoot root)
			: base(root) { }

		/// <summary>
		/// Starts as an empty array rather than null.
		/// </summary>
		public EnvironmentString[] url = new EnvironmentString[0];

		private bool _rwself = false;
protected override void ReadKey(int _key, raksha.ProtoInput _input)
{
	if (_rwself)
	{
		int _whole = _key;
		// The cast relies on ReadObjects building an array whose element type is the one
		// requested.
		if (_whole == 1) { url = (EnvironmentString[])_input.ReadObjects(typeof(EnvironmentString)); return; }
		_input.Skip();
	}
	else
	{
		if (_key == 49) { _rwself = true; _input.ReadObject(this); _rwself = false; return; }
		base.ReadKey(_key, _input);
	}
}

public override void Write(raksha.ProtoOutput _output)
{
	if (!_rwself)
	{
		base.Write(_output);
		_rwself = true;
		_output.Write((uint)49, this);
		_rwself = false;
		return;
	}
	// Written whenever the array is non-null, so an empty array is still sent; only null is left
	// out.
	if (url != null) _output.Write((uint)1, url);
}
	}

	//
	//  GotoWorldMapAction
	//
	public class GotoWorldMapAction : BaseAction
	{
		public GotoWorldMapAction()
		{
		}
		public GotoWorldMapAction(raksha.RakshaRoot root)
			: base(root) { }
		private bool _rwself = false;
protected override void ReadKey(int _key, raksha.ProtoInput _input)
{
	if (_rwself)
	{
		int _whole = _key;
		_input.Skip();
	}
	else
	{
		// Outer key 41 tags this class; its nested entry carries no fields.
		if (_key == 41) { _rwself = true; _input.ReadObject(this); _rwself = false; return; }
		base.ReadKey(_key, _input);
	}
}

public override void Write(raksha.ProtoOutput _output)
{
	if (!_rwself)
	{
		base.Write(_output);
		_rwself = true;
		_output.Write((uint)41, this);
		_rwself = false;
		return;
	}
}
	}

	//
	//  PromptAction
	//
	public class PromptAction : BaseAction
	{
		public PromptAction()
		{
		}
		public PromptAction(raksha.RakshaRoot root)
			: base(root) { }

		/// <summary>
		/// Resolved through GetUnityAssetById whenever _IsPropertyDirty flags the cache against
		/// prefab_id. childPrefab below uses the same lookup with its own id and cache.
		/// </summary>
		[JsonIgnore]
		public UnityAsset prefab { get { if (_IsPropertyDirty(_prefab, prefab_id)) _prefab = GetDb<GameConfig>().GetUnityAssetById(prefab_id); return _prefab; } }
		private UnityAsset _prefab;

		[DefaultValue("")]
		public string prefab_id = string.Empty;

		/// <summary>
		/// A nested list of ActionItem entries, read with ReadObjects and written whenever it is
		/// non-null.
		/// </summary>
		public ActionItem[] onClosed = new ActionItem[0];

		public string[] strings = new string[0];

		[DefaultValue(false)]
		public bool tappable = false;

		[DefaultValue(false)]
		public bool pause = false;

		[DefaultValue((float)0)]
		public float offsetX = (float)0;

		[DefaultValue((float)0)]
		public float offsetY = (float)0;

		[DefaultValue(false)]
		public bool once = false;

		[DefaultValue((float)0)]
		public float viewportX = (float)0;

		[DefaultValue((float)0)]
		public float viewportY = (float)0;

		[JsonIgnore]
		public UnityAsset childPrefab { get { if (_IsPropertyDirty(_childPrefab, childPrefab_id)) _childPrefab = GetDb<GameConfig>().GetUnityAssetById(childPrefab_id); return _childPrefab; } }
		private UnityAsset _childPrefab;

		[DefaultValue("")]
		public string childPrefab_id = string.Empty;

		[DefaultValue(false)]
		public bool speakingRemotely = false;

		/// <summary>
		/// The faction is resolved from faction_id through GetFactionConfigById and cached like the
		/// prefab properties.
		/// </summary>
		[JsonIgnore]
		public FactionConfig faction { get { if (_IsPropertyDirty(_faction, faction_id)) _faction = GetDb<GameConfig>().GetFactionConfigById(faction_id); return _faction; } }
		private FactionConfig _faction;

		[DefaultValue("")]
		public string faction_id = string.Empty;

		[DefaultValue((float)0)]
		public float childOffsetX = (float)0;

		[DefaultValue((float)0)]
		public float childOffsetY = (float)0;

		[DefaultValue("")]
		public string prefabAnimationTrigger = string.Empty;

		private bool _rwself = false;
protected override void ReadKey(int _key, raksha.ProtoInput _input)
{
	if (_rwself)
	{
		int _whole = _key;
		// Keys with no case here, such as 5, 7 or 13, fall to the default and are skipped.
		switch (_whole)
		{
			case 1: { prefab_id = _input.ReadString(); break; }		
			case 2: { tappable = _input.ReadBool(); break; }
			case 3: { onClosed = (ActionItem[])_input.ReadObjects(typeof(ActionItem)); break; }
			case 4: { strings = _input.ReadStrings(); break; }
			case 6: { pause = _input.ReadBool(); break; }
			case 8: { offsetX = _input.ReadFloat(); break; }
			case 9: { offsetY = _input.ReadFloat(); break; }
			case 10: { once = _input.ReadBool(); break; }
			case 11: { viewportX = _input.ReadFloat(); break; }
			// Nested key 12 for viewportY is separate from outer key 12, which tags this class.
			// The flag decides which level a key belongs to.
			case 12: { viewportY = _input.ReadFloat(); break; }
			case 16: { childPrefab_id = _input.ReadString(); break; }
			case 17: { speakingRemotely = _input.ReadBool(); break; }
			case 18: { faction_id = _input.ReadString(); break; }
			case 19: { childOffsetX = _input.ReadFloat(); break; }
			case 20: { childOffsetY = _input.ReadFloat(); break; }
			case 21: { prefabAnimationTrigger = _input.ReadString(); break; }
			default: { _input.Skip(); break; }
		}
	}
	else
	{
		// Key 12 at the outer level starts the nested read of all the Prompt fields above.
		if (_key == 12) { _rwself = true; _input.ReadObject(this); _rwself = false; return; }
		base.ReadKey(_key, _input);
	}
}

public override void Write(raksha.ProtoOutput _output)
{
	if (!_rwself)
	{
		base.Write(_output);
		_rwself = true;
		_output.Write((uint)12, this);
		_rwself = false;
		return;
	}
	// Fields are written in rising key order. Each one is left out when it equals its initializer,
	// so a plain prompt with only prefab_id set writes just key 1.
	if (!string.IsNullOrEmpty(prefab_id)) _output.Write((uint)1, prefab_id);
	if (tappable != false) _output.Write((uint)2, tappable);
	if (onClosed != null) _output.Write((uint)3, onClosed);
	// strings has no check, so it is written even when empty.
	_output.Write((uint)4, strings);
	if (pause != false) _output.Write((uint)6, pause);
	if (offsetX != (float)0) _output.Write((uint)8, offsetX);
	if (offsetY != (float)0) _output.Write((uint)9, offsetY);
	if (once != false) _output.Write((uint)10, once);
	if (viewportX != (float)0) _output.Write((uint)11, viewportX);
	if (viewportY != (float)0) _output.Write((uint)12, viewportY);
	if (!string.IsNullOrEmpty(childPrefab_id)) _output.Write((uint)16, childPrefab_id);
	if (speakingRemotely != false) _output.Write((uint)17, speakingRemotely);
	if (!string.IsNullOrEmpty(faction_id)) _output.Write((uint)18, faction_id);
	if (childOffsetX != (float)0) _output.Write((uint)19, childOffsetX);
	if (childOffsetY != (float)0) _output.Write((uint)20, childOffsetY);
	if (!string.IsNullOrEmpty(prefabAnimationTrigger)) _output.Write((uint)21, prefabAnimationTrigger);
}
	}

	//
	//  WorldDeployTroopAction
	//
	public class WorldDeployTroopAction : BaseAction
	{
		public WorldDeployTroopAction()
		{
		}
		public WorldDeployTroopAction(raksha.RakshaRoot root)
			: base(root) { }

		[JsonIgnore]
		public TroopTemplate troop { get { if (_IsPropertyDirty(_troop, troop_id)) _troop = GetDb<GameConfig>().GetTroopById(troop_id); return _troop; } }
		private TroopTemplate _troop;

		[DefaultValue("")]
		public string troop_id = string.Empty;

		[DefaultValue(false)]
		public bool attacking = false;

		[DefaultValue((float)0)]
		public float x = (float)0;

		[DefaultValue((float)0)]
		public float y = (float)0;

		[DefaultValue((float)0)]
		public float delay = (float)0;

		private bool _rwself = false;
protected override void ReadKey(int _key, raksha.ProtoInput _input)
{
	if (_rwself)
	{
		int _whole = _key;
		// troop_id is declared first but uses key 5. The key numbers, not the order of
		// declaration, tie each field to the stream.
		switch (_whole)
		{
			case 1: { attacking = _input.ReadBool(); break; }		
			case 2: { x = _input.ReadFloat(); break; }
			case 3: { y = _input.ReadFloat(); break; }
			case 4: { delay = _input.ReadFloat(); break; }
			case 5: { troop_id = _input.ReadString(); break; }
			default: { _input.Skip(); break; }
		}
	}
	else
	{
		if (_key == 56) { _rwself = true; _input.ReadObject(this); _rwself = false; return; }
		base.ReadKey(_key, _input);
	}
}

public override void Write(raksha.ProtoOutput _output)
{
	if (!_rwself)
	{
		base.Write(_output);
		_rwself = true;
		_output.Write((uint)56, this);
		_rwself = false;
		return;
	}
	// For example, a troop at x=0, y=0 with delay 0 and attacking false writes only key 5, its
	// troop id.
	if (attacking != false) _output.Write((uint)1, attacking);
	if (x != (float)0) _output.Write((uint)2, x);
	if (y != (float)0) _output.Write((uint)3, y);
	if (delay != (float)0) _output.Write((uint)4, delay);
	if (!string.IsNullOrEmpty(troop_id)) _output.Write((uint)5, troop_id);
}
	}

	//
	//  WorldBattleParamsAction
	//
	public class WorldBattleParamsAction : BaseAction
	{
		public WorldBattleParamsAction()
		{
		}
		public WorldBattleParamsAction(raksha.RakshaRoot root)
			: base(root) { }

		/// <summary>
		/// A three-way setting in which DontCare is the default and is never written, so only
		/// explicit choices appear in the stream.
		/// </summary>
		[DefaultValue(BooleanOrDontCare.DontCare)]
		public BooleanOrDontCare loseIfNoTroopsLeft = BooleanOrDontCare.DontCare;

		[DefaultValue(BooleanOrDontCare.DontCare)]
		public BooleanOrDontCare showResultScreen = BooleanOrDontCare.DontCare;

		[DefaultValue(BooleanOrDontCare.DontCare)]
		public BooleanOrDontCare winFromCastleDestroy = BooleanOrDontCare.DontCare;

		private bool _rwself = false;
protected override void ReadKey(int _key, raksha.ProtoInput _input)
{
	if (_rwself)
	{
		int _whole = _key;
		switch (_whole)
		{
			// Enum values travel as uint. The cast accepts any number without checking it against
			// the named members.
			case 1: { loseIfNoTroopsLeft = (BooleanOrDontCare)_input.ReadUint(); break; }	
			case 2: { showResultScreen = (BooleanOrDontCare)_input.ReadUint(); break; }	
			case 3: { winFromCastleDestroy = (BooleanOrDontCare)_input.ReadUint(); break; }	
			default: { _input.Skip(); break; }
		}
	}
	else
	{
		if (_key == 44) { _rwself = true; _input.ReadObject(this); _rwself = false; return; }
		base.ReadKey(_key, _input);
	}
}

public override void Write(raksha.ProtoOutput _output)
{
	if (!_rwself)
	{
		base.Write(_output);
		_rwself = true;
		_output.Write((uint)44, this);
		_rwself = false;
		return;
	}
	// Each setting is written as its uint value only when it is not DontCare. If all three are
	// DontCare, the nested entry is empty.
	if (loseIfNoTroopsLeft != BooleanOrDontCare.DontCare) _output.Write((uint)1, (uint)loseIfNoTroopsLeft);
	if (showResultScreen != BooleanOrDontCare.DontCare) _output.Write((uint)2, (uint)showResultScreen);
	if (winFromCastleDestroy != BooleanOrDontCare.DontCare) _output.Write((uint)3, (uint)winFromCastleDestroy);
}
	}

	//
	//  ShowNewsFeedStoryAction
	//
	public class ShowNewsFeedStoryAction : BaseAction
	{
		public ShowNewsFeedStoryAction()
		{
		}
		public ShowNewsFeedStoryAction(raksha.RakshaRoot root)
			: base(root) { }

		[DefaultValue("")]
		public string storyId = string.Empty;

		private bool _rwself = false;
protected override void ReadKey(int _key, raksha.ProtoInput _input)
{
	if (_rwself)
	{
		int _whole = _key;
		// Nested key 1 is the story id; any other key is skipped.
		if (_whole == 1) { storyId = _input.ReadString(); return; }		
		_input.Skip();
	}
	else
	{
		if (_key == 37) { _rwself = true; _input.ReadObject(this); _rwself = false; return; }
		base.ReadKey(_key, _input);
	}
}

public override void Write(raksha.ProtoOutput _output)
{
	if (!_rwself)
	{
		base.Write(_output);
		_rwself = true;
		_output.Write((uint)37, this);
		_rwself = false;
		return;
	}
	if (!string.IsNullOrEmpty(storyId)) _output.Write((uint)1, storyId);
}
	}

	//
	//  ShowReplayAction
	//
	public class ShowReplayAction : BaseAction
	{
		public ShowReplayAction()
		{
		}
		public ShowReplayAction(raksha.RakshaRoot root)
			: base(root) { }

		[DefaultValue("")]
		public string attackerClide = string.Empty;

		[DefaultValue("")]
		public string replayId = string.Empty;

		/// <summary>
		/// BTUnknown is the default and is never written, so a reader that finds no key 3 keeps
		/// BTUnknown.
		/// </summary>
		[DefaultValue(BattleType.BTUnknown)]
		public BattleType battleType = BattleType.BTUnknown;

		private bool _rwself = false;
protected override void ReadKey(int _key, raksha.ProtoInput _input)
{
	if (_rwself)
	{
		int _whole = _key;
		switch (_whole)
		{
			case 1: { attackerClide = _input.ReadString(); break; }		
			case 2: { replayId = _input.ReadString(); break; }	
			// The battle type is read as a uint and cast to BattleType, matching the (uint) cast
			// in Write.
			case 3: { battleType = (BattleType)_input.ReadUint(); break; }	
			default: { _input.Skip(); break; }
		}
	}
	else
	{
		if (_key == 52) { _rwself = true; _input.ReadObject(this); _rwself = false; return; }
		base.ReadKey(_key, _input);
	}
}

public override void Write(raksha.ProtoOutput _output)
{
	if (!_rwself)
	{
		base.Write(_output);
		_rwself = true;
		_output.Write((uint)52, this);
		_rwself = false;
		return;
	}
	if (!string.IsNullOrEmpty(attackerClide)) _output.Write((uint)1, attackerClide);
	if (!string.IsNullOrEmpty(replayId)) _output.Write((uint)2, replayId);
	// Both strings are checked separately, so a replay id without attackerClide writes only key 2.
	if (battleType != BattleType.BTUnknown) _output.Write((uint)3, (uint)battleType);
}
	}

	//
	//  SpawnCanvasEnvironmentalVfxAction
	//
	public class SpawnCanvasEnvironmentalVfxAction : BaseAction
	{
		public SpawnCanvasEnvironmentalVfxAction()
		{
		}
		public SpawnCanvasEnvironmentalVfxAction(raksha.RakshaRoot root)
			: base(root) { }

		[JsonIgnore]
		public UnityAsset[] vfxPrefabs { get { if (_vfxPrefabs == null) _vfxPrefabs = GetDb<GameConfig>().GetUnityAssetsList(vfxPrefabs_id); return _vfxPrefabs; } }
		private UnityAsset[] _vfxPrefabs;

		public string[] vfxPrefabs_id = new string[0];

		private bool _rwself = false;
protected override void ReadKey(int _key, raksha.ProtoInput _input)
{
	if (_rwself)
	{
		int _whole = _key;
		// The whole id array arrives under nested key 1 in one ReadStrings call.
		if (_whole == 1) { vfxPrefabs_id = _input.ReadStrings(); return; }
		_input.Skip();
	}
	else
	{
		if (_key == 53) { _rwself = true; _input.ReadObject(this); _rwself = false; return; }
		base.ReadKey(_key, _input);
	}
}

public override void Write(raksha.ProtoOutput _output)
{
	if (!_rwself)
	{
		base.Write(_output);
		_rwself = true;
		_output.Write((uint)53, this);
		_rwself = false;
		return;
	}
	// Written with no check, so an empty id array is still sent.
	_output.Write((uint)1, vfxPrefabs_id);
}
	}

	//
	//  StartBattleAction
	//
	public class StartBattleAction : BaseAction
	{
		public StartBattleAction()
		{
		}
		public StartBattleAction(raksha.RakshaRoot root)
			: base(root) { }
		private bool _rwself = false;
protected override void ReadKey(int _key, raksha.ProtoInput _input)
{
	if (_rwself)
	{
		int _whole = _key;
		_input.Skip();
	}
	else
	{
		// Outer key 55 tags this class; nested keys are all skipped.
		if (_key == 55) { _rwself = true; _input.ReadObject(this); _rwself = false; return; }
		base.ReadKey(_key, _input);
	}
}

public override void Write(raksha.ProtoOutput _output)
{
	if (!_rwself)
	{
		base.Write(_output);
		_rwself = true;
		_output.Write((uint)55, this);
		_rwself = false;
		return;
	}
}
	}

	//
	//  WorldAbilityAction
	//
	public class WorldAbilityAction : BaseAction
	{
		public WorldAbilityAction()
		{
		}
		public WorldAbilityAction(raksha.RakshaRoot root)
			: base(root) { }

		[JsonIgnore]
		public AbilityTemplate[] abilities { get { if (_abilities == null) _abilities = GetDb<GameConfig>().GetAbilitiesList(abilities_id); return _abilities; } }
		private AbilityTemplate[] _abilities;

		public string[] abilities_id = new string[0];

		/// <summary>
		/// Enemy is the default, so a caster of Enemy is not written and reads back as Enemy.
		/// </summary>
		[DefaultValue(AbilityTargets.Enemy)]
		public AbilityTargets caster = AbilityTargets.Enemy;

		[DefaultValue((float)0)]
		public float x = (float)0;

		[DefaultValue((float)0)]
		public float y = (float)0;

		private bool _rwself = false;
protected override void ReadKey(int _key, raksha.ProtoInput _input)
{
	if (_rwself)
	{
		int _whole = _key;
		switch (_whole)
		{
			case 1: { caster = (AbilityTargets)_input.ReadUint(); break; }	
			case 2: { x = _input.ReadFloat(); break; }
			case 3: { y = _input.ReadFloat(); break; }
			// There is no nested key 4; the id list uses key 5.
			case 5: { abilities_id = _input.ReadStrings(); break; }
			default: { _input.Skip(); break; }
		}
	}
	else
	{
		if (_key == 17) { _rwself = true; _input.ReadObject(this); _rwself = false; return; }
		base.ReadKey(_key, _input);
	}
}

public override void Write(raksha.ProtoOutput _output)
{
	if (!_rwself)
	{
		base.Write(_output);
		_rwself = true;
		_output.Write((uint)17, this);
		_rwself = false;
		return;
	}
	// Written in key order 1, 2, 3, then 5. For example, a caster of Enemy at 0,0 writes only the
	// id list.
	if (caster != AbilityTargets.Enemy) _output.Write((uint)1, (uint)caster);
	if (x != (float)0) _output.Write((uint)2, x);
	if (y != (float)0) _output.Write((uint)3, y);
	_output.Write((uint)5, abilities_id);
}
	}

	//
	//  WaitAction
	//
	public class WaitAction : BaseAction
	{
		public WaitAction()
		{
		}
		public WaitAction(raksha.RakshaRoot root)
			: base(root) { }

		[DefaultValue((float)0)]
		public float seconds = (float)0;

		/// <summary>
		/// Defaults to true, unlike the other bool fields in this file, which default to false.
		/// </summary>
		[DefaultValue(true)]
		public bool worldBound = true;

		private bool _rwself = false;
protected override void ReadKey(int _key, raksha.ProtoInput _input)
{
	if (_rwself)
	{
		int _whole = _key;
		switch (_whole)
		{
			case 1: { seconds = _input.ReadFloat(); break; }		
			// Key 2 has no case, so it is skipped with any other unknown key.
			case 3: { worldBound = _input.ReadBool(); break; }		
			default: { _input.Skip(); break; }
		}
	}
	else
	{
		if (_key == 31) { _rwself = true; _input.ReadObject(this); _rwself = false; return; }
		base.ReadKey(_key, _input);
	}
}

public override void Write(raksha.ProtoOutput _output)
{
	if (!_rwself)
	{
		base.Write(_output);
		_rwself = true;
		_output.Write((uint)31, this);
		_rwself = false;
		return;
	}
	if (seconds != (float)0) _output.Write((uint)1, seconds);
	// Only false is written. For example, seconds=2 with worldBound true writes only key 1, and
	// the reader keeps true from the initializer.
	if (worldBound != true) _output.Write((uint)3, worldBound);
}
	}

	//
	//  StoreDirectionAction
	//
	public class StoreDirectionAction : BaseAction
	{
		public StoreDirectionAction()
		{
		}
		public StoreDirectionAction(raksha.RakshaRoot root)
			: base(root) { }

		[JsonIgnore]
		public RequirementTemplate requirement { get { if (_IsPropertyDirty(_requirement, requirement_id)) _requirement = GetDb<GameConfig>().GetRequirementById(requirement_id); return _requirement; } }
		private RequirementTemplate _requirement;

		[DefaultValue("")]
		public string requirement_id = string.Empty;

		[JsonIgnore]
		public BuildingTemplate building { get { if (_IsPropertyDirty(_building, building_id)) _building = GetDb<GameConfig>().GetBuildingById(building_id); return _building; } }
		private BuildingTemplate _building;

		[DefaultValue("")]
		public string building_id = string.Empty;

		private bool _rwself = false;
protected override void ReadKey(int _key, raksha.ProtoInput _input)
{
	if (_rwself)
	{
		int _whole = _key;
		// Nested keys start at 2 here; key 1 has no case and is skipped.
		switch (_whole)
		{
			case 2: { requirement_id = _input.ReadString(); break; }	
			case 3: { building_id = _input.ReadString(); break; }	
			default: { _input.Skip(); break; }
		}
	}
	else
	{
		if (_key == 50) { _rwself = true; _input.ReadObject(this); _rwself = false; return; }
		base.ReadKey(_key, _input);
	}
}

public override void Write(raksha.ProtoOutput _output)
{
	if (!_rwself)
	{
		base.Write(_output);
		_rwself = true;
		_output.Write((uint)50, this);
		_rwself = false;
		return;
	}
	if (!string.IsNullOrEmpty(requirement_id)) _output.Write((uint)2, requirement_id);
	if (!string.IsNullOrEmpty(building_id)) _output.Write((uint)3, building_id);
}
	}

	//
	//  UseBoostAction
	//
	public class UseBoostAction : BaseAction
	{
		public UseBoostAction()
		{
		}
		public UseBoostAction(raksha.RakshaRoot root)
			: base(root) { }

		[JsonIgnore]
		public BattleBoost boost { get { if (_IsPropertyDirty(_boost, boost_id)) _boost = GetDb<GameConfig>().GetBoostById(boost_id); return _boost; } }
		private BattleBoost _boost;

		[DefaultValue("")]
		public string boost_id = string.Empty;

		private bool _rwself = false;
protected override void ReadKey(int _key, raksha.ProtoInput _input)
{
	if (_rwself)
	{
		int _whole = _key;
		// Nested key 1 carries the boost id.
		if (_whole == 1) { boost_id = _input.ReadString(); return; }		
		_input.Skip();
	}
	else
	{
		if (_key == 42) { _rwself = true; _input.ReadObject(this); _rwself = false; return; }
		base.ReadKey(_key, _input);
	}
}

public override void Write(raksha.ProtoOutput _output)
{
	if (!_rwself)
	{
		base.Write(_output);
		_rwself = true;
		_output.Write((uint)42, this);
		_rwself = false;
		return;
	}
	if (!string.IsNullOrEmpty(boost_id)) _output.Write((uint)1, boost_id);
}
	}

	//
	//  ShakeCameraAction
	//
	public class ShakeCameraAction : BaseAction
	{
		public ShakeCameraAction()
		{
		}
		public ShakeCameraAction(raksha.RakshaRoot root)
			: base(root) { }

		/// <summary>
		/// The defaults here are not zero: 0.1 for intensity and 0.25 for time.
		/// </summary>
		[DefaultValue((float)0.1)]
		public float intensity = (float)0.1;

		[DefaultValue((float)0.25)]
		public float time = (float)0.25;

		private bool _rwself = false;
protected override void ReadKey(int _key, raksha.ProtoInput _input)
{
	if (_rwself)
	{
		int _whole = _key;
		switch (_whole)
		{
			// Nested key 1 has no case in this class; intensity and time use keys 2 and 3.
			case 2: { intensity = _input.ReadFloat(); break; }
			case 3: { time = _input.ReadFloat(); break; }
			default: { _input.Skip(); break; }
		}
	}
	else
	{
		if (_key == 23) { _rwself = true; _input.ReadObject(this); _rwself = false; return; }
		base.ReadKey(_key, _input);
	}
}

public override void Write(raksha.ProtoOutput _output)
{
	if (!_rwself)
	{
		base.Write(_output);
		_rwself = true;
		_output.Write((uint)23, this);
		_rwself = false;
		return;
	}
	// Each value is compared with the same float literal as its initializer, so the defaults match
	// exactly and are left out. For example, intensity 0.5 with time 0.25 writes only key 2.
	if (intensity != (float)0.1) _output.Write((uint)2, intensity);
	if (time != (float)0.25) _output.Write((uint)3, time);
}
	}

	//
	//  RandomNameAction
	//
	public class RandomNameAction : BaseAction
	{
		public RandomNameAction()
		{
		}
		public RandomNameAction(raksha.RakshaRoot root)
			: base(root) { }
		private bool _rwself = false;
protected override void ReadKey(int _key, raksha.ProtoInput _input)
{
	if (_rwself)
	{
		int _whole = _key;
		_input.Skip();
	}
	else
	{
		// Outer key 46 tags this class; its nested entry is written empty.
		if (_key == 46) { _rwself = true; _input.ReadObject(this); _rwself = false; return; }
		base.ReadKey(_key, _input);
	}
}

public override void Write(raksha.ProtoOutput _output)
{
	if (!_rwself)
	{
		base.Write(_output);
		_rwself = true;
		_output.Write((uint)46, this);
		_rwself = false;
		return;
	}
}
	}

	//
	//  RemoveUiPrefabAction
	//
	public class RemoveUiPrefabAction : BaseAction
	{
		public RemoveUiPrefabAction()
		{
		}
		public RemoveUiPrefabAction(raksha.RakshaRoot root)
			: base(root) { }

		/// <summary>
		/// A string field named key, separate from the _key parameter of ReadKey.
		/// </summary>
		[DefaultValue("")]
		public string key = string.Empty;

		private bool _rwself = false;
protected override void ReadKey(int _key, raksha.ProtoInput _input)
{
	if (_rwself)
	{
		int _whole = _key;
		// Nested key 1 fills the key field; any other nested key is skipped.
		if (_whole == 1) { key = _input.ReadString(); return; }		
		_input.Skip();
	}
	else
	{
		if (_key == 33) { _rwself = true; _input.ReadObject(this); _rwself = false; return; }
		base.ReadKey(_key, _input);
	}
}

public override void Write(raksha.ProtoOutput _output)
{
	if (!_rwself)
	{
		base.Write(_output);
		_rwself = true;
		_output.Write((uint)33, this);
		_rwself = false;
		return;
	}
	// An empty key is not written and reads back as string.Empty.
	if (!string.IsNullOrEmpty(key)) _output.Write((uint)1, key);
}
	}
}
