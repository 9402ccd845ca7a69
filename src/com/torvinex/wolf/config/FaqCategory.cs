/*
 * Describes one FAQ category: display text, an image reference, a sort order, link targets, a
 * requirement reference and extensions, carried as fields 1 to 11. ReadKey assigns each known
 * field as it arrives and skips the rest. Write sends id unconditionally and every other field
 * only when it differs from its initial value. The image and requirement getters turn the stored
 * ids into objects from the GameConfig database and cache them in _image and _requirement.
 */
using JsonFx.Json;
using raksha;
using System.ComponentModel;


namespace com.torvinex.wolf.config {


  public class FaqCategory : RakshaItem {


    //
    // Private members
    //
    private UnityAsset _image;

    /// <summary>
    /// Cache for the requirement getter. Like _image, it is never written out.
    /// </summary>
    private RequirementTemplate _requirement;


    //
    // Constructors
    //
    public FaqCategory()
    {
    }


    public FaqCategory(RakshaRoot root)
      : base(root)
    {
    }


    //
    // Public properties
    //
    public string id = string.Empty;


    [DefaultValue("")]
    public string title = string.Empty;


    [DefaultValue("")]
    public string desc = string.Empty;


    [DefaultValue("")]
    public string image_id = string.Empty;


    /// <summary>
    /// Read with ReadIntZ and written with WriteZ. Both sides must use the Z variants for the value
    /// to round-trip.
    /// </summary>
    [DefaultValue(0)]
    public int order;


    [DefaultValue("")]
    public string body = string.Empty;


    [DefaultValue("")]
    public string newsFeedId = string.Empty;


    [DefaultValue("")]
    public string targetUrl = string.Empty;


    [DefaultValue("")]
    public string requirement_id = string.Empty;


    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];


    /// <summary>
    /// Field 11 is numbered after extensions. A new field needs a number that neither switch
    /// already uses.
    /// </summary>
    [DefaultValue("")]
    public string targetUrlId = string.Empty;


    [JsonIgnore]
    public UnityAsset image {
      get {
        if (this._IsPropertyDirty(this._image, this.image_id)) {
          this._image = this.GetDb<GameConfig>().GetUnityAssetById(this.image_id);
        }
        return this._image;
      }
    }


    [JsonIgnore]
    public RequirementTemplate requirement {
      get {
        // requirement_id is looked up with GetRequirementById, and the result is typed as
        // RequirementTemplate.
        if (this._IsPropertyDirty(this._requirement, this.requirement_id)) {
          this._requirement = this.GetDb<GameConfig>().GetRequirementById(this.requirement_id);
        }
        return this._requirement;
      }
    }


    //
    // Methods
    //
    protected override void ReadKey(int _key, ProtoInput _input)
    {
      switch (_key) {
        case 1: {
          this.id = _input.ReadString();
          break;
        }
        case 2: {
          this.title = _input.ReadString();
          break;
        }
        case 3: {
          this.desc = _input.ReadString();
          break;
        }
        case 4: {
          this.image_id = _input.ReadString();
          break;
        }
        case 5: {
          this.order = _input.ReadIntZ();
          break;
        }
        case 6: {
          this.body = _input.ReadString();
          break;
        }
        case 7: {
          this.newsFeedId = _input.ReadString();
          break;
        }
        case 8: {
          this.targetUrl = _input.ReadString();
          break;
        }
        case 9: {
          this.requirement_id = _input.ReadString();
          break;
        }
        case 10: {
          this.extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
          break;
        }
        case 11: {
          this.targetUrlId = _input.ReadString();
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
      // id always goes out. Every other string is dropped when empty and reads back as
      // string.Empty from its initializer.
      _output.Write(1, this.id);
      if (this.title != string.Empty)
        _output.Write(2, this.title);
      if (this.desc != string.Empty)
        _output.Write(3, this.desc);
      if (!string.IsNullOrEmpty(this.image_id))
        _output.Write(4, this.image_id);
      // An order of 0 is not written, so an absent field 5 and an explicit 0 both read back as 0.
      if (this.order != 0)
        _output.WriteZ(5, this.order);
      if (this.body != string.Empty)
        _output.Write(6, this.body);
      if (!string.IsNullOrEmpty(this.newsFeedId))
        _output.Write(7, this.newsFeedId);
      if (!string.IsNullOrEmpty(this.targetUrl))
        _output.Write(8, this.targetUrl);
      if (!string.IsNullOrEmpty(this.requirement_id))
        _output.Write(9, this.requirement_id);
      // extensions is written whenever it is non-null, including when it is an empty array.
      if (this.extensions != null)
        _output.Write(10, this.extensions);
      if (this.targetUrlId != string.Empty)
        _output.Write(11, this.targetUrlId);
    }


  } // END class FaqCategory : RakshaItem


} // END package com.torvinex.wolf.config
