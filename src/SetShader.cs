/*
 * On each entry into its state, sets shader on the material instance of every renderer on the
 * animated object and its children. The renderer list is gathered on the first entry and reused
 * after that.
 */
using JsonFx.Json;
using UnityEngine;


public class SetShader : StateMachineBehaviour
{
    [SerializeField]
    private Shader shader;

    private Renderer[] renderers;
    private bool initialised;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        if (!initialised)
        {
            renderers = animator.gameObject.GetComponentsInChildren<Renderer>();
            initialised = true;
        }

        if (renderers != null)
        {
            foreach (Renderer renderer in renderers)
            {
                renderer.material.shader = shader;
            }
        }
    }
}
