/*
 * Picks a device profile from game config by matching the device model against wildcard
 * expressions, then applies rendering settings from it: quality level, four LOD levels, target
 * frame rate, keyboard preview, UI camera texture scale and an optional resolution cap. All
 * results live in static fields that other code reads. DeviceProfile runs PreloadInit the first
 * time it is read while still null, and UpdateUsingConfig re-applies from Config.Shared. Model is
 * read once and cached. UpdateDeviceDetails separately estimates tablet or phone from DPI and logs
 * system info.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using com.torvinex.wolf.config;

using UnityEngine;

public class WolfDevice
{
    #region Static Interface

    /// <summary>
    /// Stays High until GetAndApplyProfile overwrites it; the other three levels are only set
    /// there.
    /// </summary>
    public static ELODLevel GeneralLOD = ELODLevel.High;
    public static ELODLevel LightingLOD;
    public static ELODLevel WaterLOD;
    public static ELODLevel ShadowsLOD;

    /// <summary>
    /// Compared with width divided by DPI in UpdateDeviceDetails, e.g. 1080 px at 240 dpi gives
    /// exactly 4.5 inches, which counts as a tablet because the test is &gt;=.
    /// </summary>
    public const float MIN_TABLET_SCREEN_WIDTH_INCHES = 4.5f;

    /// <summary>
    /// Set from the profile's useLowQualityAssets, then also set to true on Android when graphics
    /// memory is at or below the configured threshold.
    /// </summary>
    public static bool IsLowPerformance;

    private static DeviceProfileTemplate _deviceProfile;
    public static DeviceProfileTemplate DeviceProfile
    {
        get
        {
            // Lazy load: PreloadInit reaches the private setter through GetAndApplyProfile, so
            // later reads skip this.
            if (_deviceProfile == null)
            {
                PreloadInit();
            }
            return _deviceProfile;
        }
        private set
        {
            _deviceProfile = value;
        }
    }

    /// <summary>
    /// Loads and applies device profile configuration for rendering.
    /// Run before anything else to make sure rendering config is 
    /// applied before a single frame is drawn.
    /// </summary>
    public static void PreloadInit()
    {
        // The live config is used only when it holds at least one profile; otherwise the baked
        // config is used.
        if (Config.Shared != null && Config.Shared.deviceProfiles != null && Config.Shared.deviceProfiles.Length > 0)
        {
            GetAndApplyProfile(Config.Shared);
        }
        else
        {
            // No config available, use a prebuilt profile.
            GetAndApplyProfile(Config.SharedBaked);
        }
    }

    private static void GetAndApplyProfile(GameConfig config)
    {
        var model = Model;
        // Assigned first because every later step reads DeviceProfile.
        DeviceProfile = GetMatchingProfile(config, model);

        // Overwritten on each call, so re-applying a profile can clear a previous low-performance
        // state.
        IsLowPerformance = DeviceProfile.useLowQualityAssets;

        // Quality level 2 is used unless the feature flag allows the per-profile level. The flag
        // is read from Config.Shared, when it exists, even when the baked config was passed in.
        var perfLevel = 2;
        if (Config.Shared != null && Config.Shared.featureFlags.useQualitySettingLevels)
        {
            perfLevel = DeviceProfile.graphicsQualityLevel;
        }
        // The second argument makes Unity apply expensive changes, such as anti-aliasing, right
        // away.
        QualitySettings.SetQualityLevel(perfLevel, true);

        // The memory check runs only when the profile did not already flag low performance; any
        // exception leaves the flag as it is.
        if (!IsLowPerformance)
        {
            try
            {
                if (Application.platform == RuntimePlatform.Android &&
                    SystemInfo.graphicsMemorySize <= config.globals.lodLowAndroidGraphicsMemory)
                {
                    IsLowPerformance = true;
                }
            }
            catch (Exception)
            {
            }
        }

        Application.targetFrameRate = GameFeatures.Instance.Display_TargetFPS;

        // Each LOD starts from an automatic value that its feature flag may override; see
        // ParseLevelSetting.
        GeneralLOD = ParseLevelSetting(IsLowPerformance ? ELODLevel.Low : ELODLevel.High, GameFeatures.Instance.Display_HighGeneralLOD);
        LightingLOD = ParseLevelSetting(LODEvaluator.EvaluateLighting(), GameFeatures.Instance.Display_HighLightingLOD);
        WaterLOD = ParseLevelSetting(LODEvaluator.EvaluateWater(), GameFeatures.Instance.Display_HighWaterLOD);
        ShadowsLOD = ParseLevelSetting(DeviceProfile.disableShadows ? ELODLevel.Low : ELODLevel.High, GameFeatures.Instance.Display_HighShadowsLOD);   


        // Strict less-than, so a device whose memory equals the threshold in MB is not low memory.
        IsLowMemory = SystemInfo.systemMemorySize < config.globals.lowMemoryThresholdMb;
        IsUltraLOD = DeviceProfile.useUltraLOD;

        TouchScreenKeyboard.hideInput = config.uiConfig.hideKeyboardInputPreview;

        // Reset to 1 first so that re-applying does not keep an earlier 2.0. It doubles only for
        // capable devices with a tall screen, e.g. Screen.height 1440 against a UI height of 768
        // gives 1440 > 1152, so 2.0.
        SAUICameraWidget.TextureOverScale = 1.0f;
        if (!IsLowMemory && !IsLowPerformance && Screen.height > RootUI.Instance.Height * 1.5f )
        {
            SAUICameraWidget.TextureOverScale = 2.0f;
        }

        // Let's log info about device.
        Logger.Info(
            "Device profile: " + DeviceProfile.id +
            "\n Device Model: " + Model +
            "\n IsLowMemory: " + IsLowMemory +
            "\n IsLowPerformance: " + IsLowPerformance +
            "\n GeneralLOD: " + LODUtils.ToString(GeneralLOD) +
            "\n IsUltra: " + DeviceProfile.useUltraLOD +
            "\n Shadows: " + !DeviceProfile.disableShadows +
            "\n Blur: " + !DeviceProfile.disableBlur +
            "\n Screen.height: " + Screen.height +
            "\n RootUI.Instance.Height: " + RootUI.Instance.Height +
			"\n SAUICameraWidget.TextureOverScale=" + SAUICameraWidget.TextureOverScale
        );

        if (DeviceProfile != null && DeviceProfile.resolutionCap > 0)
        {
            var resolution = Screen.currentResolution;
            // Whole number of times the cap fits into the current height, e.g. height 2160 with
            // cap 1000 gives 2, so 3840x2160 becomes 1920x1080 in fullscreen. A ratio of 1 or less
            // leaves the resolution unchanged.
            var ratio = Mathf.FloorToInt((float)(resolution.height / DeviceProfile.resolutionCap));
            if (ratio > 1)
            {
                resolution.width /= ratio;
                resolution.height /= ratio;
                Logger.Info("Scaling down by ", ratio, "from", Screen.currentResolution, "to", resolution);
                Screen.SetResolution(resolution.width, resolution.height, true);
            }
        }
    }

    /// <summary>
    /// Sorts a copy of the profiles by descending priority and returns the first whose models list
    /// matches; the lowest-priority profile is the default when none match.
    /// </summary>
    public static DeviceProfileTemplate GetMatchingProfile(GameConfig config, string model)
    {
        // With no profiles in this config, the DeviceProfile property is returned instead.
        if (config.deviceProfiles.Length == 0)
        {
            return DeviceProfile;
        }
        List<DeviceProfileTemplate> list = new List<DeviceProfileTemplate>(config.deviceProfiles);
        list.Sort((DeviceProfileTemplate l, DeviceProfileTemplate r) => {
            // r minus l sorts higher priority first; List.Sort is unstable, so the order among
            // equal priorities is not fixed.
            return r.priority - l.priority;
        });
        DeviceProfileTemplate match = list[list.Count - 1];
        foreach (var profile in list)
        {
            // One expression per line; any trailing carriage return is removed later by Trim.
            var expression = profile.models.Split('\n');
            if (MatchesDeviceExpression(expression, model))
            {
                match = profile;
                break;
            }
        }

        return match;
    }

    public static bool IsLowMemory;
    public static bool IsUltraLOD;

    /// <summary>
    /// Set only by UpdateDeviceDetails, so it reads false until that runs.
    /// </summary>
    public static bool IsTablet;

    public static void UpdateDeviceDetails()
    {
        // Unity reports 0 DPI when it cannot determine it, which would make the division
        // meaningless.
        if (Screen.dpi > 0) 
        {
            float screenWidthInches = Screen.width / Screen.dpi;
            float screenHeightInches = Screen.height / Screen.dpi;
            Logger.InfoCh("UI", "Estimated physical screen size: "+screenWidthInches+"x"+ screenHeightInches + "inches.");
            IsTablet = screenWidthInches >= MIN_TABLET_SCREEN_WIDTH_INCHES;
        } 
        else 
        {
            Logger.InfoCh("UI", "Can not determine screen DPI, assuming phone.");
            IsTablet = false;
        }

        PrintSysInfo();
    }

    public static void PrintSysInfo()
    {
        Logger.InfoCh("UI", "Screen size: " + Screen.width + "x" + Screen.height + " DPI: " + Screen.dpi);
        Logger.InfoCh("UI", "Is Tablet: " + IsTablet);

        Logger.Info("SystemInfo.systemMemorySize = " + SystemInfo.systemMemorySize);
        Logger.Info("SystemInfo.graphicsMemorySize = " + SystemInfo.graphicsMemorySize);
        Logger.Info("SystemInfo.deviceModel = " + Model + " (" + SystemInfo.deviceModel + ")");
        Logger.Info("SystemInfo.graphicsDeviceVersion = " + SystemInfo.graphicsDeviceVersion);
        Logger.Info("SystemInfo.supportsShadows = " + SystemInfo.supportsShadows);
        Logger.Info("SystemInfo.graphicsShaderLevel = " + SystemInfo.graphicsShaderLevel);
        Logger.Info("SystemInfo.graphicsMultiThreaded = " + SystemInfo.graphicsMultiThreaded);
        Logger.Info("SystemInfo.processorCount = " + SystemInfo.processorCount);
        // 0 means the query failed, so the size is logged only on success; the second call queries
        // again.
        var maxTextureSize = GetMaxTextureSize();
        if (maxTextureSize > 0)
        {
            Logger.Info("Max texture size = " + GetMaxTextureSize());
        }

        // Reading DeviceProfile here may itself trigger PreloadInit.
        Logger.Info("Current device profile: " + JsonFx.Json.JsonWriter.Serialize(DeviceProfile));
    }

    /// <summary>
    /// Width over height, e.g. 1920x1080 gives about 1.78.
    /// </summary>
    public static float GetScreenRatio()
    {
        return Screen.width / (float)Screen.height;
    }

    /// <summary>
    /// 1024x768 gives 1.33, so true; 1920x1080 gives false. Any portrait screen is below 1 and so
    /// also returns true.
    /// </summary>
    public static bool IsSDScreenRatio()
    {
        return GetScreenRatio() < 1.6f;
    }

    /// <summary>
    /// Unlike PreloadInit, this does not check for profiles or fall back to the baked config.
    /// </summary>
    public static void UpdateUsingConfig() {
        GetAndApplyProfile(Config.Shared);
    }

    public static bool IsBlurSupported() {
        // False only when no profile could be loaded, or when the profile disables blur.
        return DeviceProfile != null && !DeviceProfile.disableBlur;
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// DontCare keeps the automatic level; True forces High and any other value forces Low.
    /// </summary>
    private static ELODLevel ParseLevelSetting(ELODLevel autoLevel, BooleanOrDontCare featureFlag)
    {
        if (featureFlag == BooleanOrDontCare.DontCare)
        {
            return autoLevel;
        }
        return featureFlag == BooleanOrDontCare.True ? ELODLevel.High : ELODLevel.Low;
    }

    private static bool MatchesDeviceExpression(ICollection<string> deviceExpressions, string deviceModel)
    {
        string _;
        // The public overload lowercases again and reports the matched expression, which is
        // discarded here.
        return MatchesDeviceExpression(deviceModel.ToLower(), deviceExpressions, out _);
    }
    #endregion

    /// <summary>
    /// Compares lowercase, trimmed expressions against the lowercased model: "*x*" means contains,
    /// "*x" ends with, "x*" starts with, and anything else must match exactly. For example "SM-G9*"
    /// matches "sm-g960f". On success match holds the normalized expression; otherwise it is null.
    /// </summary>
    public static bool MatchesDeviceExpression(string model, ICollection<string> deviceExpressions, out string match)
    {
        var deviceModel = model.ToLower();
        foreach (var rawexpression in deviceExpressions)
        {
            if (rawexpression == null)
                continue;

            var trimmedLwrExpression = rawexpression.Trim().ToLower();
            if (trimmedLwrExpression.Length < 3)
            {
                // We have either null or invalid expression, skip.
                continue;
            }

            if (trimmedLwrExpression[0] == '*')
            {
                if (trimmedLwrExpression[trimmedLwrExpression.Length - 1] == '*')
                {
                    // "*a*" passes the length check but matches nothing, and it does not fall
                    // through to the other forms.
                    if (trimmedLwrExpression.Length > 3)
                    {
                        var actualExpr = trimmedLwrExpression.Substring(1, trimmedLwrExpression.Length - 2);
                        if (deviceModel.Contains(actualExpr))
                        {
                            match = trimmedLwrExpression;
                            return true;
                        }
                    }
                }
                else
                {
                    // Three-character forms work here, e.g. "*ab" tests that the model ends with
                    // "ab".
                    if (deviceModel.EndsWith(trimmedLwrExpression.Substring(1)))
                    {
                        match = trimmedLwrExpression;
                        return true;
                    }
                }
            }
            else if (trimmedLwrExpression[trimmedLwrExpression.Length - 1] == '*')
            {
                if (deviceModel.StartsWith(trimmedLwrExpression.Substring(0, trimmedLwrExpression.Length - 1)))
                {
                    match = trimmedLwrExpression;
                    return true;
                }
            }
            else if (deviceModel == trimmedLwrExpression)
            {
                match = trimmedLwrExpression;
                return true;
            }
        }

        match = null;
        return false;
    }

    /// <summary>
    /// Asks GLES20.glGetIntegerv, through JNI, for GL_MAX_TEXTURE_SIZE, writing into a one-int
    /// buffer that is read back at index 0. Any exception, for example off Android, is logged and
    /// gives 0.
    /// </summary>
    public static int GetMaxTextureSize()
    {
        try
        {
            using (var androidGLES20 = new AndroidJavaClass("android.opengl.GLES20"))
            {
                using (var intBuffer = new AndroidJavaClass("java.nio.IntBuffer"))
                {
                    AndroidJavaObject outputBuffer = intBuffer.CallStatic<AndroidJavaObject>("allocate", new object[] { 1 });

                    int GL_MAX_TEXTURE_SIZE = androidGLES20.GetStatic<int>("GL_MAX_TEXTURE_SIZE");
                    androidGLES20.CallStatic("glGetIntegerv", new object[] { GL_MAX_TEXTURE_SIZE, outputBuffer });

                    return outputBuffer.Call<int>("get", 0);
                }
            }
        }
        catch (Exception e)
        {
            Logger.Warn("Failed GetMaxTextureSize " + e);
            return 0;
        }
    }

    /// <summary>
    /// Reads android.os.Build.DEVICE on every call without caching, and gives an empty string if
    /// the read throws.
    /// </summary>
    public static string AndroidDesignName
    {
        get
        {
            try
            {
                AndroidJavaClass builder = new AndroidJavaClass("android.os.Build");
                return builder.GetStatic<string>("DEVICE");
            }
            catch (Exception ex)
            {
                Logger.Warn("Failed to get android.os.Build.DEVICE" + ex);
            }

            return string.Empty;
        }
    }

    private static string _model;

    public static string Model
    {
        get
        {
            // Cached after the first read, so later calls do no JNI work.
            if (_model == null)
            {
                try
                {
                    AndroidJavaClass builder = new AndroidJavaClass("android.os.Build");
                    _model = builder.GetStatic<string>("MODEL");
                }
                catch (Exception ex)
                {
                    Logger.Warn("Failed to get android.os.Build.MODEL" + ex);
                }

                // This fallback runs only when the android.os.Build.MODEL read above gave no value.
                if (_model == null)
                {
                    try
                    {
                        _model = SystemInfo.deviceModel;
                    }
                    catch (Exception)
                    {
                        // "unknown" is used only when SystemInfo throws.
                        _model = "unknown";
                    }
                }
            }

            return _model;
        }
    }

    /// <summary>
    /// Logs the result and returns the profile's unsupported flag; reading DeviceProfile may load
    /// the profile first.
    /// </summary>
    public static bool IsUnsupported()
    {
        if (DeviceProfile.unsupported)
        {
            Logger.Info("Device Model: " + Model + " is not supported");
            return true;
        }
        else
        {
            Logger.Info("Device Model: " + Model + " is supported");
            return false;
        }
    }
}
