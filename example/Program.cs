// The host's part, which the RTT Manager plays: a window that holds the Platform Navigator, a menu with the
// host's commands, and the navigator's events written to the console.
using System;
using System.Windows.Forms;
using torneTec.RealTimeTesting.RealTimeTestManager.PlatformNavigator;

namespace torneTec.RealTimeTesting.RealTimeTestManager.Example;

/// <summary>
/// Builds a window around the Platform Navigator control and quits at once if the navigator fails
/// to start. Otherwise it writes four navigator events to the console, binds a Platforms menu to
/// the navigator's dialogs and refresh calls, and runs the form's message loop until the window
/// closes, when the navigator is cleaned up.
/// </summary>
internal static class Program
{
    /// <summary>
    /// Windows Forms needs a single-threaded apartment on the UI thread for dialogs and other
    /// COM-based features.
    /// </summary>
    [STAThread]
    private static void Main()
    {
        var form = new Form { Text = "RTT Manager - Platform Navigator", Width = 480, Height = 560 };
        var navigator = new PlatformNavigator.PlatformNavigator(form) { Dock = DockStyle.Fill };
        // Returning here skips event wiring and Application.Run, so no window is shown.
        if (!navigator.InitializationSucceeded)
        {
            Console.WriteLine("The Platform Navigator did not start.");
            return;
        }
        navigator.ContextMenuItemCommandInvokedEvent += (sender, e) => Console.WriteLine($"{e.ContextMenuCommandId}: {e.BoardName} ({e.BoardType})");
        navigator.NewLogMessageEvent += (sender, e) => Console.WriteLine($"{e.Level} from {e.Source}: {e.Message}");
        navigator.PlatformRemovedEvent += (sender, e) => Console.WriteLine($"Platform removed: {e.BoardName}");
        navigator.ApplicationStateChangedEvent += (sender, e) => Console.WriteLine($"{e.BoardName} ({e.BoardType}): {e.ApplicationState}");

        var platformMenu = new ToolStripMenuItem("Platforms");
        platformMenu.DropDownItems.Add("Register Platform", null, (sender, e) => navigator.ShowRegisterPlatformDialog());
        platformMenu.DropDownItems.Add("Manage Recent Hardware", null, (sender, e) => navigator.ShowManageRecentHardwareDialog());
        platformMenu.DropDownItems.Add("Refresh Platform Connections", null, (sender, e) => navigator.RefreshPlatformConnections());
        platformMenu.DropDownItems.Add("Refresh Platform Configuration", null, (sender, e) => navigator.RefreshPlatformConfiguration());
        var menu = new MenuStrip();
        menu.Items.Add(platformMenu);

        // The navigator is added before the menu, which docks at the top by default, so the menu
        // takes its strip and the navigator fills what remains.
        form.Controls.Add(navigator);
        form.Controls.Add(menu);
        form.MainMenuStrip = menu;
        // Cleanup runs once the form has closed, before Application.Run returns.
        form.FormClosed += (sender, e) => navigator.Cleanup();
        Application.Run(form);
    }
}
