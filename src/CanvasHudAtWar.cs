/*
 * Drives the HUD banner for the alliance war. On Start it destroys itself if the player has no
 * alliance, chooses a title by whether the war stage is in progress or pre-war, and caches its
 * parent widget. Update shows the stage's time to expiry every frame. Enabling or disabling
 * resizes the parent to the bounding widget's size or to zero height, so the banner takes no room
 * while hidden.
 */
using UnityEngine;
using com.torvinex.wolf.model;

public class CanvasHudAtWar : MonoBehaviour
{

    [SerializeField]
    UILabel titleLabel = null;

    [SerializeField]
    UILabel timeLabel = null;

    [SerializeField] UIWidget boundingWidget = null;

    private ContestStageBase contestStage;

    UIWidget parentWidget;

	void Start()
	{
        var myAlliance = Session.Instance.MyAlliance;
        if (myAlliance == null)
        {
            Destroy(gameObject);
            return;
        }

        contestStage = Session.Instance.Contests.War;

        if (titleLabel)
        {
            if (contestStage is WarStageInProgress)
            {
                titleLabel.text = Lang.Tran("canvas-atwar", "AT WAR");
            }
            else if (contestStage is WarStagePre)
            {
                titleLabel.text = Lang.Tran("canvas-prewar", "PREPARE FOR WAR");
            }
            else
            {
                titleLabel.text = string.Empty;
            }
        }

        if (transform.parent != null)
        {
            parentWidget = transform.parent.GetComponent<UIWidget>();
        }
        // Unity calls OnEnable before Start, when parentWidget is not yet set. It is called again
        // here so the size is applied once the parent is known.
        OnEnable();
	}

    /// <summary>
    /// Shows the time left on the war stage found at Start. If there was none, contestStage is
    /// null and the label is left as it is.
    /// </summary>
    void Update()
    {
        if(timeLabel && contestStage != null)
        {
            timeLabel.text = DateUtils.CreateFriendlyTimeSpanString(contestStage.GetTimeToExpire(), string.Empty, false);
        }
    }

    /// <summary>
    /// Reads the war stage again from the session rather than using the cached contestStage.
    /// </summary>
    public void OnClick()
    {
        Session.Instance.Contests.War.ShowMainDialog();
    }

    void OnEnable()
    {
        if (parentWidget != null && boundingWidget != null)
        {
            // Sizes are truncated to int. For example, a 120.7 by 40.2 bounding widget gives a 120
            // by 40 parent.
            parentWidget.SetDimensions((int)boundingWidget.localSize.x, (int)boundingWidget.localSize.y);
        }
    }

    void OnDisable()
    {
        if (parentWidget != null && boundingWidget != null)
        {
            parentWidget.SetDimensions((int)boundingWidget.localSize.x, 0);
        }
    }
}
