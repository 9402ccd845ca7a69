/*
 * Handlers that an action runner dispatches by action type to change the current battle world:
 * HUD, camera, pause, variables, game events, ability casts, troop deployment, mana, battle rules,
 * and battle start or end. RegisterTo wires each handler into a runner. Most handlers return
 * silently when there is no primary TileWorld; camera shake and tutorial gifts check other state
 * instead. Delayed work runs either as a task started on a world owner's entity or as a Unity
 * coroutine on the session.
 */
using comms;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.config;

//
// Actions that affect the state of the game world.
//
public class WorldActions  {
    
    public WorldActions() {
    }

    /// <summary>
    /// Each handler is keyed by its action class; an action type not registered here is not handled
    /// by this class.
    /// </summary>
    public void RegisterTo(ActionsRunner runner) {
        runner.Register<SetHudAction>(SetHudAction);
        runner.Register<WorldAbilityAction>(WorldAbilityAction);
        runner.Register<WorldDeployTroopAction>(WorldDeployTroopAction);
        runner.Register<WorldVariableAction>(WorldVariableAction);
        runner.Register<WorldGameEventAction>(WorldGameEventAction);
        runner.Register<WorldWaitAction>(WorldWaitAction);
        runner.Register<WorldPauseAction>(WorldPauseAction);  
        runner.Register<PanCameraAction>(PanCameraAction);
        runner.Register<LockCameraAction>(LockCameraAction);
        runner.Register<ShakeCameraAction>(ShakeCameraAction);
        runner.Register<SetDeployZone>(SetDeployZone);
        runner.Register<ZoomCameraAction>(ZoomCameraAction);
        runner.Register<ManaAction>(ManaAction);
        runner.Register<UseBoostAction>(UseBoostAction);
        runner.Register<ClaimTutorialGiftAction>(ClaimTutorialGiftAction);
        runner.Register<WorldBattleParamsAction>(WorldBattleParamsAction);
        runner.Register<EndBattleAction>(EndBattleAction);
        runner.Register<SetTroopSelectionAction>(SetTroopSelectionAction);
        runner.Register<StartBattleAction>(StartBattleAction);
    }

    /// <summary>
    /// Shared guard: a handler that finds no primary world does nothing and reports no error.
    /// </summary>
    private bool NoWorld(){
        return TileWorld.Primary == null;
    }

    /// <summary>
    /// The action object itself is handed to the display bridge; the pan, zoom and lock handlers do
    /// the same with their own bridge properties.
    /// </summary>
    void SetHudAction(SetHudAction action){
        if(NoWorld()){
            return;
        }
        TileWorld.Primary.DisplayBridge.Hud = action;
    }

    void WorldVariableAction(WorldVariableAction action) {
        if(NoWorld()){
            return;
        }
        TileWorld.Primary.Triggers.WorldVariableAction(action);
    }

    void WorldGameEventAction(WorldGameEventAction action) {
        if(NoWorld()){
            return;
        }
        TileWorld.Primary.Triggers.TriggerGameEvent(action.type);
    }

    /// <summary>
    /// The caster entity is both source and target. The action's x and y form the target point, and
    /// z is 0.
    /// </summary>
    void WorldAbilityAction(WorldAbilityAction action){
        if(NoWorld()){
            return;
        }
        
        TileWorld world = TileWorld.Primary;
        WorldEntityOwners owners = world.Owners;
        EntityOwner prospectiveOwner = owners.UserOwner;
        EntityOwner caster = prospectiveOwner;
        // An enemy cast takes owner 0, or owner 1 when owner 0 is the user. For example, with the
        // user at index 0, owner 1 casts.
        if(action.caster == AbilityTargets.Enemy) {
            caster = owners.GetOwner(0);
            if (caster == prospectiveOwner) {
                caster = owners.GetOwner(1);
            }
        }
        CastData castData = new CastData(caster.Entity, caster.Entity, new UnityEngine.Vector3(action.x, action.y));
        foreach (AbilityTemplate ability in action.abilities){
            caster.Abilities.CastCustomAbilityImmediately(ability, castData);            
        }
    }

    void WorldDeployTroopAction(WorldDeployTroopAction action){
        if(NoWorld()){
            return;
        }
        
        TileWorld world = TileWorld.Primary;
        
        // The attacking flag picks which side the troop joins.
        EntityOwner owner = action.attacking ? 
                                world.OffensiveOwner :
                                world.DefensiveOwner;

        // The troop is swapped for its faction equivalent before being registered or spawned.
        TroopTemplate troop = TroopForFaction(action.troop, owner.Faction);

        // The view's model factory learns about the troop before it spawns.
        if(WorldView.Current != null && WorldView.Current.EntityModelFactory != null) {
            WorldView.Current.EntityModelFactory.RegisterTroop(troop);
        }

        // A delay of zero or less spawns at once; otherwise a task on the owner's entity spawns it
        // later.
        if (action.delay <= 0f) {
            AddTroop(troop, owner, action.x, action.y, world);
        } else {
            owner.Entity.StartTask(WorldWaitToDeployTask(
                action.delay, troop, owner, action.x, action.y), owner);
        }
    }

    /// <summary>
    /// Returns the faction's equivalent troop, or the given troop when the faction is null or has
    /// no equivalent.
    /// </summary>
    public static TroopTemplate TroopForFaction(TroopTemplate troop, FactionConfig faction){
        TroopTemplate result = troop;
        if(faction != null) {
            result = EntityConfigUtils.GetEquivalentTroopForFaction(troop, faction);
            if(result == null) {
                result = troop;
            }
        }
        return result;
    }

    /// <summary>
    /// The delay is yielded as a float to the task started by StartTask. The world is checked again
    /// afterwards in case it went away during the wait.
    /// </summary>
    IEnumerator WorldWaitToDeployTask(float seconds, TroopTemplate troop, EntityOwner owner, float x, float y){
        yield return seconds;
        if (!NoWorld()) {
            TileWorld world = TileWorld.Primary;
            AddTroop(troop, owner, x, y, world);
        }
    }

    /// <summary>
    /// The troop is created at the landing position worked out for the target point, not at the
    /// point itself. If the new entity has an EntityEntrance, its entrance toward x,y is started.
    /// The landing pad output is unused, and a null entity from the factory is skipped.
    /// </summary>
    static void AddTroop(TroopTemplate troop, EntityOwner owner, float x, float y, TileWorld world) {
        LandingPadTemplate nullPad;
        UnityEngine.Vector3 entrancePosition = TileWorldUtils.CalculateLandingPositionForShuttle(x, y, world, out nullPad);

        TileEntity entity = world.Factory.Add(troop, owner, 0, 
            entrancePosition.x, 
            entrancePosition.y, 0);
        if(entity != null) {
            EntityEntrance entrance = entity.FindComponent<EntityEntrance>();
            if(entrance != null) {
                // Try having them enter on the tile we're flying to
                entrance.StartEntrance(x, y);
            }
        }
    }

    /// <summary>
    /// A world is required even for the coroutine branch. World-bound waits run as a task on the
    /// user owner, or on the offensive owner when there is no user owner. Other waits use a session
    /// coroutine. Both run the nested actions after the delay.
    /// </summary>
    void WorldWaitAction(WorldWaitAction action){
        TileWorld world = TileWorld.Primary;
        if(world == null) {
            return;
        }

        if (action.worldBound) {
            EntityOwner owner = world.Owners.UserOwner;
            if(owner == null) {
                owner = world.OffensiveOwner;
            }
            owner.Entity.StartTask(WorldWaitTask(action), owner);
        } else {
            Session.Instance.StartCoroutine(WaitCoroutine(action));
        }
    }

    /// <summary>
    /// Yields the raw seconds to the entity task system, unlike WaitCoroutine, which uses Unity's
    /// WaitForSeconds.
    /// </summary>
    IEnumerator WorldWaitTask(WorldWaitAction action){
        yield return action.seconds;
        Session.Instance.Actions.Run(action.actions);
    }

    IEnumerator WaitCoroutine(WorldWaitAction action){
        yield return new UnityEngine.WaitForSeconds(action.seconds);
        Session.Instance.Actions.Run(action.actions);
    }

    void WorldPauseAction(WorldPauseAction action){
        if(NoWorld()){
            return;
        }
        TileWorld.Primary.Paused = action.pause;
    }

    void PanCameraAction(PanCameraAction action) {
        if(NoWorld()){
            return;
        }
        TileWorld.Primary.DisplayBridge.Panning = action;
    }

    void ZoomCameraAction(ZoomCameraAction action) {
        if(NoWorld()) {
            return;
        }
        TileWorld.Primary.DisplayBridge.CameraZooming = action;
    }

    void LockCameraAction(LockCameraAction action) {
        if(NoWorld()){
            return;
        }
        TileWorld.Primary.DisplayBridge.CameraLocking = action;
    }

    /// <summary>
    /// Shake depends on a current WorldView, not on the primary world.
    /// </summary>
    void ShakeCameraAction(ShakeCameraAction action) {
        if(WorldView.Current) {
            WorldView.Current.Camera.Shake(action.intensity, action.time);
        }
    }

    void SetDeployZone(SetDeployZone zone) {
        if(NoWorld()) {
            return;
        }
        TileWorld.Primary.Inputs.SetDeployRect(zone);
    }
    
    /// <summary>
    /// Only logs an error when attacker state exists; no boost is applied.
    /// </summary>
    void UseBoostAction(UseBoostAction action) {
        if(NoWorld()){
            return;
        } 
        WorldAttackerState state = TileWorld.Primary.AttackerState;
        if(state != null) {
            Logger.ErrorCh("actions", ErrorCodes.Actions, "Using boost action no longer supported");
        }
    }

    /// <summary>
    /// Needs a profile rather than a world. It enqueues a claim command when the action carries a
    /// gift.
    /// </summary>
    void ClaimTutorialGiftAction(ClaimTutorialGiftAction action) {
        if(!Session.HasProfile) {
            return;
        }
        TutorialGift gift = action.gift;
        if(gift != null) {
            Logger.DebugCh("actions", "Claiming gift id " + gift.id);
            ClaimTutorialGiftCommand.CreateAndEnqueue(gift);
        }
    }

    /// <summary>
    /// Each BooleanOrDontCare field replaces the current value only when it is not DontCare.
    /// Without a director, the director fields are skipped and the result-screen setting still
    /// applies. If loseIfNoTroopsLeft was set, a warning is logged instead and nothing changes.
    /// </summary>
    void WorldBattleParamsAction(WorldBattleParamsAction action) {
        if(NoWorld()) {
            return;
        }
        TileWorld world = TileWorld.Primary;

        BattleDirector director = world.FindComponent<BattleDirector>();
        if(director == null && action.loseIfNoTroopsLeft != BooleanOrDontCare.DontCare) {
            Logger.WarnCh("actions", "Couldn't find director to run action ", this);
            return;
        }

        if(director != null) {
            director.LoseIfNoTroops = ConfigUtils.NewValueIfWeCare(director.LoseIfNoTroops, action.loseIfNoTroopsLeft);
            director.WinFromCastleDestroy = ConfigUtils.NewValueIfWeCare(director.WinFromCastleDestroy, action.winFromCastleDestroy);
        }
        world.Setup.ShowResultScreen = ConfigUtils.NewValueIfWeCare(world.Setup.ShowResultScreen, 
                                                                    action.showResultScreen);
    }

    void EndBattleAction(EndBattleAction action) {
        if(NoWorld()) {
            return;
        }
        TileWorld world = TileWorld.Primary;

        BattleDirector director = world.FindComponent<BattleDirector>();
        // An already finished battle is left alone. When attackerWon is DontCare, the current
        // winner is kept before ending.
        if(director != null && director.Stage != BattleDirectorStage.Finished) {
            director.AttackerWon = ConfigUtils.NewValueIfWeCare(director.AttackerWon,
                                                                        action.attackerWon);
            director.OnEndedInput();
        }
    }

    void StartBattleAction(StartBattleAction action) {
        if(NoWorld()) {
            return;
        }
        TileWorld world = TileWorld.Primary;

        BattleDirector director = world.FindComponent<BattleDirector>();
        // A battle is started only from NotStarted, so repeated starts are ignored.
        if(director != null && director.Stage == BattleDirectorStage.NotStarted) {
            director.DebugStart();
        }
    }

    void ManaAction(ManaAction action) {
        if(NoWorld()) {
            return;
        }

        WorldAttackerState attacker = TileWorld.Primary.AttackerState;
        if(attacker != null) {
            // Setting is done as a delta through AddMana. With Mana at 30, setting 50 adds 20 and
            // setting 10 adds -20.
            if(action.add) {
                attacker.AddMana(action.value, null);
            } else {
                attacker.AddMana(action.value - attacker.Mana, null);
            }
        }
    }

    void SetTroopSelectionAction(SetTroopSelectionAction action){
        if(NoWorld()) {
            return;
        }
        
        TileWorld world = TileWorld.Primary;
        BattleDirector director = world.FindComponent<BattleDirector>();

        if(director != null) {
            // Setting the valid troop list
            List<string> classList = new List<string>();
            // A reset installs an empty list. Otherwise a non-empty list installs the ids of its
            // non-null entries. An empty list without a reset leaves the director's current list
            // unchanged.
            if(action.resetClassList == BooleanOrDontCare.True) {
                director.SetClassList(classList);
            } else if(action.validClassList.Length > 0) {
                for(int i = 0; i < action.validClassList.Length; i++){
                    if(action.validClassList[i] != null) {
                        classList.Add(action.validClassList[i].id);
                    }
                }
                director.SetClassList(classList);
            }
        }
    }
}
