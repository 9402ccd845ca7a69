/*
 * Wires previous and next buttons that cycle through a list with wrap-around, reading the current
 * item through selector and passing the new index and item to onSelected. Both buttons are hidden
 * for an empty list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PanelSelector : MonoBehaviour
{
	[SerializeField] private ButtonSymbol PrevButton;
	[SerializeField] private ButtonSymbol NextButton;

	public void Setup<T>(IList<T> list, Func<T> selector, Action<int, T> onSelected) {
		if (PrevButton != null) {
			if (list.Count > 0) {
				PrevButton.gameObject.SetActive(true);
				PrevButton.ResetOnClick((ButtonSymbol button) => {
					if (selector.Invoke() != null) {
						int index = list.IndexOf(selector.Invoke());
						// Adding Count before subtracting keeps the index non-negative: from index
						// 0 of 5 items this gives 4.
						int newIndex = (index + list.Count - 1) % list.Count;
						onSelected.Invoke(newIndex, list[newIndex]);
					}
				});
			} else {
				PrevButton.gameObject.SetActive(false);
			}
		}

		if (NextButton != null) {
			if (list.Count > 0) {
				NextButton.gameObject.SetActive(true);
				NextButton.ResetOnClick((ButtonSymbol button) => {
					if (selector.Invoke() != null) {
						int index = list.IndexOf(selector.Invoke());
						// From index 4 of 5 items this wraps to 0; an item missing from the list
						// gives IndexOf -1 and also moves to 0.
						int newIndex = (index + list.Count + 1) % list.Count;
						onSelected.Invoke(newIndex, list[newIndex]);
					}
				});
			} else {
				NextButton.gameObject.SetActive(false);
			}
		}
	}
}
