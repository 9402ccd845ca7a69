using UnityEngine;

public class UniqueDevice 
{
	static private string _uniqueDeviceId = null;
	static private string _cinta = null;
	static private string _token = null;	

#if UNITY_ANDROID
	static private AndroidJavaObject javaCinta = null;

	static public string Id 
	{
		get 
		{
			if (_uniqueDeviceId == null) 
			{
				_uniqueDeviceId = SystemInfo.deviceUniqueIdentifier;
			}
			
			return _uniqueDeviceId;
		}
	}

	static public AndroidJavaObject getJavaCinta()
	{
		if(javaCinta == null)
		{
			// get the activity
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = unity.GetStatic<AndroidJavaObject>("currentActivity");
			javaCinta = new AndroidJavaObject("com.torvinexgames.android.cinta.Cinta", activity);
		}

		return javaCinta;
	}
#endif

	// -----
	// CINTA
	// -----
	
	static public bool HaveCinta()
	{
		return !string.IsNullOrEmpty(GetCinta());
	}
	
	static public string GetCinta()
	{
		if (_cinta == null)
		{
			_cinta = EnvironmentPrefs.GetString("ident.CINTA", string.Empty);
		}
		
		return _cinta;
	}
	
	static public void SetCinta(string cinta)
	{
		if (cinta == null)
		{
			cinta = string.Empty;
		}
		
		_cinta = cinta;
		
		EnvironmentPrefs.SetString("ident.CINTA", _cinta);
#if UNITY_ANDROID
		getJavaCinta().Call("setCinta", _cinta);
#endif
	}

	static public string GetAdvertisingId()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}
	
	static public bool GetAdvertisingTrackingEnabled()
	{
		return false;
	}
}
