/*
 * Returns a story's first enabled item, logging a warning and returning null when no item is
 * enabled; NewsFeed, the button container and the selector buttons all rely on it.
 */
using UnityEngine;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.newsconfig;

public static class NewsFeedConfigHelper {

    public static NewsFeedStoryItem GetItem (this com.torvinex.wolf.newsconfig.NewsFeedStory story) {
            var item = story.items.FirstOrDefault(i => i.enabled);
            if (item == null) {
                Logger.WarnCh("newsfeed", "Missing story item for " + story.id);
            }
            return item;
    }
}
