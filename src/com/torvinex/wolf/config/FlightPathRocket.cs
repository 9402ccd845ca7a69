/*
 * Extends FlightPathTemplate with four float settings kept in a nested message under field 81. The
 * _rwself flag switches ReadKey and Write between the base fields and the rocket's own fields 1 to
 * 4. As a result, the numbers 1 to 4 mean different things inside and outside field 81.
 */
using raksha;
using System.ComponentModel;
using System.CodeDom;


namespace com.torvinex.wolf.config {
  public class FlightPathRocket :  FlightPathTemplate {
    //
    // Public Properties
    //

    [DefaultValue(0f)]
    public float peakHeight = 0f;

    [DefaultValue(0f)]
    public float riseDistance = 0f;

    [DefaultValue(0f)]
    public float dropDistance = 0f;


    [DefaultValue(0f)]
    public float variance = 0f;


    //
    // Member Properties
    //


    private bool _rwself = false;



    //
    // Constructors
    //

    public FlightPathRocket() {
    }

    public FlightPathRocket(RakshaRoot root) : base(root) {
    }

    //
    //Methods
    //

    protected override void ReadKey(int _key, ProtoInput _input) {
      // Inside field 81, numbers 1 to 4 are the rocket floats. Field 1 here is peakHeight, not the
      // base id.
      if (_rwself) {
        switch (_key) {
          case 1: {
            this.peakHeight = _input.ReadFloat();
            break;
          }
          case 2: {
            this.riseDistance = _input.ReadFloat();
            break;
          }
          case 3: {
            this.dropDistance = _input.ReadFloat();
            break;
          }
          case 4: {
            this.variance = _input.ReadFloat();
            break;
          }
          default: {
            _input.Skip();
            break;
          }
        } // END switch
        return;
      } // END if

      switch (_key) {
        case 81: {
          // Set before ReadObject(this) so the nested keys reach the branch above. It is cleared
          // afterwards so later outer keys go to the base class again.
          this._rwself = true;
          _input.ReadObject(this);
          this._rwself = false;
          break;
        }
        default: {
          base.ReadKey(_key, _input);
          break;
        }
      } // END switch
    } // end ReadKey()


    public override void Write(ProtoOutput _output) {
      if (!_rwself) {
        // Order matters: base fields 1 and 100 are written first, then field 81 with the flag set.
        // A Write call made during that nested write takes the branch below and emits only the
        // floats.
        base.Write(_output);
        this._rwself = true;
        _output.Write(81, this);
        this._rwself = false;
        return;
      } // END if

      // Zero floats are omitted. Example: with peakHeight 0 and variance 1.5, only field 4 is
      // written, and peakHeight reads back as its initial 0.
      if (this.peakHeight != 0f) _output.Write(1, this.peakHeight);
      if (this.riseDistance != 0f) _output.Write(2, this.riseDistance);
      if (this.dropDistance != 0f) _output.Write(3, this.dropDistance);
      if (this.variance != 0f) _output.Write(4, this.variance);
    }
  }
} // END namespace com.torvinex.wolf.config
