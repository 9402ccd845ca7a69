/*
 * Writes a random idle index below numIdleAnims to idleRandom on each entry; repeating the last
 * nonzero index gives 0, so with 3 idles a roll of 2 then 2 becomes 2 then 0.
 */
using UnityEngine;

public class SetRandomIdle : StateMachineBehaviour
{
    int lastRandom;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        int randomNum = Random.Range(0, animator.GetInteger("numIdleAnims"));

        // Make it more random, so they don't repeat
        if (randomNum > 0 && randomNum == lastRandom)
        {
            randomNum = 0;
        }

        lastRandom = randomNum;
        animator.SetFloat("idleRandom", randomNum);
    }
}
