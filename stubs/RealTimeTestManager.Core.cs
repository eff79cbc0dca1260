// Stand-in for the RTT Manager's (the host program's) core types that the plug-in hands its events with.
using System;

namespace torneTec.RealTimeTesting.RealTimeTestManager.Core;

/// <summary>
/// The kinds of boards the RTT Manager connects to.
/// </summary>
public enum BoardType
{
    Unknown,
    AutoboxIISingle,
    AutoboxIIc,
    AutoboxIIISingle,
    MLBSmart,
    MLBDualSmart,
    MLBMultiSmart,
    SmartRapidPro,
    RapidProDualSmart,
    RapidProMultiSmart,
    XSBSmart,
    XSBDualSmart,
    XSBMultiSmart,
    VirtualECUSmart,
    VirtualECUDualSmart,
    VirtualECUMultiSmart,
    SimplcSmart,
    SimplcDualSmart,
    SimplcMultiSmart
}

/// <summary>
/// The level of a log message.
/// </summary>
public enum LogLevel
{
    Error
}

/// <summary>
/// A message for the RTT Manager's log.
/// </summary>
public class LogMessageEventArgs : EventArgs
{
    /// <summary>
    /// Creates a log message of the given level from the given source.
    /// </summary>
    public LogMessageEventArgs(LogLevel level, string source, DateTime time, string boardName, string applicationName, string message)
    {
        Level = level;
        Source = source;
        Message = message;
    }

    /// <summary>
    /// The message's level.
    /// </summary>
    public LogLevel Level { get; }

    /// <summary>
    /// Who sends the message.
    /// </summary>
    public string Source { get; }

    /// <summary>
    /// The message's text.
    /// </summary>
    public string Message { get; }
}
