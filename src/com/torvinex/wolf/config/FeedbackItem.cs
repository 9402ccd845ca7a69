/*
 * Refers to a feedback layer, a VFX asset and an asset pool by id, storing only the three id
 * strings as fields 1 to 3. Each getter looks its id up in GameConfig with its own method
 * (GetFeedbackLayerById, GetUnityAssetById, GetPoolById) and keeps the result in the matching
 * private cache. The objects are resolved when a getter runs and _IsPropertyDirty returns true,
 * not when the record is read. None of the resolved objects is written by Write or sent to JSON.
 */
using JsonFx.Json;
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.config {
  public class FeedbackItem : RakshaItem {

    //
    // Private Members
    //

    private FeedbackLayer _feedbackLayer;

    private UnityAsset _vfx;

    private AssetPoolConfig _vfxPool;

    //
    // Properties
    //

    [DefaultValue("")]
    public string feedbackLayer_id = string.Empty;

    [DefaultValue("")]
    public string vfx_id = string.Empty;

    [DefaultValue("")]
    public string vfxPool_id = string.Empty;


    [JsonIgnore]
    public FeedbackLayer feedbackLayer {
      get {
        if (this._IsPropertyDirty(this._feedbackLayer, this.feedbackLayer_id)) {
          this._feedbackLayer = this.GetDb<GameConfig>().GetFeedbackLayerById(this.feedbackLayer_id);
        }
        return this._feedbackLayer;
      }
    }


    [JsonIgnore]
    public UnityAsset vfx {
      get {
        if (this._IsPropertyDirty(this._vfx, this.vfx_id)) {
          this._vfx = this.GetDb<GameConfig>().GetUnityAssetById(this.vfx_id);
        }
        return this._vfx;
      }
    }


    [JsonIgnore]
    public AssetPoolConfig vfxPool {
      get {
        if (this._IsPropertyDirty(this._vfxPool, this.vfxPool_id)) {
          // The pool is fetched with GetPoolById and typed as AssetPoolConfig.
          this._vfxPool = this.GetDb<GameConfig>().GetPoolById(this.vfxPool_id);
        }
        return this._vfxPool;
      }
    }


    //
    // Counstructors
    //

    public FeedbackItem(){}
    public FeedbackItem(RakshaRoot root) : base(root){ }

    //
    // Methods
    //

    protected override void ReadKey(int _key, ProtoInput _input) {
      switch (_key) {
        case 1: {
          this.feedbackLayer_id = _input.ReadString();
          break;
        }
        case 2: {
          this.vfx_id = _input.ReadString();
          break;
        }
        case 3: {
          this.vfxPool_id = _input.ReadString();
          break;
        }
        default: {
          _input.Skip();
          break;
        }
      } // END switch
    } // end ReadKey()


    /// <summary>
    /// All three ids are optional. An item with none set writes no fields and reads back with empty
    /// strings.
    /// </summary>
    public override void Write(ProtoOutput _output) {
      if (!string.IsNullOrEmpty(this.feedbackLayer_id)) _output.Write(1, this.feedbackLayer_id);
      if (!string.IsNullOrEmpty(this.vfx_id)) _output.Write(2, this.vfx_id);
      if (!string.IsNullOrEmpty(this.vfxPool_id)) _output.Write(3, this.vfxPool_id);
    }
  }
} // END namespace com.torvinex.wolf.config
