using UnityEngine;

public class AllianceInfoComponent : MonoBehaviour {

    [SerializeField]
    private UILabel nameLabel;

	void Start () 
    {
        Populate();
        // Subscribed with no matching unsubscribe here; Populate checks the label so a destroyed
        // label is skipped.
        Session.Instance.Profile.AllianceMembershipChanged += Populate;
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
