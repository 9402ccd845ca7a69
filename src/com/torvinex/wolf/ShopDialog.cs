/*
 * Opens the main shop dialog and the dialogs for single shop categories. Show loads and caches the
 * shared prefab, filters the configured categories and lays them out through Setup. It then pushes
 * an InShopContext onto the session, which is removed when the dialog closes or is destroyed.
 * Setup uses a static layout that fills pre-placed category slots when StaticUI is assigned, and
 * otherwise fills a grid under the highlight or no-highlight container. Both layouts ask
 * ShopHighlightedDialogItem whether a highlight banner should appear, and ShowCategory opens one
 * category directly, behind a screen transition when a profile exists and the category is large.
 */
using System.Collections.Generic;
using System.Collections;

using com.torvinex.wolf.config;

using UnityEngine;

namespace com.torvinex.wolf
{
    public class ShopDialog : BaseDialog
    {
        private const string MAIN_PREFAB_RESOURCE = "UI/dialogs/ShopDialog";

        public List<ShopCategory> CategoryOrder = new List<ShopCategory>();
        public List<ShopDialogCategory> categoryUis = new List<ShopDialogCategory>();
        public GameObject WithHighlights;
        public GameObject HighlightAnchor;
        public GameObject WithoutHighlights;
        public GameObject StaticUI;
        public GameObject StaticHighlights;
        public ShopDialogCategory CategoryPrefab;
        public ShopHighlightedDialogItem HighlightPrefab;

        /// <summary>
        /// Prefab cache shared by every instance and by the static show methods. It is loaded on
        /// first need by PreloadPrefab, Show or ShowShopCategoryImmediate and kept after that.
        /// </summary>
        private static GameObject prefab;

        /// <summary>
        /// Context pushed by ApplyContext, or null when none is pushed; RemoveContext relies on
        /// that null to skip work.
        /// </summary>
        private InShopContext Context;

        /// <summary>
        /// Covers a dialog destroyed before its Closed handler ran; if the handler already ran,
        /// Context is null and RemoveContext does nothing.
        /// </summary>
        private void OnDestroy()
        {
            RemoveContext();
        }

        /// <summary>
        /// Loads the prefab ahead of time so a later Show or category open reuses the cached
        /// object; it does nothing once the prefab is loaded.
        /// </summary>
        public static void PreloadPrefab()
        {
            if (!prefab)
            {
                prefab = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.shopDialog) as GameObject;
            }
        }

        public static ShopDialog Show()
        {
            if (!prefab)
            {
                prefab = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.shopDialog) as GameObject;
            }
            var shopDialog = RootUI.AddDialogPrefab<ShopDialog>(prefab);

            List<ShopCategory> categories = new List<ShopCategory>();
            // With IAPs disabled, a category is dropped entirely if any one of its items has an
            // in-app purchase bundle or timeline. For example, categories holding {coins} and
            // {coins, IAP pack} leave only the first. Otherwise every configured category is kept,
            // in config order.
            if (Config.Shared.feature.disableIAPs.Resolve(false))
            {
                foreach (ShopCategory category in Config.Shared.shopCategories)
                {
                    ShopCategoryItem item = category.GetFirstItemMeetingCondition(categoryItem => (categoryItem.inAppPurchaseBundle != null || categoryItem.inAppPurchaseTimeline != null));
                    if (item == null)
                    {
                        categories.Add(category);
                    }
                }
            }
            else
            {
                categories.AddRange(Config.Shared.shopCategories);
            }
            // The layout is built before ApplyContext pushes the shop context.
            shopDialog.Setup(categories);
            shopDialog.ApplyContext();

            return shopDialog;
        }

        public static void ShowCategory(ShopCategory category)
        {
            // The coroutine runs on the session object because this static method has no component
            // of its own to run it on; without a profile the category dialog is built at once.
            if (Session.HasProfile)
            {
                Session.Instance.StartCoroutine(DoShowCategory(category));
            }
            else
            {
                ShowShopCategoryImmediate(category);
            }
        }

        private static IEnumerator DoShowCategory(ShopCategory category)
        {
            // We only need to do this transition trick if the category is likely to take a while to generate. For now guess that that's when there are multiple items. Ideally this would be determined differently if we ever have categories with many ongoing things that don't have items per se.
            if (category != null && category.GetItemCount() > 6)
            {
                // Waits one frame before starting the transition, then holds until its fade-in has
                // finished, so the category is built while the screen is covered.
                yield return null;
                Transition.Lock transition = Transition.Show(TransitionType.Wolf);
                while (Transition.State == TranstionState.FadingIn)
                {
                    yield return null;
                }
                ShowShopCategoryImmediate(category);

                // Gives the newly built category dialog one frame before the transition is
                // released.
                yield return null;
                transition.Release();
            }
            else
            {
                ShowShopCategoryImmediate(category);
            }
        }

        /// <summary>
        /// Reads CategoryPrefab from the ShopDialog component on the cached prefab asset, so a
        /// category dialog can open with no main shop dialog on screen. Returns null if the prefab,
        /// that component or its CategoryPrefab is missing. The new dialog is passed to Setup as
        /// its own container.
        /// </summary>
        public static ShopCategoryDialog ShowShopCategoryImmediate(ShopCategory category)
        {
            if (!prefab)
            {
                prefab = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.shopDialog) as GameObject;
            }
            if(prefab)
            {
                ShopDialog shopDialog = prefab.GetComponent<ShopDialog>();
                if(shopDialog && shopDialog.CategoryPrefab)
                {
                    var shopCategoryDialog = RootUI.AddDialogPrefab<ShopCategoryDialog>(shopDialog.CategoryPrefab.CategoryDialogPrefab);
                    shopCategoryDialog.Setup(shopCategoryDialog, category);
                    return shopCategoryDialog;
                }
            }
            return null;
        }

        protected override string GetTrackingAppFunnelPage()
        {
            return "shop";
        }

        /// <summary>
        /// Reports the shop as non-blocking to BaseDialog.
        /// </summary>
        public override bool IsBlocking
        {
            get { return false; }
        }

        /// <summary>
        /// Removes any earlier context first so a dialog never holds more than one pushed context.
        /// The Closed handler pops it again when the dialog closes.
        /// </summary>
        protected override void ApplyContext()
        {
            RemoveContext();

            Context = new InShopContext(Config.Root);
            Context.inShopCategory_id = null;
            Session.Instance.Context.PushContext(Context);

            Closed += (obj) => RemoveContext();
        }

        private void RemoveContext()
        {
            if (Context != null)
            {
                Session.Instance.Context.RemoveContext(Context);
                Context = null;
            }
        }



        /// <summary>
        /// An assigned StaticUI selects the static layout; otherwise category entries are created
        /// in a grid at runtime.
        /// </summary>
        private void Setup(IEnumerable<ShopCategory> categories)
        {
            if (StaticUI != null)
            {
                SetupStatic(categories);
            }
            else
            {
                SetupDynamic(categories);
            }
        }

        /// <summary>
        /// Pairs pre-placed slots with categories in order. Once the categories run out, the
        /// enumerator is set to null and every remaining slot is hidden. For example, with 5 slots
        /// and 3 categories, slots 0 to 2 are set up, MoveNext fails at slot 3, and slots 3 and 4
        /// are hidden. Categories beyond the slot count are not shown.
        /// </summary>
        private void SetupStatic(IEnumerable<ShopCategory> categories)
        {
            IEnumerator<ShopCategory> enumerator = categories.GetEnumerator();

            int i;
            for (i = 0; i < categoryUis.Count; i++)
            {
                if (enumerator != null)
                {
                    if (enumerator.MoveNext())
                    {
                        if (categoryUis[i] != null)
                        {
                            categoryUis[i].Setup(this, enumerator.Current);
                        }
                    }
                    else
                    {
                        enumerator = null;
                    }
                }

                if (enumerator == null)
                {
                    categoryUis[i].SetActiveIfExists(false);
                }
            }

            // In the static layout the highlight item already sits under StaticHighlights and only
            // needs SetUp.
            bool hasHighlight = ShopHighlightedDialogItem.HasValidHighlight();
            if (hasHighlight && StaticHighlights != null)
            {
                ShopHighlightedDialogItem shopItem = StaticHighlights.GetComponentInChildren<ShopHighlightedDialogItem>();
                if (shopItem != null)
                {
                    shopItem.SetUp();
                }
            }

            // Shows the static container and hides both dynamic containers, so only one layout is
            // visible.
            StaticUI.SetActiveIfExists(true);
            StaticHighlights.SetActiveIfExists(hasHighlight);
            WithoutHighlights.SetActiveIfExists(false);
            WithHighlights.SetActiveIfExists(false);
        }

        private void SetupDynamic(IEnumerable<ShopCategory> categories)
        {
            UIGrid grid = null;

            // A highlight needs HighlightPrefab and HighlightAnchor assigned as well as a valid
            // highlight. If either is missing, the no-highlight layout is used.
            bool hasHighlight = HighlightPrefab != null && HighlightAnchor != null && ShopHighlightedDialogItem.HasValidHighlight();
            if (hasHighlight)
            {
                if (WithHighlights != null)
                {
                    GameObject newHighlight = NGUITools.AddChild(HighlightAnchor.gameObject, HighlightPrefab.gameObject);
                    ShopHighlightedDialogItem shopItem = newHighlight.gameObject.GetComponentInChildren<ShopHighlightedDialogItem>();
                    if (shopItem != null)
                    {
                        shopItem.SetUp();
                    }

                    // When there is a highlight but WithHighlights is unassigned, grid stays null
                    // and no category entries are created.
                    grid = WithHighlights.gameObject.GetComponentInChildren<UIGrid>();
                }
            }
            else if (WithoutHighlights != null)
            {
                grid = WithoutHighlights.gameObject.GetComponentInChildren<UIGrid>();
            }

            WithoutHighlights.SetActiveIfExists(!hasHighlight);
            WithHighlights.SetActiveIfExists(hasHighlight);

            if (grid != null)
            {
                // ContentFill receives CategoryPrefab, the categoryUis list and the categories.
                // The callback sets up each entry with this dialog as its container, so a category
                // opened from it becomes a sub-dialog of this shop.
                grid.gameObject.ContentFill(CategoryPrefab, categoryUis, categories, (ui, category) =>
                {
                    ui.Setup(this, category);
                });
            }
        }
    }
}
