/*
 * Base class for the points event panels. SetEvent stores the event in the protected PointsEvent
 * field that subclasses read, then fills the name, description and headline text and loads images
 * for the player's faction. The subclasses shown call the base SetEvent before their own work.
 */
using System;
using com.torvinex.wolf.liveconfig;
using UnityEngine;

public class PointsEventPanel : MonoBehaviour
{
	[SerializeField] private UILabel Name;
	[SerializeField] private UILabel Description;

	[SerializeField] private UILabel Headline;
	[SerializeField] private UISprite foregroundImage;
	[SerializeField] private UISprite backgroundImage;

	protected PointsEvent PointsEvent;

	public virtual void SetEvent(PointsEvent pointsEvent)
	{
		PointsEvent = pointsEvent;

		SetupText();

		SetUpImages();
	}

	private void SetupText()
	{
		// A finished event switches to completion text where the event provides it.
		bool isFinished = Config.LiveHandle.IsEventFinishedForUser(PointsEvent);

		if (Name != null)
		{
			Name.text = Lang.Tran(PointsEvent.eventName);
		}

		if (Description != null)
		{
			// Falls back to the normal description when the completion description is empty.
			Description.text = Lang.Tran((isFinished && !string.IsNullOrEmpty(PointsEvent.eventCompleteDescription)) ? PointsEvent.eventCompleteDescription : PointsEvent.eventDescription);
		}

		if (Headline != null)
		{
			// The headline has no fallback; when the chosen headline is empty its label is hidden.
			string headline = isFinished ? PointsEvent.eventCompleteHeadline : PointsEvent.eventHeadline;
			Headline.text = Lang.Tran(headline);
			Headline.gameObject.SetActive(!String.IsNullOrEmpty(headline));
		}
	}

	private void SetUpImages()
	{
		if ((foregroundImage == null && backgroundImage == null) || PointsEvent == null) return;

		if (Session.HasProfile)
		{
			var faction = Session.Instance.Profile.GetFactionConfig();
			if (faction != null)
			{
				// Uses the first visual whose faction matches the player's faction id; with no
				// match, the images are left as they were.
				FactionVisual factionVisual = ArrayUtils.Find(PointsEvent.factionVisuals, (x) => x.faction == faction.id);
				if (factionVisual != null)
				{
					if (foregroundImage)
					{
						LiveConfigUtils.LoadImage(factionVisual.foreground, foregroundImage);
					}

					if (backgroundImage)
					{
						LiveConfigUtils.LoadImage(factionVisual.background, backgroundImage);
					}
				}
			}
		}
	}
}
