/*
 * Holds the configuration of one effect and moves it to and from the raksha proto stream. Plain
 * fields carry scalars, ids and optional sub-effect objects. The overlay, feedback group, overlay
 * pool and animation properties each resolve their *_id string through GetDb<GameConfig>() when
 * read, and keep the result in a private cache field. Write emits each field under a fixed numeric
 * key only when it differs from its default, and ReadKey maps the same keys back to the same
 * fields, so the two key lists must stay in step. Keys that ReadKey does not know go to
 * _input.Skip().
 */
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
    public class EffectTemplate: raksha.RakshaItem
    {
		[DefaultValue("")]
		public string id = string.Empty;
		
		[DefaultValue("")]
		public string stackKey = string.Empty;
		[DefaultValue("")]
		public string resistibleType = string.Empty;
		/// <summary>
		/// Null means there is no time range; Write then omits key 3, and a reload leaves the field
		/// null.
		/// </summary>
		[DefaultValue(null)]
		public FloatRange effectTime;
		[DefaultValue("")]
		public string soundKey = string.Empty;
		/// <summary>
		/// This starts as an empty array, not null, so Write sends key 10 even when there are no
		/// pairs; only an explicit null suppresses it.
		/// </summary>
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		/// <summary>
		/// This string is the part that is serialized; the overlay property below resolves it to
		/// the asset, and the JsonIgnore on that property keeps the resolved object out of JSON.
		/// </summary>
		[DefaultValue("")]
		public string overlay_id = string.Empty;

		/// <summary>
		/// Cache for the overlay lookup, replaced whenever _IsPropertyDirty(_overlay, overlay_id)
		/// returns true.
		/// </summary>
		UnityAsset _overlay;

		public EffectTemplate()
		{
		}

		public EffectTemplate(raksha.RakshaRoot root) : base(root)
		{
		}

		[JsonFx.Json.JsonIgnore]
		public UnityAsset overlay
		{
			get
			{
				// The lookup is repeated only when _IsPropertyDirty returns true; otherwise the
				// earlier result is returned without another GetDb call.
				if (_IsPropertyDirty(_overlay, overlay_id))
				{
					_overlay = GetDb<GameConfig>().GetUnityAssetById(overlay_id);
				}
				return _overlay;
			}
		}
		
		[DefaultValue("")]
		public string feedbackGroup_id = string.Empty;

		FeedbackGroup _feedbackGroup;

		[JsonFx.Json.JsonIgnore]
		public FeedbackGroup feedbackGroup
		{
			get
			{
				if (_IsPropertyDirty(_feedbackGroup, feedbackGroup_id))
				{
					_feedbackGroup = GetDb<GameConfig>().GetFeedbackGroupById(feedbackGroup_id);
				}
				return _feedbackGroup;
			}
		}
		
		/// <summary>
		/// This signed value is written with WriteZ and read with ReadIntZ; the two calls are a
		/// pair and must be changed together.
		/// </summary>
		[DefaultValue(0)]
		public int priority;
		
		/// <summary>
		/// It uses the same WriteZ/ReadIntZ pairing as priority, under key 5; a value of 0 is never
		/// written and stays 0 on reload.
		/// </summary>
		[DefaultValue(0)]
		public int stacks;
		[DefaultValue("")]
		public string overlayPool_id = string.Empty;

		AssetPoolConfig _overlayPool;

		[JsonFx.Json.JsonIgnore]
		public AssetPoolConfig overlayPool
		{
			get
			{
				if (_IsPropertyDirty(_overlayPool, overlayPool_id))
				{
					_overlayPool = GetDb<GameConfig>().GetPoolById(overlayPool_id);
				}
				return _overlayPool;
			}
		}
		
		[DefaultValue("")]
		public string animation_id = string.Empty;

		TroopAnimationTemplate _animation;

		[JsonFx.Json.JsonIgnore]
		public TroopAnimationTemplate animation
		{
			get
			{
				if (_IsPropertyDirty(_animation, animation_id))
				{
					_animation = GetDb<GameConfig>().GetTroopAnimationById(animation_id);
				}
				return _animation;
			}
		}
		
		[DefaultValue("")]
		public string targetAnimationParameter = string.Empty;
		/// <summary>
		/// This field and the sub-effect fields after it are each optional. Each non-null one is
		/// written under its own key, from 100 upward, and a null one leaves nothing in the output.
		/// </summary>
		[DefaultValue(null)]
		public TickingEffect tickingEffect;
		/// <summary>
		/// This has the same type as dmgReceivingModifier, and the two are told apart only by key,
		/// 101 versus 102, so swapping the keys would silently swap them on reload.
		/// </summary>
		[DefaultValue(null)]
		public DamageModifierEffect dmgProductionModifier;
		[DefaultValue(null)]
		public DamageModifierEffect dmgReceivingModifier;
		[DefaultValue(null)]
		public AreaEffect areaEffect;
		[DefaultValue(null)]
		public StunEffect stunEffect;
		[DefaultValue(null)]
		public SpeedEffect speedEffect;
		[DefaultValue(null)]
		public ResistEffect resistEffect;
		[DefaultValue(null)]
		public PreferenceEffect preferenceEffect;
		[DefaultValue(null)]
		public AbilityOnDestroyEffect abilityOnDestroyEffect;
		[DefaultValue(null)]
		public ElementalEffect elementalEffect;
		[DefaultValue(null)]
		public TimedAbilityEffect timedAbilityEffect;
		[DefaultValue(null)]
		public AbilityOnHealthEffect abilityOnHealthEffect;
		[DefaultValue(null)]
		public SwitchOwnerEffect switchOwnerEffect;
		[DefaultValue(null)]
		public ModifyTagEffect modifyTagEffect;
		[DefaultValue(null)]
		public ReflectDmgEffect reflectDmgEffect;
		[DefaultValue(null)]
		public SleepingGuardEffect sleepingGuardEffect;
		[DefaultValue(null)]
		public DisruptEffect disruptEffect;
		[DefaultValue(null)]
		public BombRunnerEffect bombRunnerEffect;
		[DefaultValue(null)]
		public BonusHealthEffect bonusHealth;

		[DefaultValue(null)]
		public AbsorbSpellCastEffect absorbSpellCast;

		[DefaultValue(null)]
		public SleepEffect sleep;

		[DefaultValue(null)]
		public DodgeProjectileEffect dodgeProjectileEffect;

		/// <summary>
		/// Fields go out in ascending key order rather than declaration order. Strings are skipped
		/// when null or empty, objects when null and ints when zero, so a reload restores those
		/// fields from their initializers. Example: a template whose only settings are id "burn"
		/// and priority 2 produces key 1 and key 4 and nothing else.
		/// </summary>
		public override void Write(raksha.ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) _output.Write(1, id);
			if(effectTime!=null) _output.Write(3, effectTime);
			if(priority!=0) _output.WriteZ(4, priority);
			if(stacks!=0) _output.WriteZ(5, stacks);
			if(!string.IsNullOrEmpty(stackKey)) _output.Write(6, stackKey);
			if(!string.IsNullOrEmpty(resistibleType)) _output.Write(7, resistibleType);
			if(!string.IsNullOrEmpty(soundKey)) _output.Write(8, soundKey);
			if(extensions!=null) _output.Write(10, extensions);

			// Only the id goes out for each lookup property; the asset, feedback group, pool and
			// animation are resolved again from their ids after loading.
			if (!string.IsNullOrEmpty(overlay_id)) _output.Write(20, overlay_id);
			if(tickingEffect!=null) _output.Write(100, tickingEffect);
			if(dmgProductionModifier!=null) _output.Write(101, dmgProductionModifier);
			if(dmgReceivingModifier!=null) _output.Write(102, dmgReceivingModifier);
			if(areaEffect!=null) _output.Write(103, areaEffect);
			if(stunEffect!=null) _output.Write(104, stunEffect);
			if(speedEffect!=null) _output.Write(105, speedEffect);
			if(resistEffect!=null) _output.Write(106, resistEffect);
			if(preferenceEffect!=null) _output.Write(107, preferenceEffect);
			if(abilityOnDestroyEffect!=null) _output.Write(108, abilityOnDestroyEffect);
			if(elementalEffect!=null) _output.Write(109, elementalEffect);
			if(timedAbilityEffect!=null) _output.Write(110, timedAbilityEffect);
			if(abilityOnHealthEffect!=null) _output.Write(111, abilityOnHealthEffect);
			if(switchOwnerEffect!=null) _output.Write(112, switchOwnerEffect);
			if (!string.IsNullOrEmpty(feedbackGroup_id)) _output.Write(113, feedbackGroup_id);
			if(modifyTagEffect!=null) _output.Write(114, modifyTagEffect);
			if(reflectDmgEffect!=null) _output.Write(115, reflectDmgEffect);
			if(sleepingGuardEffect!=null) _output.Write(116, sleepingGuardEffect);
			if(disruptEffect!=null) _output.Write(117, disruptEffect);
			if(bombRunnerEffect!=null) _output.Write(118, bombRunnerEffect);
			if(bonusHealth!=null) _output.Write(119, bonusHealth);
			if (!string.IsNullOrEmpty(overlayPool_id)) _output.Write(120, overlayPool_id);
			if(absorbSpellCast!=null) _output.Write(121, absorbSpellCast);
			if (!string.IsNullOrEmpty(animation_id)) _output.Write(122, animation_id);
			if(sleep!=null) _output.Write(123, sleep);
			if(!string.IsNullOrEmpty(targetAnimationParameter)) _output.Write(124, targetAnimationParameter);
			if(dodgeProjectileEffect!=null) _output.Write(125, dodgeProjectileEffect);
		
		}

		/// <summary>
		/// Dispatches on the key number, and each case assigns exactly one field. Each case must
		/// use the reader that matches the writer Write uses for that key, such as ReadIntZ for
		/// WriteZ and ReadObject with the same type. The order of the cases has no effect on the
		/// result.
		/// </summary>
		protected override void ReadKey(int _key, raksha.ProtoInput _input)
		{
			switch(_key)
			{
				case 1: id = _input.ReadString(); break;
				case 3: effectTime = (FloatRange)_input.ReadObject(typeof(FloatRange)); break;
				case 4: priority = _input.ReadIntZ(); break;
				case 5: stacks = _input.ReadIntZ(); break;
				case 6: stackKey = _input.ReadString(); break;
				case 7: resistibleType = _input.ReadString(); break;
				case 8: soundKey = _input.ReadString(); break;
				case 10: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
	
				case 20: overlay_id = _input.ReadString(); break;
				case 100: tickingEffect = (TickingEffect)_input.ReadObject(typeof(TickingEffect)); break;
				case 101: dmgProductionModifier = (DamageModifierEffect)_input.ReadObject(typeof(DamageModifierEffect)); break;
				case 102: dmgReceivingModifier = (DamageModifierEffect)_input.ReadObject(typeof(DamageModifierEffect)); break;
				case 103: areaEffect = (AreaEffect)_input.ReadObject(typeof(AreaEffect)); break;
				case 104: stunEffect = (StunEffect)_input.ReadObject(typeof(StunEffect)); break;
				case 105: speedEffect = (SpeedEffect)_input.ReadObject(typeof(SpeedEffect)); break;
				case 106: resistEffect = (ResistEffect)_input.ReadObject(typeof(ResistEffect)); break;
				case 107: preferenceEffect = (PreferenceEffect)_input.ReadObject(typeof(PreferenceEffect)); break;
				case 108: abilityOnDestroyEffect = (AbilityOnDestroyEffect)_input.ReadObject(typeof(AbilityOnDestroyEffect)); break;
				case 109: elementalEffect = (ElementalEffect)_input.ReadObject(typeof(ElementalEffect)); break;
				case 110: timedAbilityEffect = (TimedAbilityEffect)_input.ReadObject(typeof(TimedAbilityEffect)); break;
				case 111: abilityOnHealthEffect = (AbilityOnHealthEffect)_input.ReadObject(typeof(AbilityOnHealthEffect)); break;
				case 112: switchOwnerEffect = (SwitchOwnerEffect)_input.ReadObject(typeof(SwitchOwnerEffect)); break;
				case 113: feedbackGroup_id = _input.ReadString(); break;
				case 114: modifyTagEffect = (ModifyTagEffect)_input.ReadObject(typeof(ModifyTagEffect)); break;
				case 115: reflectDmgEffect = (ReflectDmgEffect)_input.ReadObject(typeof(ReflectDmgEffect)); break;
				case 116: sleepingGuardEffect = (SleepingGuardEffect)_input.ReadObject(typeof(SleepingGuardEffect)); break;
				case 117: disruptEffect = (DisruptEffect)_input.ReadObject(typeof(DisruptEffect)); break;
				case 118: bombRunnerEffect = (BombRunnerEffect)_input.ReadObject(typeof(BombRunnerEffect)); break;
				case 119: bonusHealth = (BonusHealthEffect)_input.ReadObject(typeof(BonusHealthEffect)); break;
				case 120: overlayPool_id = _input.ReadString(); break;
				case 121: absorbSpellCast = (AbsorbSpellCastEffect)_input.ReadObject(typeof(AbsorbSpellCastEffect)); break;
				case 122: animation_id = _input.ReadString(); break;
				case 123: sleep = (SleepEffect)_input.ReadObject(typeof(SleepEffect)); break;
				case 124: targetAnimationParameter = _input.ReadString(); break;
				case 125: dodgeProjectileEffect = (DodgeProjectileEffect)_input.ReadObject(typeof(DodgeProjectileEffect)); break;
				// Any key without a case, such as 2 or 9, which Write never emits, goes to Skip
				// instead of being assigned.
				default: _input.Skip(); break;
			}
		}


    }

}
