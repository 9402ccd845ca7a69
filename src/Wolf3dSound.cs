/*
 * Plays a sound for its object, either the Fabric event named in EventName, attached to the
 * object, or otherwise the object's AudioSource. Playback starts in Start when SFX are enabled,
 * and the event is stopped on destroy. Later SFX changes arrive through SfxSettingChanged, which
 * Sound.SetAndBroadcastSfxSetting calls.
 */
using UnityEngine;

public class Wolf3DSound : MonoBehaviour {

     public string EventName;
     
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
                 // Sources set to play on awake have already started, so only the others are
                 // started here.
                 if (audioSource && !audioSource.playOnAwake)
                 {
                     audioSource.Play();
                 }
             }
        }
    }
    
    void OnDestroy()
    {
        if (!string.IsNullOrEmpty(EventName))
        {
            Sound.PostStopEvent(EventName, gameObject);
        }
    }

    /// <summary>
    /// Called on setting change. Local sources, including those that play on awake, are started
    /// or stopped to follow the setting.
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
            if (audioSource)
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
