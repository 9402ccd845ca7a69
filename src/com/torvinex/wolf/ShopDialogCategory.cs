/*
 * Drives one category tile in the shop. Setup decides whether the player may open the category,
 * switches between the permitted and not-permitted object groups, and wires the portrait click to
 * open the category dialog as a sub-dialog of the given container. It also sets the highlight key
 * and the rooster count. The category is kept in a field so that the rooster formula, re-applied
 * each time the tile is enabled, reads the latest one.
 */
using UnityEngine;

using com.torvinex.wolf.config;

namespace com.torvinex.wolf
{
    public class ShopDialogCategory : MonoBehaviour
    {
        public PortraitPanelSymbol Portrait;
        public GameObject CategoryDialogPrefab;
        public ActionHighlightUi Highlight;
        public RoosterSymbol Rooster;

        [SerializeField] private GameObject[] enableIfPermitted;
        [SerializeField] private GameObject[] enableIfNotPermitted;

        private ShopCategory category;

        /// <summary>
        /// Falls back to the first ActionHighlightUi among the children when none is assigned in
        /// the inspector.
        /// </summary>
        private void Awake()
        {
            if (Highlight == null)
            {
                Highlight = GetComponentInChildren<ActionHighlightUi>();
            }
        }

        /// <summary>
        /// Re-applies the rooster formula each time the tile becomes active; before Setup has run,
        /// the stored category is still null.
        /// </summary>
        private void OnEnable()
        {
            SetUpRooster();
        }

        public void Setup(BaseDialog container, ShopCategory category)
        {
            // A category is not permitted when its requirement fails, or when IAPs are disabled
            // and any of its items carries an IAP bundle or timeline. This is the same item test
            // ShopDialog.Show uses to drop categories, and only permitted tiles get a click
            // handler here.
            bool permitted = Requirements.Eval(category.requirement);
            if (permitted && Config.Shared.feature.disableIAPs.Resolve(false))
            {
                ShopCategoryItem item = category.GetFirstItemMeetingCondition(categoryItem => (categoryItem.inAppPurchaseBundle != null || categoryItem.inAppPurchaseTimeline != null));
                if (item != null)
                {
                    permitted = false;
                }
            }

            Portrait.SetTemplate(category);
            GameObjectUtils.SetAllActive(permitted, enableIfPermitted);
            GameObjectUtils.SetAllActive(!permitted, enableIfNotPermitted);

            if (permitted)
            {
                Portrait.Button.ResetOnClick(symbol =>
                {
                    var shopCategoryDialog = container.OpenSubDialog<ShopCategoryDialog>(CategoryDialogPrefab);
                    shopCategoryDialog.Setup(container, category);
                });
            }

            if (Highlight != null)
            {
                Highlight.SetHighlightKey(category.id);
            }

            // The category is stored before SetUpRooster so the formula delegate counts roosters
            // for this category whenever the rooster symbol calls it.
            this.category = category;
            SetUpRooster();
        }
        
        private void SetUpRooster()
        {
            if (Rooster != null)
            {
                Rooster.SetRoosterFormula(CalcRoosterNumber);
            }
        }

        private int CalcRoosterNumber()
        {
            return ConfigUtils.GetRoosterCountForShopCategory(category);
        }
    }
}
