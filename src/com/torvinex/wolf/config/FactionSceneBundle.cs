/*
 * Links a faction id to a scene string, stored as optional string fields 1 and 2. The faction
 * property resolves faction_id to a FactionConfig through the GameConfig database and keeps the
 * result in _faction, reloading it only when _IsPropertyDirty returns true for the cache and the
 * id.
 */
using JsonFx.Json;
using raksha;
using System.ComponentModel;


namespace com.torvinex.wolf.config {


  public class FactionSceneBundle : RakshaItem {


    //
    // Constructors
    //
    public FactionSceneBundle()
    {
    }


    public FactionSceneBundle(RakshaRoot root)
      : base(root)
    {
    }


    //
    // Private members
    //
    private FactionConfig _faction;


    //
    // Public properties
    //
    [DefaultValue("")]
    public string faction_id = string.Empty;


    [DefaultValue("")]
    public string scene = string.Empty;


    [JsonIgnore]
    public FactionConfig faction {
      get {
        if (this._IsPropertyDirty(this._faction, this.faction_id)) {
          this._faction = this.GetDb<GameConfig>().GetFactionConfigById(this.faction_id);
        }
        return this._faction;
      }
    }


    //
    // Methods
    //
    protected override void ReadKey(int _key, ProtoInput _input)
    {
      switch (_key) {
        case 1: {
          this.faction_id = _input.ReadString();
          break;
        }
        case 2: {
          this.scene = _input.ReadString();
          break;
        }
        default: {
          _input.Skip();
          break;
        }
      } // END switch
    } // end ReadKey()


    public override void Write(ProtoOutput _output)
    {
      // Both fields are left out when empty. A bundle with neither set writes nothing and reads
      // back with the string.Empty initializers.
      if (!string.IsNullOrEmpty(this.faction_id))
        _output.Write(1, this.faction_id);
      if (!string.IsNullOrEmpty(this.scene))
        _output.Write(2, this.scene);
    }


  } // END class FactionSceneBundle : RakshaItem


} // END package com.torvinex.wolf.config
