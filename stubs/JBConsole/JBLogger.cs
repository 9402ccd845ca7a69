// Stand-in for the JBConsole plug-in's logger: it keeps the log lines the console would list.
using System.Collections.Generic;

/// <summary>
/// One line of the console's log.
/// </summary>
public class ConsoleLog
{
    public string channel;
    public string message;
    public string stackTrace;
}

public class JBLogger
{
    private const int MAX_LOGS = 1000;

    private static JBLogger _instance;

    public static JBLogger instance
    {
        get { return _instance ?? (_instance = new JBLogger()); }
    }

    public bool RecordStackTrace = true;

    public readonly List<ConsoleLog> Logs = new List<ConsoleLog>();

    /// <summary>
    /// The oldest line goes once MAX_LOGS are kept.
    /// </summary>
    public void AddCh(int level, string channel, string message)
    {
        Logs.Add(new ConsoleLog
        {
            channel = channel,
            message = message,
            stackTrace = RecordStackTrace ? System.Environment.StackTrace : null,
        });
        if (Logs.Count > MAX_LOGS)
        {
            Logs.RemoveAt(0);
        }
    }
}
