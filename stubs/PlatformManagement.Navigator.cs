// Stand-in for torneTec's Platform Management: its navigator, a tree of the registered platforms and their hardware nodes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;

namespace torneTec.PlatformManagement;

/// <summary>
/// The navigator feature: the tree of the registered platforms, with the context menus that the features provide.
/// </summary>
internal class Navigator : IProvideMenu, ISelectPlatformNode
{
    private readonly FeatureManager featureManager;

    internal Navigator(FeatureManager featureManager)
    {
        this.featureManager = featureManager;
        TreeView.AfterSelect += (sender, e) => PlatformNodeSelected?.Invoke(this, new PlatformNodeSelectedEventArgs());
    }

    public event EventHandler<MenuRequiredEventArgs> MenuItemsRequired;

    public event EventHandler<PlatformNodeSelectedEventArgs> PlatformNodeSelected;

    internal TreeView TreeView { get; } = new TreeView { Dock = DockStyle.Fill };

    internal IEnumerable<Platform> Platforms => TreeView.Nodes.Cast<NavigatorNode>().Select(node => node.Platform);

    public void GetSelectedPlatformNode(out IPlatformObject platform, out IPlatformNode node)
    {
        var selected = TreeView.SelectedNode as NavigatorNode;
        platform = selected?.Platform;
        node = selected;
    }

    /// <summary>
    /// Shows the platform and its hardware nodes, unless a platform of its name is registered.
    /// </summary>
    internal void Register(Platform platform)
    {
        if (TreeView.Nodes.ContainsKey(platform.Name))
        {
            return;
        }
        var platformNode = new NavigatorNode(platform, platform, platform.Name) { Name = platform.Name, ContextMenuStrip = new ContextMenuStrip() };
        platformNode.ContextMenuStrip.Items.Add("Unregister Platform", null, (sender, e) =>
        {
            featureManager.UnregisterPlatform(platform);
            Remove(platform);
        });
        foreach (var hardwareNode in platform.HardwareTree.Nodes)
        {
            var node = new NavigatorNode(platform, hardwareNode, hardwareNode.Text) { ContextMenuStrip = new ContextMenuStrip() };
            node.ContextMenuStrip.Opening += (sender, e) => e.Cancel = !FillContextMenu(node.ContextMenuStrip, hardwareNode);
            platformNode.Nodes.Add(node);
        }
        TreeView.Nodes.Add(platformNode);
        platformNode.Expand();
    }

    internal void Remove(Platform platform)
    {
        TreeView.Nodes.RemoveByKey(platform.Name);
    }

    /// <summary>
    /// Fills the hardware node's context menu with the entries that the features provide; false for none.
    /// </summary>
    private bool FillContextMenu(ContextMenuStrip menu, HardwareNode hardwareNode)
    {
        menu.Items.Clear();
        var args = new MenuRequiredEventArgs(hardwareNode);
        MenuItemsRequired?.Invoke(this, args);
        foreach (var menuItems in args.MenuItems)
        {
            var callback = menuItems.Key;
            foreach (XmlElement entry in menuItems.Value.SelectNodes("//MenuItem"))
            {
                var commandId = int.Parse(entry.GetAttribute("CommandId"));
                if (callback.GetMenuItemVisible(hardwareNode, commandId))
                {
                    var text = callback.GetMenuItemText(hardwareNode, commandId);
                    var item = menu.Items.Add(string.IsNullOrEmpty(text) ? entry.GetAttribute("Text") : text, null, (sender, e) => callback.InvokeMenuCommand(hardwareNode, commandId));
                    item.Enabled = callback.GetMenuItemEnabled(hardwareNode, commandId);
                }
            }
        }
        return menu.Items.Count > 0;
    }
}

/// <summary>
/// A node of the navigator's tree: a platform or one of its hardware nodes.
/// </summary>
internal class NavigatorNode : TreeNode, IPlatformNode
{
    internal NavigatorNode(Platform platform, object source, string text)
        : base(text)
    {
        Platform = platform;
        Source = source;
    }

    internal Platform Platform { get; }

    public object Source { get; }
}
