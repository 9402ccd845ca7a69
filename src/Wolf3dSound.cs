using UnityEngine;

public class Wolf3DSound : MonoBehaviour {

     public string EventName;
     
     /// <summary>
     /// With no event name, it starts the local AudioSource only when it does not already play on
     /// awake.
     /// </summary>
     void Start () 
     {
         if (Sound.SfxEnabled)
         {
             if (!string.IsNullOrEmpty(EventName))
             {
                 Sound.PostEvent(EventName, gameObject);
             }
             else
             {
                 AudioSource audioSource = GetComponent<AudioSource>();
                 if (audioSource && !audioSource.playOnAwake)
                 {
                     audioSource.Play();
                 }
             }
        }
    }
    
    /// <summary>
    /// Stopping is skipped automatically if the engine never started, since PostStopEvent returns
    /// early.
    /// </summary>
    void OnDestroy()
    {
        if (!string.IsNullOrEmpty(EventName))
        {
            Sound.PostStopEvent(EventName, gameObject);
        }
    }

    /// <summary>
    /// Called on setting change. Sources that play on awake are left untouched, so disabling
    /// effects does not stop them.
    /// </summary>
    public void SfxSettingChanged(bool value)
    {
        if (!string.IsNullOrEmpty(EventName))
        {
            if (value)
            {
                Sound.PostEvent(EventName, gameObject);
            }
            else
            {
                Sound.PostStopEvent(EventName, gameObject);
            }
        }
        else
        {
            AudioSource audioSource = GetComponent<AudioSource>();
            if (audioSource && !audioSource.playOnAwake)
            {
                if (value)
                {
                    audioSource.Play();
                }
                else
                {
                    audioSource.Stop();
                }
            }
        }
    }
}
