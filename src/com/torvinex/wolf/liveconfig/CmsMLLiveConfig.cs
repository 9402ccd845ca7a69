/*
 * LiveStatus has Unknown at zero, but PointsEventType starts at 1, so its default matches no
 * member.
 */
namespace com.torvinex.wolf.liveconfig {
    public enum LiveStatus {
        UnknownLiveStatus = 0,
        Live = 1,
        Draft = 2,
        Disabled = 3,
        UnusedLiveStatus1 = 4,
        UnusedLiveStatus2 = 5,
    }

    public enum PointsEventType {
        Individual = 1,
        Alliance = 2,
    }
}
