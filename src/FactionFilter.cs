/*
 * Pairs a faction id with the ButtonSymbol on the same object; the button is looked up on first
 * access and then cached.
 */
using com.torvinex.wolf;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

[UnityEngine.RequireComponent(typeof(ButtonSymbol))]
public class FactionFilter : UnityEngine.MonoBehaviour
{
    public string FactionId;

    private ButtonSymbol _button;
    public ButtonSymbol Button
    {
        get
        {
            if (_button == null)
            {
                _button = GetComponent<ButtonSymbol>();
            }
            return _button;
        }
    }
}
