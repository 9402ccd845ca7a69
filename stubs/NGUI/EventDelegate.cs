// Stand-in for NGUI's EventDelegate (NGUI UI library): a callback kept in a list, such as a widget's
// onChange or a tween's onFinished, and run when that list is executed.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;

    public EventDelegate(Callback call) { mCallback = call; }

    // Runs every delegate of the list.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var del in list.ToArray())
            if (del != null && del.mCallback != null) del.mCallback();
    }

    public static void Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null || list.Exists(del => del != null && del.mCallback == callback)) return;
        list.Add(new EventDelegate(callback));
    }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return;
        list.Clear();
        list.Add(new EventDelegate(callback));
    }

    public static void Set(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null) return;
        list.Clear();
        if (ev != null) list.Add(ev);
    }

    public static void Remove(List<EventDelegate> list, Callback callback)
    {
        if (list != null) list.RemoveAll(del => del != null && del.mCallback == callback);
    }

    public static void Remove(List<EventDelegate> list, EventDelegate ev)
    {
        if (list != null) list.Remove(ev);
    }
}
