/*
 * Builds a feedback email from the player's profile and device details and opens it with a mailto
 * URL. StartSendTask creates a command and runs its coroutine on the session object. The coroutine
 * fills placeholders in the configured subject and body, logs the feedback id, shows a loading
 * transition for one second, and then opens the mail client.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf;
using UnityEngine;
using com.torvinex.wolf.config;

public class ContactUsCommand
{
    private static readonly string FallbackSubject = "Feedback - [country] - {[clide]} [name] - [feedbackId]";
    private static readonly string LogstashMessage = "User submitted feedback [feedbackId]";

    public static void StartSendTask(string categoryId = null)
    {
        var cmd = new ContactUsCommand();
        // The coroutine runs on the session object because this class is not a component.
        Session.Instance.StartCoroutine(cmd.SendFeedbackTask(categoryId));
    }

    IEnumerator SendFeedbackTask(string categoryId)
    {
        var now = DateTime.UtcNow.Ticks;
        // The id is the current UTC tick count as text, so the logged message and the mail can be
        // matched through it.
        var feedbackId = now.ToString();
        UserProfile profile = Session.Exists ? Session.Instance.Profile : null;
        var osStr = Analytics.GetOS();
        // Each profile field falls back to an empty string when the profile or its sub-object is
        // missing, so every placeholder is still replaced.
        var dict = new Dictionary<string, string>
        {
            {"feedbackId", feedbackId},
            {"uniqueName", profile == null? String.Empty : profile.UniqueName},
            {"name", profile == null? String.Empty : profile.Name},
            {"clide", profile == null ? String.Empty : profile.Clide},
            {"kingdom", profile == null || profile.AllianceMembership == null? String.Empty : profile.Alliance.Name},
            {"uniqueKingdom", profile == null || profile.AllianceMembership == null? String.Empty : profile.Alliance.UniqueName},
            {"kingdomId", profile == null || profile.AllianceMembership == null? String.Empty : profile.Alliance.Id},
            {"stronghold", profile == null || profile.EntitiesOwner == null? String.Empty : profile.EntitiesOwner.CastleLevel.ToString()},
            {"country", LocaleKeyMap.GetSystemIso6391Key("en")},
            {"category", categoryId != null? categoryId : string.Empty},
            {"version",  "1.28.0.13061"},
            {"os", osStr},
            {"device", WolfDevice.Model},
            {"lastError", LogstashLogger.LastErrorCode.ToString()},
        };

        // With no configured body, the template is empty, and URLPart leaves the body parameter
        // out.
        var body = SALang.ReplaceString(ConfigUtils.Resolve(Config.Shared.globals.feedbackBody, string.Empty), dict);
        // When no subject is configured, FallbackSubject is used, and its bracketed names are
        // filled from the dictionary above.
        var subject = SALang.ReplaceString(ConfigUtils.Resolve(Config.Shared.globals.feedbackSubject, FallbackSubject), dict);
        var to = ConfigUtils.Resolve(Config.Shared.globals.feedbackEmail, "feedback@studio.example");
        var logMessage = SALang.ReplaceString(LogstashMessage, dict);

        LogstashLogger.Instance.SendMessageWithJBLog(logMessage, new Dictionary<string, string>
        {
            {"errorCode", ErrorCodes.Feedback.ToString()},
            {"feedbackId", feedbackId},
        });

        var transition = Transition.Show(TransitionType.QuickLoad);

        // The one-second wait keeps the loading transition visible before the app hands off to the
        // mail client.
        yield return new WaitForSeconds(1);

        transition.Release();
        Application.OpenURL("mailto:" + to + "?" + URLPart("subject=", subject) + URLPart("&body=", body));
    }

    string URLPart(string prefix, string body)
    {
        if (string.IsNullOrEmpty(body))
        {
            return string.Empty;
        }
        else
        {
            // EscapeURL writes spaces as '+', which mail clients keep as a literal plus, so they
            // are turned into %20; "Hi there" becomes "Hi+there", then "Hi%20there". A real '+'
            // has already become %2B, so it is untouched.
            return prefix + WWW.EscapeURL(body).Replace("+", "%20");
        }
    }
}
