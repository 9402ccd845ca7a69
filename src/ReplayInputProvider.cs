/*
 * Feeds a recorded battle's inputs back in, grouped by the tick they were recorded on; live input
 * is ignored.
 */
using com.torvinex.wolf.config;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.model;
using UnityEngine;

public class ReplayInputProvider : InputProvider
{
	public Dictionary<uint, List<PlayerInputTO>> inputsByTick = new Dictionary<uint, List<PlayerInputTO>>();
	
	public ReplayInputProvider() { }

	public void PopulateFromTO(IEnumerable<PlayerInputTO> inputs)
	{
		inputsByTick.Clear();
		foreach (PlayerInputTO input in inputs)
		{
			List<PlayerInputTO> inputList;
			// Inputs that share a tick keep their original order within that tick's list.
			if(!inputsByTick.TryGetValue(input.tickNumber, out inputList))
			{
				inputList = new List<PlayerInputTO>();
				inputsByTick.Add(input.tickNumber, inputList);
			}
			inputList.Add(input);
		}
	}

	public override IEnumerable<PlayerInputTO> GetInputs(uint tickNumber)
	{
		List<PlayerInputTO> list;
		inputsByTick.TryGetValue(tickNumber, out list);
		// Null for ticks without inputs, which Tick skips.
		return list;
	}

	protected override void AddInput(PlayerInputTO input)
	{
	}

	public override void InitialEntitiesPopulated()
	{
		base.InitialEntitiesPopulated();
		
		var replaySetup = World.Setup as ReplayWorldSetup;
		
		BattleResultTO result = replaySetup.resultTo;
		PlayerInputTO input = result.replay.inputs.FirstOrDefault();
		if (input != null)
		{
			// Starts 30 ticks before the first input, with a floor of 0: tick 100 gives 70 and
			// tick 12 gives 0. The float subtraction keeps the unsigned tick from wrapping.
			World.TickNumber = (uint)Mathf.Max(0f, input.tickNumber - 30f);
		}

		if (result != null)
		{
			if (World.AttackerState != null)
			{
				World.AttackerState.PopulateFromSetupTo(result.replay);
			}
		}
	}
}
