// Stand-in for torneTec's Platform Management: the interfaces through which features hook into it.
using System;
using System.Collections.Generic;
using System.Xml;

namespace torneTec.InterfaceDefinitions.PlatformManagement.Internal;

/// <summary>
/// The names of the Platform Management's features.
/// </summary>
public static class PlatformManagementConstants
{
    /// <summary>
    /// The feature that provides the navigator's context menus (<see cref="IProvideMenu"/>).
    /// </summary>
    public const string s_FeatureProviderContextmenuProvider = "ContextMenuProvider";

    /// <summary>
    /// The navigator feature (<see cref="ISelectPlatformNode"/>).
    /// </summary>
    public const string s_FeatureProviderNavigator = "Navigator";
}

/// <summary>
/// Answers for the context menu entries that a feature adds.
/// </summary>
public interface IContextMenuCallback
{
    /// <summary>
    /// Whether the entry can be clicked.
    /// </summary>
    bool GetMenuItemEnabled(object source, Int32 commandId);

    /// <summary>
    /// The entry's text; empty for the text of its XML.
    /// </summary>
    string GetMenuItemText(object source, Int32 commandId);

    /// <summary>
    /// Whether the entry is shown.
    /// </summary>
    bool GetMenuItemVisible(object source, Int32 commandId);

    /// <summary>
    /// Carries out the clicked entry.
    /// </summary>
    object InvokeMenuCommand(object source, Int32 commandId);
}

/// <summary>
/// Asks the features for the entries of a hardware node's context menu.
/// </summary>
public interface IProvideMenu
{
    /// <summary>
    /// A hardware node's context menu opens.
    /// </summary>
    event EventHandler<MenuRequiredEventArgs> MenuItemsRequired;
}

/// <summary>
/// The navigator's selection.
/// </summary>
public interface ISelectPlatformNode
{
    /// <summary>
    /// The user selected a node.
    /// </summary>
    event EventHandler<PlatformNodeSelectedEventArgs> PlatformNodeSelected;

    /// <summary>
    /// The selected node and its platform, else null.
    /// </summary>
    void GetSelectedPlatformNode(out IPlatformObject platform, out IPlatformNode node);
}

/// <summary>
/// The Platform Management's start-up and shut-down steps that features take part in.
/// </summary>
public interface IComponentStateEvents
{
    /// <summary>
    /// The features hook into each other.
    /// </summary>
    event EventHandler<ComponentStateEventArgs> OnConnectToOtherComponents;

    /// <summary>
    /// The features unhook from each other.
    /// </summary>
    event EventHandler<ComponentStateEventArgs> OnRemoveComponentConnections;
}

/// <summary>
/// The hardware node whose context menu opens, and the entries that the features add to it.
/// </summary>
public class MenuRequiredEventArgs : EventArgs
{
    /// <summary>
    /// Asks for the entries of the node's context menu.
    /// </summary>
    public MenuRequiredEventArgs(IHardwareNode hardwareNode)
    {
        HardwareNode = hardwareNode;
    }

    /// <summary>
    /// The hardware node.
    /// </summary>
    public IHardwareNode HardwareNode { get; }

    /// <summary>
    /// Each feature's entries (MenuItem elements with CommandId and Text) and the callback that answers for them.
    /// </summary>
    public Dictionary<IContextMenuCallback, XmlDocument> MenuItems { get; } = new();
}

/// <summary>
/// Tells that the navigator's selection changed.
/// </summary>
public class PlatformNodeSelectedEventArgs : EventArgs
{
}

/// <summary>
/// Tells about a start-up or shut-down step.
/// </summary>
public class ComponentStateEventArgs : EventArgs
{
}
