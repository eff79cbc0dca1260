// Stand-in for the RTT Manager's help access: it writes the topic that the help viewer would show to the console.
using System;

namespace torneTec.RealTimeTesting.RealTimeTestManager.Plugin.Implementation;

/// <summary>
/// Shows topics of the RTT Manager's help.
/// </summary>
public static class HelpAdapter
{
    /// <summary>
    /// Shows the help topic with the given context id.
    /// </summary>
    public static void ShowHelp(int topicId)
    {
        Console.WriteLine($"Help topic: {topicId}");
    }

    /// <summary>
    /// Shows the help topic with the given name.
    /// </summary>
    public static void ShowHelp(string topic)
    {
        Console.WriteLine($"Help topic: {topic}");
    }
}
