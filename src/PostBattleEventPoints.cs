/*
 * Writes the event points from a won battle into a label, comma-formatted; it does nothing when
 * the label or director is missing.
 */
using UnityEngine;
using com.torvinex.wolf.liveconfig;

public class PostBattleEventPoints : MonoBehaviour
{
   [SerializeField]
    private UILabel eventPointsLabel;

    public void SetUpWon(BattleDirector director)
    {
		SetUpEventPoints(director);
    }

	private void SetUpEventPoints(BattleDirector director)
    {
		if(eventPointsLabel != null && director != null) {
            int points = director.GetEventPointsOrPotentialEventPoints(false);
            eventPointsLabel.text = StringUtils.AddCommasToNumber(points);
        }
	}
}
