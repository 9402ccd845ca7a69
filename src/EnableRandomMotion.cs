/*
 * Turns on the RandomMotion component of the animated object while a state or sub-state machine
 * carrying this behaviour is active, and turns it off with a delay of disableTime when that state
 * is left. Each callback first looks up and caches the component, and does nothing if the object
 * has none.
 */
using JsonFx.Json;
using UnityEngine;


public class EnableRandomMotion : StateMachineBehaviour
{
    [SerializeField]
    private float disableTime = 1f;

    private RandomMotion motion;

    /// <summary>
    /// Unity's null check also treats a destroyed component as missing, so in that case the
    /// component is looked up again.
    /// </summary>
    private void GetMotion(Animator animator)
    {
        if (!motion)
        {
            motion = animator.gameObject.GetComponent<RandomMotion>();
        }
    }

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        base.OnStateMachineEnter(animator, stateMachinePathHash);

        GetMotion(animator);

        if (motion)
        {
            motion.EnableMotion();
        }
    }

    public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        base.OnStateMachineExit(animator, stateMachinePathHash);

        GetMotion(animator);

        if (motion)
        {
            motion.DisableMotion(disableTime);
        }
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        GetMotion(animator);

        if (motion)
        {
            motion.EnableMotion();
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);

        GetMotion(animator);

        if (motion)
        {
            motion.DisableMotion(disableTime);
        }
    }
}
