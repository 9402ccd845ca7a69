/*
 * Runs the news feed dialog, built from a prefab, in one of two modes: a full feed with a carousel
 * of selector buttons over all stories, or a single story in alert mode with the carousel hidden.
 * Every story switch goes through the private SetStory, which replaces the article prefab chosen
 * by the story's template, highlights the matching selector and swaps the background image. Setup,
 * OnPrevious, OnNext and the public SetStory share the stories list and storyIndex, which must
 * stay in step with the carousel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using com.torvinex.wolf.newsconfig;

public class NewsFeed : BaseDialog {

    public GameObject CarouselBar;
    public SAPooledUITable ItemGrid;
    public NewsFeedSelectorButton SelectorPrefab;

    // Set to true once the first background image has been loaded
    private bool backgroundSet = false;

    public UITexture Background;
    private GameObject mainArticle;
    private List<com.torvinex.wolf.newsconfig.NewsFeedStory> stories;
    private int storyIndex;

    // Called my some UI code to preper async loading
    public static IEnumerable Prepare () {

        // Yields the loader's coroutines one by one, so a caller that walks this sequence, as
        // NewsFeedButtonContainer does, waits for each background image of the first story before
        // the feed opens.
        var stories = Config.NewsHandle.GetStories();

        var story = Config.NewsHandle.GetFirstStory(stories);
        if (story == null) {
            yield break;
        }

        foreach (var item in story.items.Where(i => i.enabled)) {
            // Make sure the background images are loaded ready for the newsfeed
            yield return CachedURLImageLoader.Instance.LoadCoroutine(item.storyImageUrl);
        }
    }

    public static NewsFeed ShowNewsFeed () {

        var stories = Config.NewsHandle.GetStories();

        var story = Config.NewsHandle.GetFirstStory(stories);

        NewsFeed dialog = null;

        // Returns null without opening anything when there are no stories or no first story, so
        // callers must check the result.
        if (stories != null && stories.Count > 0 && story != null) {

            dialog = ShowDialog();
     
            dialog.Setup(stories, story);
        }

        return dialog;
    }

    private static NewsFeed ShowDialog () {

        UnityEngine.Object prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.newsFeedPrefab);
        NewsFeed dialog = RootUI.AddDialogPrefab(prefab).GetComponent<NewsFeed>();

        return dialog;
    }

    public static IEnumerator ShowAlertTask (com.torvinex.wolf.newsconfig.NewsFeedStory story, Action onClosed = null) {

        var item = story.GetItem();
        if (item != null) {

            yield return CachedURLImageLoader.Instance.LoadCoroutine(item.storyImageUrl);
        } else {

            yield break;
        }

        // Alert dialogs skip Setup, so stories stays unset here; only the private SetStory path is
        // used, and it does not read that list.
        var dialog = ShowDialog();
        dialog.SetStoryAlert(story);
        bool closed = false;
        dialog.Closed += (obj) => {
            closed = true;
            if (onClosed != null) {
                onClosed();
            }
        };

        // Polls once per frame until the Closed handler sets the flag, so a caller yielding on
        // this coroutine resumes only after the dialog closes.
        while (!closed) {
            yield return null;
        }
    }

    public override void Close () {
        base.Close();
        UnloadUnusedTextures();
    }

    void Setup (List<com.torvinex.wolf.newsconfig.NewsFeedStory> stories, com.torvinex.wolf.newsconfig.NewsFeedStory firstStory) {

        this.stories = stories;

        // Populate the selectors
        this.storyIndex = stories.IndexOf(firstStory);
        // Each pooled cell is bound to its story and to this dialog, so selector clicks come back
        // through the public SetStory.
        ItemGrid.Populate<NewsFeedSelectorButton, com.torvinex.wolf.newsconfig.NewsFeedStory>(SelectorPrefab, stories, (ui, story) => {
            ui.Setup(this, story);
        });
        ItemGrid.ScrollToIndex(this.storyIndex, 0f);

        SetStory(firstStory);
    }

    protected override void TransitionDialogIn () {
        gameObject.SetActive(true);
    }

    protected override void TransitionDialogOut () {
        RemoveContext();

        // A dialog that is only transitioning out stays alive but hidden; once it is closed, it is
        // destroyed.
        if (!this.IsClosed) {
            gameObject.SetActive(false);
        } else {
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }

    public void OnPrevious () {

        // Keeps the index within 0 to Count - 1; at the first or last story, OnPrevious and OnNext
        // do nothing.
        if (this.storyIndex > 0) {
            storyIndex -= 1;
            ItemGrid.ScrollToIndex(this.storyIndex, 20f);
            SetStory(stories[storyIndex], false);
        }
    }

    public void OnNext () {
        if (this.storyIndex + 1 < stories.Count) {
            storyIndex += 1;
            ItemGrid.ScrollToIndex(this.storyIndex, 20f);
            SetStory(stories[storyIndex], false);
        }
    }

    public void SetStoryAlert (com.torvinex.wolf.newsconfig.NewsFeedStory story) {
        SetStory(story, true);
    }

    public void SetStory (com.torvinex.wolf.newsconfig.NewsFeedStory story) {

        // Matches by id rather than by reference, so the carousel index follows whichever story
        // object the selector passed in.
        storyIndex = stories.FindIndex((s) => { return s.id == story.id; });
        ItemGrid.ScrollToIndex(this.storyIndex, 20f);

        SetStory(story, false);
    }

    private void SetStory (com.torvinex.wolf.newsconfig.NewsFeedStory story, bool alert) {

        // Only one article prefab exists at a time; the previous one is destroyed before the new
        // one is loaded.
        if (mainArticle) {
            Destroy(mainArticle);
        }

        CarouselBar.SetActive(!alert);

        var template = Config.Shared.GetNewsFeedTemplateById(story.template);
        if (template != null) {

            mainArticle =  ResourceLoader.Instance.LoadUIPrefabInto(gameObject, alert ? template.alertPrefab : template.feedPrefab);
            var storyUI = mainArticle.GetComponent<NewsFeedStory>();
            if (storyUI) {
                storyUI.Setup(story);
            }
        } else {
            Logger.WarnCh("newsfeed", "Story has no recognised template: " + JsonWriter.Serialize(story.template));
        }

        // Select appropriate selector with highlight
        foreach (var selector in ItemGrid.VisibleCells) {
            var ui = selector.GetComponent<NewsFeedSelectorButton>();
            // Over 0.125 seconds, the selected visible cell grows to 1.05 scale and its highlight
            // fades in at 8 units larger than the thumbnail, so a 100 by 60 image gets a 108 by 68
            // highlight. Every other visible cell returns to normal scale, and its highlight is
            // hidden.
            TweenScale.Begin(selector, 0.125f, ui.StoryId == story.id ? new Vector3(1.05f, 1.05f, 1f) : Vector3.one);
            if (ui.SelectedHighlight) {
                TweenAlpha.Begin(ui.SelectedHighlight.gameObject, 0.125f, ui.StoryId == story.id ? 1 : 0);
                TweenWidth.Begin(ui.SelectedHighlight, 0.125f, ui.Image.width + (ui.StoryId == story.id ? 8 : 0));
                TweenHeight.Begin(ui.SelectedHighlight, 0.125f, ui.Image.height + (ui.StoryId == story.id ? 8 : 0));
            }
        }

        var item = story.items.FirstOrDefault(i => i.enabled);

        // Set the background image
        if (item != null && !String.IsNullOrEmpty(item.storyImageUrl) && Background) {
            // Alert mode loads the image straight into the current background, with no crossfade.
            if (alert) {
                CachedURLImageLoader.Instance.Load(item.storyImageUrl, (url) => {
                    Background.mainTexture = CachedURLImageLoader.Instance.GetTexture(url);
                });
            }
            else {
                // Later switches crossfade: the current background is cloned, the clone becomes
                // Background and receives the new image, and the old one fades out over one second
                // and is then destroyed.
                if (backgroundSet) {
                    var oldBackground = Background;
                    var backgroundGO = (GameObject)ResourceLoader.Instantiate(Background.gameObject);
                    backgroundGO.transform.parent = Background.transform.parent;
                    backgroundGO.transform.localPosition = Background.transform.localPosition;
                    backgroundGO.transform.localScale = Background.transform.localScale;
                    var stretch = backgroundGO.GetComponent<UIStretch>();
                    if (stretch) {
                        stretch.enabled = true;
                    }
                    backgroundGO.name = "Background " + backgroundGO.GetHashCode();
                    var background = backgroundGO.GetComponent<UITexture>();
                    Background = background;

                    CachedURLImageLoader.Instance.Load(item.storyImageUrl, (url) => {
                        Background.mainTexture = CachedURLImageLoader.Instance.GetTexture(url);
                    });

                    var tween = TweenAlpha.Begin(oldBackground.gameObject, 1f, 0f);
                    tween.AddOnFinished(() => {
                        Destroy(oldBackground.gameObject);
                    });

                    // Raising the old background's depth keeps it drawn above the clone, so the
                    // fade reveals the new image underneath.
                    oldBackground.depth += 1;
                } else {
                    // For the first image, the background stays hidden until the image arrives,
                    // and backgroundSet is then marked so that later stories crossfade.
                    Background.enabled = false;
                    CachedURLImageLoader.Instance.Load(item.storyImageUrl, (url) => {
                        Background.mainTexture = CachedURLImageLoader.Instance.GetTexture(url);
                        Background.enabled = true;
                        backgroundSet = true;
                    });
                }
            }
        }

        // Asks Unity to unload assets that are no longer referenced, after each switch and also on
        // Close.
        UnloadUnusedTextures();
    }

    private void UnloadUnusedTextures () {
        Resources.UnloadUnusedAssets();
    }
}
