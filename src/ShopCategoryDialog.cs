/*
 * Lists a shop category's purchasable entries in a pooled grid and rebuilds the list when
 * timelines or live config change. Refresh keeps groups whose items all pass IsItemOk and wraps
 * loose items as single-item groups. When the list has purchase items, it adds time-limited
 * bundles; it then moves groups with locked buildings to the end and drops chests whose show
 * requirements fail. Setup must run first: it stores the category, subscribes to the update
 * events, sets the static Open flag and calls Refresh. OnDestroy undoes the subscriptions and the
 * flag and removes the pushed shop context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;
using Random = UnityEngine.Random;

public class ShopCategoryDialog : BaseDialog
{
    public ShopCategoryDialogItem ItemPrefab;
    public ShopCategoryDialogItem GroupItemPrefab;
    public SAPooledUITable Grid;

    private UnityEngine.Coroutine liveUpdateCoroutine;
    /// <summary>
    /// Static flag, true from Setup until OnDestroy, so code elsewhere can tell whether a category
    /// dialog is open.
    /// </summary>
    public static bool Open;

    ShopCategory category;
    BaseDialog topDialog;
    /// <summary>
    /// The shop context this dialog pushed onto the session; null when none is pushed.
    /// </summary>
    InShopContext Context;
    UserTimelines timelines;

    public void Setup(BaseDialog topDialog, ShopCategory category)
    {
        this.topDialog = topDialog;
        this.category = category;
        timelines = Session.Instance.Profile.Timelines;
        // Both events call Refresh, which rebuilds the grid when timelines or live config change.
        timelines.Updated += Refresh;
        Config.LiveHandle.ConfigChanged += Refresh;
		Open = true;
        Refresh();
    }

    void OnDestroy()
    {
        if (timelines != null)
        {
            timelines.Updated -= Refresh;
        }
		Open = false;
        Config.LiveHandle.ConfigChanged -= Refresh;
        RemoveContext ();
    }
    
    /// <summary>
    /// An item with a building id needs an existing building without the "hidden" tag. A bundle
    /// needs IAPs enabled and a sku with a non-empty Google Play id. A timeline needs IAPs enabled
    /// and an in-progress timeline with a bundle. Items with none of these ids pass.
    /// </summary>
    private bool IsItemOk(ShopCategoryItem item)
    {
        bool ok = true;
        if (!String.IsNullOrEmpty(item.building_id))
        {
            ok = item.building != null && !item.building.GetTags().Contains("hidden");
        }
        else if (!String.IsNullOrEmpty(item.inAppPurchaseBundle_id))
        {
            ok = !ConfigUtils.Resolve(Config.Shared.feature.disableIAPs) && item.inAppPurchaseBundle != null && item.inAppPurchaseBundle.sku != null && !String.IsNullOrEmpty(ConfigUtils.Resolve(item.inAppPurchaseBundle.sku.googlePlaySku));
        }
        else if (!String.IsNullOrEmpty(item.inAppPurchaseTimeline_id))
        {
            UserTimeline timeline = Session.Instance.Profile.Timelines.GetTimelineById(item.inAppPurchaseTimeline_id);
            ok = !ConfigUtils.Resolve(Config.Shared.feature.disableIAPs) && timeline != null
                && timeline.Bundle != null && timeline.StepStatus == TimelineStatusTO.Status.InProgress;
        }
        return ok;
    }
    
    public void Refresh()
    {
        // The Unity null check returns early if this dialog has already been destroyed when the
        // call arrives.
        if (!this)
        {
            return;
        }
        
        Analytics.TrackEvent("app.view", new Dictionary<string, string> { { "app_funnel_page", "shop_category_" + category.id } });
        if (Dialog)
        {
            // Falls back to the raw category id when the category has no name to translate.
            Dialog.Title = category.name == null ? category.id : Lang.Tran(category.name);
        }
        
        var groupsToShow = new List<ShopCategoryGroupItem>();

        foreach (ShopCategoryGroupItem group in category.groupItems)
        {
            // A group is shown only as a whole: a single failing item hides every item in it.
            bool groupEverythingOk = true;
            foreach (ShopCategoryItem item in group.items)
            {
                if( !IsItemOk(item))
                {
                    groupEverythingOk = false;
                    break;
                }
            }   
            if (groupEverythingOk)
            {
                groupsToShow.Add(group);
            }
        }
        
        foreach (ShopCategoryItem item in category.items)
        {
            if (IsItemOk(item))
            {
                // Loose items are wrapped as one-item groups, so the grid uses the single
                // ItemPrefab for them.
                groupsToShow.Add(CreateSCGIForItem(item));               
            }
        }
        
        bool hasPurchaseItems = groupsToShow.Find(x => x.items.Any(y => !String.IsNullOrEmpty(y.inAppPurchaseBundle_id) || !String.IsNullOrEmpty(y.inAppPurchaseTimeline_id))) != null;
        // Time-limited bundles are added only when the category already shows a bundle or timeline
        // item.
        if (hasPurchaseItems && LiveConfigHandle.TimeLimitedBundlesEnabled && !ConfigUtils.Resolve(Config.Shared.feature.disableIAPs))
        {
            var bundles = Config.LiveHandle.GetBundlesToShow(Config.Shared, false);
            if (bundles != null)
            {
                // The first bundle set is inserted at the front, in the order it is returned.
                groupsToShow.InsertRange(0, bundles.Select(b => CreateSCGIForTimeLimitedBundle(b.id, false)));
            }

            bundles = Config.LiveHandle.GetBundlesToShow(Config.Shared, LiveConfigHandle.DebugTimeLimitedBundles);
            if (bundles != null)
            {
                foreach (var bundle in bundles)
                {
                    // The second query may include debug bundles; only bundles whose id is not
                    // already listed are appended, and they are marked debug.
                    if (!String.IsNullOrEmpty(bundle.id) && groupsToShow.Find(b => ArrayUtils.Find(b.items, c => c.timeLimitedBundleId == bundle.id) != null) == null)
                    {
                        groupsToShow.Add(CreateSCGIForTimeLimitedBundle(bundle.id, true));
                    }
                }
            }
        }

        UserProfile profile = Session.Instance.Profile;
        RequirementContext context = new RequirementContext(profile, null, null);
        int countAtTop = 0;
        //start at the end to prevent re-allocations to this list while we are modifying it in the loop
        for (int i = groupsToShow.Count - 1; i >= 0; i--) {
            var group = groupsToShow[i];
            foreach (var item in group.items) {
                if (item.building != null) {
                    context.Target = item.building;
                    Requirements.EvalResult result = Requirements.EvalBuilding(context);
                    if (!result.Passed && !result.IsCostRelatedRequirementOnly())
                    {
                        groupsToShow.RemoveAt(i);
                        // Groups with a locked building that is not just a cost requirement move
                        // to the end, keeping their original order. For example, with [A,B,C,D]
                        // where B and D are locked, the result is [A,C,B,D]. The insert point is
                        // never below i, so unvisited groups are not shifted.
                        groupsToShow.Insert(groupsToShow.Count - countAtTop, group);
                        countAtTop++;
                        break;
                    }
                }
                if (item.chest != null) {
                    RequirementTemplate[] chestShowRequirements = item.chest.showRequirements;
                    if (chestShowRequirements != null)
                    {
                        bool requirementsMet = Requirements.Eval(chestShowRequirements);
                        if (!requirementsMet)
                        {
                            // A chest whose show requirements fail removes its whole group.
                            groupsToShow.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }
        // Refresh the grid.
        if (Grid != null) {

            Grid.KeepInvisible = true;
            Grid.Populate<ShopCategoryGroupItem>((table, groupItem, cellIndex) => {


                // Only the first item decides the prefab: a timeline bundle's own shop prefab, or
                // the configured time-limited item prefab, replaces the default when it loads.
                ShopCategoryDialogItem itemPrefab = groupItem.items.Length == 1 ? this.ItemPrefab : GroupItemPrefab;
                ShopCategoryItem item = groupItem.items[0];
                
                GameObject pf = null;
                if(!String.IsNullOrEmpty( item.timeLimitedBundleId)){
                    pf = ResourceLoader.Instance.Load(Config.UIConfig.timeLimitedBundleShopItem) as GameObject;
                }else{
                    UserTimeline timeline = Session.Instance.Profile.Timelines.GetTimelineById(item.inAppPurchaseTimeline_id);
                    if (timeline != null && timeline.Bundle != null)
                    {
                        if (timeline.Bundle.shopPrefab != null)
                        {
                            pf = (GameObject)ResourceLoader.Instance.Load(timeline.Bundle.shopPrefab);
                        }
                        else
                        {
                            pf = ResourceLoader.Instance.Load(Config.UIConfig.timeLimitedBundleShopItem) as GameObject;
                        }
                    }
                    else if(item.debug && !String.IsNullOrEmpty(item.inAppPurchaseBundle_id))
                    {                            
                        pf = ResourceLoader.Instance.Load(Config.UIConfig.timeLimitedBundleShopItem) as GameObject;
                    }
                }
                if (pf != null)
                {
                    itemPrefab = pf.GetComponent<ShopCategoryDialogItem>();
                }

                ShopCategoryDialogItem dialogItem = table.GetPooledInstance<ShopCategoryDialogItem>(itemPrefab);
                dialogItem.Setup(topDialog, groupItem);
                // Pooled instances are reused across refreshes, so the handler is removed before
                // it is added to avoid subscribing twice.
                dialogItem.OnRefresh -= Refresh;
                dialogItem.OnRefresh += Refresh;
                return dialogItem.gameObject;
            }, groupsToShow);
        }
        ApplyContext (category);
    }

    protected override bool TrackEventsAutomatically { get { return false; } }
    protected override string GetTrackingAppFunnelPage()
    {
        // Before Setup the category is null, so the page name reads "UNDETERMINED".
        return "shop_category_" + (this.category == null ? "UNDETERMINED" : category.id);
    }

    void ApplyContext (ShopCategory category)
    {
        // Any previously pushed context is removed first, so each refresh leaves exactly one
        // context on the session.
        RemoveContext ();
        Context = new InShopContext(Config.Root)
        {
            inShopCategory_id = category.id
        };
        Session.Instance.Context.PushContext(Context);
        // Each refresh adds another Closed handler; repeated calls do nothing more, because
        // RemoveContext clears Context after the first one.
        Closed += (SABaseDialog obj) => {
            RemoveContext ();
        };
    }

    void RemoveContext ()
    {
        if (Context != null)
        {
            Session.Instance.Context.RemoveContext(Context);
            Context = null;
        }
    }

    public ShopCategory GetCategory()
    {
        return category;
    }

    /// <summary>
    /// Returns false, marking this dialog as non-blocking.
    /// </summary>
    public override bool IsBlocking
    {
        get { return false; }
    }

    /// <summary>
    /// Wraps a bundle id as a one-item group carrying the given debug flag.
    /// </summary>
    private ShopCategoryGroupItem CreateSCGIForBundle(String bundleId, bool makeDebug)
    {
        ShopCategoryGroupItem scgi = new ShopCategoryGroupItem
        {
            items = new ShopCategoryItem[] {
                new ShopCategoryItem { inAppPurchaseBundle_id = bundleId, debug = makeDebug}
            }
        };
        return scgi;
    }

    /// <summary>
    /// Wraps a time-limited bundle id as a one-item group; Refresh uses it both for listed bundles
    /// and for debug bundles.
    /// </summary>
    private ShopCategoryGroupItem CreateSCGIForTimeLimitedBundle(String bundleId, bool makeDebug)
    {
        ShopCategoryGroupItem scgi = new ShopCategoryGroupItem
        {
            items = new ShopCategoryItem[] {
                new ShopCategoryItem { timeLimitedBundleId = bundleId, debug = makeDebug}
            }
        };
        return scgi;
    }
    
    private ShopCategoryGroupItem CreateSCGIForItem(ShopCategoryItem item)
    {
        ShopCategoryGroupItem scgi = new ShopCategoryGroupItem
        {
            items = new ShopCategoryItem[] {
                item
            }
        };
        return scgi;
    }
}
