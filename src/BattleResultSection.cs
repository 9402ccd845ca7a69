/*
 * Tags a result-screen section with a battle category and maps a BattleDirector to that category,
 * so BattleResultScreen can enable the matching section.
 */
using UnityEngine;

	public class BattleResultSection : MonoBehaviour
	{
		public enum EBattleType
		{
			Unknown,
			PVP,
			PVE,
			War,
			DefenceReplay,
		}
		
		[SerializeField]
		internal EBattleType battleType;
		
		internal static EBattleType GetBattleType (BattleDirector director) {
			// Defending takes priority over the setup's battle type. Campaign maps to PVE, war to
			// War, and both PvP and point events to PVP; anything else is Unknown.
			if(director.UserOnDefense)
			{
				return EBattleType.DefenceReplay;
			}
			
			switch(director.Setup.GetBattleType())
			{
				case com.torvinex.wolf.config.BattleType.BTCampaign:
					return EBattleType.PVE;
				case com.torvinex.wolf.config.BattleType.BTWar:
					return EBattleType.War;
				case com.torvinex.wolf.config.BattleType.BTPvP:
				case com.torvinex.wolf.config.BattleType.BTPointEvent:
					return EBattleType.PVP;
			}
			
			return EBattleType.Unknown;
		}
	}
