/*
 * Lights up one slot per technique added, with its icon, and fades chosen widgets to a set alpha
 * when the technique cannot be afforded. The original alphas are recorded in Awake so they can be
 * restored later.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public class ManaBarTechniqueIndicator : MonoBehaviour
{

    private int filledCount = 0;

    [SerializeField]
    private GameObject[] slots;

    [SerializeField]
    private UIScalingSprite[] slotSprites;

    [SerializeField]
    private UIWidget[] widgetsToFade;

    [SerializeField]
    private float unaffordableAlpha;

    private Dictionary<UIWidget, float> originalAlphaByWidget = new Dictionary<UIWidget, float>();

    private void Awake()
    {
        foreach (UIWidget widget in widgetsToFade)
        {
            originalAlphaByWidget[widget] = widget.alpha;
        }

        foreach (GameObject slot in slots)
        {
            slot.SetActive(false);
        }
    }

    public void AddTechnique(TechniqueTemplate technique)
    {
        // Adding stops silently once either the slots or their sprites run out, whichever is
        // shorter.
        if (filledCount == slotSprites.Length || filledCount == slots.Length)
        {
            return;
        }

        slots[filledCount].SetActive(true);
        ResourceLoader.Instance.LoadInto(slotSprites[filledCount], technique.icon, true);
        filledCount++;
    }

    public void SetAffordableState(bool affordable)
    {
        if (widgetsToFade != null)
        {
            foreach (UIWidget widget in widgetsToFade)
            {
                // The original alpha comes from the dictionary built in Awake, so every widget
                // here must have been in the list then.
                widget.alpha = affordable ? originalAlphaByWidget[widget] : unaffordableAlpha;
            }
        }
    }
}
