/*
 * Opens or closes a set of sliding clamps by moving each slider between its open and closed local
 * positions, either at once or with an ease-in-out tween lasting clampAnimationDuration seconds. A
 * clamp's closed light turns off as soon as opening starts and turns on only when closing is
 * complete.
 */
using UnityEngine;

public class ClampsController : MonoBehaviour {

    [System.Serializable]
    public class TroopClamp {
        [SerializeField] public GameObject clampSlider;
        [SerializeField] public Vector3 openPosition;
        [SerializeField] public Vector3 closedPosition;
        [SerializeField] public GameObject closedLight; //open is the default light
    }

    [SerializeField] public TroopClamp[] clamps;

    [SerializeField] float clampAnimationDuration = 0.125f;

    public void SetClamps(bool close, bool animated) {
        if(clamps != null) {
            foreach(TroopClamp clamp in clamps) {
                var targetPosition = close ? clamp.closedPosition : clamp.openPosition;

                // Opening hides the light before the slider moves.
                if(!close) {
                    GameObjectUtils.SetActiveIfExists(clamp.closedLight, false);
                }

                if(animated) {
                    TweenPosition tweener = TweenPosition.Begin(clamp.clampSlider, clampAnimationDuration, targetPosition);
                    tweener.method = UITweener.Method.EaseInOut;
                    // The callback captures close, so only a closing call turns the light on, and
                    // it does so when the tween ends.
                    tweener.AddOnFinished(() => {
                        if(close) {
                            GameObjectUtils.SetActiveIfExists(clamp.closedLight, true);
                        }
                    });

                } else {
                    clamp.clampSlider.transform.localPosition = targetPosition;
                    if(close) {
                        GameObjectUtils.SetActiveIfExists(clamp.closedLight, true);
                    }
                }
            }
        }
    }
}
