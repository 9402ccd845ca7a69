/*
 * One FAQ entry: id, owning category id, title, description, sort order and extensions, stored as
 * fields 1 to 5 and 10. The category getter resolves category_id to a FaqCategory through
 * GameConfig's GetFaqCategoryById and keeps it in _category. Items therefore refer to categories
 * by id instead of holding them.
 */
using JsonFx.Json;
using raksha;
using System.ComponentModel;
using System.CodeDom;


namespace com.torvinex.wolf.config {


  public class FaqItem : RakshaItem {


    /// <summary>
    /// Cache behind the category getter. It is never serialized.
    /// </summary>
    private FaqCategory _category;

    public FaqItem()
    {
    }


    public FaqItem(RakshaRoot root)
      : base(root)
    {
    }


    //
    // Public properties
    //
    public string id = string.Empty;


    [DefaultValue("")]
    public string category_id = string.Empty;


    [DefaultValue("")]
    public string title = string.Empty;


    [DefaultValue("")]
    public string desc = string.Empty;


    /// <summary>
    /// Like FaqCategory.order, this is carried with the Z read and write calls and omitted when 0.
    /// </summary>
    [DefaultValue(0)]
    public int order;


    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];


    [JsonIgnore]
    public FaqCategory category {
      get {
        if (this._IsPropertyDirty(this._category, this.category_id)) {
          this._category = this.GetDb<GameConfig>().GetFaqCategoryById(this.category_id);
        }
        return this._category;
      }
    }


    protected override void ReadKey(int _key, ProtoInput _input)
    {
      switch (_key) {
        case 1: {
          this.id = _input.ReadString();
          break;
        }
        case 2: {
          this.category_id = _input.ReadString();
          break;
        }
        case 3: {
          this.title = _input.ReadString();
          break;
        }
        case 4: {
          this.desc = _input.ReadString();
          break;
        }
        case 5: {
          this.order = _input.ReadIntZ();
          break;
        }
        // Numbers 6 to 9 are not used by this class. If they appear, they fall to the default
        // branch and are skipped.
        case 10: {
          this.extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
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
      // id is always written. The other strings are left out when empty, so a default item writes
      // only fields 1 and 10 (10 because extensions starts as an empty, non-null array).
      _output.Write(1, this.id);
      if (!string.IsNullOrEmpty(this.category_id))
        _output.Write(2, this.category_id);
      if (this.title != string.Empty)
        _output.Write(3, this.title);
      if (this.desc != string.Empty)
        _output.Write(4, this.desc);
      if (this.order != 0)
        _output.WriteZ(5, this.order);
      if (this.extensions != null)
        _output.Write(10, this.extensions);
    }


  } // END class FaqItem : RakshaItem


} // END package com.torvinex.wolf.config
