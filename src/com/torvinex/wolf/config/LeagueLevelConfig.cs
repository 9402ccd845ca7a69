/*
 * Config for one league level: an id, a level number, a progress cap, a name, an icon asset id, a
 * battle cost resource, a contest id and the contest stage that carries rewards. The icon and
 * contest properties resolve their ids through GameConfig and keep the cached result until
 * _IsPropertyDirty reports a mismatch. ReadKey and Write map the fields to keys 1 to 8.
 */
using System;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
    public class LeagueLevelConfig : RakshaItem
    {
        [DefaultValue("")]
        public String id = string.Empty;
        /// <summary>
        /// Has no default and is always written, so level 0 still appears on the wire.
        /// </summary>
        public Int32 level;
        /// <summary>
        /// The omission rule for this field compares against 10000, not 0: a maxProgress of 10000
        /// is left out and the reader keeps its 10000 initializer, while 0 is written as key 3 and
        /// read back as 0.
        /// </summary>
        [DefaultValue(10000)]
        public Int32 maxProgress = 10000;
        [DefaultValue("")]
        public String name = string.Empty;
        [DefaultValue("")]
        public String icon_id = string.Empty;
        /// <summary>
        /// Null means no battle cost; the resource is written as a nested message only when it is
        /// set.
        /// </summary>
        [DefaultValue(null)]
        public Resource battleCost;
        [DefaultValue("")]
        public String contest_id = string.Empty;
        /// <summary>
        /// Compared against ContestStageUnknown on write and carried as a UInt32; with no
        /// initializer, a missing key 8 leaves the enum's zero value.
        /// </summary>
        [DefaultValue(ContestStageType.ContestStageUnknown)]
        public ContestStageType contestStageWithRewards;
        public LeagueLevelConfig() : base() {
        }
        public LeagueLevelConfig(RakshaRoot root) : base(root) {
        }
        private UnityAsset _icon;
        [JsonIgnore]
        public UnityAsset icon {
            get {
                if (_IsPropertyDirty(_icon, this.icon_id)) {
                    _icon = GetDb<GameConfig>().GetUnityAssetById(this.icon_id);
                }
                return _icon;
            }
        }
        private ContestTemplate _contest;
        [JsonIgnore]
        public ContestTemplate contest {
            get {
                if (_IsPropertyDirty(_contest, this.contest_id)) {
                    _contest = GetDb<GameConfig>().GetContestById(this.contest_id);
                }
                return _contest;
            }
        }

        protected override void ReadKey(int _key, ProtoInput _input )
        {
            switch (_key)
            {
            case 1:
                id = _input.ReadString();
                break;
            case 2:
                level = _input.ReadIntZ();
                break;
            case 3:
                maxProgress = _input.ReadIntZ();
                break;
            case 4:
                name = _input.ReadString();
                break;
            case 5:
                icon_id = _input.ReadString();
                break;
            case 6:
                battleCost = (Resource)_input.ReadObject(typeof(Resource));
                break;
            case 7:
                contest_id = _input.ReadString();
                break;
            case 8:
                contestStageWithRewards = (ContestStageType)_input.ReadUint();
                break;
            default:
                _input.Skip();
                break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (!String.IsNullOrEmpty(id)) {
                _output.Write(1, id);
            }
            // Written unconditionally, unlike every other field in this method.
            _output.WriteZ(2, level);
            if (maxProgress != 10000) {
                _output.WriteZ(3, maxProgress);
            }
            if (name != string.Empty) {
                _output.Write(4, name);
            }
            if (!String.IsNullOrEmpty(icon_id)) {
                _output.Write(5, icon_id);
            }
            if (battleCost != null) {
                _output.Write(6, battleCost);
            }
            if (!String.IsNullOrEmpty(contest_id)) {
                _output.Write(7, contest_id);
            }
            if (contestStageWithRewards != ContestStageType.ContestStageUnknown) {
                _output.Write(8, (UInt32)contestStageWithRewards);
            }
        }
    }
}
