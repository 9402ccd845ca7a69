/*
 * Fills one carousel cell from a story, with a thumbnail image and text, and a click that asks the
 * owning NewsFeed to show that story.
 */
using UnityEngine;
using System;
using com.torvinex.wolf.newsconfig;

public class NewsFeedSelectorButton : MonoBehaviour {

    /// <summary>
    /// NewsFeed compares this id with the current story's id to choose which cell to highlight.
    /// </summary>
    public string StoryId;
    public UITexture Image;
    public ButtonSymbol Button;
    public UILabel Label;
    public UIWidget SelectedHighlight;

    public void Setup (NewsFeed main, com.torvinex.wolf.newsconfig.NewsFeedStory story) {

        StoryId = story.id;
        var item = story.GetItem();

        if (Image && item != null && !String.IsNullOrEmpty(item.thumbnailImageUrl)) {
            CachedURLImageLoader.Instance.Load(item.thumbnailImageUrl, (url) => {
                // The image loads asynchronously and the cell may be destroyed first, so the
                // callback checks that the cell still exists.
                if (this) {
                    Image.mainTexture = CachedURLImageLoader.Instance.GetTexture(url);
                }
            });

            PopulateUtil.Activate(Label, item.thumbnailText);
        } else if (Image) {
            Image.mainTexture = null;
        }

        if (Button) {
            Button.ResetOnClick((sym) => {
                main.SetStory(story);
            });
        }
    }
}
