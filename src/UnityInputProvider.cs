/*
 * Buffers live inputs until the next Tick collects them.
 */
using System.Collections.Generic;
using com.torvinex.wolf.model;

public class UnityInputProvider : InputProvider
{
	private List<PlayerInputTO> inputs = new List<PlayerInputTO>();
	
	public UnityInputProvider() { }

	public override IEnumerable<PlayerInputTO> GetInputs(uint tickNumber)
	{
		List<PlayerInputTO> returnedInputs = inputs;
		foreach (PlayerInputTO o in returnedInputs)
		{
			// Each input is stamped with the tick it is applied on, and a fresh list takes over so
			// that later inputs wait for the next tick.
			o.tickNumber = tickNumber;
		}
		inputs = new List<PlayerInputTO>();
		return returnedInputs;
	}

	protected override void AddInput(PlayerInputTO input)
	{
		input.tickNumber = World.TickNumber;
		inputs.Add(input);
	}
}
