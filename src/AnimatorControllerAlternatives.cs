/*
 * Chooses and loads the animator controller an object should use. GetController maps the requested
 * context (Battle, Canvas or UI) to one of three serialized asset references and loads it through
 * ResourceLoader. It then picks one of nine alternate references from a game feature setting. When
 * both assets load and the first is an AnimatorOverrideController, it makes the alternate the base
 * controller under that override. The string fields are set in the inspector and read on every
 * call; nothing is cached between calls.
 */
using UnityEngine;

public class AnimatorControllerAlternatives : MonoBehaviour
{
    [CmsAssetReference(typeof(RuntimeAnimatorController))]
    [SerializeField]
    public string UIController;

    [SerializeField]
    [CmsAssetReference(typeof(RuntimeAnimatorController))]
    public string BattleController;

    [SerializeField]
    [CmsAssetReference(typeof(RuntimeAnimatorController))]
    public string CanvasController;

    [CmsAssetReferenceAttribute(typeof(RuntimeAnimatorController))]
    [SerializeField]
    public string UIController1;

    [SerializeField]
    [CmsAssetReference(typeof(RuntimeAnimatorController))]
    public string UIController2;

    [SerializeField]
    [CmsAssetReference(typeof(RuntimeAnimatorController))]
    public string UIController3;

    [CmsAssetReferenceAttribute(typeof(RuntimeAnimatorController))]
    [SerializeField]
    public string UIController4;

    [SerializeField]
    [CmsAssetReference(typeof(RuntimeAnimatorController))]
    public string UIController5;

    [SerializeField]
    [CmsAssetReference(typeof(RuntimeAnimatorController))]
    public string UIController6;

    [CmsAssetReferenceAttribute(typeof(RuntimeAnimatorController))]
    [SerializeField]
    public string UIController7;

    [CmsAssetReferenceAttribute(typeof(RuntimeAnimatorController))]
    [SerializeField]
    public string UIController8;

    [SerializeField]
    [CmsAssetReference(typeof(RuntimeAnimatorController))]
    public string UIController9;

    /// <summary>
    /// Reads the team screen alternative from GameFeatures on every call, so a changed setting
    /// takes effect on the next GetController.
    /// </summary>
    public static int GetUiControllerAlternative()
    {
        return GameFeatures.Instance.TeamScreen_uiControllerAlternative;
    }

    public RuntimeAnimatorController GetController(TroopSubViewComponent.AnimatorControllerType type)
    {
        RuntimeAnimatorController controller = null;

        string guid = null;
        // Any other enum value leaves guid null, so no base controller is loaded and the method
        // returns null.
        switch (type) {
            case TroopSubViewComponent.AnimatorControllerType.Battle:  guid = BattleController; break;
            case TroopSubViewComponent.AnimatorControllerType.Canvas:  guid = CanvasController; break;
            case TroopSubViewComponent.AnimatorControllerType.UI:      guid = UIController; break;
        }

        if (!string.IsNullOrEmpty(guid)) {
            controller = ResourceLoader.Instance.Load<RuntimeAnimatorController>(guid);
            if (!controller) {
                Logger.ErrorCh("anim", string.Concat("Failed to find controller for ", transform.parent.name, " ", name, " ", type, " guid=", guid));
            }
        }

        string controllerAlt = null;
        var uiControllerAlternative = GetUiControllerAlternative();
        // Values 2 to 9 pick the matching field; every other value, including 0, 1 and negatives,
        // falls to default and picks UIController1.
        switch (uiControllerAlternative) {
            default: controllerAlt = UIController1; break;
            case 2: controllerAlt = UIController2; break;
            case 3: controllerAlt = UIController3; break;
            case 4: controllerAlt = UIController4; break;
            case 5: controllerAlt = UIController5; break;
            case 6: controllerAlt = UIController6; break;
            case 7: controllerAlt = UIController7; break;
            case 8: controllerAlt = UIController8; break;
            case 9: controllerAlt = UIController9; break;
        }

        // The alternate is applied only when the base asset loaded as an
        // AnimatorOverrideController. A plain controller, or a failed load of either asset,
        // returns the base unchanged.
        if (!string.IsNullOrEmpty(controllerAlt)) {
            var overrideController = ResourceLoader.Instance.Load<RuntimeAnimatorController>(controllerAlt);
            var controllerCast = controller as AnimatorOverrideController;
            if (overrideController != null && controllerCast != null) {
                var aoc = controllerCast;
                var oldController = aoc.runtimeAnimatorController;
                // This assigns to the object returned by Load, so its override clips now sit on
                // top of the alternate's state machine.
                aoc.runtimeAnimatorController = overrideController; //Override the low-level controller within the Override controlle
                Logger.InfoCh("anim", "Changed base controller of " + controller + " from " + oldController + " to " + controllerCast.runtimeAnimatorController);
            }
        }

        return controller;
    }
}
