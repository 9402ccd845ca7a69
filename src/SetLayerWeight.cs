/*
 * On entering the state, sets the weight of the layer this behaviour runs on to weightOnEntry,
 * which is 1/256 (0.00390625) by default.
 */
using JsonFx.Json;
using UnityEngine;


public class SetLayerWeight : StateMachineBehaviour
{
    [SerializeField]
    private float weightOnEntry = 1f / 256;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        animator.SetLayerWeight(layerIndex, weightOnEntry);

    }
}
