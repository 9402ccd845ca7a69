/*
 * Writes the player's maximum squad power into a label once, on Awake, and only when a profile
 * exists.
 */
using UnityEngine;

public class MaxSquadPowerComponent : MonoBehaviour
{
    [SerializeField] private UILabel PowerLabel;

    public void Awake()
    {
        if (PowerLabel != null &&
            Session.HasProfile)
        {
            PowerLabel.text = Session.Instance.Profile.Troops.GetMaxSquadPower().ToString();
        }
    }
}
