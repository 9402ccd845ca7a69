/*
 * Flies an XP amount label from a building's on-screen position toward an XP bar, then finishes by
 * invoking OnFinished, queueing a canvas callback that pops the player XP queue, tweening the bar
 * sprites to the new fill and destroying itself. Init must supply both ends; without them it
 * finishes at once.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class XpEarnedOverlay : MonoBehaviour 
{
	Vector3 startPos;
	Vector3 endPos;

	public ResourceAmountSymbol Resource;
	
	List<UISprite> sprites;

	public System.Action OnFinished;

	public void Init(int amount, EntityBuilding startEntity, GameObject endBar, List<UISprite> xpSprites)
	{
        sprites = xpSprites;

        if (Resource)
        {
            Resource.Set(com.torvinex.wolf.config.ResourceType.Custom, amount, false); // Xp is a bonus resource, not a real resource
        }

        if (startEntity != null && endBar != null)
        {
            startPos = WorldToUIPosition(TileViewUtils.ModelToView(startEntity.CenterPosition));
            endPos = endBar.transform.position;

            transform.position = startPos;
        }
        else
        {
            Finish();
        }
    }

    void Update()
    {
        Vector3 pos = transform.position;
        // Slerp by deltaTime covers a fraction of the remaining gap each frame, so the movement
        // slows near the bar; a squared distance under 0.01 means within 0.1 units.
        pos = Vector3.Slerp(pos, endPos, 1f * Time.deltaTime);
        transform.position = pos;

        if((pos - endPos).sqrMagnitude < 0.01f)
        {
            Finish();
        }
    }

    private static System.Action<CanvasHud> chp;

    private void Finish()
    {
        if (OnFinished != null)
        {
            OnFinished.Invoke();
        }

		Session.Instance.Queues.QueueCanvas((CanvasHud a) => { Session.Instance.Queues.PopPlayerXPQueue(); }, null, SessionCallbackQueues.CanvasPriority.Standard);
        if (sprites != null)
        {
            foreach (UISprite spt in sprites)
            {
                HOTween.To(spt, 0.5f, "fillAmount", Session.Instance.Profile.Info.GetXpAsProportionOfNextLevel());
            }
        }
        
        Destroy(gameObject);
    }

	Vector3 WorldToUIPosition(Vector3 worldPosition)
	{
		return TileViewUtils.UIPositionFromWorldView(worldPosition, transform);
	}
}
