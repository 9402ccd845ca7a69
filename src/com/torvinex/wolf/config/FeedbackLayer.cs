/*
 * A layer record with an id and extensions, stored as fields 1 and 10. FeedbackItem refers to it
 * through feedbackLayer_id and GetFeedbackLayerById.
 */
using JsonFx.Json;
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.config {
  public class FeedbackLayer : RakshaItem {
    //
    // Counstructors
    //

    public FeedbackLayer(){}
    public FeedbackLayer(RakshaRoot root) : base(root){ }

    //
    // Properties
    //

    [DefaultValue("")]
    public string id = string.Empty;


    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];


    //
    // Methods
    //

    protected override void ReadKey(int _key, ProtoInput _input) {
      switch (_key) {
        case 1: {
          this.id = _input.ReadString();
          break;
        }
        // Numbers 2 to 9 are not used here. If any appear, the default branch skips them.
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


    public override void Write(ProtoOutput _output) {
      // id is left out when empty. extensions is sent whenever it is non-null.
      if (!string.IsNullOrEmpty(this.id)) _output.Write(1, this.id);
      if (this.extensions != null) _output.Write(10, this.extensions);
    }
  }
} // END namespace com.torvinex.wolf.config
