/*
 * Shared game-wide settings: simulation timing, render layers, texture limits, resource paths,
 * placeholder ids for the fake-war setup, faction ids and suffixes, and canvas ids.
 */
using UnityEngine;

public static class Constants {
	public const int BATTLE_ENGINE_VERSION = 12;
	public const float WORLD_DELTA_TIME = 0.1f;
	/// <summary>
	/// Reciprocal of WORLD_DELTA_TIME (1 / 0.1 = 10). It is written out by hand, so the two values
	/// have to be changed together.
	/// </summary>
	public const float ONE_OVER_DELTA_TIME = 10f;
	public const int MAX_TEXTURE_SIZE = 4096;

	public const string CLIENT_SALT = "CLIENT_SALT_PLACEHOLDER";
	
	/// <summary>
	/// The deploy bound constant, used by name as it stands.
	/// </summary>
	public const int TROOP_DEPLOY_BOUND_BOUND = 8;

    public const int DEFAULT_LAYER = 0;
    public const int BACKGROUND_LAYER = 9;
    public const int FOREGROUND_LAYER = 10;

	/// <summary>
	/// Building id that EntityConfigUtils.IsWall counts as a wall even when the template has no
	/// wall tag.
	/// </summary>
	public static string WALL_SLAVE_ID = "***LargeWallSlave***";
	
	public const int WorldBoundInvalidMoveTiles = 5;

	public static string TELEMETRY_END_POINT = "https://events.telemetry.example/v1/upload";

	public const string RESOURCES_FALLBACK_SPRITE_PATH = "fallbacks/defaultSprite";
	public const string RESOURCES_LOW_LOD_PREFIX = "_low";
	public const string RESOURCES_BUNDLE_COMMON = "common";

	
	/// <summary>
	/// A mutable static rather than a const, so it can be switched while the game runs.
	/// </summary>
	public static bool LODSprites = false;
	public const string FAKE_WAR_RIVAL_ID = "warrival";
	public const string FAKE_WAR_FRIEND_PLAYER_CLIDE = "myfriend";
	public const string FAKE_WAR_RIVAL_PLAYER_CLIDE = "myenemy";

	/// <summary>
	/// A point far outside any playable area, for parking objects where they won't be seen.
	/// </summary>
	public static readonly Vector3 OFFSCREEN_LOCATION = new Vector3(-9000, 9000, -9000);

	public const ELODLevel DEFAULT_GENERAL_LOD = ELODLevel.High;
	
	public const string FACTION_DECEPTICON_ID = "decepticon";
	public const string FACTION_AUTOBOT_ID = "autobot";
	
	public const string FACTION_AUTOBOT_SUFFIX = "_A";
	public const string FACTION_DECEPTICON_SUFFIX = "_D";

	public const string TUTORIAL_SKIP_SPACEBRIDGE_SWITCH = "tutorial-noAutoSpaceBridge";
	
	public const string CANVAS_PVE_ID = "pve-snow";
	public const string CANVAS_PVP_ID = "pvp";
	public const string CANVAS_HOME_ID = "home";
}
