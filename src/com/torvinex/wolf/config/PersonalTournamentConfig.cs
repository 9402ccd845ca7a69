/*
 * Holds the personal-tournament contest config: a fight count used for scoring and two dialog
 * asset ids, stored as a nested message under key 4. As in the sibling configs, _rwself picks the
 * key numbering. Outside the nested message, key 4 re-enters this object and other keys go to
 * ContestConfigTemplate; inside it, keys 3, 4 and 5 are the fields. The dialog properties resolve
 * their ids through GameConfig when read.
 */
using JsonFx.Json;
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
  // Class PersonalTournamentConfig
  public class PersonalTournamentConfig : ContestConfigTemplate
  {
    public PersonalTournamentConfig()
    {
    }

    public PersonalTournamentConfig(RakshaRoot root)
      : base(root)
    {
    }

    // Property leaderboardDialog
    [JsonIgnore]
    public UnityAsset leaderboardDialog
    {
      get
      {
        if (_IsPropertyDirty(_leaderboardDialog, this.leaderboardDialog_id))
        {
          this._leaderboardDialog = this.GetDb<GameConfig>().GetUnityAssetById(this.leaderboardDialog_id);
        }
        return _leaderboardDialog;
      }
    }

    // Property finishedDialog
    [JsonIgnore]
    public UnityAsset finishedDialog
    {
      get
      {
        if (_IsPropertyDirty(_finishedDialog, this.finishedDialog_id))
        {
          this._finishedDialog = this.GetDb<GameConfig>().GetUnityAssetById(this.finishedDialog_id);
        }
        return _finishedDialog;
      }
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
      if (this._rwself)
      {
        switch (_key)
        {
          case 3:
            // Signed Z-form value; Write uses WriteZ for the same key.
            this.fightsForScoring = _input.ReadIntZ();
            break;

          // Inside the nested message, key 4 is leaderboardDialog_id, not the outer payload key;
          // only the flag tells them apart.
          case 4:
            this.leaderboardDialog_id = _input.ReadString();
            break;

          case 5:
            this.finishedDialog_id = _input.ReadString();
            break;

          default:
            _input.Skip();
            break;
        }
      }
      else if (_key == 4)
      {
        this._rwself = true;
        _input.ReadObject(this);
        this._rwself = false;
      }
      else
      {
        base.ReadKey(_key, _input);
      }
    }

    public override void Write(ProtoOutput _output)
    {
      if (!this._rwself)
      {
        // Outer call: the base writes nothing. This object is then written as the key-4 field with
        // the flag set, so the nested Write emits only keys 3 to 5.
        base.Write(_output);
        this._rwself = true;
        _output.Write(4u, this);
        this._rwself = false;
        return;
      }
      // Zero, the initialiser, is omitted; any other count, negative ones included, is written
      // under key 3.
      if (this.fightsForScoring != 0)
      {
        _output.WriteZ(3u, this.fightsForScoring);
      }
      if (!string.IsNullOrEmpty(this.leaderboardDialog_id))
      {
        _output.Write(4u, this.leaderboardDialog_id);
      }
      if (string.IsNullOrEmpty(this.finishedDialog_id))
      {
        return;
      }
      _output.Write(5u, this.finishedDialog_id);
    }

    [DefaultValue("")]
    public string leaderboardDialog_id = string.Empty;

    [DefaultValue("")]
    public string finishedDialog_id = string.Empty;

    [DefaultValue(0)]
    public int fightsForScoring;

    private UnityAsset _leaderboardDialog;

    private UnityAsset _finishedDialog;

    private bool _rwself;
  }
}
