/*
 * Settings for one leaderboard panel: a leaderboard type, an entry count, a showMyPosition flag,
 * an item prefab id, a title and an enabled flag. The prefab id is resolved to a UnityAsset
 * through GameConfig and cached while _IsPropertyDirty reports no change.
 */
using System;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
    public class LeaderboardDashboardConfig : RakshaItem
    {
        /// <summary>
        /// Has no DefaultValue and is always written under key 1, even when it is the enum's zero
        /// value.
        /// </summary>
        public LeaderboardType type;
        [DefaultValue(0)]
        public Int32 numberOfEntries;
        [DefaultValue(false)]
        public Boolean showMyPosition;
        [DefaultValue("")]
        public String DashboardItemPrefab_id = string.Empty;
        [DefaultValue("")]
        public String title = string.Empty;
        [DefaultValue(false)]
        public Boolean enabled;
        public LeaderboardDashboardConfig() : base() {
        }
        public LeaderboardDashboardConfig(RakshaRoot root) : base(root) {
        }
        private UnityAsset _DashboardItemPrefab;
        [JsonIgnore]
        public UnityAsset DashboardItemPrefab {
            get {
                if (_IsPropertyDirty(_DashboardItemPrefab, this.DashboardItemPrefab_id)) {
                    _DashboardItemPrefab = GetDb<GameConfig>().GetUnityAssetById(this.DashboardItemPrefab_id);
                }
                return _DashboardItemPrefab;
            }
        }

        protected override void ReadKey(int _key, ProtoInput _input )
        {
            switch (_key)
            {
            case 1:
                type = (LeaderboardType)_input.ReadUint();
                break;
            case 2:
                // Read with ReadIntZ to pair with WriteZ in Write; 0 is not written, so a missing
                // key 2 reads back as 0.
                numberOfEntries = _input.ReadIntZ();
                break;
            case 3:
                showMyPosition = _input.ReadBool();
                break;
            case 4:
                DashboardItemPrefab_id = _input.ReadString();
                break;
            case 5:
                title = _input.ReadString();
                break;
            case 6:
                enabled = _input.ReadBool();
                break;
            default:
                _input.Skip();
                break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, (UInt32)type);
            if (numberOfEntries != 0) {
                _output.WriteZ(2, numberOfEntries);
            }
            // Both booleans default to false and are written only when true, so a missing key 3 or
            // 6 reads back as false.
            if (showMyPosition) {
                _output.Write(3, showMyPosition);
            }
            if (!String.IsNullOrEmpty(DashboardItemPrefab_id)) {
                _output.Write(4, DashboardItemPrefab_id);
            }
            // The title is skipped only when it equals the empty string.
            if (title != string.Empty) {
                _output.Write(5, title);
            }
            if (enabled) {
                _output.Write(6, enabled);
            }
        }
    }
}
