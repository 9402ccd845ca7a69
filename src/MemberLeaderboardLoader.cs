/*
 * Lists the user's alliance members in one load rather than in pages: the first request uses
 * Members, or the alliance's already loaded members, or loads them, then sorts by honor and hands
 * the list to RecieveNextRequest. Cells are marked selected when their member's role matches the
 * role set with SetAllianceRole.
 */
using UnityEngine;
using System.Collections.Generic;

using comms;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using com.torvinex.wolf.commands;

internal class MemberLeaderboardLoader : LeaderboardLoader<AllianceMember>
{
    public List<AllianceMember> Members;
	
	public override string trackingTag {
		get {
			return "leaderboard_member_tab";
		}
	}
	
    private bool alreadySent = false;

	private AllianceRole selectedRole;
	public void SetAllianceRole(AllianceRole role) {
		this.selectedRole = role;
	}

    protected override void SendNextRequest(int offset) {
        // Every later offset is ignored, so after the first call requesting stays true and
        // RequestNext sends nothing more.
        if(alreadySent) {
            // Already loaded
            return;
        }
        alreadySent = true;

		Alliance myAlliance = Session.Instance.MyAlliance;
		if(Members == null && myAlliance != null && myAlliance.Members.Loaded) {
			Members = myAlliance.Members.AllMembers;
		}

        if(Members != null) {
            SortMembers();

            RecieveNextRequest(Members);
        }
        else {
            // With no alliance nothing is loaded and no response arrives.
            if(myAlliance != null) {
                myAlliance.Members.Load(
                    delegate {
						if(this) {
							Members = myAlliance.Members.AllMembers;

							SortMembers();

							RecieveNextRequest(Members);
						}
                    },
                    OnOffline);
            }
        }
    }

    private void SortMembers() {
        // Sorts a copy so the alliance's own member list keeps its order; highest honor first,
        // ties by ordinal clide. E.g. honors 500 and 300 compare as 300 - 500 = -200, placing the
        // 500 member first.
        Members = new List<AllianceMember>(Members);
        Members.Sort(
            delegate (AllianceMember a, AllianceMember b) {
                if(b.Honor == a.Honor) {
                    return string.Compare(a.Clide, b.Clide, System.StringComparison.Ordinal);
                }
                return b.Honor - a.Honor;
            });
    }

    protected override GameObject PopulateTableCell(SAPooledUITable table, AllianceMember data, int cellIndex) {
        LeaderboardItem cell = table.GetPooledInstance<LeaderboardItem>(Prefab);

        cell.Populate(data, cellIndex);

		if(OnItemClicked != null) {
            cell.SetOnClickCallback(delegate {
                OnItemClicked(cell);
            });
            // With a role selected, a click runs the callback directly instead of offering the
            // kick choice.
            if(selectedRole != null) {
				cell.DoCallbackDirectly = true;
			}
        }

        OnPopulatedCellIndex(cellIndex);

		// Selection is only touched when a role is set; otherwise a pooled cell keeps its previous
		// selected state.
		if(selectedRole != null && cell != null && data != null) {
			if(selectedRole == data.Role) {
				cell.SetSelected(true);
			} else {
				cell.SetSelected(false);
			}
		}

        return cell.gameObject;
    }
}
