// Stand-in for torneTec's common help access: the interface through which a component shows its help.
using System.Runtime.InteropServices;

namespace torneTec.Common.HelpAccess;

/// <summary>
/// How a help topic is shown.
/// </summary>
public enum HelpCommands
{
    HelpContext
}

/// <summary>
/// Shows help topics.
/// </summary>
[Guid("43e9405c-ad88-4e4b-8494-957f503fa787")]
public interface IHelpManager
{
    /// <summary>
    /// Shows the help topic with the given context id.
    /// </summary>
    int DisplayHelp(string helpFile, int helpID, HelpCommands command, int hwndCaller);

    /// <summary>
    /// Shows the help topic with the given name.
    /// </summary>
    int DisplayHelp(string helpFile, string helpID, HelpCommands command, int hwndCaller);
}
