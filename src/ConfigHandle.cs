/*
 * Holds one config database of type TO. On first Data access it loads it lazily from a cache file
 * under the persistent data path, then from a baked resource, and finally falls back to an empty
 * instance. Set registers the config to Root and raises ConfigChanged; the SetAndSave variants
 * also write the cache file. The baked config is parsed against its own BakedRoot, kept apart from
 * Root. Subclasses may override expiry, paths and loading.
 */
using System;
using System.IO;
using raksha;
using UnityEngine;

public abstract class ConfigHandleBase
{
  public RakshaRoot Root;
  public readonly RakshaRoot BakedRoot = new RakshaRoot();

  public ConfigHandleBase(RakshaRoot root)
  {
    Root = root;
  }

  public abstract string Name { get; }
  public abstract bool HasData { get; }

  public event System.Action ConfigChanged;

  protected void AnnounceConfigChanged()
  {
    if (ConfigChanged != null)
    {
      ConfigChanged();
    }
  }
}

public class ConfigHandle<TO> : ConfigHandleBase where TO : RakshaDatabase
{
  public ConfigHandle(RakshaRoot root) : base(root)
  {
  }

  public override string Name
  {
    get
    {
      return typeof(TO).Name;
    }
  }

  protected TO _data;
  public virtual TO Data
  {
    get
    {
      if (_data == null)
      {
        // Load as written never returns null, so the first read of Data both fills _data and
        // raises ConfigChanged.
        Set(Load());
      }

      return _data;
    }
  }

  public override bool HasData
  {
    get
    {
      // Does not trigger a load, unlike Data.
      return _data != null;
    }
  }
  
  protected TO _bakedConfig;
  public virtual TO BakedConfig
  {
    get
    {
      if (_bakedConfig == null)
      {
          // LoadBaked always returns an instance, so this runs only once.
          _bakedConfig = LoadBaked();
      }

      return _bakedConfig;
    }
  }
  
  public virtual string Version
  {
    get
    {
      var data = Data;
      return data.GetVersion();
    }
  }

  public virtual void SetVersion(TO configTo, string str)
  {
    configTo.SetVersion(str);
  }

  public void SaveCache(TO to)
  {
    SaveToFile(to, GetCachePath());
  }

  public void SaveCache(byte[] bytes)
  {
    SaveToFile(bytes, GetCachePath());
  }

  public void DeleteCached()
  {
    try
    {
      string path = GetCachePath();
      if (File.Exists(path))
        File.Delete(path);
    }
    catch (System.Exception e)
    {
      Logger.WarnCh("config", "DeleteCache error: " + e);
    }
  }

  public virtual void Set(TO config)
  {
    _data = config;

    // Set(null) clears _data without announcing, and the next Data read loads again.
    if (config != null)
    {
      config.RegisterToRoot(Root);
      AnnounceConfigChanged();
    }
  }

  public void TrySetAndSaveEither(TO config, byte[] bytes)
  {
    // With both inputs, the given object is used in memory and the raw bytes are written as-is;
    // with one input the other form is derived from it.
    if (bytes != null && config != null)
    {
      Set(config);
      SaveCache(bytes);
    }
    else if (bytes != null)
    {
      SetAndSave(bytes);
    }
    else if (config != null)
    {
      SetAndSave(config);
    }
  }

  public virtual void SetAndSave(TO config)
  {
    if (config != null)
    {
      Set(config);
      SaveCache(config);
    }
  }

  public virtual void SetAndSave(byte[] bytes)
  {
    if (bytes != null)
    {
      // The bytes are parsed against Root, not BakedRoot.
      var config = ProtoInput.FromBytes<TO>(bytes, Root);
      Set(config);
      SaveCache(bytes);
    }
  }

  protected TO LoadCache()
  {
    return LoadFromFile(GetCachePath(), Root);
  }

  protected TO LoadBaked()
  {
    TO res = null;
    try
    {
      var bundle = Resources.Load(GetBakedResourcePath()) as TextAsset;
      if (bundle != null)
      {
        res = ProtoInput.FromBytes<TO>(bundle.bytes, BakedRoot);
        BakedRoot.Register(res);
      }
    }
    catch (System.Exception e)
    {
      Logger.Warn("config", e);
    }

    // When the resource is missing or fails to parse, an empty instance is used and still
    // registered to BakedRoot.
    if (res == null)
    {
      // Needs a public parameterless constructor on TO.
      res = (TO) System.Activator.CreateInstance(typeof (TO));
    }

    res.RegisterToRoot(BakedRoot);
    return res;
  }

  public virtual string GetBakedResourcePath()
  {
    // By default the Resources path is the type name.
    return Name;
  }

  public bool SaveToFile(TO to, string path)
  {
    // Returns false for an empty path or null config without writing anything.
    return (!string.IsNullOrEmpty(path) && to != null && SaveToFile(ProtoOutput.ToBytes(to), path));
  }

  public bool SaveToFile(byte[] bytes, string path)
  {
    bool success = false;
    if (!string.IsNullOrEmpty(path) && bytes != null)
    {
      try
      {
        // Creates the persistent directory if it is missing before writing.
        if (!Directory.Exists(Path.GetDirectoryName(path)))
          Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, bytes);
        success = true;
      }
      catch (Exception e)
      {
        Logger.WarnCh("config", "Error saving to " + path + "\n" + e);
      }
    }
    return success;
  }

  public TO LoadFromFile(string filename, RakshaRoot root)
  {
    TO to = null;
    if (string.IsNullOrEmpty(filename))
      return null;

    try
    {
      if (File.Exists(filename))
      {
        byte[] bytes = File.ReadAllBytes(filename);
        // An empty file is treated the same as no cache.
        if (bytes.Length > 0)
          to = ProtoInput.FromBytes<TO>(bytes, root);
      }
    }
    catch (Exception e)
    {
      Logger.WarnCh("config", e);
    }

    return to;
  }

  protected virtual bool IsCacheExpired()
  {
    return false;
  }

  public virtual TO Load()
  {
    TO data = null;
    var loadtype = Name;

    // When expired, the cache file is deleted and not read, so baked data is used.
    if (IsCacheExpired())
    {
      Logger.DebugCh("config", Name + ": CacheExpired, gonna try delete...");
      DeleteCached();
      loadtype += " -expired";
    }
    else
    {
      data = LoadCache();
    }

    if (data == null)
    {
      var bakedConfig = BakedConfig;
      if (bakedConfig != null)
      {
        data = bakedConfig;
        loadtype += " -baked";
      }
    }
    else
    {
      loadtype += " -cached";
    }

    // Reached only if an override of BakedConfig yields null.
    if (data == null)
    {
      data = (TO) System.Activator.CreateInstance(typeof (TO));
      Logger.WarnCh("config", "Failed to load " + loadtype + " using empty data. load type: ");
    }
    else
    {
      loadtype += " v" + data.GetVersion();
      Logger.DebugCh("config", "Loaded " + loadtype + "\n" + Environment.StackTrace);
    }

    return data;
  }

  public virtual string GetCachePath()
  {
    // For example, a type named GameConfig caches to persistentDataPath/GameConfig.bytes.
    return Application.persistentDataPath + "/" + Name + ".bytes";
  }

  /// <summary>
  /// Reading this may trigger a full Load through Data.
  /// </summary>
  public string VersionForServer { get { return Version; } }
}
