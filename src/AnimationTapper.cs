/*
 * Each HandleTap call raises the animator's integer parameter, by default NumTaps, by one.
 */
using UnityEngine;

public class AnimationTapper : MonoBehaviour
{
    [SerializeField]
    private Animator animator;

    [SerializeField]
    private string propertyName = "NumTaps";

    public void HandleTap()
    {
        animator.SetInteger(propertyName, animator.GetInteger(propertyName) + 1);
    }
}
