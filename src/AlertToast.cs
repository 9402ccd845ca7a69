/*
 * Shows one timed text toast on the root UI. AddToRootUI destroys any toast still held in the
 * static lastToast, instantiates the configured prefab, sets its text and expiry time, and logs
 * the message. Each toast's Update then destroys it once the clock passes expireTime.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.config;

public class AlertToast : MonoBehaviour
{
    public UILabel message;
    private DateTime expireTime;

    private static AlertToast lastToast;

    public static AlertToast AddToRootUI(string messageText, float seconds=10.0f)
    {
        if (lastToast)
            Destroy(lastToast.gameObject);

        GameObject prefab = ResourceLoader.Instance.LoadWithFallback((config) => config.uiConfig.alertToast) as GameObject;

        var toastGO = RootUI.AddPrefab(prefab);
        toastGO.transform.localPosition = new Vector3(0.0f, 0.0f, -50.0f);
        var toast = toastGO.GetComponent<AlertToast>();

        // DateTime.Now is wall-clock time, so the default 10 seconds is real time and is not
        // affected by Unity's time scale.
        toast.expireTime = DateTime.Now.AddSeconds(seconds);
        toast.message.text = messageText;

        Logger.InfoCh("UI", "AlertToast:" + messageText);

        lastToast = toast;
        return toast;
    }


    // Update is called once per frame
    void Update()
    {
        if (hasExpired())
        {
            Destroy(gameObject);
        }
    }

    public bool hasExpired()
    {
        return DateTime.Now > expireTime;
    }
}
