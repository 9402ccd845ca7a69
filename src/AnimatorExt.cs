using System;
using UnityEngine;

public static class AnimatorExt
{
    /// <summary>
    /// False for a null animator, one with no controller, or a parameter of the same name but
    /// another type.
    /// </summary>
    public static bool HasParam(this Animator anim, string paramName, AnimatorControllerParameterType parameterType)
    {
        return anim != null
               && anim.runtimeAnimatorController != null
               && anim.parameters != null
               && Array.Exists(anim.parameters, p => p != null 
                                                     && p.name == paramName
                                                     && p.type == parameterType);
    }

    /// <param name="anim">object to affect</param>
    /// <param name="paramName">name of trigger property on component</param>
    /// <returns>boolean indicating if trigger exists and was set</returns>
    public static bool SetTriggerIfExists(this Animator anim, string paramName)
    {
        bool success = anim.HasParam(paramName, AnimatorControllerParameterType.Trigger);
        if(success)
        {
            anim.SetTrigger(paramName);
        }
        return success;
    }

    /// <param name="anim">object to affect</param>
    /// <param name="paramName">name of bool property on component</param>
    /// <param name="value">Value to set</param>
    /// <returns>boolean indicating if bool exists and was set</returns>
    public static bool SetBoolIfExists(this Animator anim, string paramName, bool value)
    {
        bool success = anim.HasParam(paramName, AnimatorControllerParameterType.Bool);
        if (success)
        {
            anim.SetBool(paramName, value);
        }
        return success;
    }

    /// <param name="anim">object to affect</param>
    /// <param name="paramName">name of int property on component</param>
    /// <param name="value">Value to set</param>
    /// <returns>boolean indicating if int exists and was set</returns>
    public static bool SetIntIfExists(this Animator anim, string paramName, int value)
    {
        bool success = anim.HasParam(paramName, AnimatorControllerParameterType.Int);
        if (success)
        {
            anim.SetInteger(paramName, value);
        }
        return success;
    }
}
