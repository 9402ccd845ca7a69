/*
 * On the first entry into its state, assigns texture to the named property on the animated
 * object's renderers and those of its children, wherever the shared material has that property,
 * using each renderer's own material instance. Later entries change nothing.
 */
using JsonFx.Json;
using UnityEngine;


public class SetMaterialPropertyTexture : StateMachineBehaviour
{
    [SerializeField]
    private string targetPropertyName;
    [SerializeField]
    private Texture texture;

    bool initialised = false;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        if (!initialised)
        {
            Renderer[] renderers = animator.gameObject.GetComponentsInChildren<Renderer>();
            if (renderers != null)
            {
                foreach (Renderer renderer in renderers)
                {
                    if (renderer.sharedMaterial.HasProperty(targetPropertyName))
                    {
                        renderer.material.SetTexture(targetPropertyName, texture);
                    }
                }
            }

            initialised = true;
        }
    }
}
