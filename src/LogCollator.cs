using System.Text;
using com.torvinex.wolf.commands;

/// <summary>
/// Collates the debug console's log lines, after the player of the last sync, into the text that
/// LogstashLogger.SendMessageWithJBLog sends after a message.
/// </summary>
public class LogCollator
{
	private static LogCollator instance;

	private RespSync sync;

	public static LogCollator GetInstance()
	{
		return instance ?? (instance = new LogCollator());
	}

	public void SetSync(RespSync sync)
	{
		this.sync = sync;
	}

	public string GetCollatedLogs(bool withStackTraces)
	{
		var builder = new StringBuilder();
		if (sync != null && sync.player != null && sync.player.profile != null)
		{
			builder.AppendLine("Player: " + sync.player.profile.name + " (" + sync.player.profile.nameId + ")");
		}
		foreach (var log in JBLogger.instance.Logs)
		{
			builder.AppendLine("[" + log.channel + "] " + log.message);
			if (withStackTraces && log.stackTrace != null)
			{
				builder.AppendLine(log.stackTrace);
			}
		}
		return builder.ToString();
	}
}
