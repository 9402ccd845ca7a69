/*
 * Shows the player's alliance name on a label and hides the label when there is no profile or no
 * alliance. It refreshes on every alliance membership change until the object is destroyed.
 */
using UnityEngine;

public class AllianceInfoComponent : MonoBehaviour {

    [SerializeField]
    private UILabel nameLabel;

	void Start () 
    {
        Populate();
        Session.Instance.Profile.AllianceMembershipChanged += Populate;
	}

    void OnDestroy()
    {
        if (Session.HasProfile)
        {
            Session.Instance.Profile.AllianceMembershipChanged -= Populate;
        }
    }

    private void Populate() 
    {
        if (nameLabel) {
            if (Session.HasProfile && Session.Instance.Profile.InAlliance) {
                nameLabel.enabled = true;
                nameLabel.text = Session.Instance.Profile.Alliance.Name;
            } else {
                nameLabel.enabled = false;
            }
        }
    }
}
