using UnityEngine;

public class VFXTrailExample : MonoBehaviour {

    public float Mult;
    public float TimeMult;
    Vector3 defaultPos;

	// Use this for initialization
	void Start () {
        defaultPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
        // Circles in the XZ plane around the start position with radius Mult. Example: TimeMult 1
        // makes one lap about every 6.28 s.
        transform.position = defaultPos + new Vector3(Mathf.Sin(Time.time * TimeMult) * Mult, 0,
            Mathf.Cos(Time.time * TimeMult) * Mult);
	}
}
