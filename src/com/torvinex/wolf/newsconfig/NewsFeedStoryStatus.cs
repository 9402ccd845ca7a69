/*
 * The values start at 1, so a default zero matches no story status.
 */
namespace com.torvinex.wolf.newsconfig {
    public enum NewsFeedStoryStatus {
        Draft = 1,
        Preview = 2,
        Live = 3,
        Stopped = 4,
        Trashed = 5,
        Hidden = 6,
    }
}
