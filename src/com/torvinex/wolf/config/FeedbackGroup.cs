/*
 * Groups FeedbackItem records under an id, with extensions, as fields 1, 2 and 10. Each
 * FeedbackItem in field 2 is read as a nested object and holds only ids, which it resolves through
 * its own getters.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.config {
  public class FeedbackGroup : RakshaItem {
    //
    // Counstructors
    //

    public FeedbackGroup(){}
    public FeedbackGroup(RakshaRoot root) : base(root){ }

    //
    // Properties
    //

    [DefaultValue("")]
    public string id = string.Empty;

    /// <summary>
    /// Read whole from field 2, replacing the previous array. It is written whenever non-null, even
    /// if empty.
    /// </summary>
    public FeedbackItem[] feedbacks = new FeedbackItem[0];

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
        case 2: {
          this.feedbacks = (FeedbackItem[])_input.ReadObjects(typeof(FeedbackItem));
          break;
        }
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
      // Unlike FactionSFXConfig and FaqCategory, id here is left out when empty, so an empty id
      // reads back as string.Empty.
      if (!string.IsNullOrEmpty(this.id)) _output.Write(1, this.id);
      if (this.feedbacks != null) _output.Write(2, this.feedbacks);
      if (this.extensions != null) _output.Write(10, this.extensions);
    }
  } // END class FeedbackGroup
} // END namespace com.torvinex.wolf.config
