using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Keeps a bool Animator parameter true while its state plays, and false once the state nears its
/// end or is left.
/// </summary>
public class StateBooleanSetter : StateMachineBehaviour
{
    [SerializeField]
    private string parameterName;

    /// <summary>
    /// Starts at -1 so that the first update always writes.
    /// </summary>
    private float lastNormalizedTime = -1;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        animator.SetBool(parameterName, true);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);
        float normalizedTime = stateInfo.normalizedTime;

        if (normalizedTime != lastNormalizedTime)
        {
            // Writes only when normalized time changes: 0.5 gives true, 0.995 gives false, and a
            // looping state past 1.0 stays false.
            animator.SetBool(parameterName, normalizedTime < 0.99f);
            lastNormalizedTime = normalizedTime;
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);
        animator.SetBool(parameterName, false);
    }
}
