/*
 * Base for sources of player commands in a battle. The Add methods fire the deploy trigger where
 * needed, wrap each action in a PlayerInputTO and hand it to AddInput. Each Tick asks the subclass
 * for the current tick's inputs and lets every input recorder see them before and after they are
 * applied. In between, it passes the inputs in order to the world's input processor.
 */
using com.torvinex.wolf.model;
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public abstract class InputProvider : TileWorldComponent
{
	protected int squadIndex;
	private int inputsCount;

	protected InputProvider() { }
	
	public void TrackCamera(PlayerInputTO tracking)
	{
		AddInput(tracking);
	}

	public void AddTroopDeploy(float x, float y, TroopTemplate troop, int techniqueLevel)
	{
		if (troop != null)
		{
			// The trigger only fires for a non-null troop.
			World.Triggers.TriggerDeployEvent(false, troop.id, true);
		}
	
		PlayerInputTO input = new PlayerInputTO();
		input.type = PlayerInputTO.Type.DeployTroop;
		input.deployTroop = new PlayerInputDeployTroopTO();
		// A null troop still produces an input, with a null troop id.
		input.deployTroop.troopId = troop != null ? troop.id : null;
		input.deployTroop.x = x;
		input.deployTroop.y = y;
		input.deployTroop.techniqueLevel = techniqueLevel;
	
		AddInput(input);
	}

	/// <summary>
	/// boost must be non-null, because its id is read for both the trigger and the input.
	/// </summary>
	public void AddBoostDeploy(int x, int y, BattleBoost boost)
	{
		World.Triggers.TriggerDeployEvent(true, boost.id, true);
		
		PlayerInputTO input = new PlayerInputTO();
		input.type = PlayerInputTO.Type.DeployBoost;
		input.deployBoost = new PlayerInputDeployBattleBoostTO();
		input.deployBoost.x = x;
		input.deployBoost.y = y;
		input.deployBoost.boostId = boost.id;
	
		AddInput(input);
	}

	public void AddTechnique(string troopId, float x, float y)
	{
		World.Triggers.TriggerDeployEvent(true, troopId, true);

		PlayerInputTO input = new PlayerInputTO();
		input.type = PlayerInputTO.Type.UnitTechnique;
		input.unitTechnique = new PlayerInputUnitTechniqueTO();
		input.unitTechnique.x = x;
		input.unitTechnique.y = y;
		input.unitTechnique.troopId = troopId;
	
		AddInput(input);
	}

	public void AddBattleEnded()
	{
		PlayerInputTO input = new PlayerInputTO();
		input.type = PlayerInputTO.Type.Ended;
	
		AddInput(input);
	}

	protected abstract void AddInput(PlayerInputTO input);

	public abstract IEnumerable<PlayerInputTO> GetInputs(uint tickNumber);
	
	public override void Tick(float deltaTime)
	{
		IEnumerable<PlayerInputTO> comandsForTick = GetInputs(World.TickNumber);
		// A null result means there is nothing for this tick, and the recorders are not called.
		if(comandsForTick != null)
		{
			InputProcessor inputProcessor = World.InputProcessor;
			// Recorders see the batch once before any input is applied and again after all of them
			// are.
			World.ForEachComponent<BaseInputRecorder>((component) => component.InputsPreApply(comandsForTick));
			foreach (PlayerInputTO input in comandsForTick)
			{
				inputsCount++;
				inputProcessor.Process(input);
			}
			World.ForEachComponent<BaseInputRecorder>((component) => component.InputsPostApply(comandsForTick));
		}
	}
}
