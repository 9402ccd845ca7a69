/*
 * Shows the icon and translated name of the currently running points event; if no event is
 * running, the sprite is left alone and SetText leaves the label text unchanged.
 */
using UnityEngine;
using com.torvinex.wolf.liveconfig;

public class EventPointsDetail : MonoBehaviour {
   
    [SerializeField] private UISprite InternalSprite;
    [SerializeField] private UILabel InternalLabel;

    private ResourceVisual pointsVisual;

    void Start() {
        PointsEvent current = Config.LiveHandle.GetCurrentRunningPointsEvent();
        if(current != null) {
            this.pointsVisual = current.pointsVisual;
            LiveConfigUtils.LoadIcon(this.pointsVisual, this.InternalSprite);
        }
        SetText(InternalLabel);
    }

    public void SetText(UILabel label) {

        if (!label) {
            return;
        }


        if (pointsVisual != null) {
            label.text = Lang.Tran(pointsVisual.name);
        }
    }
}
