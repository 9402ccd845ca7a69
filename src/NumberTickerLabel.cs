/*
 * Shows an integer on a label that counts toward each new value over tickingUpTime seconds instead
 * of jumping. SetValue fixes a per-second rate from the gap, and Update advances a float, rounds
 * it for display and clamps it at the target. Each shown change also recolours the label by its
 * ratio to the SetDesiredValue value, and an optional second label flashes the signed difference.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using System.Linq;

public class NumberTickerLabel : MonoBehaviour 
{
	[SerializeField]
	private UILabel targetLabel;

	[SerializeField]
	private UILabel accompanyingLabel;

	[SerializeField]
	private List<Color> colourRange;

	[SerializeField]
	private List<float> valueRange;

	/// <summary>
	/// Both start at int.MinValue so the first SetValue sees a gap; SetValue lifts a negative
	/// currentValue to 0, so the first tick counts up from zero.
	/// </summary>
	private float currentValue = int.MinValue;
	private int currentValueRounded = int.MinValue;
	private int targetValue;
	private float updateRate;

	private Sequence sequence;

	[SerializeField]
	private float tickingUpTime = 2.0f;
	[SerializeField]
	private float accompanyingLabelFadeInTime = 00.5f;
	[SerializeField]
	private float accompanyingLabelFadeStayFadedInTime = 1.5f;
	[SerializeField]
	private float accompanyingLabelFadeOutTime = 00.5f;

	private int desiredValue;
	private int currentColourIndex = -1;

	private void Awake()
	{
		if (targetLabel == null)
		{
			targetLabel = GetComponent<UILabel>();
			if (targetLabel == null)
			{
				targetLabel = GetComponentsInChildren<UILabel>(true).FirstOrDefault();
			}
		}

		if (accompanyingLabel != null)
		{
			accompanyingLabel.alpha = 0.0f;
		}
	}

	private void Update()
	{
		if (currentValueRounded != targetValue)
		{
			int previousValue = currentValueRounded;

			currentValue += updateRate * Time.deltaTime;
			currentValueRounded = Mathf.RoundToInt(currentValue);

			// The rate is fixed, so a frame can step past the target: at rate 50, a 0.1 s frame
			// from 98 gives 103, clamped to 100.
			if (currentValueRounded > targetValue && updateRate >= 0.0f)
			{
				currentValueRounded = targetValue;
			}
			else if (currentValueRounded < targetValue && updateRate <= 0.0f)
			{
				currentValueRounded = targetValue;
			}

			if (currentValueRounded != previousValue)
			{
				UpdateNumber();
			}
		}
	}

	public void SetDesiredValue(int value)
	{
		desiredValue = value;
	}

	public void SetValue(int value, bool instant = false)
	{
		targetValue = value;

		if(currentValue < 0)
		{
			currentValue = 	0;
		}

		float valueDelta = targetValue - currentValue;

		if (instant)
		{
			currentValue = targetValue;
			currentValueRounded = targetValue;
			
			UpdateNumber();
		}
		else
		{
			// From 0 to 500 with tickingUpTime 2 this gives 250 per second, so the count lands in
			// about two seconds whatever the gap.
			updateRate = valueDelta / tickingUpTime;

			if (accompanyingLabel != null)
			{
				int addedValue = Mathf.RoundToInt(valueDelta);

				if (addedValue != 0)
				{
					if (addedValue > 0)
					{
						accompanyingLabel.text = "+" + addedValue; 
					}
					else
					{
						accompanyingLabel.text = "" + addedValue ;
					}

					// Fades the difference label in, holds it at full alpha, then fades it out.
					sequence = new Sequence(); 

					sequence.Append(HOTween.To(accompanyingLabel, accompanyingLabelFadeInTime, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseOutBack)));
					sequence.Append(HOTween.To(accompanyingLabel, accompanyingLabelFadeStayFadedInTime, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseOutBack)));
					sequence.Append(HOTween.To(accompanyingLabel, accompanyingLabelFadeOutTime, new TweenParms().Prop("alpha", 0).Ease(EaseType.EaseOutBack)));

					sequence.Play();
				}
			}
		}
	}

	private void UpdateNumber()
	{
		if (targetLabel != null)
		{
			targetLabel.text = StringUtils.AddCommasToNumber(currentValueRounded);
		}

		// The first index whose valueRange entry exceeds the ratio wins, and the last colour
		// applies when none does; with bands 0.5 and 1.0, 40 of 100 picks colour 0.
		if (desiredValue > 0 && colourRange != null && valueRange != null)
		{
			float percentage = (float)currentValueRounded / (float)desiredValue;

			if(colourRange != null && valueRange != null)
			{
				for(int i =0; i < colourRange.Count; ++i)
				{
					if(i == colourRange.Count - 1)
					{
						SetColourIndex(i);
						break;
					}
					else if(percentage < valueRange[i])
					{
						SetColourIndex(i);
						break;
					}
				}
			}
		}
	}

	private void SetColourIndex(int index)
	{
		// A colour is applied only when the band changes; -1 at start makes the first call apply.
		if(currentColourIndex != index)
		{
			currentColourIndex = index;

			if(currentColourIndex >= 0 && currentColourIndex < colourRange.Count)
			{
				if (targetLabel != null)
				{
					targetLabel.color = colourRange[currentColourIndex];
				}
			}
		}
	}

	private void OnDestroy()
	{
		// Stops the fade sequence so it doesn't keep tweening a destroyed label.
		if (sequence != null)
		{
			sequence.Kill();
		}
	}
}
