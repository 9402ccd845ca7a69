/*
 * Pairs an id with a colour string and extensions, using fields 1, 2 and 1000. The colour text is
 * stored and written as given; nothing here parses it.
 */
using JsonFx.Json;
using raksha;
using System.ComponentModel;


namespace com.torvinex.wolf.config {


  public class FlagColour : RakshaItem {


    public FlagColour()
    {
    }


    public FlagColour(RakshaRoot root)
      : base(root)
    {
    }


    public string id = string.Empty;


    [DefaultValue("")]
    public string colour = string.Empty;


    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];


    protected override void ReadKey(int _key, ProtoInput _input)
    {
      switch (_key) {
        case 1: {
          this.id = _input.ReadString();
          break;
        }
        case 2: {
          this.colour = _input.ReadString();
          break;
        }
        // Extensions sit at 1000 here rather than 10, 100, 200 or 999 as in other types. The
        // number therefore has to be checked per class when adding fields.
        case 1000: {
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
      // id is sent even when empty. colour is dropped when null or empty.
      _output.Write(1, this.id);
      if (!string.IsNullOrEmpty(this.colour))
        _output.Write(2, this.colour);
      if (this.extensions != null)
        _output.Write(1000, this.extensions);
    }


  } // end class FlagColour : RakshaItem


} // end namespace com.torvinex.wolf.config
