using System;
using JsonFx.Json;
using UnityEngine;


public class SetRandomInteger : StateMachineBehaviour
{
    [SerializeField]
    private string ParameterName;
    [SerializeField]
    private int MinValueInclusive;  //These must always be ints (doesn't make sense otherwise)
    [SerializeField]
    private int MaxValueInclusive;

    private int prevRandom = 0;

    public void Setup(string param, int numStates)
    {
        ParameterName = param;
        MinValueInclusive = 0;
        MaxValueInclusive = numStates - 1;  //These must always be ints (doesn't make sense otherwise)
    }

    //Equivalent to Unity's RandomState...
    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        base.OnStateMachineEnter(animator, stateMachinePathHash);

        // The int overload of Random.Range excludes the maximum, so +1 makes it inclusive. For
        // example, Setup(param, 4) yields 0 to 3.
        int randomVal = UnityEngine.Random.Range(MinValueInclusive, MaxValueInclusive + 1);

        prevRandom = randomVal;
        animator.SetInteger(ParameterName, randomVal);
    }
}
