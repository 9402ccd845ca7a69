/// <summary>
/// A popup list whose open list scrolls when it holds more items than fit; choosing works as in
/// UIPopupList.
/// </summary>
public class UIScrollablePopupList : UIPopupList
{
}
