/*
 * Applies one player input to the battle world. Listeners of OnPreProcess see the input first, and
 * then its type picks the handler. Camera inputs move the view only when TrackCamera is on. Troop
 * inputs spend the troop and spawn it through the world factory, boost and technique inputs spend
 * resources and cast, and an Ended input logs destruction and tells the battle director. Troop,
 * boost, technique and end inputs are written to the session log before they take effect.
 */
using System;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;
using System.Runtime.CompilerServices;

public class InputProcessor : TileWorldComponent
{
    public InputProcessor() : base()
    {
    }

    private Action<PlayerInputTO> OnPreProcessAction;
    /// <summary>
    /// Adding and removing handlers locks on this instance, so subscribers added at the same time
    /// do not overwrite each other.
    /// </summary>
    public event Action<PlayerInputTO> OnPreProcess
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            OnPreProcessAction += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            OnPreProcessAction -= value;
        }
    }

    public bool TrackCamera { get; set; }

    public void Process(PlayerInputTO input)
    {
        if (OnPreProcessAction != null)
        {
            OnPreProcessAction(input);
        }

        // Input types without a case are ignored.
        switch (input.type)
        {
            case PlayerInputTO.Type.Camera:
                ProcessCamera(input.camera);
                break;
            case PlayerInputTO.Type.DeployTroop:
                DeployTroop(input.deployTroop);
                break;
            case PlayerInputTO.Type.DeployBoost:
                DeployBoost(input.deployBoost);
                break;
            case PlayerInputTO.Type.UnitTechnique:
                DeployTechnique(input.unitTechnique);
                break;
            case PlayerInputTO.Type.Ended:
                var director = World.FindComponent<BattleDirector>();
                if (director != null)
                {
                    // The destruction percent is logged before OnEndedInput, so the log holds the
                    // value at the moment the input arrived.
                    World.WorldSession.RecordLog("END d:{0}", director.GetDestructionDonePercent());
                    director.OnEndedInput();
                }
                break;
        }
    }

    private void DeployTechnique(PlayerInputUnitTechniqueTO unitTechnique)
    {
        World.WorldSession.RecordLog("TT:{0} {1},{2}", unitTechnique.troopId, unitTechnique.x.ToString("0.00"), unitTechnique.y.ToString("0.00"));

        var troop = World.GetOffensiveTroopById(unitTechnique.troopId);
        if (troop != null && troop.Technique != null)
        {
            if (troop.TemplateAsTroop != null)
            {
                var template = EntityConfigUtils.GetTechnique(troop.TemplateAsTroop);
                if (template != null && template.dummyTarget != null)
                {
                    // A technique with a dummy target places it at the target point on the
                    // defending side. Because -1 is not zero, Create keeps it as the id.
                    World.Factory.Add(template.dummyTarget, World.DefensiveOwner, -1, unitTechnique.x, unitTechnique.y);
                }
            }

            World.AttackerState.SpendMana(troop.Technique.GetManaCost());
            troop.Technique.StartTechnique(unitTechnique.x, unitTechnique.y);
        }
    }

    private void ProcessCamera(PlayerInputCameraTO camera)
    {
        if (TrackCamera && camera != null && camera.tickCount != 0)
        {
            // Playback time is the recorded tick count times the tick length; for example, 11
            // ticks at 0.05 gives 0.55. A count of 1, as in the first camera input, jumps to the
            // view instantly.
            float time = World.TickDeltaTime * camera.tickCount;
            if (camera.tickCount == 1)
            {
                time = 0;
            }
            WorldView.Current.Camera.SoftPanToPosition(camera.x, camera.y, time, null);
            WorldView.Current.Camera.AnimateCameraHeight(camera.fov, time, null);
        }
    }

    private void DeployTroop(PlayerInputDeployTroopTO deployTroop)
    {
        if (deployTroop == null)
        {
            return;
        }

        World.WorldSession.RecordLog("TROOP {0}", deployTroop.troopId);
        var troopTemplate = World.AttackerState.GetDeployableTroop(deployTroop.troopId);

        // An unknown troop id and a troop that cannot be spent are only logged.
        if (troopTemplate != null)
        {
            if (World.AttackerState.SpendTroop(troopTemplate))
            {
                // The troop gets a new unique id, lands at the position worked out from the
                // requested point, and faces that point. Its technique level and entrance, when
                // its template gives it those components, are set after it joins the world.
                var entity = World.Factory.Create(troopTemplate, World.OffensiveOwner, World.Factory.GenerateId());
                LandingPadTemplate pad;
                var spawnPos = TileWorldUtils.CalculateLandingPositionForShuttle(deployTroop.x, deployTroop.y, World, out pad);
                entity.Position.SetCenterPosition(spawnPos);
                entity.Position.FaceVector(new UnityEngine.Vector3(deployTroop.x, deployTroop.y) - spawnPos, false);
                World.Entities.Add(entity);

                var technique = entity.Technique;
                if (technique != null)
                {
                    technique.SetTechniqueLevel(deployTroop.techniqueLevel);
                }

                var entrance = entity.FindComponent<EntityEntrance>();
                if (entrance != null)
                {
                    entrance.StartEntrance(deployTroop.x, deployTroop.y);
                }
            }
            else
            {
                Logger.ErrorCh("tileworld", "Tried to deploy troop: " + deployTroop.troopId + " more than once.");
            }
        }
        else
        {
            Logger.ErrorCh("tileworld", "Input for troop id: " + deployTroop.troopId + " can not be found.");
        }
    }

    private void DeployBoost(PlayerInputDeployBattleBoostTO boost)
    {
        if (boost == null)
        {
            return;
        }

        World.WorldSession.RecordLog("BOOST {0}", boost.boostId);
        var self = World.OffensiveOwner.Entity;
        // Half a unit is added to each boost coordinate before casting.
        var customData = new CastData(self, self, new UnityEngine.Vector3(boost.x + 0.5f, boost.y + 0.5f));

        var template = Config.Shared.GetBoostById(boost.boostId);
        if (template != null)
        {
            // The boost is cast only if the attacker can spend it; otherwise the input does
            // nothing.
            if (World.AttackerState.SpendBoost(template))
            {
                BattleBoostHelper.Cast(customData, template);
            }
        }
        else
        {
            Logger.WarnCh("tileworld", "Could not find boost template: " + boost.boostId + " to be casted from input.");
        }
    }
}
