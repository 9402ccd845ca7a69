using UnityEngine;

/// <summary>
/// A HUD button whose background widget its owner dims or lights.
/// </summary>
public class WolfButton : MonoBehaviour
{
	public UIWidget Background;
}
