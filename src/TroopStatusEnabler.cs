/*
 * Shows or hides its GameObject from a troop state and a selection flag: every entry in statuses
 * must match the state under its mask.
 */
using System.Linq;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;
using UnityEngine;

public class TroopStatusEnabler : MonoBehaviour
{
    [System.Serializable]
    public class StatusAlternative
    {
        public TroopUtils.TroopState statusMask;
        public TroopUtils.TroopState statusFlags;
    }

    public StatusAlternative[] statuses = { new StatusAlternative() };
    public BooleanOrDontCare isSelected = BooleanOrDontCare.DontCare;

    public void Setup(TroopUtils.TroopState troopState, bool isSelectedIn)
    {
        // Example: mask Unlocked|Maximum with flags Unlocked passes for an unlocked troop below
        // maximum. The default entry has zero mask and flags, so it matches any state. The
        // selection test sits inside the lambda, so an empty array skips it.
        gameObject.SetActive(statuses.All(sa => (((sa.statusMask & troopState) == sa.statusFlags))
                                                && ((this.isSelected == BooleanOrDontCare.DontCare) || (this.isSelected == BooleanOrDontCare.True) == isSelectedIn)));
    }
}
