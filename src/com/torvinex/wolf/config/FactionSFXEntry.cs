/*
 * One keyed SFX entry: a key string and an array of string-to-UnityAsset pairs, stored as fields 1
 * and 2. FactionSFXConfig holds a list of these in its own field 2.
 */
using raksha;
using System.CodeDom;


namespace com.torvinex.wolf.config {
  public class FactionSFXEntry : RakshaItem {


    public FactionSFXEntry()
    {
    }


    public FactionSFXEntry(RakshaRoot root)
      : base(root)
    {
    }


    //
    // Public properties
    //
    public string key = string.Empty;

    public StringKeyUnityAssetValuePair[] sfx = new StringKeyUnityAssetValuePair[0];


    protected override void ReadKey(int _key, ProtoInput _input)
    {
      switch (_key) {
        case 1: {
          this.key = _input.ReadString();
          break;
        }
        case 2: {
          // Reading field 2 replaces the whole array rather than appending to it.
          this.sfx = (StringKeyUnityAssetValuePair[])_input.ReadObjects(typeof(StringKeyUnityAssetValuePair));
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
      // key goes out even when empty. sfx is left out only when null, so an empty array is still
      // written.
      _output.Write(1, this.key);
      if (this.sfx != null)
        _output.Write(2, this.sfx);
    }


  } // end class FactionSFXEntry : RakshaItem


} // end namespace com.torvinex.wolf.config
