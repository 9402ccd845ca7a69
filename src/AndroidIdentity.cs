/*
 * Keeps one persistent Unity component that asks the Android side, through a static Java class,
 * for the advertising identifier and passes the answer on through a delegate. GetInstance finds or
 * creates the root object named AndroidIdentity and keeps it across scene loads.
 * RequestAdvertisingId resolves the Java class once into a static field and calls it. Answers come
 * back through two private receivers that differ only in the limited-tracking flag they pass on.
 */
using System;
using UnityEngine;

public class AndroidIdentity : MonoBehaviour
{

    /// <summary>
    /// Receives the identifier and whether ad tracking is limited; true is passed only by
    /// RecieveAdvertisingLimited.
    /// </summary>
    public delegate void OnRecieveAdvertisingIdDelegate(string id, bool adTrackingLimited);

    private static AndroidIdentity instance;
    private static AndroidJavaObject nativeInterface;

    
    public OnRecieveAdvertisingIdDelegate OnRecieveAdvertisingId;


    public static AndroidIdentity GetInstance()
    {
        if (instance == null)
        {
            // The leading slash limits the search to root objects, which matches the root object
            // created below, so an existing one is reused instead of duplicated.
            GameObject parentObject = GameObject.Find("/AndroidIdentity");
            if (parentObject == null) 
            {
                Logger.InfoCh( LogChannels.Analytics, "Creating instance of android identity." );
                parentObject = new GameObject ( "AndroidIdentity" );
                DontDestroyOnLoad ( parentObject );
                instance = parentObject.AddComponent<AndroidIdentity> ( );
            } 
            else 
            {
                Logger.InfoCh( LogChannels.Analytics, "Finding instance of android identity." );
                instance = parentObject.GetComponent<AndroidIdentity> ( );
            }
        }

        // Reached when the object found lacks this component; the error is logged and null is
        // still returned.
        if ( instance == null )
        {
            Logger.ErrorCh ( LogChannels.Analytics, ErrorCodes.AnalyticsError, "Instance of android identity not available." );
        }

        return instance;
    }


    public void RequestAdvertisingId()
    {
        AndroidJNI.AttachCurrentThread(); // Required for event callbacks that come in from native code... 

        // A failed lookup leaves the field null, so the next request tries again.
        if (nativeInterface == null)
        {
            try 
            {
                nativeInterface = new AndroidJavaClass("com.torvinexgames.android.identity.Identity");
            }
            catch (AndroidJavaException e) 
            {
                Logger.ErrorCh ( LogChannels.Analytics, ErrorCodes.AnalyticsError, "Couldn't get the AndroidJNI interface for Android-Identity. Exception was: " + e.Message);            
            }
        }

        if (nativeInterface != null)
        {
            try 
            {
                // The call returns nothing here; the identifier arrives through the receive
                // methods below.
                nativeInterface.CallStatic("getAdvertisingId");
            }
            catch (AndroidJavaException e)
            {
                Logger.ErrorCh ( LogChannels.Analytics, ErrorCodes.AnalyticsError, "Couldn't call the Identity.getAdvertisingId() method. Exception was: " + e.Message);
            }
        }
    }
    
    private void RecieveAdvertisingLimited(string id)
    {
        if (OnRecieveAdvertisingId != null)
        {
            OnRecieveAdvertisingId(id, true);
        }
    }

    private void RecieveAdvertisingId(string id)
    {
        if (OnRecieveAdvertisingId != null)
        {
            OnRecieveAdvertisingId(id, false);
        }
    }
}
