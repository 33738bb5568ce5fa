// Stand-in for the analytics service the game's statistics go to. The service is not rebuilt:
// a session and each event are recorded in the log, with their parameters.
using System.Text;
using UnityEngine;

public static class Analytics
{
    public static void StartSession()
    {
        Debug.Log("Analytics: session started");
    }

    /// <summary>
    /// The parameters are name and value pairs.
    /// </summary>
    public static void LogEvent(string eventName, params string[] parameters)
    {
        var line = new StringBuilder("Analytics: ").Append(eventName);
        for (int i = 0; i + 1 < parameters.Length; i += 2)
            line.Append(' ').Append(parameters[i]).Append('=').Append(parameters[i + 1]);
        Debug.Log(line.ToString());
    }
}
