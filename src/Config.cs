using com.torvinex.wolf.config;
using com.torvinex.wolf.langconfig;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.newsconfig;
using raksha;

/// <summary>
/// The configs in force, each behind its handle (which loads the cache, then the baked copy, on
/// first use). The handles are made on first use; DropGameHandle throws the game config away so
/// the next use starts from a fresh handle and root (the validator does this per battle).
/// </summary>
public static class Config
{
	private static GameConfigHandle gameHandle;
	private static LiveConfigHandle liveHandle;
	private static LangConfigHandle langHandle;
	private static NewsConfigHandle newsHandle;

	public static GameConfigHandle GameHandle {
		get {
			if (gameHandle == null) {
				gameHandle = new GameConfigHandle(new RakshaRoot());
			}
			return gameHandle;
		}
	}

	public static void DropGameHandle()
	{
		gameHandle = null;
	}

	/// <summary>
	/// The root the game config's items are registered to; new items made in code join it.
	/// </summary>
	public static RakshaRoot Root {
		get {
			return GameHandle.Root;
		}
	}

	public static LiveConfigHandle LiveHandle {
		get {
			if (liveHandle == null) {
				liveHandle = new LiveConfigHandle(new RakshaRoot());
			}
			return liveHandle;
		}
	}

	public static LangConfigHandle LangHandle {
		get {
			if (langHandle == null) {
				langHandle = new LangConfigHandle(new RakshaRoot());
			}
			return langHandle;
		}
	}

	public static NewsConfigHandle NewsHandle {
		get {
			if (newsHandle == null) {
				newsHandle = new NewsConfigHandle(new RakshaRoot());
			}
			return newsHandle;
		}
	}

	public static GameConfig Shared {
		get {
			return GameHandle.Data;
		}
	}

	/// <summary>
	/// The copy built into the app, for what the loaded config may lack.
	/// </summary>
	public static GameConfig SharedBaked {
		get {
			return GameHandle.BakedConfig;
		}
	}

	public static LiveConfig LiveConfig {
		get {
			return LiveHandle.Data;
		}
	}

	public static LangConfig LangConfig {
		get {
			return LangHandle.Data;
		}
	}

	public static NewsConfig NewsConfig {
		get {
			return NewsHandle.Data;
		}
	}

	public static UIConfig UIConfig {
		get {
			return Shared.uiConfig;
		}
	}

	public static BattleConfig WorldConfig {
		get {
			return Shared.battleConfig;
		}
	}

	public static Globals Globals {
		get {
			return Shared.globals;
		}
	}

	public static FeatureConfig Features {
		get {
			return Shared.feature;
		}
	}

	/// <summary>
	/// The campaign level whose layout a new install's home village starts from; it has the id of
	/// the home canvas it stands on.
	/// </summary>
	public static string GetDefaultVillageId()
	{
		return Constants.CANVAS_HOME_ID;
	}

	public static VFXNodeConfig VFXNodeConfig {
		get {
			return Shared.vfxNodeConfig;
		}
	}
}
