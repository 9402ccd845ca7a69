/*
 * Fills one row of a recommended alliances list from an AllianceTO, covering name, verified badge,
 * honour, type, member count and emblem. Set keeps the transfer object and builds AlliancePerks
 * from it to get the member limit. AllianceClicked later turns the stored object into an Alliance
 * and opens its profile dialog, so Set must be called before a click.
 */
using com.torvinex.wolf.config;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.model;

	public sealed class AllianceRecommendedItem : MonoBehaviour
	{
		[SerializeField]
		private UILabel allianceNameLabel;

		[SerializeField]
		private UISprite verifiedIcon;

		[SerializeField]
		private UILabel allianceType;

		[SerializeField]
		private UILabel membersCountLabel;

		[SerializeField]
		private EmblemSymbol emblem;

		[SerializeField]
		private ResourceAmountSymbol honour;

		private com.torvinex.wolf.model.AllianceTO trackedAlliance;

		private AlliancePerks trackedPerks;

		/// <summary>
		/// Each label is filled only if it is assigned.
		/// </summary>
		public void Set(com.torvinex.wolf.model.AllianceTO alliance)
		{
			trackedAlliance = alliance;
			trackedPerks = new AlliancePerks();
			trackedPerks.PopulateFromTO(alliance);
			if (allianceNameLabel != null)
			{
				allianceNameLabel.text = alliance.name;
			}
			if ((bool)verifiedIcon)
			{
				// Any non-zero verification value shows the badge, as long as an icon is
				// configured; otherwise the badge is disabled.
				if (alliance.verification != 0 && Config.UIConfig.verifiedAllianceIcon != null)
				{
					ResourceLoader.Instance.LoadInto(verifiedIcon, Config.UIConfig.verifiedAllianceIcon, true);
					verifiedIcon.enabled = true;
				}
				else
				{
					verifiedIcon.enabled = false;
				}
			}
			if (honour != null)
			{
				honour.Set(ResourceType.Honour, alliance.honor);
			}
			if (allianceType != null)
			{
				string text = AllianceTypeName(alliance);
				// An unrecognised type gives an empty string, and in that case the label is left
				// as it was.
				if (!string.IsNullOrEmpty(text))
				{
					PopulateUtil.Populate(allianceType, text);
				}
			}
			if (membersCountLabel != null)
			{
				// The limit comes from the perks built above, so "12/25 Members" would mean
				// membersCount 12 and a perk maximum of 25.
				PopulateUtil.Populate(membersCountLabel, Lang.Tran("alliance-members-count-total-short", new Dictionary<string, string>
				{
					{
						"count",
						alliance.membersCount.ToString()
					},
					{
						"total",
						trackedPerks.GetMaxMembers().ToString()
					}
				}, "[count]/[total] Members"));
			}
			if (emblem != null)
			{
				emblem.Setup(alliance);
			}
		}

		private string AllianceTypeName(AllianceTO alliance)
		{
			switch (alliance.type)
			{
				case AllianceTO.AllianceType.Open:
					return Lang.Tran("alliance-type-open", "TYPE: OPEN");
				case AllianceTO.AllianceType.Closed:
					return Lang.Tran("alliance-type-close", "TYPE: CLOSE");
				case AllianceTO.AllianceType.ByRequest:
					return Lang.Tran("alliance-type-request", "TYPE: BY REQUEST");
				default:
					return string.Empty;
			}
		}

		public void AllianceClicked()
		{
			// A new Alliance is built from the stored transfer object each time, so the profile
			// dialog sees this row's data and not the session's alliance object.
			Alliance alliance = new Alliance(trackedAlliance.nameId.ToString(), trackedAlliance.name, true);
			alliance.PopulateFromTO(trackedAlliance);
			AllianceProfileDialog.Show(alliance);
		}
	}
