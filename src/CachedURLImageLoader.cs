using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

public class CachedURLImageLoader : MonoBehaviour
{
	class CachedURLImageQueue
	{
		public string FileName { get; private set; }
		public string URL;

		Action<string> Callback;

		public CachedURLImageQueue(string url, Action<string> callback)
		{
			URL = url;
			FileName = GetFileName(url);
			Callback = callback;
		}

		public void Loaded()
		{
			if (Callback != null)
			{
				Callback(URL);
			}
		}

		public static string GetFileName(string url)
		{
			// strip out characters that are not filename-friendly
			if (url != null)
			{
				url = Regex.Replace(url, @"[^\w\.\-]", string.Empty);
				// truncate to (arbitrary) max length
				if (url.Length > 128)
				{
					url = url.Substring(url.Length - 128);
				}
			}
			return url;
		}
	}

	CachedURLImageQueue currentImage;

	private List<CachedURLImageQueue> Queue = new List<CachedURLImageQueue>();

	public void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void Update()
	{
		if (currentImage == null)
			LoadNext();
	}

	public void Load(string url, Action<string> onLoaded=null)
	{
		if (url == null)
			return;

		if (IsLoaded(url))
		{
			if (onLoaded != null)
				onLoaded(url);

			return;
		}

		var imageQueue = new CachedURLImageQueue(url, onLoaded);
		Queue.Add(imageQueue);
	}

	public Coroutine LoadCoroutine(string url)
	{
		return StartCoroutine(LoadTask(url));
	}

	public IEnumerator LoadTask(string url)
	{
		if (string.IsNullOrEmpty(url) || IsLoaded(url))
		{
			yield break;
		}

		var loaded = false;

		CachedURLImageQueue queue = new CachedURLImageQueue(url, u => loaded = true);

		Queue.Add(queue);

		while (!loaded && (Queue.Contains(queue) || currentImage == queue))
		{
			yield return null;
		}
	}

	public Texture2D GetTexture(string url)
	{
		if (IsLoaded(url))
		{
			string filePath = GetFilePath(url);

			Logger.LogCh("asset", "Get Cached Image Texture: " + filePath);

			try
			{
				var bytes = File.ReadAllBytes(filePath);

				var tex = new Texture2D(1, 1, TextureFormat.RGB24, false);
				tex.LoadImage(bytes);

				return tex;
			}
			catch (System.Exception e)
			{
				Logger.ErrorCh("asset", ErrorCodes.AssetError, "Error loading cached image: " + e);
			}
		}

		return null;
	}

	public void DeleteAllCachedImages()
	{
		DirectoryInfo dirInfo = new DirectoryInfo(GetDirPath());
		if (dirInfo.Exists)
		{
			dirInfo.Delete(true);
		}
	}

	void LoadNext()
	{
		if (Queue.Count > 0)
		{
			CachedURLImageQueue imageQueue = Queue[0];
			Queue.RemoveAt(0);
			if (IsLoaded(imageQueue.URL))
			{
				imageQueue.Loaded();
			}
			else
			{
				currentImage = imageQueue;

				Logger.InfoCh("asset", "Load Cached Image: " + currentImage.URL);

				WWW www = new WWW(currentImage.URL);
				StartCoroutine(WaitForImageLoad(www, currentImage));
			}
		}
	}

	IEnumerator WaitForImageLoad(WWW www, CachedURLImageQueue imageQueue)
	{
		yield return www;

		if (www.error == null && www.bytes != null)

		{
			try
			{
				EnsureDirExists();
				var filepath = GetFilePath(imageQueue.URL);
				var file = File.Open(filepath, FileMode.Create);

				var binary = new BinaryWriter(file);
				binary.Write(www.bytes);
				file.Close();
#if UNITY_IOS && !UNITY_EDITOR
				AppUtils.MarkNoICloud(filepath);
#endif
				Logger.InfoCh("asset", "Loaded CachedImage: " + imageQueue.URL + " @ " + filepath);

				imageQueue.Loaded();
			}
			catch (System.Exception e)
			{
                Logger.WarnCh("asset", "Writing stream failed. " + imageQueue.URL + " " + e.Message);
			}
		}
		else
		{
            Logger.WarnCh("asset", "Failed to download cached image at url: " + www.url);
		}

		if (currentImage == imageQueue)
			currentImage = null;

		www.Dispose();
		www = null;
	}

	public bool IsLoaded(string url)
	{
		var filepath = GetFilePath(url);
		return File.Exists(filepath);
	}

	string GetFilePath(string url)
	{
		return GetDirPath() + CachedURLImageQueue.GetFileName(url);
	}

	string GetDirPath()
	{
		return Application.persistentDataPath + "/imgs/";
	}

	void EnsureDirExists()
	{
		DirectoryInfo dirInfo = new DirectoryInfo(GetDirPath());
		if (!dirInfo.Exists)
		{
			dirInfo.Create();
		}
	}

	private static CachedURLImageLoader loader = null;

	public static CachedURLImageLoader Instance
	{
		get
		{
			if (!loader)
			{
				GameObject go = new GameObject("CachedURLImageLoader");
				loader = go.AddComponent<CachedURLImageLoader>();
			}
			return loader;
		}
	}
}
