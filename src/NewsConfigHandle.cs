/*
 * Filters and ranks news stories from the news config. A story is kept when it is Live or Preview,
 * inside its time window, and resolvable to a feed item. The first story chosen is the first
 * pinned one, and failing that the first with a thumbnail image url.
 */
using System.Collections.Generic;
using System.Linq;

using raksha;
using com.torvinex.wolf.newsconfig;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;


public class NewsConfigHandle : ConfigHandle<NewsConfig>
{
    public NewsConfigHandle(RakshaRoot root) : base(root)
    {}
        
    // ========================================================================
    // Public API

    public List<com.torvinex.wolf.newsconfig.NewsFeedStory> GetStories()
    {
        long now = ServerTime.Instance.GetCurrentTimeLong();
        // A zero startTime or endTime leaves that side of the window open. The end is exclusive,
        // so a story ending exactly now is dropped. Config order is kept.
        var stories = Data.stories.Where(story =>
            (story.status == NewsFeedStoryStatus.Live || story.status == NewsFeedStoryStatus.Preview) &&
            (story.startTime == 0 || now >= story.startTime) && (story.endTime == 0 || now < story.endTime) && 
            NewsFeedConfigHelper.GetItem(story) != null).ToList();
        return stories;
    }

    public com.torvinex.wolf.newsconfig.NewsFeedStory GetFirstStory(List<com.torvinex.wolf.newsconfig.NewsFeedStory> stories = null)
    {
        if (stories == null)
        {
            stories = GetStories();
        }
        
        var story = stories.FirstOrDefault(s => NewsFeedConfigHelper.GetItem(s) != null && s.pinned);
        if (story == null)
        {
            // This fallback runs only when no pinned story is found. When neither search matches,
            // the result is null.
            story = stories.FirstOrDefault(s => NewsFeedConfigHelper.GetItem(s) != null && !string.IsNullOrEmpty(NewsFeedConfigHelper.GetItem(s).thumbnailImageUrl));
        }

        return story;
    }
}
