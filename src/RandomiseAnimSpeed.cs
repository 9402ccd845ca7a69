/*
 * On entering the state, the animator plays at a random speed between minSpeed and maxSpeed, 0.8
 * to 1.2 by default; on leaving, it gets back the speed it had on entry.
 */
using UnityEngine;

public class RandomiseAnimSpeed : StateMachineBehaviour
{
    float entranceSpeed;
    public float minSpeed = 0.8f;
    public float maxSpeed = 1.2f;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator != null)
        {
            entranceSpeed = animator.speed;
            animator.speed = Random.Range(minSpeed, maxSpeed);
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator != null)
        {
            animator.speed = entranceSpeed;
        }
    }
}
