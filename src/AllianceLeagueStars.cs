/*
 * Fills a pooled table with maxStars star cells. Each cell's prefab is chosen by comparing its
 * index with the star counts before and after a change, so gained and lost stars get their own
 * prefabs.
 */
using UnityEngine;

public class AllianceLeagueStars : MonoBehaviour {

    [SerializeField]
    private GameObject emptyStarPrefab;
    [SerializeField]
    private GameObject filledStarPrefab;
    [SerializeField]
    private GameObject activatingStarPrefab;
    [SerializeField]
    private GameObject deactivatingStarPrefab;
    [SerializeField]
    private SAPooledUITable starGrid;

    private int previousStars;
    private int newStars;

    public void Setup(int previousStars, int newStars, int maxStars)
    {
        this.previousStars = previousStars;
        this.newStars = newStars;

        starGrid.Populate(HandleTablePopulateCellHandle, maxStars);
    }

    /// <summary>
    /// The cell index is zero-based, so cell i counts as active when i is below a count. Example:
    /// previous 2, new 4, max 5 gives filled, filled, activating, activating, empty; previous 3,
    /// new 1, max 3 gives filled, deactivating, deactivating.
    /// </summary>
    private GameObject HandleTablePopulateCellHandle(SAPooledUITable table, int cellIndex)
    {
        bool alreadyActive = cellIndex < previousStars;
        bool nowActive = cellIndex < newStars;
        GameObject prefab;

        if (alreadyActive)
        {
            if (nowActive)
            {
                prefab = filledStarPrefab;
            }
            else
            {
                prefab = deactivatingStarPrefab;
            }
        }
        else
        {
            if (nowActive)
            {
                prefab = activatingStarPrefab;
            }
            else
            {
                prefab = emptyStarPrefab;
            }
        }

        return table.GetPooledInstance(prefab);
    }
}
