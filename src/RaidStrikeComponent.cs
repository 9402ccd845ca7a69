/*
 * Shows cumulative strike markers: n strikes activates the groups for one through n and hides the
 * rest, skipping null lists and entries.
 */
using UnityEngine;
using System.Collections.Generic;



	public class RaidStrikeComponent : MonoBehaviour
	{
		public List<GameObject> ShowOneStrike;
		public List<GameObject> ShowTwoStrikes;
		public List<GameObject> ShowThreeStrikes;

		public void SetStrikes(int strikes)
		{
			// If an object is in several lists, the one-strike setting, applied last, wins.
			ProcessList(ShowThreeStrikes, strikes >= 3);
			ProcessList(ShowTwoStrikes, strikes >= 2);
			ProcessList(ShowOneStrike, strikes >= 1);
		}

		private void ProcessList(List<GameObject> objects, bool show)
		{
			if (objects != null)
			{
				foreach (GameObject gameObject in objects)
				{
					if (gameObject != null)
					{
						gameObject.SetActive(show);
					}
				}
			}
		}
	}
