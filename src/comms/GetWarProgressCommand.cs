/*
 * Sends an empty war-progress request. The class also has a helper that appends fake war
 * participants to a list.
 */
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms {
    public class GetWarProgressCommand : WolfServiceCommand {

		public string Clide;

		public GetWarProgressCommand() : base() {
		}

		protected override void Execute(WolfServiceReq req) {
			req.getWarProgress = new ReqGetWarProgress();
		}

		/// <summary>
		/// Entry i gets wins i % 7, losses i % 2, morale 3 minus losses, and points twice the wins.
		/// The first clide has no suffix. For count 3 the points are 0, 2 and 4, so the method
		/// returns 6.
		/// </summary>
		int AddFakePlayers(List<WarPlayerProgressTO> players, bool friendly, int count) {
			var clide = friendly ? "myfriend" : "myenemy";
			int score = 0;
			for(int i = 0;i < count;++i) {
				var losses = i % 2;
				var wins = i % 7;
				var points = wins * 2;
				score += points;
				players.Add(new WarPlayerProgressTO() {
					clide = clide + (i==0 ? string.Empty : i.ToString()),
					losses = losses,
					wins = wins,
					morale = 3-losses,
					points = wins*2,
					name = (friendly ? "Friend " : "Rival ") + i
				});
			}
			return score;
		} 

	}
}
