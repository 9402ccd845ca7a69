/*
 * Bundles the data for a replay: a BattleResultTO (key 1), a VillageLayout (key 2) and a
 * TroopLevelsTO (key 3). Each is read with ReadObject and stays null when its key is absent. Write
 * emits only the non-null parts, so a partly filled reply round-trips with the missing parts still
 * null, and callers must check each before use.
 */
using UnityEngine;
using System.ComponentModel;
using raksha;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.commands
{
	public class RespReplay : ProtoItem
	{
		[DefaultValue (null)]
		public BattleResultTO battleResult;

		[DefaultValue (null)]
		public VillageLayout villageLayout;

		[DefaultValue (null)]
		public TroopLevelsTO troopLevels;
		
		public RespReplay ()
		{
		}

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				battleResult = (BattleResultTO)_input.ReadObject (typeof(BattleResultTO));
				break;
			case 2:
				villageLayout = (VillageLayout)_input.ReadObject (typeof(VillageLayout));
				break;
			case 3:
				troopLevels = (TroopLevelsTO)_input.ReadObject (typeof(TroopLevelsTO));
				break;	
			default:
				_input.Skip ();
				break;
			}
		}
		
		public override void Write (ProtoOutput _output)
		{

			if (battleResult != null) {
				_output.Write (1u, battleResult);
			}
			if (villageLayout != null) {
				_output.Write (2u, villageLayout);
			}
			if (troopLevels != null) {
				_output.Write (3u, troopLevels);
			}
		}
	}
}
