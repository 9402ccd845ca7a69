/*
 * Keeps this object active only when the client feature template named by clientFeatureId exists
 * and its flag is enabled. The check is made once, in Awake.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class ClientFeatureFlagEnabler : MonoBehaviour {

    [SerializeField][UnityReference("gameConfig", "ClientFeatureTemplate")] private string clientFeatureId;

    void Awake() {
        Setup();
    }

    private void Setup() {
        var featureTemplate = Config.Shared.GetClientFeatureById(clientFeatureId);
        // A template that is not found counts as disabled.
        var isActive = featureTemplate != null && ClientFeatureFlags.IsEnabled(featureTemplate);
        this.gameObject.SetActive(isActive);
    }	
}
