/*
 * Wraps the Fabric audio engine: a lazily built engine object under a persistent listener, music
 * switching, sound and voice event posting, mixer presets, volumes and on/off settings.
 * EnsureInitialized must run first. It instantiates the audio prefab, picks up the Fabric
 * managers, applies the saved device settings and resolves the idents of the Dynamic group and the
 * voice and music switches. Audio loaded at runtime goes through AddAudioPrefab, which registers
 * it with Fabric under one of those idents and caches it by id. Calls that need the event manager
 * do nothing, or return false, when none was found.
 */
using Fabric;
using System.Collections.Generic;
using UnityEngine;

public partial class Sound
{
    /// <summary>
    /// Each name is posted through ToString as the Music switch value and matched against music
    /// config keys, so renaming a member changes which track it selects.
    /// </summary>
    public enum Music
    {
        Canvas,
        Battle,
        Spaceship,
        BattleSelect,
        Visit,
        TroopSelect
    }

    /// <summary>
    /// Looked up at the scene root, so an existing listener is reused rather than a second one
    /// created.
    /// </summary>
    const string SoundListenerName = "AudioListener";

    /// <summary>
    /// Serves as the event that drives the music switch and as the name of the switch component
    /// whose ident music prefabs load under.
    /// </summary>
    const string MusicEvent = "Music";
    const string MusicGroup = "Music";
    const string SfxGroup = "Sfx";

    const string DynamicMixer = "DynamicMixer";
    const string VoiceSwitch = "VOSwitch";
    const string Dynamic = "Dynamic";
    const string VolumeMeter = "VolumeMeter";


    /// <summary>
    /// Null means not yet initialised; several methods return early on it.
    /// </summary>
    static GameObject soundEngineGO = null;
	/// <summary>
	/// Only assigned when a FabricManager exists.
	/// </summary>
	static EventManager eventManager = null;

    /// <summary>
    /// Off in headless sessions until EnsureInitialized replaces both with the saved DeviceSettings
    /// values.
    /// </summary>
    static bool       musicEnabled     = !Session.IsHeadless;
    static bool       sfxEnabled       = !Session.IsHeadless;

    /// <summary>
    /// Kept across stops and stings, so the same track can resume without setting the switch again.
    /// </summary>
    static string lastMusic = null;
    /// <summary>
    /// Set when PlaySound is posted on the Music event and cleared on stop, so neither is posted
    /// twice in a row.
    /// </summary>
    static bool musicPlaying = false;

    /// <summary>
    /// Keyed by audio id. A key already present makes AddAudioPrefab refuse that id, and VOPrefabs
    /// also gates voice posting.
    /// </summary>
    static Dictionary<string, GameObject> MusicPrefabs = new Dictionary<string, GameObject>();
    static Dictionary<string, GameObject> AudioPrefabs = new Dictionary<string, GameObject>();
    static Dictionary<string, GameObject> VOPrefabs = new Dictionary<string, GameObject>();

    //------------------
    // VARIABLES

    static string DynamicIdent = string.Empty;
    /// <summary>
    /// Empty until EnsureInitialized finds the components; an empty ident makes AddAudioPrefab
    /// refuse that category.
    /// </summary>
    static string VoiceSwitchIdent = string.Empty;
    static string MusicIdent = string.Empty;

    /// <summary>
    /// Each added prefab's SideChain is pointed at this meter.
    /// </summary>
    static Fabric.VolumeMeter VolumeMeterComponent = null;

    public static GameObject SoundListener { get; private set; }
    public static FabricManager FabricRoot { get; private set; }

    /// <summary>
    /// Places the new listener far from the origin and marks it DontDestroyOnLoad, so it and the
    /// engine object parented under it survive scene loads.
    /// </summary>
    private static void InitListener()
    {
        if (!SoundListener)
        {
            SoundListener = GameObject.Find("/" + SoundListenerName);
            if (!SoundListener)
            {
                SoundListener = new GameObject(SoundListenerName);
                SoundListener.transform.position = new Vector3(10000f, 10000f, 10000f);
                SoundListener.AddComponent<AudioListener>();
                GameObject.DontDestroyOnLoad(SoundListener);
            }
        }
    }

    public static GameObject GetAudioPrefab()
    {
        return Resources.Load("audio/Audio") as GameObject;
    }
    
	/// <summary>
	/// Only the first call, made while soundEngineGO is null, does any work. soundEngineGO is
	/// assigned before the later steps, so an exception after instantiation is logged and later
	/// calls do not retry.
	/// </summary>
	public static void EnsureInitialized()
	{
		try
		{
			if(soundEngineGO == null)
			{
                InitListener();

                GameObject prefab = GetAudioPrefab();
                soundEngineGO = ResourceLoader.Instantiate(prefab) as GameObject;
				soundEngineGO.transform.parent = SoundListener.transform;
				soundEngineGO.transform.localPosition = Vector3.zero;

                FabricRoot = FabricManager.Instance;

                if (FabricRoot)
                {
                    eventManager = EventManager.Instance;
                }

                // Its own EnsureInitialized call returns at once because soundEngineGO is already
                // set. The volume setters then find Music and Sfx under the new engine object.
                RestoreDeviceSettings();
                DynamicIdent = BuildComponentIdent<GroupComponent>(Dynamic);
                VoiceSwitchIdent = BuildComponentIdent<SwitchComponent>(VoiceSwitch);
                MusicIdent = BuildComponentIdent<SwitchComponent>(MusicEvent);

                VolumeMeterComponent = FindGeneric<Fabric.VolumeMeter, MonoBehaviour>(VolumeMeter);

                Logger.InfoCh("load", "Sound Loaded");

            }
        }
        catch (System.Exception e)
        {
            Logger.ErrorCh("resource", ErrorCodes.SoundInit, "Error initialising sound engine: " + e);
        }
    }

    /// <summary>
    /// Stays true once any track has been set, even while music is stopped.
    /// </summary>
    public static bool IsMusicActive()
    {
        return !string.IsNullOrEmpty(lastMusic);
    }

    public static bool SwitchMusic(Music musicEnum)
    {
        string music = musicEnum.ToString();
        return SwitchMusicInternal(music);
    }

    /// <summary>
    /// Returns true only when the track was already cached and played. A first request returns
    /// false and starts an async load whose callback caches the prefab as music and then plays it.
    /// </summary>
    private static bool SwitchMusicInternal(string music)
    {
        bool bResult = false;

        Sound.EnsureInitialized();
        Logger.InfoCh("audio", "SwitchMusic: " + music);

        if (!MusicPrefabs.ContainsKey(music))
        {
            // The selector returns the config entry whose key equals the track name, for example
            // "Battle". It returns null when there is no audio config or no such entry, and then
            // nothing loads.
            var asset = EntityTemplateCommonUtils.GetUnityAssetWithFallback(config =>
                {
                    if (config.audioConfig != null)
                    {
                        var soundUAPair = ArrayUtils.Find(config.audioConfig.Music, delegate (com.torvinex.wolf.config.StringKeyUnityAssetValuePair t) { return t.key == music; });
                        if (soundUAPair != null)
                        {
                            return soundUAPair.value;
                        }
                    }

                    return null;
                });

            if (asset != null)
            {
                //Asset found, attempt to load it
                ResourceLoader.Instance.LoadAsync(asset.id, delegate (UnityEngine.Object prefab)
                {
                    //handle music file
                    if (AddAudioPrefab(music, prefab as GameObject, false, true))
                    {
                        PlayMusicInternal(music);
                    }
                });
            }
        }
        else
        {
            bResult = PlayMusicInternal(music);
        }

        return bResult;

    }

    /// <summary>
    /// Sets the switch only when the track changes, then plays it if music is enabled. Example:
    /// after PlaySting stops Battle, SwitchMusic(Battle) skips the switch, bResult is true, and
    /// ResumeMusic posts PlaySound again. With music disabled the switch is still set, so enabling
    /// music later plays that track.
    /// </summary>
    private static bool PlayMusicInternal(string music)
    {
        bool bResult = false;
        if(eventManager != null)
        {
            if(lastMusic != music)
            {
                if(music != null)
                {
                    bResult = eventManager.PostEvent(MusicEvent, EventAction.SetSwitch, music);
                    lastMusic = music;
                }
            }
            else
            {
                bResult = true;
            }

            if(bResult && musicEnabled)
            {
                bResult = ResumeMusic();
            }
        }

        return bResult;
    }

    /// <summary>
    /// lastMusic is kept, so ResumeMusic or a switch to the same track restarts it.
    /// </summary>
    public static void StopMusic()
    {
        if (musicPlaying)
        {
            if (eventManager)
            {
                eventManager.PostEvent(MusicEvent, EventAction.StopSound);
			}


			musicPlaying = false;
        }
    }

    /// <summary>
    /// Returns the playing state: true if the track was already playing or has just been started,
    /// false when there is no event manager.
    /// </summary>
    public static bool ResumeMusic()
    {
        if (!musicPlaying && eventManager)
        {
            eventManager.PostEvent(MusicEvent, EventAction.PlaySound);
            musicPlaying = true; 
        }
        return musicPlaying;
    }

    public static void PauseMusic()
    {
        if (musicPlaying)
        {
            if (eventManager)
            {
                eventManager.PostEvent(MusicEvent, EventAction.StopSound);
			}

            musicPlaying = false;
        }
    }

    /// <summary>
    /// Gated by the music setting, not the SFX one. The track is left stopped until ResumeMusic or
    /// SwitchMusic runs.
    /// </summary>
    public static void PlaySting(string eventName)
    {
        if (musicEnabled)
        {
            StopMusic();
            if (eventManager)
            {
                eventManager.PostEvent(eventName);
            }
        }
    }

    public static void SetMusicVolume(float volume)
    {
        Fabric.Component musicComp = GetAudioComponent(MusicGroup);
        if (musicComp != null)
        {
            musicComp.Volume = volume;
        }
    }

    public static void SetSfxVolume(float volume)
    {
        Fabric.Component musicComp = GetAudioComponent(SfxGroup);
        if (musicComp != null)
        {
            musicComp.Volume = volume;
        }
    }

    /// <summary>
    /// Transform.Find matches only a direct child or an explicit path, unlike the depth-limited
    /// search in FindGroup. The engine must already be initialised.
    /// </summary>
    private static Fabric.Component GetAudioComponent(string name)
    {
        Transform groupTrans = soundEngineGO.transform.Find(name);
        return groupTrans == null ? null : groupTrans.GetComponent<Fabric.Component>();
    }
    
    /// <summary>
    /// The event posted is prefix + eventName, for example "UI_" + "Click" gives "UI_Click". An
    /// empty part returns false without posting.
    /// </summary>
    public static bool PostPrefixed(string prefix, string eventName)
    {
        return !string.IsNullOrEmpty(prefix) &&
               !string.IsNullOrEmpty(eventName) &&
                PostEvent(prefix + eventName);
    }

    public static void AddPreset(string preset)
    {
        if (eventManager)
        {
            eventManager.PostEvent(DynamicMixer, EventAction.AddPreset, preset);
        }
    }

    public static void RemovePreset(string preset)
    {
        if (eventManager)
        {
            eventManager.PostEvent(DynamicMixer, EventAction.RemovePreset, preset);
        }
    }

    /// <summary>
    /// A missing group is only logged at debug level.
    /// </summary>
    public static void SetGroupVolume(string group, float volume)
    {
        if (!soundEngineGO)
        {
            return;
        }

        GroupComponent compGroup = FindGroup(group);
        if (compGroup != null)
        {
            compGroup.Volume = volume;
        }
        else
        {
            Logger.Debug("Group not found in " + soundEngineGO, group);
        }
    }

    /// <summary>
    /// The Fabric ident of the named T component under the sound engine: the object names from the
    /// engine object down to it, joined by "_" as Fabric names loaded assets (ident + "_" + name).
    /// Empty when there is no such component, so AddAudioPrefab refuses to load.
    /// </summary>
    private static string BuildComponentIdent<T>(string name) where T : Fabric.Component
    {
        T component = FindGeneric<T, Fabric.Component>(name);
        if (component == null)
        {
            return string.Empty;
        }

        string ident = component.name;
        // Walks up the parents through the engine object and stops below the listener. Example:
        // switch S under group G of engine object E gives "E_G_S".
        for (Transform t = component.transform.parent; t != null && t != soundEngineGO.transform.parent; t = t.parent)
        {
            ident = t.name + "_" + ident;
        }
        return ident;
    }

    private static GroupComponent FindGroup(string name)
    {
        if (!soundEngineGO)
        {
            return null;
        }

        return FindRecursive<GroupComponent, Fabric.Component>(soundEngineGO.transform, name, 4);
    }
    private static T FindGeneric<T, Y>(string name) where T : Y
    {
        if (!soundEngineGO)
        {
            return default(T);
        }

        return FindRecursive<T, Y>(soundEngineGO.transform, name, 4);
    }

    /// <summary>
    /// Depth-first over children in order. Each child is tested by name and then its subtree is
    /// searched while maxDepth is above zero, so 4 reaches five levels below parent. A name match
    /// without a T component does not end the search.
    /// </summary>
    private static T FindRecursive<T, Y>(Transform parent, string name, int maxDepth) where T : Y
    {
        int count = parent.childCount;
        for (int i = 0; i < count; ++i)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
            {
                T result = child.GetComponent<T>();
                if (result != null)
                {
                    return result;
                }
            }

            if (maxDepth > 0)
            {
                T result = FindRecursive<T, Y>(child, name, maxDepth - 1);
                if (result != null)
                {
                    return result;
                }
            }
        }

        return default(T);
    }

    /// <summary>
    /// Voice events play only if the id was loaded as voice, and they ignore parent. Other events
    /// attach to parent when one is given.
    /// </summary>
    public static bool PostEvent(string eventName, GameObject parent = null, bool isVoice = false)
    {
        EnsureInitialized();

        if (!sfxEnabled)
        {
            return false;
        }

        if (!eventManager)
        {
            return false;
        }

        bool bResult = false;
        if (isVoice)
        {
            if (VOPrefabs.ContainsKey(eventName))
            {
                bResult = PostVOEvent(eventName);
            }
        }
        else if (parent)
        {
            bResult = eventManager.PostEvent(eventName, parent);
        }
        else
        {
            bResult = eventManager.PostEvent(eventName);
        }
        return bResult;
    }

    /// <summary>
    /// The switch value is the event name, which is the audio id the voice prefab was cached under.
    /// PlaySound is posted only if setting the switch succeeded.
    /// </summary>
    private static bool PostVOEvent(string eventName)
    {
        bool bResult = eventManager.PostEvent(VoiceSwitch, EventAction.SetSwitch, eventName);
        if (bResult)
        {
            eventManager.PostEvent(VoiceSwitch, EventAction.PlaySound);
        }
        return bResult;
    }

    /// <summary>
    /// Returns before EnsureInitialized when no engine object exists, so a stop request never
    /// initialises the engine.
    /// </summary>
    public static void PostStopEvent(string eventName, GameObject parent = null)
    {
        if (soundEngineGO == null)
        {
            return;
        }

        EnsureInitialized();

        if (string.IsNullOrEmpty(eventName))
        {
            return;
        }

        if (eventManager)
        {
            eventManager.PostEvent(eventName, EventAction.StopSound, parent);
        }
    }

    private static void RestoreDeviceSettings()
    {
        EnsureInitialized();
        musicEnabled = DeviceSettings.MusicEnabled;
        sfxEnabled = DeviceSettings.SfxEnabled;

        SetMusicVolume(DeviceSettings.MusicVolume);
        SetSfxVolume(DeviceSettings.SfxVolume);
    }

    /// <summary>
    /// The getter only makes sure the listener exists. The setter always saves the value, but
    /// pauses or resumes music only when the value changes.
    /// </summary>
    public static bool MusicEnabled
    {
        get
        {
            InitListener();
            return musicEnabled;
        }

        set
        {
            DeviceSettings.MusicEnabled = value;
            if (musicEnabled != value)
            {
                musicEnabled = value;
                if (value)
                {
                    ResumeMusic();
                }
                else
                {
                    PauseMusic();
                }
            }
        }
    }

    /// <summary>
    /// Saves the value but, unlike SetAndBroadcastSfxSetting, does not notify Wolf3DSound objects.
    /// </summary>
    public static bool SfxEnabled
    {
        get
        {
            InitListener();
            return sfxEnabled;
        }
        set
        {
            sfxEnabled = value;
            DeviceSettings.SfxEnabled = value;
        }
    }

    public static void SetAndBroadcastSfxSetting(bool enable)
    {
        DeviceSettings.SfxEnabled = enable;
        if (sfxEnabled != enable)
        {
            // Updated before the broadcast so the PostEvent calls made from SfxSettingChanged pass
            // the sfxEnabled check.
            sfxEnabled = enable;

            Wolf3DSound[] sounds = Object.FindObjectsOfType<Wolf3DSound>();
            foreach(Wolf3DSound sound in sounds)
            {
                sound.SfxSettingChanged(enable);
            }
        }
    }

    public static bool IsEventActive(string eventName, GameObject parentObject)
    {
        return eventManager != null && eventManager.IsEventActive(eventName, parentObject);
    }

    /// <summary>
    /// A bare AudioClip is always loaded as voice. Nothing loaded through this overload is treated
    /// as music.
    /// </summary>
    public static bool AddAudioPrefab(string audioId, Object audioPrefab, bool intendedVO)
    {
        intendedVO = audioPrefab is AudioClip ? true : intendedVO;
        return AddAudioPrefab(audioId, audioPrefab, intendedVO, false);
    }

    /// <summary>
    /// Chooses ident and cache by category: voice first, then music, otherwise the Dynamic ident
    /// with AudioPrefabs. A duplicate id returns false without logging. Returns true once the
    /// object is created, handed to Fabric and cached.
    /// </summary>
    public static bool AddAudioPrefab(string audioId, Object audioPrefab, bool isVO, bool isMusic)
    {
        if (string.IsNullOrEmpty(audioId))
        {
            Logger.ErrorCh("resource", ErrorCodes.Audio, "No ID for AudioPrefab supplied");
            return false;
        }
        else if (audioPrefab == null)
        {
            Logger.ErrorCh("resource", ErrorCodes.Audio, "AudioPrefab is null for entry " + audioId);
            return false;
        }

        string loadIdent = string.Empty;
        GameObject prefabGO = null;
        Dictionary<string, GameObject> dictionary = AudioPrefabs;

        if (isVO)
        {
            if(VOPrefabs != null && VOPrefabs.ContainsKey(audioId))
            {
                return false;
            }
            if (string.IsNullOrEmpty(VoiceSwitchIdent))
            {
                Logger.ErrorCh("resource", ErrorCodes.Audio, "VoiceSwitchIdent not initialised when trying to load " + audioId);
                return false;
            }
            loadIdent = VoiceSwitchIdent;
            dictionary = VOPrefabs;
        }
        else if(isMusic)
        {
            if (MusicPrefabs != null && MusicPrefabs.ContainsKey(audioId))
            {
                return false;
            }
            if (string.IsNullOrEmpty(MusicIdent))
            {
                Logger.ErrorCh("resource", ErrorCodes.Audio, "MusicIdent not initialised when trying to load " + audioId);
                return false;
            }
            loadIdent = MusicIdent;
            dictionary = MusicPrefabs;
        }
        else
        {
            if (AudioPrefabs != null && AudioPrefabs.ContainsKey(audioId))
            {
                return false;
            }
            if (string.IsNullOrEmpty(DynamicIdent))
            {
                Logger.ErrorCh("resource", ErrorCodes.Audio, "DynamicIdent not initialised when trying to load " + audioId);
                return false;
            }
            loadIdent = DynamicIdent;
        }

        // A bare clip is wrapped in a new object named after the id, with a Fabric AudioComponent,
        // so Fabric can load it like a prefab.
        if (audioPrefab is AudioClip)
        {
            prefabGO = new GameObject(audioId);
            Fabric.AudioComponent component = prefabGO.AddComponent<Fabric.AudioComponent>();
            component.AudioClip = audioPrefab as AudioClip;
        }
        else
        {
            prefabGO = ResourceLoader.Instantiate(audioPrefab) as GameObject;
        }

        if (prefabGO != null)
        {
            if (VolumeMeterComponent != null)
            {
                SideChain sideChain = prefabGO.GetComponentInChildren<SideChain>();
                if (sideChain != null)
                {
                    sideChain._volumeMeter = VolumeMeterComponent;
                }                
            }

            if (FabricRoot != null)
            {
                // ClearDictionary later unloads this asset using the ident plus the object's name,
                // so that name must stay unchanged.
                FabricRoot.LoadAsset(prefabGO, loadIdent);
            }

            if(dictionary != null)
            {
                dictionary.Add(audioId, prefabGO);
            }

            return true;
        }

        Logger.ErrorCh("resource", ErrorCodes.Audio, "Unsuccessful Instatnitation of AudioPrefab for entry " + audioId);
        return false;
    }

    /// <summary>
    /// Only cached sound and voice objects are unloaded; cached music stays loaded.
    /// </summary>
    public static void RemoveAllDynamicAudio()
    {
        if (FabricRoot != null)
        {
            ClearDictionary(ref AudioPrefabs, DynamicIdent);
            ClearDictionary(ref VOPrefabs, VoiceSwitchIdent);
        }
    }

    /// <summary>
    /// Each entry is unloaded from Fabric before its object is destroyed. The cache is then emptied
    /// so the ids can be added again.
    /// </summary>
    private static void ClearDictionary(ref Dictionary<string, GameObject> dict, string ident)
    {
        foreach (var entry in dict)
        {
            string fullName = ident + "_" + entry.Value.name;
            FabricRoot.UnloadAsset(fullName);

            GameObject.Destroy(entry.Value);
        }
        dict.Clear();
    }

    /// <summary>
    /// Takes uisfx from the shared config, falling back to the baked config, and does nothing if
    /// neither has one.
    /// </summary>
    public static void LoadUISFX()
    {
        EnsureInitialized();
        var asset = Config.Shared.audioConfig.uisfx;
        if (asset == null)
        {
            asset = Config.SharedBaked.audioConfig.uisfx;
        }
        if(asset != null)
        {
            ResourceLoader.Instance.LoadAudio("uisfx", asset, false);
        }
    }
}
