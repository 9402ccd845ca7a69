/*
 * Ends a visual effect gracefully: StartReleasing stops its particle emitters, spawns an optional
 * follow-up effect and, after DestroyInSecs, returns the object to its pool or destroys it.
 */
using UnityEngine;

public class VFXFadeOut : MonoBehaviour {
    public bool DontStopEmitters {
        get;
        set;
    }

    public GameObject SpawnAtEnd;

    public float DestroyInSecs = 5f;

    /// <summary>
    /// A positive value marks a pending release; OnDisable resets it so a reused pooled object can
    /// be released again.
    /// </summary>
    private float releaseTime = -1f;

    void OnDisable() {
        releaseTime = -1f;
    }

    /**
     * Start fading out and release when complete
     */
    public void StartReleasing() {
        // Repeated calls while a release is pending do nothing.
        if (releaseTime > 0f)
            return;   
        if (!DontStopEmitters) {
            ParticleSystem[] ps = GetComponentsInChildren<ParticleSystem> ();
            foreach(ParticleSystem p in ps) {
                ParticleUtil.SetEmissionEnabled(p, false);
            }
        }
        if (SpawnAtEnd) {
            Transform t = transform;
            GameObject go = GameObject.Instantiate(SpawnAtEnd, t.position, t.rotation) as GameObject;
            // The follow-up becomes a sibling, not a child, so it outlives this object's release.
            go.transform.parent = t.parent;
        }
        if (this && gameObject) {
            if (gameObject.activeSelf && this.enabled) {
                releaseTime = Time.time + DestroyInSecs;
            } else {
                // Update never runs on an inactive or disabled component, so the release cannot be
                // deferred and happens now.
                ReleaseOrDestroy(gameObject);
            }
        }
    }

    void Update() {
        if (releaseTime > 0f && Time.time >= releaseTime) {
            ReleaseOrDestroy(gameObject);
        }
    }

    public static void FadeOrDestroy(GameObject go) {
        if (go == null)
        {
            return;
        }

        VFXFadeOut fade = go.GetComponent<VFXFadeOut>();
        if (fade) {
            fade.StartReleasing();
        } else {
            ReleaseOrDestroy(go);
        }
    }

    static void ReleaseOrDestroy(GameObject go) 
    {
		PooledObject pd = go.GetComponent<PooledObject>();
		if(pd != null){
			pd.Release();
		} else {
			Object.Destroy(go);
		}
    }
}
