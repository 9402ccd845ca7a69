/*
 * Counts a label from a start value toward an end value over a set time, shown as a localized
 * "numerator of denominator" string. A HOTween tween drives the CountingNumber property by name,
 * and each set of that property rewrites the label, so StartTween is the only call needed after
 * construction.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class NumberOfNumberCounter {

	UILabel countLabel;

	int endNumber;

	int totalNumber;
	int secondNumber;

	float timeToComplete;

	public NumberOfNumberCounter(int countingNumber, int endNumber, int totalNumber, float timeToComplete, UILabel countLabel){
		CountingNumber = countingNumber;
		this.endNumber = endNumber;
		this.totalNumber 		= totalNumber;
		this.timeToComplete 	= timeToComplete;
		this.countLabel 		= countLabel;
		
		TotalEventPoints();
	}

	int countingNumber;
	public int CountingNumber{

		get{ return countingNumber; }
		set{ countingNumber = value;
			TotalEventPoints();
		}

	}

	public void StartTween(){
		CreateTween(endNumber, timeToComplete);
	}

	void CreateTween(int endNumber, float timeToComplete){

		// Stops any tween already on this object so a restart doesn't leave two tweens writing
		// CountingNumber.
		HOTween.Kill(this);

		TweenParms tweenParms = new TweenParms();
		tweenParms.NewProp("CountingNumber", endNumber);
		tweenParms.Ease(EaseType.EaseInCirc);

		HOTween.To(this, timeToComplete, tweenParms);
	}

	void TotalEventPoints(){

		if(countLabel != null){


			Dictionary<string, string> inserts = new Dictionary<string, string>{
				{ "Numerator"	, StringUtils.AddCommasToNumber(countingNumber) },
				{ "Denominator"	, StringUtils.AddCommasToNumber(totalNumber)	},
			};

			countLabel.text = Lang.Tran("number-of-number", inserts);

		}

	}

}
