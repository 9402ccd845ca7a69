using UnityEngine;

/// <summary>
/// Sits beside a ButtonSymbol and shows whether the requirements behind it are met. While they
/// are not, the button looks disabled and its label shows the first short message; with the click
/// set up, a click then acts on the requirement (for example offers to buy what is missing).
/// </summary>
public class RequirementSymbol : MonoBehaviour, Symbolic
{
	public UILabel MessageLabel;

	private BasePredicate predicate;
	private bool clickSetUp;

	public void SetRequirements(BasePredicate predicate, bool setupClick, bool debugOutput)
	{
		this.predicate = predicate;
		clickSetUp = setupClick;

		var context = Session.Instance.RequirementContext;
		bool met = predicate == null || predicate.Evaluate(context);
		string message = met ? null : predicate.GetShortMessage(context);
		if (debugOutput && !met)
		{
			Logger.InfoCh("requirements", name + " requirement not met: " + predicate.GetId() + " " + message);
		}

		PopulateUtil.Activate(MessageLabel, message);
		var button = GetComponent<ButtonSymbol>();
		if (button && !met)
		{
			button.EnableUsingDisabledState();
		}
	}

	public void ResetRequirements()
	{
		predicate = null;
		clickSetUp = false;
		PopulateUtil.Activate(MessageLabel, null);
	}

	/// <summary>
	/// Sent by the ButtonSymbol on this object when it is clicked.
	/// </summary>
	void OnButtonClicked(ButtonSymbol button)
	{
		if (clickSetUp && predicate != null)
		{
			var context = Session.Instance.RequirementContext;
			if (!predicate.Evaluate(context))
			{
				predicate.Act(context, result => { });
			}
		}
	}
}
