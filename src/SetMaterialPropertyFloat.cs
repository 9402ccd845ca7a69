/*
 * Drives a float property on the materials of the animated object's renderers from a float
 * Animator parameter. The first state entry collects the material instances of renderers whose
 * shared material has the property. Each update then reads the parameter, inverts it if asked, and
 * writes it to every collected material only when the value has changed.
 */
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;


public class SetMaterialPropertyFloat : StateMachineBehaviour
{
    [SerializeField]
    private string targetPropertyName;
    [SerializeField]
    private string sourceParameterName;
    [SerializeField]
    private bool invert = false;

    /// <summary>
    /// Starts at -1 so that the first update writes any other value.
    /// </summary>
    float lastValue = -1;

    int parameterHash;

    List<Material> materials = new List<Material>();

    Renderer[] renderers;
    bool initialised = false;

    void Awake()
    {
        parameterHash = Animator.StringToHash(sourceParameterName);
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        if (!initialised)
        {
            //CollectMaterials
            renderers = animator.gameObject.GetComponentsInChildren<Renderer>();
            if (renderers != null)
            {
                foreach (Renderer renderer in renderers)
                {
                    // Checking the shared material first avoids creating a material instance for
                    // renderers that lack the property.
                    if (renderer.sharedMaterial.HasProperty(targetPropertyName))
                    {
                        materials.Add(renderer.material);
                    }
                }
            }

            initialised = true;
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);

        float value = animator.GetFloat(parameterHash);

        if (invert)
        {
            // With invert set, a parameter value of 0.25 is written as 0.75.
            value = 1f - value;
        }

        if (value != lastValue)
        {
            foreach (Material material in materials)
            {
                material.SetFloat(targetPropertyName, value);
            }
        }

        lastValue = value;
    }
}
