/*
 * Exercises client UI pieces by stepping the engine loop and checking state between runs: a HUD's
 * scheduled notifications and their toast stacking, the image loader coroutine on a failed
 * download, callback queue ids, highlight lookup by hierarchy path, channel hiding, late label
 * localisation and a stat bar's value label. Most tests reset the loop first, so their frame
 * counts start fresh. ImageWaiter wraps the loader's coroutine so a test can see when it ends.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

public class ClientUiTests
{
    [Fact]
    public void ScheduledNotificationsAppearOneAtATimeInScheduleOrderAfterTheirDelay()
    {
        EngineLoop.Reset();
        // SpawnNotification needs only the HUD's toaster; the inactive HUD skips the Awake that binds the profile.
        var hudObject = new GameObject("PlayerHud");
        hudObject.SetActive(false);
        var hud = hudObject.AddComponent<PlayerHud>();
        hud.NotificationsToaster = new GameObject("NotificationsToaster").AddComponent<ToastStacker>();
        var prefab = new GameObject("Notification").AddComponent<Toast>();
        // The pinned toast goes straight into the stacker before any notification is scheduled, so
        // it holds the first slot and the scheduled toasts are expected at Spacing rather than at
        // the origin.
        var pinned = hud.NotificationsToaster.AddToast(new GameObject("Pinned"));

        // Both notifications ask for the same 1 s delay, yet the second is expected to wait for
        // the first rather than appear alongside it.
        var first = hud.SpawnNotification(prefab, 1f);
        var second = hud.SpawnNotification(prefab, 1f);
        // At about 30 frames a second, as the requirement tests count, 25 frames fall short of the
        // 1 s delay, so the first toast must still be hidden and inactive.
        EngineLoop.Run(25);
        Assert.False(first.HasAppeared || first.gameObject.activeSelf);

        // A toast that stays on screen does not hold the queue back; the scheduled one stacks below it.
        Assert.True(EngineLoop.RunUntil(() => first.HasAppeared, 30));
        Assert.True(first.gameObject.activeSelf);
        Assert.Equal(hud.NotificationsToaster.Spacing, first.transform.localPosition);

        // The second waits while the first shows its four seconds, then takes its place.
        EngineLoop.Run(110);
        // 110 frames after the first appeared is just under its four seconds (about 120 frames),
        // so the second must still be waiting.
        Assert.False(second.HasAppeared);
        Assert.True(EngineLoop.RunUntil(() => second.HasAppeared, 20));
        // Unity's overloaded equality makes first == null true once its object is destroyed; the
        // pinned toast must still exist, so only the finished toast is removed.
        Assert.True(first == null && pinned);
        // With the first gone, the second takes that same slot below the pinned toast.
        Assert.Equal(hud.NotificationsToaster.Spacing, second.transform.localPosition);
    }

    [Fact]
    public void ImageLoadCoroutineEndsWhenTheDownloadFails()
    {
        EngineLoop.Reset();
        // A unique folder under the temp path, so nothing written by another run can be found for
        // this URL.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "image-loader-" + System.Guid.NewGuid());
        var waiter = new GameObject("Waiter").AddComponent<ImageWaiter>();
        waiter.StartCoroutine(waiter.Wait("http://images.example/news/story.png"));

        // The stand-in's WWW fails every download; the waiting coroutine must still end, with nothing cached.
        Assert.True(EngineLoop.RunUntil(() => waiter.Done, 30));
        Assert.False(CachedURLImageLoader.Instance.IsLoaded("http://images.example/news/story.png"));
    }

    [Fact]
    public void QueuedCallbackWithAnIdAlreadyWaitingIsDroppedWhateverItsPriority()
    {
        // Four enqueues, the last reusing "reward-dialog" at a different priority; a count of 3
        // shows that the id alone decides whether it is dropped.
        var queue = new CallbackQueue<System.Action>();
        queue.Enqueue(() => {}, (int)SessionCallbackQueues.NonBattlePriority.Standard, "reward-dialog");
        queue.Enqueue(() => {}, (int)SessionCallbackQueues.NonBattlePriority.Standard, "level-up");
        queue.Enqueue(() => {}, (int)SessionCallbackQueues.NonBattlePriority.Standard, "news");
        queue.Enqueue(() => {}, (int)SessionCallbackQueues.NonBattlePriority.HeavyDialog, "reward-dialog");

        Assert.Equal(3, queue.Count);
    }

    [Fact]
    public void AHighlightWithNoKeyIsFoundUnderItsParentAndObjectName()
    {
        EngineLoop.Reset();
        // The client never runs headless as the validator's tests do, so its Session exists.
        typeof(Session).GetProperty("IsHeadless").SetValue(null, false);
        var highlights = Session.Instance.Highlights;
        var button = new GameObject("AttackButton");
        button.transform.SetParent(new GameObject("Hud").transform);
        var highlight = button.AddComponent<ActionHighlightUi>();
        // One frame is run before the lookup so that the new component's startup has run.
        EngineLoop.Frame();

        // With no key set, the lookup name is the parent's name and the object's name joined by a
        // slash.
        Assert.Same(highlight, highlights.GetHighlightNamed("Hud/AttackButton"));
    }

    [Fact]
    public void HidingAChannelTwiceOnOneObjectKeepsASingleHider()
    {
        EngineLoop.Reset();
        var hud = new GameObject("Hud");
        ChannelHider.Set(hud, "battle-end", true);
        ChannelHider.Set(hud, "battle-end", true);
        // The frame runs before counting, so any component change that Unity defers to the end of
        // a frame has taken effect.
        EngineLoop.Frame();

        Assert.Single(hud.GetComponents<ChannelHider>());
    }

    [Fact]
    public void ALabelWokenBeforeTheLanguageConfigIsLocalisedWhenTheConfigArrives()
    {
        EngineLoop.Reset();
        SALang.Translator = Config.LangHandle;
        // The translator reads the config's language handle, which starts empty so the label wakes
        // with nothing to translate.
        Config.LangHandle.Set(null);
        var labelObject = new GameObject("Title");
        // The object is inactive while the component is added and its Key is set, so Key is
        // already in place when activation wakes it.
        labelObject.SetActive(false);
        labelObject.AddComponent<LocaliseLabel>().Key = "title";
        labelObject.SetActive(true);
        EngineLoop.Frame();

        Config.LangHandle.Set(new com.torvinex.wolf.langconfig.LangConfig { translations = new[] {
            new com.torvinex.wolf.langconfig.Translation { id = "title", text = "Welcome" } } });
        // The config is cleared again so later tests start without it; the label must keep the
        // text it got on arrival.
        Config.LangHandle.Set(null);

        Assert.Equal("Welcome", labelObject.GetComponent<UILabel>().text);
    }

    /// <summary>
    /// Coroutine host: Wait yields the loader's coroutine, so Done turns true only after that
    /// nested coroutine has ended, whatever the download did.
    /// </summary>
    class ImageWaiter : MonoBehaviour
    {
        public bool Done;

        public IEnumerator Wait(string url)
        {
            yield return CachedURLImageLoader.Instance.LoadCoroutine(url);
            Done = true;
        }
    }

    [Fact]
    public void AStatBarShowsTheStatsLocalisedValue()
    {
        var bar = new GameObject("StatBar").AddComponent<SimpleStatBarSymbol>();
        bar.InternalValueLabel = new GameObject("Value").AddComponent<UILabel>();
        var stat = new com.torvinex.wolf.config.EntityStat { name = "stat-damage", value = 3, maxValue = 8 };

        // The second stat shares the name but has value 12; the label must show the first stat's
        // localised value, not the second's.
        bar.Populate(stat, new com.torvinex.wolf.config.EntityStat { name = "stat-damage", value = 12 });

        Assert.Equal(EntityStatDisplayUtils.GetLocalisedValue(stat), bar.InternalValueLabel.text);
    }
}
