/*
 * Shows a troop's star rank by toggling object lists per star tier, sizing and tinting a repeated
 * star sprite, and choosing a border sprite. Both SetTroop overloads reduce their input to a star
 * count, using 0 when the data is missing, and pass it to SetStars.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf;
using com.torvinex.wolf.config;

public class TroopStarComponent : MonoBehaviour
{
    public List<GameObject> ShowOneStar;
    public List<GameObject> ShowTwoStar;
    public List<GameObject> ShowThreeStar;
    public List<GameObject> ShowFourStar;
    public List<GameObject> ShowFiveStar;
    public UISprite StarsTile;
    public Color[] AllStarColors;
    public string[] BorderSprites;

    public UISprite BorderSprite;

    /// <summary>
    /// When true, every tier up to the star count is shown; for example, 3 stars shows the one-,
    /// two- and three-star lists. When false, only the list for exactly that count is shown, and
    /// counts above 5 show none.
    /// </summary>
    public bool Cumulative;

    public void SetTroop(TroopUpgradePath path)
    {
        if (path != null)
        {
            SetStars(path.troopStars);
        }
        else
        {
            SetStars(0);
        }
    }

    public void SetTroop(TroopTemplate troop)
    {
        if (troop != null && troop.troopUpgradePath != null)
        {           
            SetStars(troop.troopUpgradePath.troopStars);
        }
        else
        {
            SetStars(0);
        }
    }

    public void SetStars(int stars)
    {
        if (Cumulative)
        {
            ProcessList(ShowOneStar, stars >= 1);
            ProcessList(ShowTwoStar, stars >= 2);
            ProcessList(ShowThreeStar, stars >= 3);
            ProcessList(ShowFourStar, stars >= 4);
            ProcessList(ShowFiveStar, stars >= 5);
        }
        else
        {
            ProcessList(ShowOneStar, stars == 1);
            ProcessList(ShowTwoStar, stars == 2);
            ProcessList(ShowThreeStar, stars == 3);
            ProcessList(ShowFourStar, stars == 4);
            ProcessList(ShowFiveStar, stars == 5);
        }

        if(StarsTile)
        {
            StarsTile.enabled = stars > 0;

            // Colours are indexed by the star count minus one and clamped to the last entry; for
            // example, 7 stars with 5 colours uses index 4.
            if (AllStarColors != null && AllStarColors.Length > 0 && stars > 0)
            {
                int index = Mathf.Min(AllStarColors.Length - 1, stars - 1);
                StarsTile.color = AllStarColors[index];
            }
            // The width is one atlas sprite width per star, so 3 stars at 20 pixels gives 60, and
            // 0 stars gives 0 on a tile that is already disabled.
            StarsTile.width = StarsTile.GetAtlasSprite().width * stars;
        }

        // The border uses the same clamped index; at 0 stars the border sprite name is left
        // unchanged.
        if (BorderSprite && BorderSprites != null && BorderSprites.Length > 0 && stars > 0)
        {
            int index = Mathf.Min(BorderSprites.Length - 1, stars - 1);
            BorderSprite.spriteName = BorderSprites[index];
        }
    }

    /// <summary>
    /// Null lists and null entries are skipped, so tiers may be left empty in the inspector.
    /// </summary>
    private void ProcessList(List<GameObject> objects, bool show)
    {
        if (objects != null)
        {
            foreach (GameObject obj in objects)
            {
                if (obj != null)
                {
                    obj.SetActive(show);
                }
            }
        }
    }
}
