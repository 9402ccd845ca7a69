/*
 * Session for visiting another village. It shows the visit HUD once the view loads and frames the
 * owner's castle on arrival. At the end it runs the setup's exit override or falls back to default
 * navigation.
 */
using System.Collections;
using UnityEngine;

public class VisitWorldSession : WorldSessionTyped<VisitWorldSetup>
{
    public VisitWorldSession() : base() {}

    public override IEnumerator OnAfterWorldViewLoaded(WorldView worldView)
    {
        worldView.HudUi = VisitHud.Show();
        yield break;
    }

    public override IEnumerator OnWorldViewArrival(WorldView worldView, SceneFlightPlan flightPlan)
    {
        if(World != null && World.DefensiveOwner != null)
        {
            var castle = World.DefensiveOwner.Castle;
            if(castle != null && worldView)
            {
                var cam = worldView.Camera;
                if(cam != null)
                {
                    var pos = castle.CenterPosition;
                    // The zoom lands 80 percent of the way from maxZoom to minZoom. For example,
                    // max 40 and min 10 give 40 + (10 - 40) * 0.8 = 16.
                    float targetZoom = Mathf.Lerp(cam.maxZoom, cam.minZoom, 0.8f);
                    cam.AnimateCameraHeight(targetZoom, 0f);
                    cam.JumpToSmoothPos();
                    cam.HardPanToPosition(pos.x, pos.y);
                    cam.JumpToSmoothPos();
                    cam.StartCanvasIntro(castle);
                }
            }
        }
        yield break;
    }
    
    public override void OnEndOfSession()
    {
        if (TypedSetup.ExitOverride != null)
        {
            TypedSetup.ExitOverride();
        }
        else
        {
            base.OnEndOfSession();
        }
    }
}
