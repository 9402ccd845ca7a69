/*
 * Holds an SFX setup under an id: a list of FactionSFXEntry records, a canvas asset reference and
 * extensions, carried as numbered fields. ReadKey is called for each incoming field and overwrites
 * the matching member, and Write emits the same numbers, so the two switches must stay in step.
 * The canvas property turns the stored canvas_id into a UnityAsset through the GameConfig database
 * and caches it in _canvas.
 */
using JsonFx.Json;
using raksha;
using System.ComponentModel;


namespace com.torvinex.wolf.config {


  public class FactionSFXConfig : RakshaItem {


    /// <summary>
    /// Cache for the canvas getter. Write never sends it, so after a read it starts empty and is
    /// filled only inside the getter.
    /// </summary>
    private UnityAsset _canvas;

    public FactionSFXConfig()
    {
    }


    public FactionSFXConfig(RakshaRoot root)
      : base(root)
    {
    }


    //
    // Public properties
    //
    public string id = string.Empty;

    public FactionSFXEntry[] sfx = new FactionSFXEntry[0];

    [DefaultValue("")]
    public string canvas_id = string.Empty;

    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];


    [JsonIgnore]
    public UnityAsset canvas {
      get {
        if (this._IsPropertyDirty(this._canvas, this.canvas_id)) {
          this._canvas = this.GetDb<GameConfig>().GetUnityAssetById(this.canvas_id);
        }
        return this._canvas;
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
          this.sfx = (FactionSFXEntry[])_input.ReadObjects(typeof(FactionSFXEntry));
          break;
        }
        case 3: {
          this.canvas_id = _input.ReadString();
          break;
        }
        case 999: {
          this.extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
          break;
        }
        // Unknown field numbers are skipped, so a stream carrying fields this class does not
        // define still loads.
        default: {
          _input.Skip();
          break;
        }
      } // END switch
    } // end ReadKey()


    public override void Write(ProtoOutput _output)
    {
      // id is written even when empty. canvas_id is left out when null or empty, and a reader then
      // keeps string.Empty from its initializer.
      _output.Write(1, this.id);
      if (this.sfx != null)
        _output.Write(2, this.sfx);
      if (!string.IsNullOrEmpty(this.canvas_id))
        _output.Write(3, this.canvas_id);
      if (this.extensions != null)
        _output.Write(999, this.extensions);
    }


  } // end class FactionSFXConfig : RakshaItem


} // end namespace com.torvinex.wolf.config
