// Stand-in for NGUI's SpringPanel (NGUI UI library): springs a scroll view's content to a target local
// position, frame by frame in Update; on arrival it stops and calls onFinished.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    UIScrollView mDrag;

    void Update()
    {
        if (mDrag == null) mDrag = GetComponent<UIScrollView>();
        var before = transform.localPosition;
        var after = NGUIMath.SpringLerp(before, target, strength, Time.deltaTime);
        bool arrived = (after - target).sqrMagnitude < 0.01f;
        if (arrived) after = target;

        if (mDrag != null) mDrag.MoveRelative(after - before);
        else transform.localPosition = after;

        if (arrived)
        {
            enabled = false;
            if (onFinished != null) onFinished();
        }
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        var sp = NGUITools.AddMissingComponent<SpringPanel>(go);
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}
