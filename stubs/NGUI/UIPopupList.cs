// Stand-in for NGUI's UIPopupList (NGUI UI library): a drop-down list of strings with a selected value;
// setting a new value runs onChange. No list is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string mSelectedItem;

    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value) return;
            mSelectedItem = value;
            EventDelegate.Execute(onChange);
        }
    }

    public void AddItem(string text) { items.Add(text); }

    public void Clear() { items.Clear(); }
}
