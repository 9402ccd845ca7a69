/*
 * Keeps a singleton estimate of server time by storing the millisecond difference between a server
 * Unix timestamp and the local UTC clock. Until SetCurrentTime is called, the offset is 0 and
 * server time equals local UTC. Each conversion to server time adds the offset plus a debug offset
 * that AddDebugMinutes accumulates. The reverse conversions subtract the same sum.
 */
using System;
using UnityEngine;
public class ServerTime
{
	private const string CH = "comms";

	public long serverTimeMsOffset
	{
		get;
		private set;
	}

	private int debugOffsetMs;

	private static ServerTime instance;

	public static ServerTime Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new ServerTime();
			}
			return instance;
		}
	}

	public ServerTime()
	{
		this.serverTimeMsOffset = 0L;
	}

	public void SetCurrentTime(long serverUnixtime)
	{
		long localNowMs = DateUtils.DateTimeToUnixMSTimestamp(DateTime.UtcNow);
		long previousOffset = this.serverTimeMsOffset;
		// For example, a server time of 1000500 ms against a local time of 1000000 ms gives an
		// offset of 500. The logging below runs only when the offset moves by more than one
		// second.
		this.serverTimeMsOffset = serverUnixtime - localNowMs;
		if (Mathf.Abs((float)(previousOffset - this.serverTimeMsOffset)) > 1000f)
		{
			Logger.InfoCh("comms", new object[]
			{
				"Server current time set: ",
				DateUtils.UnixTimeStampToDateTime(serverUnixtime)
			});
			Logger.LogCh("comms", new object[]
			{
				"Local time: ",
				DateTime.UtcNow
			});
			Logger.InfoCh("comms", new object[]
			{
				"serverTimeMsOffset:",
				this.serverTimeMsOffset
			});
			Logger.LogCh("comms", new object[]
			{
				"Server time calculated locally: ",
				this.GetCurrentTime()
			});
		}
	}

	public DateTime GetCurrentTime()
	{
		return this.LocalToServerTime(DateTime.UtcNow);
	}

	public DateTime ServerToLocalTime(long serverTime)
	{
		return DateUtils.UnixTimeStampToDateTime(serverTime).AddMilliseconds((double)(-(this.serverTimeMsOffset + (long)this.debugOffsetMs)));
	}

	public DateTime LocalToServerTime(DateTime localTime)
	{
		return localTime.AddMilliseconds((double)(this.serverTimeMsOffset + (long)this.debugOffsetMs));
	}

	public DateTime ServerToLocalTime(DateTime serverTime)
	{
		return serverTime.AddMilliseconds((double)(-(this.serverTimeMsOffset + (long)this.debugOffsetMs)));
	}

	public long GetCurrentTimeLong()
	{
		return DateUtils.DateTimeToUnixMSTimestamp(this.GetCurrentTime());
	}

	public void AddDebugMinutes(int amount)
	{
		this.debugOffsetMs += amount * 60 * 1000;
	}
}
