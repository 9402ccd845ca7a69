/*
 * Holds the default feature flags and tuning values as public fields with initializers, so a newly
 * constructed instance is the baseline configuration. GameFeatures keeps one shared instance. A
 * config deserialized from a PlayerPrefs JSON string can replace it whole, and prototype key/value
 * pairs can then patch single fields by exact name through reflection. ShowDiffsPopup builds a
 * second new instance and compares it field by field against the shared one, so the initializers
 * here decide what counts as non-default.
 */
using com.torvinex.wolf.config;

/// <summary>
/// Field names act as keys: a prototype override only applies when its key equals the field name
/// exactly, case included, so renaming a field makes existing override keys stop matching without
/// any error. Fields without an initializer start at false, 0 or 0f.
/// </summary>
public class GameFeatureConfig
{
    /// <summary>
    /// Save serializes the shared instance to JSON under the PlayerPrefs key FeatureFlags_ plus a
    /// suffix (DEFAULT unless one is given), and Load reads that key back unless the session is
    /// headless.
    /// </summary>
    public int UI_FeaturesUISize = 34;
    /// <summary>
    /// Prototype overrides for bool fields go through bool.Parse, which accepts "true" or "false"
    /// in any letter case; text such as "1" or "yes" throws, and only that one key/value pair is
    /// skipped while the rest still apply.
    /// </summary>
    public bool Features_AskEmailAccess;
    public bool Features_Analytics = true;
    public bool Features_PersonalContests = true;
    /// <summary>
    /// The -1 initializer differs from the int default of 0, so ShowDiffsPopup lists this field
    /// whenever it holds anything other than -1, 0 included.
    /// </summary>
    public int Features_OverrideTutorialGroup = -1;
    public bool Features_ChatOnlineStatus = true;
    public bool Features_KingdomLeague = true;
    public bool Features_EntityViewPooling = true;

    //---

    public bool Test_AlwaysShowLastReplay;
    public bool Test_LogResLoadTimes;
    public bool Test_LogAudio;

    //---

    public int GamePlay_PathFindBudgetPerTick = 10;
    public int GamePlay_PathFindMinCost = 3;
    public bool GamePlay_AttackDragTarget = true;
    public bool GamePlay_WhosYourDaddy;
    public bool GamePlay_PowerOverwhelming;
    public bool GamePlay_PowerUnderwhelming;

    //---

    public bool Battle_ShowCombatText = true;
    public int Battle_WallRepathfindRange = 5;
    /// <summary>
    /// Float fields are overridden with float.Parse in the invariant culture, so decimals must use
    /// a dot, as in "0.3"; whole numbers such as "1" are accepted too.
    /// </summary>
    public float Battle_BuildingDestroyShakeIntensity = 0.1f;
    public float Battle_BuildingDestroyShakeTime = 0.3f;
    public bool Battle_HealthBar = true;
    public float Battle_EndDelay = 1.5f;
    public bool Battle_ShowRaidableRemains = true;
    public bool Battle_ScoutingShowTitan = true;
    /// <summary>
    /// Written as the int literal 120 but stored as a float, so an override of "120" or "120.5"
    /// both parse.
    /// </summary>
    public float Battle_DeployRadiusOffsetY = 120;
    public bool Battle_CommandFromDraggingTroop = true;
    public float Battle_TransformIfTargetFurtherThan;
    public bool Battle_ProjectilePooling = true;
    public bool Battle_Change_SFX_On_Troop;
    /// <summary>
    /// If overridden to 3, ShowDiffsPopup adds the line "Battle_MinimumTroopsAllowed is 3 instead
    /// of 2".
    /// </summary>
    public int Battle_MinimumTroopsAllowed = 2;
    public float Battle_SpawnThrottleQueueMultiplier = 0.25f;

    //---

    public float Separation_KnockbackScoutMultiplier = 2.0f;
    public float Separation_KnockbackGlobalMultiplier = 1.0f;
    public float Separation_ProjectileWithinProximityTimeToTarget = 0.35f;

    //---

    public float Map_WorldRegionMoveInOffset = 0;
    public float Map_AllianceZoomThreshold_Role = 15f;
    public float Map_AllianceZoomThreshold_Project = 20f;
    public float Map_AllianceProjectZoomAmount = 13f;
    public float Map_WorldRegionZoomInOffset = 10;
    public float Map_WorldRegionZoomInTime = 1.0f;
    public float Map_WorldRegionZoomOutTime = 1.0f;
    public float Map_WorldRegionOpenTimeFactor = 0.8f;

    // Announce
    public float War_AnnounceDialogMinimumTime = 2.0f;

    //---

    public int Display_TargetFPS = 30;
    public bool Display_GreyBoxFallback = true;
    public bool Display_BattleEffects = true;
    public bool Display_Particles = true;
    public bool Display_Troops = true;
    public bool Display_Buildings = true;
    public bool Display_BuildingBasePlates = true;
    public bool Display_Walls = true;
    public bool Display_BuildingProps = true;
    public bool Display_Projectiles = true;
    public bool Display_UsePooling = true;
    public bool Display_DeployabilityGrid = true;
    public bool Display_Canvas = true;
    public bool Display_BuildingUpgradeIndicators = true;

    // not supported on IOS or Android
    public BooleanOrDontCare Display_HighGeneralLOD = BooleanOrDontCare.DontCare;
    public BooleanOrDontCare Display_HighLightingLOD = BooleanOrDontCare.DontCare;
    public BooleanOrDontCare Display_HighWaterLOD = BooleanOrDontCare.DontCare;
    public BooleanOrDontCare Display_HighShadowsLOD = BooleanOrDontCare.DontCare;

    // Death Feature Flags
    public bool Display_ViewRegisterModels = true;
    public bool Display_ViewEntities = true;

    public bool Display_ShowTransitionQueue;

    //---

    public bool Canvas_SetupHolePoker = false;
    public bool Canvas_ReStaticBatchCanvas = true;
    public bool Canvas_ReparentToBackgroundTransform;
    public bool Canvas_AddBackgroundSettings = true;
    public bool Canvas_AddYOffset;
    public bool Deploy_SlowsDownTime = true;

    //---

    public float Car_SteerThreshold = 5.0f;
    public float Car_LookAhead = 6.0f;
    public float Car_LookAngle = 25.0f;

    //---

    public bool Technique_AirLandsWhereSafe;

    public float Technique_TickRate = 10.0f;
    public int Technique_CostRise = 2;

    public bool Hud_HealthBarOnButtons;
    public bool Hud_TechniqueButtonAboveTarget;

    // Technique Cam
    public bool TechniqueCam_Enabled;
    public bool Technique_TickRateEnabled;
    public bool Technique_OneAtATime;

    public float TechniqueCam_Distance = 32;
    public float TechniqueCam_Height = 12;
    public float TechniqueCam_MaxTurnDegrees = 15;
    public float TechniqueCam_ReturnDuration = 1.2f;
    public float TechniqueCam_LookSpeed = 10;
    public float TechniqueCam_Speed = 10;
    public bool TechniqueCam_FollowGunnerProjectile = true;

    //---

    //Action Cam

    public bool ActionCam_Enabled;
    public bool ActionCam_LoopShuttleForever;
    public float ActionCam_Altitude = 4;
    public float ActionCam_LandingSpotDistance = 6;
    public float ActionCam_PositionX = 49;
    public float ActionCam_PositionY = 24;
    public float ActionCam_PositionZ = -5;
    public float ActionCam_TargetHalfSize = 4;
    public bool ActionCam_FovJitterEnabled = true;
    public float ActionCam_FovAccelerationRatio = 0.75f;
    public float ActionCam_FovVelocityRatio = 0.125f;
    public float ActionCam_FovJitter = 0.02f;
    public bool ActionCam_TargetJitterEnabled = true;
    public float ActionCam_TargetAccelerationRatio = 0.75f;
    public float ActionCam_TargetVelocityRatio = 0.125f;
    public float ActionCam_TargetJitter = 0.05f;

    public float UI_BattleZoneScrollHideThreshold = float.MaxValue;

    //---

    //---AA Fight cam

    public bool FightCam_Enabled = false;
    public float FightCam_Distance = 6.5f;
    public float FightCam_Height = 3;
    public float FightCam_FocusHeight = 1.4f;
    public float FightCam_MoveSpeed = 5;
    public float FightCam_RotateSpeed = 55;

    //---

    //---Drag and Drop Reinforcements
    public bool Deploy_DragDisabled;

    public bool CanvasShuttles_BattleDeparture = true;
    public bool CanvasShuttles_BattleReturn = true;

    public float GamePlay_AttackDragTargetRangeSq = 2.25f;

    public float Deploy_ThresholdDist = 20f;

    public float Deploy_ThresholdTime = 0.3f;

    /// <summary>
    /// These three are ints, so an override like "7.5" throws and is dropped, unlike the float
    /// Deploy_ThresholdDist above.
    /// </summary>
    public bool Deploy_EdgesOnly = true;
    public int Deploy_EdgeWidth = 7;
    public int Deploy_EdgeCornerDist = 8;
    public int Deploy_EdgeLength = 27;

    public bool Camera_EditCamEnabled;

    //---

    public float Camera_BattleIntroStartZoom = 0.3f;
    public float Camera_BattleIntroEndZoom = 0.8f;
    public float Camera_BattleIntroOffsetFromBottom = 4;
    public float Camera_BattleZoomSpeed = 3f;
    public float Camera_CampaignIntroStartZoom = 0.5f;
    public float Camera_CampaignIntroEndZoom = 0.7f;
    public float Camera_CampaignIntroOffsetFromBottom = 4;
    public float Camera_CampaignZoomSpeed = 2f;

    public float Camera_ShowFootStepVfx = 40;

    public bool Deploy_ShowAsset = true;

    public float EditCam_MoveSpeed = 3f;
    public float EditCam_RotateSpeed = 3f;
    public float EditCam_ReturnSpeed = 0.3f;

    public bool Hud_VisualiseArrows;

    //---

    public bool Camera_BattleUseOffsets;
    public bool Camera_CampaignUseOffsets = false;  //disable temporarily due to camera zoom height issue

    //---

    public float View_BuildingScale = 0.9f;

    public bool Deploy_ShowGrid = false;
    public bool Camera_SpaceShipPanEnabled;

    //---

    public bool TechniqueTap_AutoSelect;
    public bool TechniqueTap_HideHud;

    /// <summary>
    /// These two are independent fields: an override keyed to one name changes only that field, and
    /// each shows up separately in ShowDiffsPopup.
    /// </summary>
    public bool DispatchMissions_Enabled;
    public bool DispatchMissionsEnabled;

    //---

    // Zoom limits - height
    public float Camera_HeightCanvasMax = 100;
    public float Camera_HeightCanvasMin = 23;
    public float Camera_HeightBattleMax = 100;
    public float Camera_HeightBattleMin = 23;
    public float Camera_HeightLowLodMax = 80;

    // Limit the max extents of the zoom, can use inspector preview to view what this looks like on landscape/portrait
    public float[] Camera_ExtentsCanvasCenter = new float[] { 0, -11, 0 };
    public float[] Camera_ExtentsCanvas = new float[] { 43, 35, 0 };
    public float[] Camera_ExtentsBattle = new float[] { 35, 20, 0 };
    public float[] Camera_ExtentsLowLod = new float[] { 25, 30, 0 };
    public float[] Camera_ExtentsZoomed = new float[] { 20, 20, 0 };

    //---

    public float Minion_Speed = 6.0f;
    public float Minion_Time = .5f;
    public float Minion_Distance = 5.0f;

    public bool UI_TroopScale;
    public bool UI_HealthBarDecreaseWithMaxHP;
    public bool UI_HealthBarAlwaysForTroops;

    public float Camera_SpaceShipPanReturnTime = 1.8f;

    //---

    public float TechniqueTap_SelectRadius = 0.05f;

    public bool Debug_ChangeTroopsInBattle;

    public bool Debug_TextIds;
    public bool Debug_TextWWWW;

    // Tap technique attempt 3
    public bool TechniqueTap_Enabled = true;
    public float TechniqueTap_TargetSelectRadius = 0.05f;
    public float TechniqueTap_TickRate = 0.1f;
    public bool TechniqueTap_HighlightTroopWhenReady = true;

    //for added technique taps
    public bool Battle_DefendersMelee = true;
    public bool Battle_DefendersStartWithTechnique = true;
    public bool TechniqueTap_HighlightSelectedTroop = true;
    public bool TechniqueTap_HighlightSelectedTroopTargets = true;
    public bool TechniqueTap_TapAnywhere = true;
    public bool CanvasTroops_CongaEnabled = true;
    public bool TechniqueTap_HighlightSelectedTroopRadius = true;

    // Troop Select Screen

    public bool TeamScreen_UnloadTileWorldAlways;
    public bool TeamScreen_UnloadTileWorldOnLowPerformance = true;
    public bool TeamScreen_ExtraLogging;
    public int TeamScreen_uiControllerAlternative;
    public float TroopSelect_ScrubCutoff = .5f;
    public float TroopSelect_ScrubMaxSpeed = .5f;

    // Max extent of troop select stats visualizer
    public float StatDisplay_MaxRange = 8f;
    public float StatDisplay_MaxAttackSpeed = 6f;
    public float StatDisplay_MaxWalkSpeed = 3.01f;


    /// <summary>
    /// The Tooltip attribute attaches only to the next field, TeamScreen_InitialTargetDistance,
    /// whose 3.5 lies between the min of 3 and the max of 5 below.
    /// </summary>
    [UnityEngine.Tooltip("Normal distance from model to camera")]
    public float TeamScreen_InitialTargetDistance = 3.5f;
    public float TeamScreen_minTargetDistance = 3f;
    public float TeamScreen_maxTargetDistance = 5f;
    public float TeamScreen_maxAngleX = 40f;
    public float TeamScreen_minAngleX = -20f;
    public float TeamScreen_angleTouchSpeedX = -250f;
    public float TeamScreen_angleTouchSpeedY = 250f;
    public float TeamScreen_angularVelocityFrameDecay = 0.6f;
    public float TeamScreen_automaticOrbitSpeed = 60f;
    public float TeamScreen_minimumCameraY = 0.27f;
    public float TeamScreen_angularVelocitySpringFactor = 1f;
    public float TeamScreen_transitionInDuration = 0.25f;
    public float TeamScreen_targetPositionDuration = 0.25f;

    // Power
    public bool Show_PowerLevels = true;

    public bool UI_TypewriterEffect = true;
    public bool UI_BlurDialogueBackground = true;
    public float UI_HealthBarScale = 1.0f;
    public float UI_HealthBarMinHPScale = 0.5f;
    public float UI_BlurSpread = 1.2f;

    // Range Thresholds
    public float RangeThreshold_Small = 2.0f;
    public float RangeThreshold_Med = 4.5f;
    public float RangeThreshold_Large = 6.5f;

    public bool UI_RemoteHoloShader = true;

    public bool UI_GreyScaleAllowed = true;

    // Canvas Shuttles
    public float CanvasShuttles_BattleButtonDelay = 1.0f;
    public float Shuttle_CanvasSpawnOffset = 2.5f;
    public bool Canvas_TroopsTraverseRocks = true;

    // Ability Upgrade Screen Shake
    public float Battle_AbilityScreenShakeIntensityLow = 0.1f;
    public float Battle_AbilityScreenShakeTimeLow = 0.3f;

    public float Battle_AbilityScreenShakeIntensityMed = 0.25f;
    public float Battle_AbilityScreenShakeTimeMed = 0.75f;

    public float Battle_AbilityScreenShakeIntensityHigh = 0.8f;
    public float Battle_AbilityScreenShakeTimeHigh = 0.9f;

    public int UI_TroopGridPreloadCount = 14;
    public int UI_TroopGridPreloadSteps = 2;

    // Deploy

    public int Deploy_Depth = 3;
    public int Deploy_BackDepth = 15;

    //---

    // Reinforcements
    public float Reinforcements_TickRate = 0.5f;
    public float Reinforcements_TickRateTime = 0.65f;


    // Shuttle behaviour
    public float Shuttle_TimeBetweenSpawns = 0.1f;
    public float Shuttle_TimeToFlyAway = 3.0f;

    // Hud joystick

    public float Hud_CameraZoomInputSmoothTime = 0.01f;
    public float Hud_CameraZoomInputSmoothSpeed = 6.0f;

    // Building Destruction Shake
    public float BuildingShake_Time = 0.4f;
    public float BuildingShake_PeriodX = 1000;
    public float BuildingShake_PeriodY = 3900;
    public float BuildingShake_PeriodZ = 3100;
    public float BuildingShake_MagnitudeX = 0.005f;
    public float BuildingShake_MagnitudeY = 0.005f;
    public float BuildingShake_MagnitudeZ = 0.004f;

    // Warriors being hit by ranged
    public float Warrior_CameraShake = 0.8f;
    public float Warrior_CameraShakeTime = 0.2f;

    // Separation

    public float Separation_MinPenetration = 0.5f;
    public float Separation_RadiusMultiplier = 1.0f;
    public float Separation_Force = 0.25f;
    public float Separation_FastMultiplier = 2.0f;
    public float Separation_SlowMultiplier = 0.5f;

    // Deploy any-where-zone
    public bool Deploy_DeployAnywhere = true;

    // Windows path-finding

    public float GamePlay_PathCostPerRobotPath = 0.5f;

    public float GamePlay_PathFindShootRangeCost = 0.5f;

    // Prompts

    public float Prompt_RemoteTransparency = 0.65f;

    // Post battle
    public float PostBattle_DelayBeforeFirstTroop = 0.5f;
    public float PostBattle_DelayBetweenTroops = 0.25f;
    public float PostBattle_DelayAfterLastTroop = 1.0f;
    public float PostBattle_LevelUpAnimationLength = 5.0f;
    public float PostBattle_DelayForEachTroop = 1.0f;

    // XP Bar
    public float XPBar_FastForwardSpeedMultiplier = 10.0f;
    public float XPBar_TimeToFillBar = 1.5f;

    public float Entrance_EdgeBias = .1f;

    public bool Hud_ScrollWhileDeployingTechniques = true;
    public float Hud_ScrollBound = .2f;
    public float Hud_ScrollRate = 5f;

    public float TechniqueCam_MinZoomSize = 2.0f;

    // Canvas

    public float CanvasCam_RotSpeed = -0.8f;
    public float CanvasCam_HeightSpeed = 0.3f;
    public float CanvasCam_MaxHeight = 2.0f;
    public float CanvasCam_MinHeight = -2.0f;
    public float CanvasCam_BaseHeight = 3.0f;
    public float CanvasCam_FocusHeight = 1.4f;
    public float CanvasCam_Distance = 7.0f;

    public float CanvasCam_RotationExtentLeft = 50.0f;

    public float CanvasCam_RotationExtentRight = 5.0f;

    // time between spawn of canvas waves
    public float Battle_TimeBetweenAttackerChecks = 3f;
    public int Battle_LineOfSightRangeForAttackerChecks = 6;

    public int Hud_MinimumManaForScoutView = 3;
    public float Hud_AbilityArrowSpacing = 1F;
    public bool Hud_ReinforcementCountdown = true;

    // Troop Loadout

    public float Hud_DeployedTroopButtonScale = 0.8f;
    public float Hud_DeployedTroopButtonPositionVertical = -160f;
    public float Hud_ReinforcementTroopButtonVerticalOffset = -350f;
    public float Hud_TechniqueTroopButtonScale = 0.9f;
    public float Hud_TechniqueTroopButtonOffscreenPositionVertical = -160f;
    public float Hud_TechniqueTroopButtonUnavailablePositionVertical = -50f;
    public float Hud_TechniqueTroopButtonAvailablePositionVertical = -5f;

    // Camera
    public float Hud_CameraPanTime = 0.2f;
    public bool Hud_CameraPanOnPress = true;
    public float Hud_CameraPanVerticalOffset = -100f;
    public float Hud_CameraPanScreenBoundaryHorizontal = 0.1f;
    public float Hud_CameraPanScreenBoundaryVertical = 0.1f;
    public float Hud_CameraZoomSmoothTime = 0.7f;
    public float Hud_CameraPosSmoothTime = 0.33f;
    public float Hud_CameraAngleMin = 38f;
    public float Hud_CameraAngleMax = 50f;
    public float Hud_TechniqueWorldButtonMaxScale = 1.2f;
    public float Hud_TechniqueWorldButtonMinScale = 0.2f;

    // Camera zoom multipliers
    public float Camera_ZoomFactorMouse = 12;
    public float Camera_ZoomFactorTouch = 0.11f;

    // Shuttle behaviour 
    public float Shuttle_SpawnPointX = 85.0f;
    public float Shuttle_SpawnPointY = -19.0f;
    public float Shuttle_SpawnPointZ = 8.0f;
    public float Shuttle_HoldingPointX = 2.0f;
    public float Shuttle_HoldingPointY = -42.0f;
    public float Shuttle_HoldingPointZ = 19.0f;
    public float Shuttle_LeavePointX = 63.0f;
    public float Shuttle_LeavePointY = -42.0f;
    public float Shuttle_LeavePointZ = 8.0f;
    public float Shuttle_BankScale = 0.7f;
    public float Shuttle_PitchScale = 0.5f;
    public float Shuttle_LookaheadByRatio = 0.1f;
    public float Shuttle_FinalCooldown = 0.1f;

    public bool Shuttle_AutoFillEmptySpaces;

    // Prototype bonus features feature
    public bool IAP_ErrorBeforeServerConsumes;
    public bool IAP_ErrorAfterServerConsumes;
    public bool IAP_SimulateServerRejectConsume;

    // space bridge
    public float SpaceBridge_DelayBetweenDuplicatesFastForwardScale = 5.0f;
}
