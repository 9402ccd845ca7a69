/*
 * Maps one RewardSourceType to a reward dialog asset id. The id is resolved to a UnityAsset from
 * GameConfig on first use and cached.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Reward dialog prefab used for rewards of one source type.
	/// </summary>
	public class RewardDialogByType : RakshaItem {
		[DefaultValue(RewardSourceType.UnknownRewardSourceType)]
		public RewardSourceType type;
		[DefaultValue("")]
		public string rewardDialog_id = string.Empty;

		public RewardDialogByType() : base() {
		}

		public RewardDialogByType(RakshaRoot root) : base(root) {
		}

		/// <summary>
		/// Looked up again only when _IsPropertyDirty reports the cache as stale for
		/// rewardDialog_id.
		/// </summary>
		[JsonIgnore]
		public UnityAsset rewardDialog {
			get {
				if (_IsPropertyDirty(_rewardDialog, rewardDialog_id)) {
					_rewardDialog = GetDb<GameConfig>().GetUnityAssetById(rewardDialog_id);
				}
				return _rewardDialog;
			}
		}
		private UnityAsset _rewardDialog;

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: type = (RewardSourceType)_input.ReadUint(); break;
				case 2: rewardDialog_id = _input.ReadString(); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			// The type is stored as its uint value and omitted when 0.
			if (type != 0) _output.Write(1, (uint)type);
			if (!string.IsNullOrEmpty(rewardDialog_id)) _output.Write(2, rewardDialog_id);
		}
	}
}
