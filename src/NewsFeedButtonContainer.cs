/*
 * Controls a news feed button. When enabled, it hides the button, waits loadDelay seconds,
 * preloads the first story's images, shows the button with its thumbnail, and then plays unseen
 * popup stories one after another. With soloStoryId set, both the thumbnail and clicks use that
 * one story, and the button stays hidden if the story is not found. The setup coroutine reruns
 * itself when the thumbnail story ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using com.torvinex.wolf.newsconfig;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class NewsFeedButtonContainer : MonoBehaviour {

    [SerializeField]
    private NewsFeedButton NewsFeedButton;

	[Tooltip("If set, this button will open only this story, if found, if not found, the button will be hidden. If not set, it will be a generic news feed button.")]
    [SerializeField]
    private string soloStoryId;

    [SerializeField]
    private float loadDelay;

    // Set to false to turn off automatically popping up pop-up style newsfeed stories
    [SerializeField]
    private bool automaticallyShowPopupsOnLoad = true;

    private Coroutine setupCoroutine;

    void OnEnable () {
        if (NewsFeedButton) {
            StartNewsfeedButton();
        }
    }

    private void StartNewsfeedButton () {
        if (gameObject.activeInHierarchy) {
            // Stopping the running setup first keeps a single coroutine driving the button.
            if (this.setupCoroutine != null) {
                StopCoroutine(this.setupCoroutine);
            }

            this.setupCoroutine = StartCoroutine(SetupNewsfeedButtonTask());
        }
    }

    private IEnumerator SetupNewsfeedButtonTask () {

        NewsFeedButton.gameObject.SetActive(false);


        // Load stories
        if (loadDelay > 0) {
            yield return new WaitForSeconds(loadDelay);
        }

        var stories = Config.NewsHandle.GetStories();


        if (stories.Count > 0) {

            // Yield for preperation
            foreach (YieldInstruction yi in NewsFeed.Prepare()) {
                yield return yi;
            }

            var thumbnailStory = string.IsNullOrEmpty(this.soloStoryId) ? Config.NewsHandle.GetFirstStory(stories) : Config.NewsConfig.GetStoryById(this.soloStoryId);
            if (thumbnailStory != null) {
                // Load news feed button thumbnail images
                if (thumbnailStory.GetItem() != null && !String.IsNullOrEmpty(thumbnailStory.GetItem().thumbnailImageUrl)) {
                    yield return CachedURLImageLoader.Instance.LoadCoroutine(thumbnailStory.GetItem().thumbnailImageUrl);
                    this.NewsFeedButton.Thumbnail.mainTexture = CachedURLImageLoader.Instance.GetTexture(thumbnailStory.GetItem().thumbnailImageUrl);
                }

                NewsFeedButton.gameObject.SetActive(true);
            }

            if (automaticallyShowPopupsOnLoad) {
                // Automatically display any unread alert type news feeds
                foreach (var popupStory in stories.Where(s => s.popup)) {
                    // A story counts as seen only once its dialog has closed, so a popup whose
                    // dialog never closed is shown again next time.
                    string prefKey = "SeenStory-" + popupStory.id;
                    if (!EnvironmentPrefs.HasKey(prefKey)) {
                        // Completion handler
                        Action onNewsfeedClosed = () => {
                            EnvironmentPrefs.SetInt(prefKey, 1);
                            EnvironmentPrefs.Save();
                        };
                        // Waiting on each alert coroutine means the popups appear strictly one at
                        // a time.
                        yield return StartCoroutine(NewsFeed.ShowAlertTask(popupStory, onNewsfeedClosed));
                    }
                }
            }

            // Restart the button logic when a story ends
            if (thumbnailStory != null && thumbnailStory.endTime != 0) {
                // endTime and server time are in milliseconds, so an end 90000 ms ahead waits 90
                // seconds before setup runs again.
                var msInFuture = thumbnailStory.endTime - ServerTime.Instance.GetCurrentTimeLong();
                if (msInFuture > 0) {
                    yield return new WaitForSeconds(msInFuture / 1000f);
                    StartNewsfeedButton();
                }
            }
        }
    }

    public void OnNewsFeedClicked () {
        // The generic button opens the full feed, while a solo button opens its one story in alert
        // mode.
        if (String.IsNullOrEmpty(this.soloStoryId)) {
            NewsFeed.ShowNewsFeed();
        } else {
            var story = Config.NewsConfig.GetStoryById(this.soloStoryId);
            if (story != null) {
                StartCoroutine(NewsFeed.ShowAlertTask(story));
            }
        }
    }
}
