using torneTec.Common.HelpAccess;

namespace torneTec.RealTimeTesting.RealTimeTestManager.PlatformNavigator;
using Plugin = torneTec.RealTimeTesting.RealTimeTestManager.Plugin.Implementation;

/// <summary>
/// Local Help Manager
/// </summary>
public class HelpManager : IHelpManager
{
    #region IHelpManager

    /// <summary>
    /// Displays help for a product.
    /// </summary>
    /// <param name="helpFile">The name of the Help file containing the help topic.</param>
    /// <param name="helpID">The context identifier of the help topic to be displayed.</param>
    /// <param name="command">Type of help to display.</param>
    /// <param name="hwndCaller">The handle of the window requesting help.(unused)</param>
    /// <returns>
    /// Returns an integer.
    /// </returns>
    public int DisplayHelp(string helpFile, int helpID, HelpCommands command, int hwndCaller)
    {
        // Only helpID is forwarded to the plugin's help adapter. helpFile, command and hwndCaller
        // are ignored, and 0 is always returned.
        Plugin.HelpAdapter.ShowHelp(helpID);
        return 0;
    }

    /// <summary>
    /// Performs an index search for a specified keyword. (unused)
    /// </summary>
    /// <param name="helpFile">The name of the Help file containing the index.</param>
    /// <param name="keyword"> A keyword or phrase to locate in the Help file index.</param>
    /// <param name="hwndCaller"> The handle of the window requesting help.</param>
    /// <returns>Returns an integer</returns>
    public int KeywordLookUp(string helpFile, string keyword, int hwndCaller)
    {
        // Performs no lookup and always returns 0.
        return 0;
    }

    /// <summary>
    /// Displays help for a product.
    /// </summary>
    /// <param name="helpFile">The name of the Help file containing the help topic.</param>
    /// <param name="helpID">The context identifier of the help topic to be displayed.</param>
    /// <param name="command">Type of help to display.</param>
    /// <param name="hwndCaller">The handle of the window requesting help.(unused)</param>
    /// <returns>
    /// Returns an integer.
    /// </returns>
    public int DisplayHelp(string helpFile, string helpID, HelpCommands command, int hwndCaller)
    {
        // This is the string-id overload. It has the same contract as the int version: only helpID
        // is used, and 0 is always returned.
        Plugin.HelpAdapter.ShowHelp(helpID);
        return 0;
    }

    #endregion IHelpManager
}
