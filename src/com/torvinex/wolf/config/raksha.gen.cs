/*
 * Defines reward and battle-boost configuration records and how each one is read from and written
 * to a keyed ProtoInput/ProtoOutput stream. Each BaseReward subclass first lets BaseReward handle
 * the shared keys, then writes its own fields as a nested block under a tag fixed for that class
 * (12, 18, 23, 16, 5, 8, 10 or 9); a private _rwself flag tells the re-entrant ReadKey and Write
 * calls whether they are at the outer level or inside that block. Id-based link properties look up
 * the referenced config object through GetDb<GameConfig>() and cache it until it goes stale.
 * BattleBoost is flat: it derives from RakshaItem and reads and writes every field under its own
 * key, with no nested block.
 */
namespace com.torvinex.wolf.config
{
    using System.ComponentModel;
    using raksha;

    /// <summary>
    /// Reward with one integer count, stored in a nested block under outer tag 12 next to the
    /// BaseReward fields.
    /// </summary>
    public class PlayerNameChangeReward : BaseReward
    {
        // int key=1
        [DefaultValue(0)]
        public int changes;
    
        // ctor for raksha
        public PlayerNameChangeReward()
        {
        }
    
        // inner ctor for raksha
        public PlayerNameChangeReward(RakshaRoot root) : base(root)
        {
        }
    
        #region IProtoItemCore<PlayerNameChangeReward>
        /// <summary>
        /// False while ReadKey and Write run at the outer, BaseReward level; true only while this
        /// object's own nested block is being read or written, so the same two methods can serve
        /// both levels.
        /// </summary>
        private bool _rwself = false;
        /// <summary>
        /// Called once per key. At the outer level it either hands the key to BaseReward or opens
        /// tag 12's block. Inside that block it fills the subclass fields.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // Inside the tag 12 block, key numbers refer to this class's fields, not to
            // BaseReward's keys.
            if (_rwself)
            {
                switch (_key)
                {
                    case 1: 
                        changes = _input.ReadIntZ();
                        break;
                    // A key this class does not know is consumed and ignored, so reading carries
                    // on with the next key.
                    default: _input.Skip(); break;
                }
                return;
            }
            // Any outer key other than 12 belongs to BaseReward and is handled there.
            if(_key != 12)
            {
                base.ReadKey(_key, _input);
                return;
            }
            
            // The flag must be set before ReadObject(this), because the keys of the nested block
            // are fed back into this same ReadKey. It is cleared afterwards so later outer keys go
            // to BaseReward again.
            _rwself = true;
            _input.ReadObject(this);
            _rwself = false;
        }
    
        // serialization
        public override void Write(ProtoOutput _output)
        {
            // Outer call: BaseReward's fields go out first, then this class's block under tag 12.
            if(!_rwself)
            {
                base.Write(_output);
                
                _rwself = true;
                // With the flag set, the re-entrant Write call made for the nested object skips
                // this branch and emits only the fields below.
                _output.Write(12, this);
                _rwself = false;
                return;
            }
            
            // A count of zero is left out of the stream. A reader then keeps the field's default
            // of 0, so 0 round-trips without using any bytes. A count of 2 is written under key 1.
            if (changes != 0)
            {
                _output.WriteZ(1, changes);
            }
        }
        #endregion // ProtoCodegen
    }
}
namespace com.torvinex.wolf.config
{
    using System.ComponentModel;
    using raksha;

    /// <summary>
    /// Reward with one XP amount, stored in a nested block under outer tag 18. It uses the same
    /// flag-driven two-level read and write as the other reward types here.
    /// </summary>
    public class PlayerXPReward : BaseReward
    {
        // int(32) key=1
        public int xp;
    
        // ctor for raksha
        public PlayerXPReward()
        {
        }
    
        // inner ctor for raksha
        public PlayerXPReward(RakshaRoot root) : base(root)
        {
        }
    
        #region IProtoItemCore<PlayerXPReward>
        private bool _rwself = false;
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if (_rwself)
            {
                switch (_key)
                {
                    // Key 1 inside tag 18's block is the only field. Any other key is skipped.
                    case 1: 
                        xp = _input.ReadIntZ();
                        break;
                    default: _input.Skip(); break;
                }
                return;
            }
            // Outer keys other than 18 go to BaseReward.
            if(_key != 18)
            {
                base.ReadKey(_key, _input);
                return;
            }
            
            // The flag routes the nested block's keys back into the inner switch while ReadObject
            // runs.
            _rwself = true;
            _input.ReadObject(this);
            _rwself = false;
        }
    
        // serialization
        public override void Write(ProtoOutput _output)
        {
            // BaseReward's fields first, then this block under tag 18.
            if(!_rwself)
            {
                base.Write(_output);
                
                _rwself = true;
                _output.Write(18, this);
                _rwself = false;
                return;
            }
            
            // Unlike most fields in this file, xp is written with no default check, so a value of
            // 0 is still emitted under key 1.
            _output.WriteZ(1, xp);
        }
        #endregion // ProtoCodegen
    }
}
namespace com.torvinex.wolf.config
{
    using System.ComponentModel;
    using raksha;

    /// <summary>
    /// Reward with one integer increment, stored in a nested block under outer tag 23.
    /// </summary>
    public class AllianceLeagueProgressReward : BaseReward
    {
        // int key=1
        public int increment;
    
        // ctor for raksha
        public AllianceLeagueProgressReward()
        {
        }
    
        // inner ctor for raksha
        public AllianceLeagueProgressReward(RakshaRoot root) : base(root)
        {
        }
    
        #region IProtoItemCore<AllianceLeagueProgressReward>
        private bool _rwself = false;
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if (_rwself)
            {
                switch (_key)
                {
                    case 1: 
                        increment = _input.ReadIntZ();
                        break;
                    default: _input.Skip(); break;
                }
                return;
            }
            // Only tag 23 opens this class's block. Any other outer key is BaseReward's.
            if(_key != 23)
            {
                base.ReadKey(_key, _input);
                return;
            }
            
            // ReadObject(this) reads the nested block into this same instance, with the flag
            // routing its keys to the inner switch.
            _rwself = true;
            _input.ReadObject(this);
            _rwself = false;
        }
    
        // serialization
        public override void Write(ProtoOutput _output)
        {
            if(!_rwself)
            {
                base.Write(_output);
                
                _rwself = true;
                // The nested Write call with the flag set emits the increment.
                _output.Write(23, this);
                _rwself = false;
                return;
            }
            
            // Always written, including 0, because there is no default check.
            _output.WriteZ(1, increment);
        }
        #endregion // ProtoCodegen
    }
}
namespace com.torvinex.wolf.config
{
    using System.ComponentModel;
    using raksha;

    /// <summary>
    /// Reward that names a player switch by id, stored in a nested block under outer tag 16.
    /// </summary>
    public class SwitchReward : BaseReward
    {
        // string key=1
        [DefaultValue("")]
        public string playerSwitch_id = string.Empty;
    
        // ctor for raksha
        public SwitchReward()
        {
        }
    
        // inner ctor for raksha
        public SwitchReward(RakshaRoot root) : base(root)
        {
        }
    
        // simple typed link property (nullable)
        private com.torvinex.wolf.config.PlayerSwitch _playerSwitch = null;
        /// <summary>
        /// JsonIgnore keeps this resolved object out of JSON output, so only the id field is
        /// serialized.
        /// </summary>
        [JsonFx.Json.JsonIgnore]
        public com.torvinex.wolf.config.PlayerSwitch playerSwitch
        {
            // The cached object is kept until _IsPropertyDirty reports that it no longer matches
            // playerSwitch_id. Only then is it looked up again, so changing the id makes the next
            // read fetch the new target.
            get
            {
                // fix stale link.
                if (_IsPropertyDirty((object)_playerSwitch, playerSwitch_id))
                {                                
                    // Looks up the switch by id in the GameConfig database. Whatever the lookup
                    // returns, including null, is cached and returned.
                    _playerSwitch = GetDb<GameConfig>().GetPlayerSwitcheById(playerSwitch_id);
                }
                return _playerSwitch;
            }
        }
    
        #region IProtoItemCore<SwitchReward>
        private bool _rwself = false;
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if (_rwself)
            {
                switch (_key)
                {
                    case 1: 
                        playerSwitch_id = _input.ReadString();
                        break;
                    default: _input.Skip(); break;
                }
                return;
            }
            // Outer keys other than 16 belong to BaseReward.
            if(_key != 16)
            {
                base.ReadKey(_key, _input);
                return;
            }
            
            _rwself = true;
            _input.ReadObject(this);
            _rwself = false;
        }
    
        // serialization
        public override void Write(ProtoOutput _output)
        {
            if(!_rwself)
            {
                base.Write(_output);
                
                _rwself = true;
                _output.Write(16, this);
                _rwself = false;
                return;
            }
            
            // A null or empty id is not written. A reader then keeps the field initializer
            // string.Empty, so either one reads back as empty.
            if (playerSwitch_id != null)
            {
                if (!string.IsNullOrEmpty(playerSwitch_id))
                {
                    _output.Write(1, playerSwitch_id);
                }
            }
        }
        #endregion // ProtoCodegen
    }
}
namespace com.torvinex.wolf.config
{
    using System.ComponentModel;
    using raksha;

    /// <summary>
    /// Reward with a Resource payload and a stashed flag, stored in a nested block under outer tag
    /// 5.
    /// </summary>
    public class CurrencyReward : BaseReward
    {
        // Compound Property: resource key=1
        [DefaultValue(null)]
        public Resource resource;
    
        // bool key=24
        [DefaultValue(false)]
        public bool stashed;
    
        // ctor for raksha
        public CurrencyReward()
        {
        }
    
        // inner ctor for raksha
        public CurrencyReward(RakshaRoot root) : base(root)
        {
        }
    
        #region IProtoItemCore<CurrencyReward>
        private bool _rwself = false;
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if (_rwself)
            {
                switch (_key)
                {
                    case 1: 
                        // Key 1 holds a nested Resource object, read as its own sub-object and
                        // cast to Resource.
                        resource = (Resource)_input.ReadObject(typeof(Resource));
                        break;
                    // Key 24 is numbered inside tag 5's block, so it is kept apart from the outer
                    // BaseReward keys.
                    case 24: 
                        stashed = _input.ReadBool();
                        break;
                    default: _input.Skip(); break;
                }
                return;
            }
            // Outer keys other than 5 go to BaseReward.
            if(_key != 5)
            {
                base.ReadKey(_key, _input);
                return;
            }
            
            // The flag routes keys 1 and 24 of the nested block to the inner switch while
            // ReadObject fills this instance.
            _rwself = true;
            _input.ReadObject(this);
            _rwself = false;
        }
    
        // serialization
        public override void Write(ProtoOutput _output)
        {
            if(!_rwself)
            {
                base.Write(_output);
                
                _rwself = true;
                _output.Write(5, this);
                _rwself = false;
                return;
            }
            
            // A null resource is left out, and a reader leaves the field at its default of null.
            if (resource != null)
            {
                _output.Write(1, resource);
            }
            // Only true is written. False is the default, so a missing key 24 reads back as false.
            if (stashed)
            {
                _output.Write(24, stashed);
            }
        }
        #endregion // ProtoCodegen
    }
}
namespace com.torvinex.wolf.config
{
    using System.ComponentModel;
    using raksha;

    /// <summary>
    /// Reward that names an alliance role by id, stored in a nested block under outer tag 8.
    /// </summary>
    public class AllianceRoleReward : BaseReward
    {
        // string key=1
        [DefaultValue("")]
        public string role_id = string.Empty;
    
        // ctor for raksha
        public AllianceRoleReward()
        {
        }
    
        // inner ctor for raksha
        public AllianceRoleReward(RakshaRoot root) : base(root)
        {
        }
    
        // simple typed link property (nullable)
        private com.torvinex.wolf.config.AllianceRole _role = null;
        [JsonFx.Json.JsonIgnore]
        public com.torvinex.wolf.config.AllianceRole role
        {
            // The role is looked up again only when _IsPropertyDirty reports that the cached
            // object is stale against role_id. Otherwise the cached object is returned.
            get
            {
                // fix stale link.
                if (_IsPropertyDirty((object)_role, role_id))
                {                                
                    // The result of the GameConfig lookup for role_id is cached as is, even when
                    // it is null.
                    _role = GetDb<GameConfig>().GetAllianceRoleConfigById(role_id);
                }
                return _role;
            }
        }
    
        #region IProtoItemCore<AllianceRoleReward>
        private bool _rwself = false;
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if (_rwself)
            {
                switch (_key)
                {
                    case 1: 
                        role_id = _input.ReadString();
                        break;
                    default: _input.Skip(); break;
                }
                return;
            }
            // Only outer tag 8 opens this class's block.
            if(_key != 8)
            {
                base.ReadKey(_key, _input);
                return;
            }
            
            _rwself = true;
            _input.ReadObject(this);
            _rwself = false;
        }
    
        // serialization
        public override void Write(ProtoOutput _output)
        {
            if(!_rwself)
            {
                base.Write(_output);
                
                _rwself = true;
                _output.Write(8, this);
                _rwself = false;
                return;
            }
            
            // A null or empty role id is omitted and reads back as string.Empty.
            if (role_id != null)
            {
                if (!string.IsNullOrEmpty(role_id))
                {
                    _output.Write(1, role_id);
                }
            }
        }
        #endregion // ProtoCodegen
    }
}
namespace com.torvinex.wolf.config
{
    using System.ComponentModel;
    using raksha;

    /// <summary>
    /// Reward that names a chest template by id and a quantity, stored in a nested block under
    /// outer tag 10.
    /// </summary>
    public class ChestReward : BaseReward
    {
        // string key=1
        [DefaultValue("")]
        public string chestId_id = string.Empty;
    
        // int key=2
        [DefaultValue(1)]
        public int quantity = 1;
    
        // ctor for raksha
        public ChestReward()
        {
        }
    
        // inner ctor for raksha
        public ChestReward(RakshaRoot root) : base(root)
        {
        }
    
        // simple typed link property (nullable)
        private com.torvinex.wolf.config.ClientChestTemplate _chestId = null;
        [JsonFx.Json.JsonIgnore]
        public com.torvinex.wolf.config.ClientChestTemplate chestId
        {
            // The chest template is looked up again when _IsPropertyDirty reports that the cache
            // no longer matches chestId_id. Otherwise the cached object is returned.
            get
            {
                // fix stale link.
                if (_IsPropertyDirty((object)_chestId, chestId_id))
                {                                
                    // The GameConfig lookup result for chestId_id is cached, even when it is null.
                    _chestId = GetDb<GameConfig>().GetClientChestById(chestId_id);
                }
                return _chestId;
            }
        }
    
        #region IProtoItemCore<ChestReward>
        private bool _rwself = false;
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if (_rwself)
            {
                switch (_key)
                {
                    case 1: 
                        chestId_id = _input.ReadString();
                        break;
                    case 2: 
                        quantity = _input.ReadIntZ();
                        break;
                    default: _input.Skip(); break;
                }
                return;
            }
            // Outer keys other than 10 go to BaseReward.
            if(_key != 10)
            {
                base.ReadKey(_key, _input);
                return;
            }
            
            _rwself = true;
            _input.ReadObject(this);
            _rwself = false;
        }
    
        // serialization
        public override void Write(ProtoOutput _output)
        {
            if(!_rwself)
            {
                base.Write(_output);
                
                _rwself = true;
                _output.Write(10, this);
                _rwself = false;
                return;
            }
            
            // An empty or null chest id is not written.
            if (chestId_id != null)
            {
                if (!string.IsNullOrEmpty(chestId_id))
                {
                    _output.Write(1, chestId_id);
                }
            }
            // Only a quantity other than 1 is written. For example, a quantity of 1 produces no
            // key 2 and reads back as 1 from the initializer, while a quantity of 5 is written
            // under key 2 and read back as 5.
            if (quantity != 1)
            {
                _output.WriteZ(2, quantity);
            }
        }
        #endregion // ProtoCodegen
    }
}
namespace com.torvinex.wolf.config
{
    using System.ComponentModel;
    using raksha;

    /// <summary>
    /// Reward carrying a single league level, stored in a nested block under outer tag 9.
    /// </summary>
    public class LeagueLevelReward : BaseReward
    {
        // int key=1
        [DefaultValue(0)]
        public int level;
    
        // ctor for raksha
        public LeagueLevelReward()
        {
        }
    
        // inner ctor for raksha
        public LeagueLevelReward(RakshaRoot root) : base(root)
        {
        }
    
        #region IProtoItemCore<LeagueLevelReward>
        private bool _rwself = false;
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if (_rwself)
            {
                switch (_key)
                {
                    case 1: 
                        level = _input.ReadIntZ();
                        break;
                    default: _input.Skip(); break;
                }
                return;
            }
            // Outer keys other than 9 go to BaseReward.
            if(_key != 9)
            {
                base.ReadKey(_key, _input);
                return;
            }
            
            // The flag routes the nested block's key 1 to the inner switch while ReadObject fills
            // this instance.
            _rwself = true;
            _input.ReadObject(this);
            _rwself = false;
        }
    
        // serialization
        public override void Write(ProtoOutput _output)
        {
            if(!_rwself)
            {
                base.Write(_output);
                
                _rwself = true;
                _output.Write(9, this);
                _rwself = false;
                return;
            }
            
            // A level of 0 is left out and reads back as the default 0.
            if (level != 0)
            {
                _output.WriteZ(1, level);
            }
        }
        #endregion // ProtoCodegen
    }
}
namespace com.torvinex.wolf.config
{
    using System.ComponentModel;
    using raksha;

    /// <summary>
    /// Battle boost definition. It derives from RakshaItem, not BaseReward, so it has no outer tag
    /// and no _rwself flag, and each field sits directly under its own key.
    /// </summary>
    public class BattleBoost : RakshaItem
    {
        // string key=1
        [DefaultValue("")]
        public string id = string.Empty;
    
        // int key=2
        [DefaultValue(0)]
        public int rarity;
    
        // string key=3
        [DefaultValue("")]
        public string name = string.Empty;
    
        // string key=4
        [DefaultValue("")]
        public string description = string.Empty;
    
        // string key=8
        [DefaultValue("")]
        public string image_id = string.Empty;
    
        // string key=9
        [DefaultValue("")]
        public string uiImage_id = string.Empty;
    
        // string key=10
        [DefaultValue("")]
        public string ability_id = string.Empty;
    
        // repeated Compound Property: extensions key=100
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
    
        // ctor for raksha
        public BattleBoost()
        {
        }

        // inner ctor for raksha
        public BattleBoost(RakshaRoot root) : base(root)
        {
        }
    
        // simple typed link property (nullable)
        private com.torvinex.wolf.config.UnityAsset _image = null;
        [JsonFx.Json.JsonIgnore]
        public com.torvinex.wolf.config.UnityAsset image
        {
            // Same stale-check pattern as the rewards: the UnityAsset is fetched again only when
            // the cache no longer matches image_id.
            get
            {
                // fix stale link.
                if (_IsPropertyDirty((object)_image, image_id))
                {                                
                    _image = GetDb<GameConfig>().GetUnityAssetById(image_id);
                }
                return _image;
            }
        }
    
        // simple typed link property (nullable)
        private com.torvinex.wolf.config.ScalingSprite _uiImage = null;
        [JsonFx.Json.JsonIgnore]
        public com.torvinex.wolf.config.ScalingSprite uiImage
        {
            // Resolves uiImage_id to a ScalingSprite, and the cache is refreshed on the same stale
            // check.
            get
            {
                // fix stale link.
                if (_IsPropertyDirty((object)_uiImage, uiImage_id))
                {                                
                    _uiImage = GetDb<GameConfig>().GetScalingSpriteById(uiImage_id);
                }
                return _uiImage;
            }
        }
    
        // simple typed link property (nullable)
        private com.torvinex.wolf.config.AbilityTemplate _ability = null;
        [JsonFx.Json.JsonIgnore]
        public com.torvinex.wolf.config.AbilityTemplate ability
        {
            // Resolves ability_id to an AbilityTemplate, and the cache is refreshed on the same
            // stale check.
            get
            {
                // fix stale link.
                if (_IsPropertyDirty((object)_ability, ability_id))
                {                                
                    _ability = GetDb<GameConfig>().GetAbilityById(ability_id);
                }
                return _ability;
            }
        }
    
        #region ProtoCodegen
        /// <summary>
        /// Flat dispatch: every key maps straight to a field, because no base-level keys are
        /// handled here.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1: 
                    id = _input.ReadString();
                    break;
                case 2: 
                    rarity = _input.ReadIntZ();
                    break;
                case 3: 
                    name = _input.ReadString();
                    break;
                case 4: 
                    description = _input.ReadString();
                    break;
                case 8: 
                    image_id = _input.ReadString();
                    break;
                case 9: 
                    uiImage_id = _input.ReadString();
                    break;
                case 10: 
                    ability_id = _input.ReadString();
                    break;
                case 100: 
                    // Key 100 replaces the whole extensions array with the decoded sequence of
                    // pairs. It does not add to the existing array.
                    extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                    break;
                // Unknown keys are skipped, so keys 5 to 7 or any others are consumed without
                // effect.
                default: _input.Skip(); break;
            }
        }
    
        // serialization
        public override void Write(ProtoOutput _output)
        {
            if (id != null)
            {
                if (!string.IsNullOrEmpty(id))
                {
                    _output.Write(1, id);
                }
            }
            if (rarity != 0)
            {
                _output.WriteZ(2, rarity);
            }
            // name and description are compared only with string.Empty, unlike the id fields,
            // which also go through IsNullOrEmpty.
            if (name != string.Empty)
            {
                _output.Write(3, name);
            }
            if (description != string.Empty)
            {
                _output.Write(4, description);
            }
            if (image_id != null)
            {
                if (!string.IsNullOrEmpty(image_id))
                {
                    _output.Write(8, image_id);
                }
            }
            if (uiImage_id != null)
            {
                if (!string.IsNullOrEmpty(uiImage_id))
                {
                    _output.Write(9, uiImage_id);
                }
            }
            if (ability_id != null)
            {
                if (!string.IsNullOrEmpty(ability_id))
                {
                    _output.Write(10, ability_id);
                }
            }
            // The array is written whenever it is not null, even when it is empty.
            if (extensions != null)
            {
                _output.Write(100, extensions);
            }
        }
        #endregion // ProtoCodegen
    }
}
