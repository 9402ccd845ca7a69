/*
 * Writes a section title into the header label.
 */
using UnityEngine;

public class InventoryHeader : MonoBehaviour
{
    [SerializeField]
    private UILabel headerLabel;

    public void Populate(string sectionName)
    {
        headerLabel.Populate(sectionName);
    }
}
