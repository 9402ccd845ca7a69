/*
 * Lets the player send feedback by email. SendFeedback asks for confirmation. On confirm, a
 * coroutine builds subject and body from config or inspector templates, fills placeholders from
 * profile and device data, and logs the event. It then shows a short loading transition and opens
 * a mailto link.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Feedback : MonoBehaviour 
{
	private string feedbackId;
	public string FallbackSubject = "Feedback - [country] - {[clide]} [name] - [feedbackId]";
	[Multiline]
	public string FallbackBody = string.Empty;
	public string LogstashMessage = "User submitted feedback [feedbackId]";
	
	public void SendFeedback()
	{
		string header = Lang.Tran("sendfeedback-confirm", "Do you want to send feedback?");
		Dictionary<string, System.Action> buttons = new Dictionary<string, System.Action>();
		buttons.Add(Lang.Tran("sendfeedback-confirm-yes", "Continue"), DoSend);
		buttons.Add(Lang.Tran("cancel", "Cancel"), null);
		BasicDialog.Show(header, buttons);
	}
	
	private void DoSend()
	{
		// Runs on the session object, so the coroutine is not tied to this component's lifetime.
		Session.Instance.StartCoroutine(SendFeedbackTask());
	}
	
	private IEnumerator SendFeedbackTask()
	{
		// Set first, because DoReplacements below substitutes [feedbackId] with it.
		feedbackId = DateTime.UtcNow.Ticks.ToString();
		string subject = DoReplacements(GetSubject(), true);
		string body = DoReplacements(GetBody(), true);
		
		UserProfile profile = Session.Exists ? Session.Instance.Profile : null;
		string osStr = Analytics.GetOS();
		
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add("feedbackId", feedbackId);
		// Each profile-based value becomes an empty string when there is no profile.
		dict.Add("uniqueName", profile == null ? string.Empty : profile.UniqueName);
		dict.Add("name", profile == null ? string.Empty : profile.Name);
		dict.Add("clide", profile == null ? string.Empty : profile.Clide);
		dict.Add("kingdom", profile == null || profile.AllianceMembership == null ? string.Empty : profile.Alliance.Name);
		dict.Add("uniqueKingdom", profile == null || profile.AllianceMembership == null ? string.Empty : profile.Alliance.UniqueName);
		dict.Add("kingdomId", profile == null || profile.AllianceMembership == null ? string.Empty : profile.Alliance.Id);
		dict.Add("stronghold", profile == null || profile.EntitiesOwner == null ? string.Empty : profile.EntitiesOwner.CastleLevel.ToString());
		dict.Add("country", LocaleKeyMap.GetSystemIso6391Key("en"));
		dict.Add("version", "1.28.0.13061");
		dict.Add("os", osStr);
		dict.Add("device", WolfDevice.Model);
		dict.Add("lastError", LogstashLogger.LastErrorCode.ToString());
		dict.Add("category", "Feedback Button");
		
		// Second pass over the already token-replaced text, using the dictionary built above.
		body = SALang.ReplaceString(body, dict);
		subject = SALang.ReplaceString(subject, dict);
		
		// Uses DoReplacements without the country token.
		LogstashLogger.Instance.SendMessageWithJBLog(DoReplacements(LogstashMessage), dict);

		// Give good amount of time for log out call to be made.
		Transition.Lock transition = Transition.Show(TransitionType.QuickLoad);
		// The one-second wait runs under the transition lock, which is released before the mail
		// link opens.
		yield return new WaitForSeconds(1f);
		transition.Release();
		
		Application.OpenURL("mailto:" + To() + "?" + URLPart("subject=", subject) + URLPart("&body=", body));
	}
	
	private string To()
	{
		return ConfigUtils.Resolve(Config.Shared.globals.feedbackEmail, "feedback@studio.example");
	}
	
	private string GetSubject()
	{
		return ConfigUtils.Resolve(Config.Shared.globals.feedbackSubject, FallbackSubject);
	}
	
	private string GetBody()
	{
		return ConfigUtils.Resolve(Config.Shared.globals.feedbackBody, FallbackBody);
	}

	private static string URLPart(string prefix, string body)
	{
		// Empty text yields no part at all, prefix included, so an empty subject or body is left
		// out of the link.
		if (string.IsNullOrEmpty(body))
		{
			return string.Empty;
		}

		// the WWW.EscapeURL effectively maps spaces to '+'s.  We want %20s instead
		return prefix + WWW.EscapeURL(body).Replace("+", "%20");
	}
	
	/// <summary>
	/// Replaces [clide], [name] and [feedbackId], plus [country] when asked; with no session or
	/// profile the name tokens become empty strings.
	/// </summary>
	private string DoReplacements(string input, bool includeCountry = false)
	{
		Session s = Session.Instance;
		UserProfile profile = s == null ? null : s.Profile;
		string replaced = input.Replace("[clide]", profile == null ? string.Empty : profile.Clide)
							.Replace("[name]", profile == null ? string.Empty : profile.Name)
							.Replace("[feedbackId]", feedbackId);
		if (includeCountry)
			replaced = replaced.Replace("[country]", LocaleKeyMap.GetSystemIso6391Key("en"));
		return replaced;
	}
}
