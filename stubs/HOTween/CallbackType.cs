// Stand-in for HOTween's CallbackType: the moments a callback can be applied to.
namespace Holoville.HOTween
{
    public enum CallbackType
    {
        OnStepComplete,
    }
}
