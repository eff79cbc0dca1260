/*
 * Each test drives a PlatformNavigator through the same constructor the host uses. Before
 * constructing it, the test writes a platforms XML file to a temp path and points the
 * PlatformsFile environment variable at it. The tests then read the tree view, open node context
 * menus, click entries, and subscribe to the navigator's events to capture what it hands to the
 * host. Console output is captured to check help topics and dialog text. Parallel runs are
 * disabled for the assembly because the tests share the process-wide environment variable and
 * Console.Out.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using torneTec.Common.HelpAccess;
using torneTec.Common.ServiceProvider;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.PlatformManagement;
using torneTec.PlatformManagement.Automation;
using torneTec.RealTimeTesting.RealTimeTestManager.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace torneTec.RealTimeTesting.RealTimeTestManager.PlatformNavigator.Tests;

/// <summary>
/// The Platform Navigator's jobs, each through a navigator that is started as the host starts it,
/// on a platforms file that the test writes.
/// </summary>
public class PlatformNavigatorTests : IDisposable
{
    /// <summary>
    /// One platform with a processor board and an IO board; the tests use the processor board as a
    /// node that offers Connect and the IO board as one that offers nothing.
    /// </summary>
    private const string MicroAutoBox = "<Platform Name='MAB' Type='MicroautoboxIII' IPAddress='127.0.0.1'><HardwareNode HardwareType='ProcessorBoard' Name='DS1403' /><HardwareNode HardwareType='IOBoard' Name='DS1513' /></Platform>";

    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own empty temp file, which
    /// Dispose removes.
    /// </summary>
    private readonly string platformsFile = Path.GetTempFileName();

    public void Dispose()
    {
        File.Delete(platformsFile);
    }

    #region Helpers

    /// <summary>
    /// The file is written and the variable set before construction, because the navigator is
    /// expected to load the platforms when it is built; the first test relies on this when it
    /// rebuilds a navigator on a broken file.
    /// </summary>
    private PlatformNavigator Start(string platforms)
    {
        WritePlatforms(platforms);
        Environment.SetEnvironmentVariable("PlatformsFile", platformsFile);
        return new PlatformNavigator(null);
    }

    private void WritePlatforms(string platforms)
    {
        // Wraps the fragments in a Platforms root; an empty string gives a root with no platforms,
        // which the tests use to clear the registry.
        File.WriteAllText(platformsFile, $"<Platforms>{platforms}</Platforms>");
    }

    private static TreeView Tree(PlatformNavigator navigator)
    {
        // Assumes the tree view is the first child of the navigator's first control; after Cleanup
        // empties Controls this indexing throws.
        return (TreeView)navigator.Controls[0].Controls[0];
    }

    private static IEnumerable<string> PlatformNames(PlatformNavigator navigator)
    {
        // Only top-level nodes, so this yields platform names in file order and skips hardware
        // nodes.
        return Tree(navigator).Nodes.Cast<TreeNode>().Select(node => node.Text);
    }

    private static TreeNode Node(PlatformNavigator navigator, string text)
    {
        // Flattens two levels, each platform followed by its hardware nodes, and takes the first
        // text match. Texts must therefore be unique across platforms and boards; First throws
        // when nothing matches.
        return Tree(navigator).Nodes.Cast<TreeNode>().SelectMany(platform => platform.Nodes.Cast<TreeNode>().Prepend(platform)).First(node => node.Text == text);
    }

    /// <summary>
    /// Opens the node's context menu, as the tree view does on a right-click, and returns its entries.
    /// </summary>
    private static List<ToolStripItem> RightClick(TreeNode node)
    {
        node.ContextMenuStrip.Show(Point.Empty);
        // The entries are copied to a list before Close, so callers can still inspect or click
        // them after the menu has closed.
        var items = node.ContextMenuStrip.Items.Cast<ToolStripItem>().ToList();
        node.ContextMenuStrip.Close();
        return items;
    }

    private static void Click(TreeNode node, string entry)
    {
        // Single fails the test when the entry is missing or appears twice; PerformClick raises
        // Click as a user click would.
        RightClick(node).Single(item => item.Text == entry).PerformClick();
    }

    private static string ConsoleOutput(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        // Console.Out is swapped for a StringWriter. The finally block restores it even when the
        // action throws, so later tests don't write into this writer.
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    #endregion

    [Fact]
    public void Start_ShowsTheRegisteredPlatforms_AndFailsWhenAStepFails()
    {
        var navigator = Start(MicroAutoBox + "<Platform Name='Host' Type='HostPC' />");

        // Two platforms are listed in file order, with the boards of the first one as its
        // children.
        Assert.True(navigator.InitializationSucceeded);
        Assert.Equal(DockStyle.Fill, navigator.Controls[0].Dock);
        Assert.Equal(new[] { "MAB", "Host" }, PlatformNames(navigator));
        Assert.Equal(new[] { "DS1403", "DS1513" }, Tree(navigator).Nodes[0].Nodes.Cast<TreeNode>().Select(node => node.Text));

        // An unclosed root makes the file invalid XML, and a fresh navigator must report failure
        // through InitializationSucceeded rather than throw.
        File.WriteAllText(platformsFile, "<Platforms>");
        Assert.False(new PlatformNavigator(null).InitializationSucceeded);
    }

    [Fact]
    public void ContextMenu_OffersConnectAndCreateSequenceOnTheBoardsOfSupportedPlatformsOnly()
    {
        // Each row is a platform type, the type of its single hardware node, and whether Connect
        // and Create Sequence should be offered. For example, SCALEXIO offers them on an
        // ApplicationPart but not on a ProcessorBoard.
        var cases = new (string PlatformType, string HardwareType, bool Offered)[]
        {
            ("MicroautoboxIII", "ProcessorBoard", true), ("MicroautoboxIII", "IOBoard", false),
            ("SCALEXIO", "ApplicationPart", true), ("SCALEXIO", "ProcessorBoard", false),
            ("VirtualECU", "VPU", true), ("VirtualECU", "VEcuVPU", true), ("VirtualECU", "ApplicationPart", false),
            ("HostPC", "ProcessorBoard", false),
        };
        // Platforms are named P0, P1 and so on by row, so the tree index of each platform equals
        // its row index.
        var navigator = Start(string.Concat(cases.Select((entry, index) => $"<Platform Name='P{index}' Type='{entry.PlatformType}'><HardwareNode HardwareType='{entry.HardwareType}' /></Platform>")));

        for (var index = 0; index < cases.Length; index++)
        {
            var items = RightClick(Tree(navigator).Nodes[index].Nodes[0]);
            var expected = cases[index].Offered ? new[] { "Connect", "Create Sequence" } : new string[0];
            // SequenceEqual checks the entries and their order; the message names the failing row.
            Assert.True(expected.SequenceEqual(items.Select(item => item.Text)), $"{cases[index]}");
            // Assert.All passes on an empty list, so rows that offer nothing only check that the
            // menu is empty.
            Assert.All(items, item => Assert.True(item.Enabled));
        }
    }

    [Fact]
    public void ConnectAndCreateSequence_HandTheBoardNameAndTypeToTheHost()
    {
        // The placeholder fills both the GUID suffix and the last octet of the address, so part g2
        // has the address ending in .2.
        const string Part = "<ApplicationPart GUID='g{0}' IPAddress='127.0.0.{0}' />";
        // Single has one processing unit with one part, Dual has two units with one part each, and
        // Multi has one unit holding two parts. Each hardware node's ApplicationPartGuid picks the
        // part whose address is used.
        var navigator = Start(MicroAutoBox
            + "<Platform Name='Single' Type='SCALEXIO'><ProcessingUnit>" + string.Format(Part, 2) + "</ProcessingUnit>"
            + "<HardwareNode HardwareType='ApplicationPart' Name='SingleNode' ApplicationName='Engine.Part' ApplicationPartGuid='g2' /></Platform>"
            + "<Platform Name='Dual' Type='SCALEXIO'><ProcessingUnit>" + string.Format(Part, 3) + "</ProcessingUnit><ProcessingUnit>" + string.Format(Part, 4) + "</ProcessingUnit>"
            + "<HardwareNode HardwareType='ApplicationPart' Name='DualNode' ApplicationName='Brake' ApplicationPartGuid='g4' /></Platform>"
            + "<Platform Name='Multi' Type='SCALEXIO'><ProcessingUnit>" + string.Format(Part, 5) + string.Format(Part, 6) + "</ProcessingUnit>"
            + "<HardwareNode HardwareType='ApplicationPart' Name='MultiNode' ApplicationName='Gear.x.y' ApplicationPartGuid='g5' /></Platform>"
            + "<Platform Name='Vecu' Type='VirtualECU'><ProcessingUnit>" + string.Format(Part, 7) + "</ProcessingUnit>"
            + "<HardwareNode HardwareType='VPU' Name='Ecu.vpu' ApplicationPartGuid='g7' /></Platform>");
        var invoked = new List<ContextMenuItemCommandInvokedEventArgs>();
        navigator.ContextMenuItemCommandInvokedEvent += (sender, e) => invoked.Add(e);

        Click(Node(navigator, "DS1403"), "Connect");
        Click(Node(navigator, "SingleNode"), "Create Sequence");
        Click(Node(navigator, "DualNode"), "Connect");
        Click(Node(navigator, "MultiNode"), "Connect");
        Click(Node(navigator, "Ecu.vpu"), "Connect");

        // A board name is the chosen part's address, a slash, then the application name cut at its
        // first dot: Engine.Part gives Engine and Gear.x.y gives Gear. The VPU node has no
        // ApplicationName, so its own name is cut instead: Ecu.vpu gives Ecu. The processor board
        // gets its platform's bare address. The board type follows the layout: one unit with one
        // part maps to XSBSmart, two units to XSBDualSmart, and two parts in one unit to
        // XSBMultiSmart.
        Assert.Equal(new[]
        {
            (ContextMenuCommandId.Connect, "127.0.0.1", BoardType.AutoboxIIISingle),
            (ContextMenuCommandId.CreateSequence, "127.0.0.2/Engine", BoardType.XSBSmart),
            (ContextMenuCommandId.Connect, "127.0.0.4/Brake", BoardType.XSBDualSmart),
            (ContextMenuCommandId.Connect, "127.0.0.5/Gear", BoardType.XSBMultiSmart),
            (ContextMenuCommandId.Connect, "127.0.0.7/Ecu", BoardType.VirtualECUSmart),
        }, invoked.Select(e => (e.ContextMenuCommandId, e.BoardName, e.BoardType)));
    }

    [Fact]
    public void Connect_LogsAMissingPropertyAsAnError_AndRaisesNothingWithoutABoardName()
    {
        // The first node lacks ApplicationName and the second platform lacks IPAddress.
        var navigator = Start("<Platform Name='XS' Type='SCALEXIO'><HardwareNode HardwareType='ApplicationPart' Name='NoName' ApplicationPartGuid='g' /></Platform>"
            + "<Platform Name='MAB' Type='MicroautoboxII'><HardwareNode HardwareType='ProcessorBoard' Name='NoAddress' /></Platform>");
        var logged = new List<LogMessageEventArgs>();
        navigator.NewLogMessageEvent += (sender, e) => logged.Add(e);
        var invoked = new List<ContextMenuItemCommandInvokedEventArgs>();
        navigator.ContextMenuItemCommandInvokedEvent += (sender, e) => invoked.Add(e);

        Click(Node(navigator, "NoName"), "Connect");
        Click(Node(navigator, "NoAddress"), "Connect");

        Assert.Empty(invoked);
        // Neither click may raise the command event, and only the missing ApplicationName is
        // logged; the missing address produces no log message.
        var message = Assert.Single(logged);
        Assert.Equal(LogLevel.Error, message.Level);
        Assert.Equal("Platform Navigator", message.Source);
        Assert.Equal("The hardware node has no property 'ApplicationName'.", message.Message);
    }

    [Fact]
    public void HostCommands_RegisterAndRefreshThePlatforms()
    {
        var navigator = Start("<Platform Name='A' Type='HostPC' />");

        // The file is rewritten before each host command, because each command is expected to
        // reload the tree from it.
        WritePlatforms("<Platform Name='A' Type='HostPC' /><Platform Name='B' Type='SCALEXIO' />");
        navigator.ShowRegisterPlatformDialog();
        Assert.Equal(new[] { "A", "B" }, PlatformNames(navigator));
        // The recent-hardware dialog writes each platform to the console as its name followed by
        // its type in parentheses.
        Assert.Contains("B (SCALEXIO)", ConsoleOutput(navigator.ShowManageRecentHardwareDialog));

        WritePlatforms("<Platform Name='B' Type='SCALEXIO' /><Platform Name='C' Type='RapidPro' />");
        navigator.RefreshPlatformConnections();
        Assert.Equal(new[] { "B", "C" }, PlatformNames(navigator));

        WritePlatforms("<Platform Name='C' Type='RapidPro' />");
        // The configuration refresh must print the given interface list and also reload the tree.
        Assert.Contains("CMP_INTERFACE, DS2650_SWITCHMATRIX_INTERFACE", ConsoleOutput(navigator.RefreshPlatformConfiguration));
        Assert.Equal(new[] { "C" }, PlatformNames(navigator));
    }

    [Fact]
    public void PlatformRemoval_TellsTheHostOfGroup1FirstPhsAndHostPcPlatforms()
    {
        var navigator = Start("<Platform Name='Host' Type='HostPC' IPAddress='127.0.0.5' /><Platform Name='XS' Type='SCALEXIO' IPAddress='127.0.0.6' />"
            + "<Platform Name='G1' Type='Group1' IPAddress='127.0.0.7' />");
        var removed = new List<string>();
        navigator.PlatformRemovedEvent += (sender, e) => removed.Add(e.BoardName);

        // Host and XS are unregistered through their menus, and G1 disappears only when the
        // emptied file is reloaded.
        Click(Node(navigator, "Host"), "Unregister Platform");
        Click(Node(navigator, "XS"), "Unregister Platform");
        WritePlatforms(string.Empty);
        navigator.RefreshPlatformConnections();

        // Only HostPC and Group1 platforms report their addresses, in removal order; removing the
        // SCALEXIO platform raises nothing.
        Assert.Equal(new[] { "127.0.0.5", "127.0.0.7" }, removed);
        Assert.Empty(PlatformNames(navigator));
    }

    [Fact]
    public void Help_ShowsTheNavigatorsTopicOnF1_AndThePlatformManagementsTopicsThroughTheRegisteredHelpManager()
    {
        var navigator = Start(string.Empty);
        // OnHelpRequested is protected on Control, so reflection calls it as an F1 press would,
        // without showing a window.
        var onHelpRequested = typeof(Control).GetMethod("OnHelpRequested", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.Contains("Help topic: 11116", ConsoleOutput(() => onHelpRequested.Invoke(navigator, new object[] { new HelpEventArgs(Point.Empty) })));

        // The navigator's start is expected to register a help manager under the GUID of
        // IHelpManager. Both its numeric and named DisplayHelp overloads must reach the console
        // through HelpAdapter.
        var helpManager = (IHelpManager)ServiceProvider.GetService(typeof(IHelpManager).GUID);
        var output = ConsoleOutput(() =>
        {
            helpManager.DisplayHelp("PlatformManagement.chm", 4711, HelpCommands.HelpContext, 0);
            helpManager.DisplayHelp("PlatformManagement.chm", "RegisterPlatform", HelpCommands.HelpContext, 0);
        });
        Assert.Contains("Help topic: 4711", output);
        Assert.Contains("Help topic: RegisterPlatform", output);
    }

    [Fact]
    public void Cleanup_ShutsThePlatformManagementDown_AndDropsTheContextMenuEntries()
    {
        var navigator = Start(MicroAutoBox);
        // The node is fetched before Cleanup, since Tree throws once the controls are gone.
        var board = Node(navigator, "DS1403");

        navigator.Cleanup();

        Assert.Empty(navigator.Controls);
        Assert.Empty(RightClick(board));
    }

    [Fact]
    public void GetSelectedPlatform_IsThePlatformOfTheSelectedProcessorBoard()
    {
        var navigator = Start(MicroAutoBox);
        // Reads the private field by name, so renaming the field breaks this test.
        var coordinator = (PlatformManagementCoordinator)typeof(PlatformNavigator).GetField("platformManagementCoordinator", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(navigator);
        var provider = new ContextMenuProvider(navigator);
        // A second provider built on the same navigator must accept the coordinator's feature
        // manager.
        Assert.True(provider.Create(coordinator.FeatureManager, null));

        // The result is null with nothing selected, and null again for the IO board and the
        // platform node; only a processor board yields its platform.
        Assert.Null(provider.GetSelectedPlatform());
        Tree(navigator).SelectedNode = Node(navigator, "DS1403");
        Assert.Equal(PfmPlatformType.MicroautoboxIII, provider.GetSelectedPlatform().ProvidedPlatformType);
        Tree(navigator).SelectedNode = Node(navigator, "DS1513");
        Assert.Null(provider.GetSelectedPlatform());
        Tree(navigator).SelectedNode = Node(navigator, "MAB");
        Assert.Null(provider.GetSelectedPlatform());
    }

    [Fact]
    public void EventArguments_RefuseUnknownStatesAndCommands_AndApplicationStateChangesReachTheHost()
    {
        // Both constructors are expected to reject enum values they don't handle with
        // ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => new ApplicationStateChangedEventArgs((ApplicationState)42, "127.0.0.1", BoardType.XSBSmart));
        Assert.Throws<ArgumentNullException>(() => new ContextMenuItemCommandInvokedEventArgs((ContextMenuCommandId)0, "127.0.0.1", BoardType.XSBSmart));

        var navigator = Start(string.Empty);
        var received = new List<ApplicationStateChangedEventArgs>();
        navigator.ApplicationStateChangedEvent += (sender, e) => received.Add(e);
        var args = new ApplicationStateChangedEventArgs(ApplicationState.Running, "127.0.0.1", BoardType.AutoboxIIISingle);
        navigator.FireApplicationStateChangedEvent(args);

        // Firing passes the same instance through to subscribers rather than a copy.
        Assert.Same(args, Assert.Single(received));
    }
}
