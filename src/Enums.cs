/*
 * Defines enumerations for game, console and scene states, plus one struct with four fields. Each
 * value is set explicitly, so every name keeps its integer even if the members are reordered.
 */
using System;

public enum ActionHighlightType
{
	Disabled = 0,
	DownArrow = 1,
	RotatingArrow = 2,
}

public enum AuthResponseStatus
{
	OK = 0,
	NOT_AUTHORISED = 1,
}

public enum AutoApplySchedule
{
	OnStart = 0,
	OnAwake = 1,
	Never = 2,
}

public enum BattleSaveState
{
	None = 0,
	Saving = 1,
	Saved = 2,
}

public enum CombatTextType
{
	Autobot = 0,
	Decepticon = 1,
	Building = 2,
	EntityHeal = 3,
}

public enum ConsoleLevel
{
	Debug = 0,
	Info = 1,
	Warn = 2,
	Error = 3,
	Fatal = 4,
}

public enum ConsoleMenu
{
	Channels = 0,
	Levels = 1,
	Search = 2,
	Menu = 3,
	Hide = 4,
}

public enum ContestStateUpdatePeriod
{
	Load = 0,
	Live = 1,
}

public enum DualWallDirection
{
	/// <summary>
	/// Invalid is 0, so a field of this type that is never assigned reads as Invalid.
	/// </summary>
	Invalid = 0,
	TopSlightLeft = 1,
	Top1 = 2,
	Top2 = 3,
	TopSlightRight = 4,
	TopRight = 5,
	RightSlightTop = 6,
	Right1 = 7,
	Right2 = 8,
	RightSlightBottom = 9,
	BottomRight = 10,
}

public enum ELODLevel
{
	Low = 0,
	High = 1,
	/// <summary>
	/// Last has the same value, 1, as High, so the two compare equal and cannot both be case labels
	/// in one switch.
	/// </summary>
	Last = 1,
}

public enum FadeInOutStatus
{
	In = 0,
	Out = 1,
	InOut = 2,
	In_OutAfterCollision = 3,
	InAfterCollision = 4,
	OutAfterCollision = 5,
	InOutAfterCollision = 6,
}

public enum NotificationPeriod
{
	Live = 0,
	AtSync = 1,
	Historic = 2,
}

/// <summary>
/// With Flags, reasons combine by bitwise OR, and None (0) means no bit is set. To test for one
/// reason, check its bit with a mask rather than comparing the whole value for equality.
/// </summary>
[Flags]
public enum PreventRestartOnErrorReasons
{
	None = 0,
	Editor = 1,
}

public enum RoosterType
{
	LogViewTime = 0,
	TroopsAvailableCount = 1,
	TitansAvailableCount = 2,
	TitanDefendersCount = 3,
	TitanTroopsCount = 4,
	TroopsViewTime = 5,
	TitansViewTime = 6,
	InventoryViewTime = 7,
}

public enum SceneType
{
	Unknown = 0,
	TileWorld = 1,
	WorldMap = 2,
	AllianceMap = 3,
	CampaignMap = 4,
	WarMap = 5,
	UiScene = 6,
}

public enum TickRateModifier
{
	FastForward = 0,
	Technique = 1,
	Deploy = 2,
	Reinforcements = 3,
	Debug = 4,
	TechniqueTap = 5,
}

public enum TransitionType
{
	Default = 0,
	Wolf = 1,
	QuickLoad = 2,
	Battle = 3,
	UiScene = 4,
}

public enum TranstionState
{
	FadedOut = 0,
	FadingIn = 1,
	FadedIn = 2,
	FadingOut = 3,
}

public enum WolfButtonSound
{
	None = 0,
	Normal = 1,
	Cancel = 2,
	Confirm = 3,
	Battle = 4,
}

public enum WorldVFXType
{
	StartCast = 0,
	Attacked = 1,
	AttackedSound = 2,
	CastedSound = 3,
}

/// <summary>
/// Holds four unsigned 32-bit fields; a default instance has all four at zero.
/// </summary>
internal struct SwrveABCDStruct
{
	public uint A;
	public uint B;
	public uint C;
	public uint D;
}
