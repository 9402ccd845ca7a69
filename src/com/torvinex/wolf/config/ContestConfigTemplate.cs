/*
 * Serves as the base type and polymorphic factory for contest configs. Each subclass stores its
 * settings as a nested message under its own key: 4 for PersonalTournamentConfig, 5 for
 * AllianceWarConfig, 6 for KingdomLeagueConfig and 7 for EliteModeConfig. ReadAndCreate scans
 * ahead for one of those keys to pick the subclass, rewinds, and then reads the whole record into
 * the chosen instance.
 */
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
  // Class ContestConfigTemplate
  public class ContestConfigTemplate : RakshaItem, DerivedRakshaItem
  {
    public ContestConfigTemplate()
    {
    }

    public ContestConfigTemplate(RakshaRoot root)
      : base(root)
    {
    }

    /// <summary>
    /// The base has no fields of its own. Keys 4 to 7 are read as nested messages into this object,
    /// and each subclass takes its own key before falling back here.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input)
    {
      switch (_key)
      {
        case 4:
          _input.ReadObject(this);
          break;
        case 5:
          _input.ReadObject(this);
          break;
        case 6:
          _input.ReadObject(this);
          break;
        case 7:
          _input.ReadObject(this);
          break;

        default:
          _input.Skip();
          break;
      }
    }

    public static ContestConfigTemplate ReadAndCreate(ProtoInput _input)
    {
      // The checkpoint lets the scan below consume fields and then rewind, so ReadObject sees the
      // record from its start.
      ProtoInput.CheckpointItem _head = _input.StartCheckPoint();
      ContestConfigTemplate _impl = null;
      while (_impl == null)
      {
        int _headerKey = _input.ReadFieldHeader();
        // Header key 0 ends the scan; if no subtype key was found, the plain base type is used.
        if (_headerKey == 0)
        {
          break;
        }
        else
        {
          switch (_headerKey)
          {
            case 4:
              _impl = new PersonalTournamentConfig();
              break;
            case 5:
              _impl = new AllianceWarConfig();
              break;
            case 6:
              _impl = new KingdomLeagueConfig();
              break;
            case 7:
              _impl = new EliteModeConfig();
              break;

            default:
              _input.Skip();
              break;
          }
        }
      }
      if (_impl == null)
      {
        _impl = new ContestConfigTemplate();
      }
      _input.RestoreCheckpoint(_head);
      _input.ReadObject(_impl);
      return _impl;
    }

    /// <summary>
    /// Writes nothing; subclasses call it first and then emit their own nested payload.
    /// </summary>
    public override void Write(ProtoOutput _output)
    {
    }
  }
}
