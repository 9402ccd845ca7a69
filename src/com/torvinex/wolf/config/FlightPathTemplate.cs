/*
 * Base flight-path record with an id and extensions, plus a factory that picks the concrete type
 * by looking ahead in the stream. ReadAndCreate scans field headers from a checkpoint and chooses
 * FlightPathRocket when field 81 is present, or a plain template otherwise. It then rewinds and
 * reads the whole message into that instance.
 */
using raksha;
using System.ComponentModel;
using System.CodeDom;


namespace com.torvinex.wolf.config {


  public class FlightPathTemplate : RakshaItem, DerivedRakshaItem {

    //
    // Public Properties
    //

    //the unique key
    [DefaultValue("")]
    public string id = string.Empty;

    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

    //
    // Constructors
    //

    public FlightPathTemplate() {
    }

    public FlightPathTemplate(RakshaRoot root) : base(root) {
    }

    //
    //Methods
    //
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch (_key) {
        case 1: {
          this.id = _input.ReadString();
          break;
        }
        case 81: {
          _input.ReadObject(this);
          break;
        }
        case 100: {
          this.extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
          break;
        }
        default: {
          _input.Skip();
          break;
        }
      } // END switch
    }

    public static FlightPathTemplate ReadAndCreate(ProtoInput _input) {

      // The checkpoint lets the scan below consume headers and then rewind, so ReadObject sees
      // every field from the start.
      var pos = _input.StartCheckPoint();
      FlightPathTemplate _ret_val = null;

      while(_ret_val == null) {
        var key = _input.ReadFieldHeader();
        // A header of 0 ends the scan with no subtype found.
        if(key == 0) break;

        switch(key) {
          case 81: {
            _ret_val = new FlightPathRocket();
            // continue re-tests the loop condition, which is now false, so the scan stops without
            // skipping field 81's value. The rewind below makes the unread value irrelevant.
            continue;
          }
        }

        _input.Skip();
      }

      if(_ret_val == null) {
        // Example: with fields 1 and 100 only, no 81 is seen and a plain FlightPathTemplate is
        // built. With fields 1, 100 and 81, a FlightPathRocket is built, and its ReadKey handles
        // 81 itself.
        _ret_val = new FlightPathTemplate();
      }

      _input.RestoreCheckpoint(pos);

      _input.ReadObject(_ret_val);
      return _ret_val;
    }


    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(this.id)) _output.Write(1, this.id);
      if(this.extensions != null) _output.Write(100, this.extensions);
    }
  }
} // END namespace com.torvinex.wolf.config
