/*
 * Converts between DateTime and Unix timestamps in milliseconds or seconds, all measured from one
 * shared 1970-01-01 epoch field, and builds localized duration strings. The duration formatters
 * pick the largest nonzero units of a TimeSpan and put their values into a dictionary keyed by
 * unit name. They pass that dictionary, a translation key and an English fallback template to
 * SALang.Tran, which fills the [unit] placeholders. Each formatter returns the caller's
 * fallbackString for a negative span unless that argument is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public static class DateUtils
{
	/// <summary>
	/// DateTime subtraction ignores Kind, so results are Unix-correct only when callers pass UTC
	/// times, as ServerTime does with DateTime.UtcNow.
	/// </summary>
	private static DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);

	/// <summary>
	/// Adds the millisecond count to the epoch, so 86400000 gives 1970-01-02 00:00.
	/// </summary>
	public static DateTime UnixTimeStampToDateTime(long unixTimeStampInMS)
	{
		return epoch.AddMilliseconds((double)unixTimeStampInMS);
	}

	/// <summary>
	/// The long cast truncates fractional milliseconds, and times before 1970 give negative values.
	/// </summary>
	public static long DateTimeToUnixMSTimestamp(DateTime dateTime)
	{
		TimeSpan span = dateTime - epoch;
		return (long)span.TotalMilliseconds;
	}

	/// <summary>
	/// Seconds counterpart of UnixTimeStampToDateTime, so 60 gives 1970-01-01 00:01.
	/// </summary>
	public static DateTime UnixTimeStampSecondsToDateTime(long unixTimeStampInSeconds)
	{
		return epoch.AddSeconds((double)unixTimeStampInSeconds);
	}

	/// <summary>
	/// Returns whole seconds since the epoch, truncated toward zero by the int cast.
	/// </summary>
	public static int DateTimeToUnixMSTimestampSeconds(DateTime dateTime)
	{
		TimeSpan span = dateTime - epoch;
		return (int)span.TotalSeconds;
	}

	/// <summary>
	/// Keeps the fractional seconds until the float cast rounds the value.
	/// </summary>
	public static float DateTimeToUnixTimestampFloat(DateTime dateTime)
	{
		TimeSpan span = dateTime - epoch;
		return (float)span.TotalSeconds;
	}

	/// <summary>
	/// Lists every unit from the largest nonzero one down to seconds and keeps zero units in
	/// between. For example, 1 day 0 h 5 min 3 s gives "1d 0h 5m 3s", and 5 min 3 s gives "5m 3s".
	/// Only the Days component is unbounded, so long spans keep counting in days.
	/// </summary>
	public static string CreateFullTimeSpanString(TimeSpan timespan, string fallbackString = "")
	{
		// If fallbackString is null, this guard is skipped. A negative span then fails every
		// positive check and ends in the seconds branch with a zero or negative value.
		if (fallbackString != null && timespan.TotalMilliseconds < 0.0)
		{
			return fallbackString;
		}
		int days = timespan.Days;
		int hours = timespan.Hours;
		int minutes = timespan.Minutes;
		int seconds = timespan.Seconds;
		if (days > 0)
		{
			string key = "day-hour-minute-second";
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("day", days.ToString());
			dictionary.Add("hour", hours.ToString());
			dictionary.Add("minute", minutes.ToString());
			dictionary.Add("second", seconds.ToString());
			return SALang.Tran(key, dictionary, "[day]d [hour]h [minute]m [second]s");
		}
		if (hours > 0)
		{
			string key2 = "hour-minute-second";
			Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
			dictionary2.Add("hour", hours.ToString());
			dictionary2.Add("minute", minutes.ToString());
			dictionary2.Add("second", seconds.ToString());
			return SALang.Tran(key2, dictionary2, "[hour]h [minute]m [second]s");
		}
		if (minutes > 0)
		{
			string key3 = "minute-second";
			Dictionary<string, string> dictionary3 = new Dictionary<string, string>();
			dictionary3.Add("minute", minutes.ToString());
			dictionary3.Add("second", seconds.ToString());
			return SALang.Tran(key3, dictionary3, "[minute]m [second]s");
		}
		string key4 = "second";
		Dictionary<string, string> dictionary4 = new Dictionary<string, string>();
		dictionary4.Add("second", seconds.ToString());
		return SALang.Tran(key4, dictionary4, "[second]s");
	}

	public static DateTime UnixMsToDateTime(long unixTimeStampInMS)
	{
		return epoch.AddMilliseconds((double)unixTimeStampInMS);
	}

	public static long DateTimeToUnixMs(DateTime dateTime)
	{
		TimeSpan span = dateTime - epoch;
		return (long)span.TotalMilliseconds;
	}

	/// <summary>
	/// Builds the TimeSpan from a seconds count with no seconds cutoff. Counts of 60 or more roll
	/// into larger units, so 3700 gives "1h 1m". A negative count gives a negative span and
	/// therefore the fallback.
	/// </summary>
	public static string CreateFriendlyTimeSpanString(int seconds, string fallbackString = "")
	{
		return DateUtils.CreateFriendlyTimeSpanString(new TimeSpan(0, 0, seconds), fallbackString, false);
	}

	/// <summary>
	/// Shows at most two units and drops everything below them: days with hours, hours with
	/// minutes, otherwise minutes with seconds. For example, 2 d 0 h 30 min gives "2d", because
	/// minutes are never shown once days are present.
	/// </summary>
	public static string CreateFriendlyTimeSpanString(TimeSpan timespan, string fallbackString = "", bool cutoffSeconds = false)
	{
		if (fallbackString != null && timespan.TotalMilliseconds < 0.0)
		{
			return fallbackString;
		}
		int days = timespan.Days;
		if (days > 0)
		{
			int hours = timespan.Hours;
			if (hours > 0)
			{
				string key = "day-hour";
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				dictionary.Add("day", days.ToString());
				dictionary.Add("hour", hours.ToString());
				return SALang.Tran(key, dictionary, "[day]d [hour]h");
			}
			string key2 = "day";
			Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
			dictionary2.Add("day", days.ToString());
			return SALang.Tran(key2, dictionary2, "[day]d");
		}
		else
		{
			int hours = timespan.Hours;
			int minutes = timespan.Minutes;
			if (hours > 0)
			{
				if (minutes > 0)
				{
					string key = "hour-minute";
					Dictionary<string, string> dictionary = new Dictionary<string, string>();
					dictionary.Add("hour", hours.ToString());
					dictionary.Add("minute", minutes.ToString());
					return SALang.Tran(key, dictionary, "[hour]h [minute]m");
				}
				else
				{
					string key = "hour";
					Dictionary<string, string> dictionary = new Dictionary<string, string>();
					dictionary.Add("hour", hours.ToString());
					return SALang.Tran(key, dictionary, "[hour]h");
				}
			}
			else if (cutoffSeconds)
			{
				// Reached only when days and hours are both zero. Minutes are shown alone even
				// when they are 0, so a 45-second span gives "0m".
				string key = "minute";
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				dictionary.Add("minute", minutes.ToString());
				return SALang.Tran(key, dictionary, "[minute]m");
			}
			else if (minutes > 0)
			{
				string key = "minute-second";
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				dictionary.Add("minute", minutes.ToString());
				dictionary.Add("second", timespan.Seconds.ToString());
				return SALang.Tran(key, dictionary, "[minute]m [second]s");
			}
			else
			{
				string key = "second";
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				// Negative seconds arrive here only when fallbackString is null, and Mathf.Max
				// shows them as 0.
				dictionary.Add("second", Mathf.Max(0, timespan.Seconds).ToString());
				return SALang.Tran(key, dictionary, "[second]s");
			}
		}
	}

	/// <summary>
	/// Shows only the single largest nonzero unit and drops the rest, so 1 h 59 min gives "1h" and
	/// 90 seconds gives "1m". Days come from the truncated TotalDays, so 40 days shows "40d".
	/// </summary>
	public static string CreateShortTimeSpanString(TimeSpan timespan, string fallbackString = "")
	{
		if (fallbackString != null && timespan.TotalMilliseconds < 0.0)
		{
			return fallbackString;
		}
		int days = (int)timespan.TotalDays;
		if (days > 0)
		{
			string key = "day";
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("day", days.ToString());
			return SALang.Tran(key, dictionary, "[day]d");
		}
		int hours = timespan.Hours;
		if (hours > 0)
		{
			string key = "hour";
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("hour", hours.ToString());
			return SALang.Tran(key, dictionary, "[hour]h");
		}
		int minutes = timespan.Minutes;
		if (minutes > 0)
		{
			string key = "minute";
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("minute", minutes.ToString());
			return SALang.Tran(key, dictionary, "[minute]m");
		}
		string key2 = "second";
		Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
		dictionary2.Add("second", Mathf.Max(0, timespan.Seconds).ToString());
		return SALang.Tran(key2, dictionary2, "[second]s");
	}

	/// <summary>
	/// Writes out the largest nonzero unit among days, hours and minutes as a word. It uses the
	/// plural key when the count is above 1, so 3 h 20 min gives "3 hours" and 1 day gives "1 day".
	/// </summary>
	public static string CreateLongTruncatedTimeSpanString(TimeSpan timespan, string fallbackString = "")
	{
		if (fallbackString != null && timespan.TotalMilliseconds < 0.0)
		{
			return fallbackString;
		}
		int days = (int)timespan.TotalDays;
		int hours = timespan.Hours;
		int minutes = timespan.Minutes;
		if (days > 0)
		{
			if (hours > 0 || minutes > 0)
			{
				DateUtils.CreateShortTimeSpanString(timespan, fallbackString);
			}
			if (days > 1)
			{
				string key = "day-long-plural";
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				dictionary.Add("day", days.ToString());
				return SALang.Tran(key, dictionary, "[day] days");
			}
			string key2 = "day-long-singular";
			Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
			dictionary2.Add("day", days.ToString());
			return SALang.Tran(key2, dictionary2, "[day] day");
		}
		if (hours > 0)
		{
			if (minutes > 0)
			{
				DateUtils.CreateShortTimeSpanString(timespan, fallbackString);
			}
			if (hours > 1)
			{
				string key = "hour-long-plural";
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				dictionary.Add("hour", hours.ToString());
				return SALang.Tran(key, dictionary, "[hour] hours");
			}
			string key2 = "hour-long-singular";
			Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
			dictionary2.Add("hour", hours.ToString());
			return SALang.Tran(key2, dictionary2, "[hour] hour");
		}
		else
		{
			// A zero or negative minute count here means the span is under a minute, or is
			// negative with a null fallback. In that case the short formatter's seconds text is
			// returned.
			if (minutes <= 0)
			{
				return DateUtils.CreateShortTimeSpanString(timespan, fallbackString);
			}
			if (minutes > 1)
			{
				string key = "minute-long-plural";
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				dictionary.Add("minute", minutes.ToString());
				return SALang.Tran(key, dictionary, "[minute] minutes");
			}
			string key2 = "minute-long-singular";
			Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
			dictionary2.Add("minute", minutes.ToString());
			return SALang.Tran(key2, dictionary2, "[minute] minute");
		}
	}

	/// <summary>
	/// Casts to long before multiplying so that large minute counts cannot overflow int. For
	/// example, 90 gives 5400000.
	/// </summary>
	public static long MinutesToMillis(int minutes)
	{
		return (long)minutes * 1000L * 60L;
	}

	/// <summary>
	/// Widens to long before the first multiplication. For example, 1 day gives 86400 seconds and
	/// then 86400000 milliseconds.
	/// </summary>
	public static long DaysToMillis(int days)
	{
		long seconds = (long)days * 24 * 60 * 60;
		return seconds * 1000L;
	}
}
