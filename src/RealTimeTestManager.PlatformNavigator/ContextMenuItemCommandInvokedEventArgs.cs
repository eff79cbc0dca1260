/*
 * Carries which context-menu command was chosen and the board name and board type it applies to.
 * The constructor rejects any command id other than Connect and CreateSequence, and the values
 * cannot be changed after construction.
 */
using System;
using torneTec.RealTimeTesting.RealTimeTestManager.Core;

namespace torneTec.RealTimeTesting.RealTimeTestManager.PlatformNavigator;
public class ContextMenuItemCommandInvokedEventArgs : EventArgs
{
    public ContextMenuItemCommandInvokedEventArgs(ContextMenuCommandId contextMenuCommandId, string boardName, BoardType boardType)
    {
        if (contextMenuCommandId != ContextMenuCommandId.Connect &&
            contextMenuCommandId != ContextMenuCommandId.CreateSequence)
        {
            throw new ArgumentNullException(nameof(contextMenuCommandId));
        }

        ContextMenuCommandId = contextMenuCommandId;
        BoardName = boardName;
        BoardType = boardType;
    }

    public ContextMenuCommandId ContextMenuCommandId { get; private set; }

    public string BoardName { get; private set; }

    public BoardType BoardType { get; private set; }
}
