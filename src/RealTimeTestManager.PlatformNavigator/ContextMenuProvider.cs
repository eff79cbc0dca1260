/*
 * Adds Connect and CreateSequence entries to the context menu of hardware-tree nodes on supported
 * real-time platforms. When one of these entries is chosen, it works out a board name and board
 * type and passes them to the owning PlatformNavigator as an event. Create hooks the feature
 * manager's component-state events. The connect event then subscribes to the context-menu and
 * navigator features, and the removal event unsubscribes from them. MenuItemsRequired decides
 * which nodes get the entries, and the IContextMenuCallback methods answer visibility and
 * enabled-state queries and run the command. Most callbacks that inspect nodes catch exceptions
 * and report them as error log messages through the navigator instead of throwing.
 */
using torneTec.PlatformManagement.Automation;
using torneTec.PlatformManagement.Foundation;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.RealTimeTesting.RealTimeTestManager.Core;
using torneTec.RealTimeTesting.RealTimeTestManager.PlatformNavigator.Properties;
using System;
using System.Linq;
using System.Xml;

namespace torneTec.RealTimeTesting.RealTimeTestManager.PlatformNavigator;

public class ContextMenuProvider : FeatureProviderBase, IContextMenuCallback
{
    #region Variables

    /// <summary>
    /// Navigator that receives the log and command events; it is set once in the constructor and
    /// used by every error path and by InvokeMenuCommand.
    /// </summary>
    private PlatformNavigator platformNavigator;

    #endregion Variables

    #region Constructor

    public ContextMenuProvider(PlatformNavigator platformNavigator)
        : base()
    {
        this.platformNavigator = platformNavigator;
    }

    #endregion Constructor

    #region FeatureProviderBase implementation

    /// <summary>
    /// See <see cref="FeatureProviderBase.SubModuleNumber"/>
    /// </summary>
    protected override Int32 SubModuleNumber
    {
        get
        {
            return 0;
        }
    }

    /// <summary>
    /// See <see cref="FeatureProviderBase.Create"/>
    /// </summary>
    public override bool Create(Object featureManager, Object configuration)
    {
        // FeatureManager is only usable once the base Create has succeeded, so the subscriptions
        // are made only on success.
        var success = base.Create(featureManager, configuration);
        if (success)
        {
            // A feature manager without IComponentStateEvents makes Create report failure, so the
            // menu and navigator hooks are never installed.
            var states = this.FeatureManager as IComponentStateEvents;
            if (states is not null)
            {
                states.OnConnectToOtherComponents += new EventHandler<ComponentStateEventArgs>(poStates_OnConnectToOtherComponents);
                states.OnRemoveComponentConnections += new EventHandler<ComponentStateEventArgs>(poStates_OnRemoveComponentConnections);
            }
            else
            {
                success = false;
            }
        }
        return success;
    }

    /// <summary>
    /// See <see cref="FeatureProviderBase.Dispose"/>
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // The Disposed check keeps a second Dispose from detaching the handlers again. Removing a
        // freshly built delegate works because delegates with the same target and method compare
        // equal.
        if (!this.Disposed)
        {
            var states = this.FeatureManager as IComponentStateEvents;
            if (states is not null)
            {
                states.OnConnectToOtherComponents -= new EventHandler<ComponentStateEventArgs>(poStates_OnConnectToOtherComponents);
                states.OnRemoveComponentConnections -= new EventHandler<ComponentStateEventArgs>(poStates_OnRemoveComponentConnections);
            }
        }
        base.Dispose(disposing);
    }

    #endregion FeatureProviderBase implementation

    #region IComponentStateEvent

    /// <summary>
    /// Event is called before feature provider goes online, i.e. feature provider must me registered
    /// during this event, otherwise the client will not know the feature provider.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void poStates_OnConnectToOtherComponents(Object sender, ComponentStateEventArgs e)
    {
        // Each feature is looked up by its constant. If a feature is missing or has another type,
        // that subscription is simply skipped and no error is raised.
        var ctxProv = this.FeatureManager.GetFeature(PlatformManagementConstants.s_FeatureProviderContextmenuProvider) as IProvideMenu;
        if (ctxProv is not null)
        {
            ctxProv.MenuItemsRequired += new EventHandler<MenuRequiredEventArgs>(contextMenuProvider_MenuItemsRequired);
        }

        var navProv = this.FeatureManager.GetFeature(PlatformManagementConstants.s_FeatureProviderNavigator) as ISelectPlatformNode;
        if (navProv is not null)
        {
            navProv.PlatformNodeSelected += new EventHandler<PlatformNodeSelectedEventArgs>(navigatorProvider_PlatformNodeSelected);
        }
    }

    /// <summary>
    /// Event is called if feature provider must go offline, i.e., all connections must be removed
    /// during this event, otherwise the client may crash.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void poStates_OnRemoveComponentConnections(Object sender, ComponentStateEventArgs e)
    {
        // The same constants are looked up again here, so the handlers added in the connect event
        // are removed from the same feature instances.
        var ctxProv = this.FeatureManager.GetFeature(PlatformManagementConstants.s_FeatureProviderContextmenuProvider) as IProvideMenu;
        if (ctxProv is not null)
        {
            ctxProv.MenuItemsRequired -= new EventHandler<MenuRequiredEventArgs>(contextMenuProvider_MenuItemsRequired);
        }

        var navProv = this.FeatureManager.GetFeature(PlatformManagementConstants.s_FeatureProviderNavigator) as ISelectPlatformNode;
        if (navProv is not null)
        {
            navProv.PlatformNodeSelected -= new EventHandler<PlatformNodeSelectedEventArgs>(navigatorProvider_PlatformNodeSelected);
        }
    }

    #endregion IComponentStateEvent

    #region Public functions - Exchange with PlatformNavigator

    /// <summary>
    /// Returns the parent platform only when the selected node's source is a hardware node of type
    /// ProcessorBoard. It returns null when there is no navigator feature, nothing is selected, or
    /// the node has another type. Exceptions are logged and also give null.
    /// </summary>
    public IPlatformObject GetSelectedPlatform()
    {
        IPlatformObject platformObject = null;
        try
        {
            var selector = this.FeatureManager.GetFeature(PlatformManagementConstants.s_FeatureProviderNavigator) as ISelectPlatformNode;
            if (selector is not null)
            {
                IPlatformObject parentPlatform;
                IPlatformNode selectedNode;
                selector.GetSelectedPlatformNode(out parentPlatform, out selectedNode);
                if (selectedNode is not null)
                {
                    // Check if it is a processor board
                    var board = selectedNode.Source as IHardwareNode;
                    // A selected ApplicationPart or VPU node therefore yields null, even though
                    // the context menu is offered on those nodes.
                    if (board is not null && board.HardwareType == "ProcessorBoard")
                    {
                        platformObject = parentPlatform;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            this.platformNavigator.FireNewLogMessageEvent(new LogMessageEventArgs(LogLevel.Error, Resources.INFO_PLATFORM_NAV, DateTime.Now, string.Empty, string.Empty, ex.Message));
        }
        return platformObject;
    }

    #endregion Public functions - Exchange with PlatformNavigator

    #region IProvideMenu events

    /// <summary>
    /// Attached and detached together with the menu handler but takes no action on a selection.
    /// </summary>
    private void navigatorProvider_PlatformNodeSelected(Object sender, PlatformNodeSelectedEventArgs e)
    {
    }

    /// <summary>
    /// Decides per node whether to add the menu entries. It pairs platform type with hardware type
    /// in the same way InvokeMenuCommand does when it resolves a board.
    /// </summary>
    private void contextMenuProvider_MenuItemsRequired(Object sender, MenuRequiredEventArgs e)
    {
        var visible = false;
        try
        {
            switch (e.HardwareNode.HardwareTree.OwnerPlatform.ProvidedPlatformType)
            {
                // MicroAutoBox variants get the entries only on their ProcessorBoard node.
                case PfmPlatformType.MicroautoboxII:
                case PfmPlatformType.MicroautoboxIIc:
                case PfmPlatformType.MicroautoboxIII:
                    if (e.HardwareNode.HardwareType == "ProcessorBoard")
                    {
                        visible = true;
                    }
                    break;
                // These platforms get the entries only on ApplicationPart nodes. MicroLabBoxE is
                // listed here, but GetSmartBoardType has no case for it, so its board type
                // resolves to Unknown.
                case PfmPlatformType.MicroLabBox:
                case PfmPlatformType.MicroLabBoxE:
                case PfmPlatformType.SCALEXIO:
                case PfmPlatformType.RapidPro:
                case PfmPlatformType.SCALEXIOSimPLC:
                    if (e.HardwareNode.HardwareType == "ApplicationPart")
                    {
                        visible = true;
                    }
                    break;
                // Virtual ECUs accept either of the two VPU hardware type strings.
                case PfmPlatformType.VirtualECU:
                    if (e.HardwareNode.HardwareType == "VPU" || e.HardwareNode.HardwareType == "VEcuVPU")
                    {
                        visible = true;
                    }
                    break;
                default:
                    break;
            }

            if (visible)
            {
                // The entry XML is parsed from resources on every request. It is added together
                // with this instance, which implements the IContextMenuCallback methods below.
                var doc = new XmlDocument();
                doc.LoadXml(Resources.ContextMenuEntries);
                e.MenuItems.Add(this, doc);
            }
        }
        catch (Exception ex)
        {
            // Any failure, such as a node without a hardware tree or owner platform, is logged,
            // and the menu is shown without these entries.
            this.platformNavigator.FireNewLogMessageEvent(new LogMessageEventArgs(LogLevel.Error, Resources.INFO_PLATFORM_NAV, DateTime.Now, string.Empty, string.Empty, ex.Message));
        }
    }

    #endregion IProvideMenu events

    #region Internal helper functions

    /// <summary>
    /// Scans every real-time application that implements IControllableRealTimeApplication2 and
    /// returns the IP address of the first part whose GUID equals the given string. A null
    /// platform, non-controllable applications or no match give an empty string.
    /// </summary>
    internal static string GetIpAddress(IRTApplicationSupportingPlatform platform, string applicationPartGuid)
    {
        if (platform is not null)
        {
            foreach (var rawApplication in platform.RTApplications)
            {
                var application = rawApplication as IControllableRealTimeApplication2;
                if (application is not null)
                {
                    foreach (IRealTimeApplicationPart part in application.ApplicationParts)
                    {
                        if (part is not null && part.GUID.Equals(applicationPartGuid))
                        {
                            return part.IPAddress;
                        }
                    }
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Classifies the platform by its processing-unit layout. More than one processing unit means
    /// dual. Otherwise, any unit with more than one application part means multi. Dual wins over
    /// multi: two units of three parts each give dual, and one unit with two parts gives multi.
    /// </summary>
    internal static BoardType GetSmartBoardType(IPlatformObject platformObject)
    {
        var boardType = BoardType.Unknown;

        var isDual = false;
        var isMulti = false;

        // First we check if this is a dual/multi board
        var processingBoard = platformObject as IProcessingUnitOwningPlatform;
        // Platforms that do not own processing units, and platform types not listed below such as
        // MicroLabBoxE or the MicroAutoBox variants, stay Unknown.
        if (processingBoard is not null)
        {
            // ProcessingUnits is enumerated with Count and possibly again with Any, so its
            // sequence must be re-enumerable.
            if (processingBoard.ProcessingUnits.Count() > 1)
            {
                isDual = true;
            }
            else if (processingBoard.ProcessingUnits.Any(processingUnit => processingUnit.ApplicationParts.Count() > 1))
            {
                isMulti = true;
            }

            switch (platformObject.ProvidedPlatformType)
            {
                case PfmPlatformType.MicroLabBox:
                    boardType = BoardType.MLBSmart;
                    if (isDual)
                    {
                        boardType = BoardType.MLBDualSmart;
                    }
                    else if (isMulti)
                    {
                        boardType = BoardType.MLBMultiSmart;
                    }
                    break;
                case PfmPlatformType.RapidPro:
                    boardType = BoardType.SmartRapidPro;
                    if (isDual)
                    {
                        boardType = BoardType.RapidProDualSmart;
                    }
                    else if (isMulti)
                    {
                        boardType = BoardType.RapidProMultiSmart;
                    }
                    break;
                case PfmPlatformType.SCALEXIO:
                    boardType = BoardType.XSBSmart;
                    if (isDual)
                    {
                        boardType = BoardType.XSBDualSmart;
                    }
                    else if (isMulti)
                    {
                        boardType = BoardType.XSBMultiSmart;
                    }
                    break;
                case PfmPlatformType.VirtualECU:
                    boardType = BoardType.VirtualECUSmart;
                    if (isDual)
                    {
                        boardType = BoardType.VirtualECUDualSmart;
                    }
                    else if (isMulti)
                    {
                        boardType = BoardType.VirtualECUMultiSmart;
                    }
                    break;
                // SimPLC assigns its single-board type in the final else, but the outcome follows
                // the same dual, multi, single precedence as the other cases.
                case PfmPlatformType.SCALEXIOSimPLC:
                    if (isDual)
                    {
                        boardType = BoardType.SimplcDualSmart;
                    }
                    else if (isMulti)
                    {
                        boardType = BoardType.SimplcMultiSmart;
                    }
                    else
                    {
                        boardType = BoardType.SimplcSmart;
                    }
                    break;
                default:
                    break;
            }
        }
        return boardType;
    }

    /// <summary>
    /// Builds the name as the part's IP address, a slash, and the part name up to its first dot.
    /// For example, part "Appl.Core" with address A gives "A/Appl", and a name without a dot is
    /// used whole. When no IP is found the result still starts with "/", so it is never empty. A
    /// null part name throws, and the callers catch that.
    /// </summary>
    internal static string GetSmartBoardName(IPlatformObject platformObject, string applicationPartName, string applicationPartGuid)
    {
        return GetIpAddress(platformObject as IRTApplicationSupportingPlatform, applicationPartGuid) + "/" + applicationPartName.Split(new[] { '.' })[0];
    }

    /// <summary>
    /// Reads the platform's IP address entry. The result is empty when the platform lacks
    /// IPlatformInformation or has no such entry, and InvokeMenuCommand fires nothing for an empty
    /// name.
    /// </summary>
    internal static string GetPhsBoardName(IPlatformObject platformObject)
    {
        var ipAddress = string.Empty;
        var platformInformation = platformObject as IPlatformInformation;
        if (platformInformation is not null)
        {
            if (platformInformation.HasPlatformInformation(PlatformInformation.IPAdress))
            {
                ipAddress = platformInformation.GetPlatformInformation(PlatformInformation.IPAdress).ToString();
            }
        }
        return ipAddress;
    }

    #endregion Internal helper functions

    #region IContextMenuCallback

    /// <summary>
    /// Both commands are enabled on a hardware node of any listed platform. Unlike
    /// MenuItemsRequired, this does not check the node's hardware type. Other command ids,
    /// non-hardware sources and exceptions give false.
    /// </summary>
    public bool GetMenuItemEnabled(object source, Int32 commandId)
    {
        var result = false;
        try
        {
            switch ((ContextMenuCommandId)commandId)
            {
                case ContextMenuCommandId.Connect:
                case ContextMenuCommandId.CreateSequence:
                    var hardwareNode = source as IHardwareNode;
                    if (hardwareNode is not null)
                    {
                        switch (hardwareNode.HardwareTree.OwnerPlatform.ProvidedPlatformType)
                        {
                            case PfmPlatformType.MicroautoboxII:
                            case PfmPlatformType.MicroautoboxIIc:
                            case PfmPlatformType.MicroautoboxIII:
                            case PfmPlatformType.SCALEXIO:
                            case PfmPlatformType.SCALEXIOSimPLC:
                            case PfmPlatformType.MicroLabBox:
                            case PfmPlatformType.MicroLabBoxE:
                            case PfmPlatformType.RapidPro:
                            case PfmPlatformType.VirtualECU:
                                result = true;
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        catch (Exception ex)
        {
            this.platformNavigator.FireNewLogMessageEvent(new LogMessageEventArgs(LogLevel.Error, Resources.INFO_PLATFORM_NAV, DateTime.Now, string.Empty, string.Empty, ex.Message));
        }

        return result;
    }

    public int GetMenuItemImage(object source, Int32 commandId)
    {
        // Image index 0 is returned for every command.
        return 0;
    }

    public string GetMenuItemText(object source, Int32 commandId)
    {
        // An empty string is returned for every command id.
        var result = string.Empty;
        switch ((ContextMenuCommandId)commandId)
        {
            case ContextMenuCommandId.Connect:
            case ContextMenuCommandId.CreateSequence:
                break;
            default:
                break;
        }

        return result;
    }

    public bool GetMenuItemVisible(object source, Int32 commandId)
    {
        // Uses the same platform-only rule as GetMenuItemEnabled, again without checking the
        // hardware type.
        var result = false;
        try
        {
            switch ((ContextMenuCommandId)commandId)
            {
                case ContextMenuCommandId.Connect:
                case ContextMenuCommandId.CreateSequence:
                    var hardwareNode = source as IHardwareNode;
                    if (hardwareNode is not null)
                    {
                        switch (hardwareNode.HardwareTree.OwnerPlatform.ProvidedPlatformType)
                        {
                            case PfmPlatformType.MicroautoboxII:
                            case PfmPlatformType.MicroautoboxIIc:
                            case PfmPlatformType.MicroautoboxIII:
                            case PfmPlatformType.SCALEXIO:
                            case PfmPlatformType.SCALEXIOSimPLC:
                            case PfmPlatformType.MicroLabBox:
                            case PfmPlatformType.MicroLabBoxE:
                            case PfmPlatformType.RapidPro:
                            case PfmPlatformType.VirtualECU:
                                result = true;
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        catch (Exception ex)
        {
            this.platformNavigator.FireNewLogMessageEvent(new LogMessageEventArgs(LogLevel.Error, Resources.INFO_PLATFORM_NAV, DateTime.Now, string.Empty, string.Empty, ex.Message));
        }
        return result;
    }

    /// <summary>
    /// First resolves the board type and name from the owner platform of the node, then raises the
    /// navigator event for Connect or CreateSequence. A source that is not a hardware node leaves
    /// hardwareNode null, and the resulting exception is caught and logged.
    /// </summary>
    public object InvokeMenuCommand(object source, Int32 commandId)
    {
        var boardName = string.Empty;
        var boardType = BoardType.Unknown;
        var hardwareNode = source as IHardwareNode;

        try
        {
            switch (hardwareNode.HardwareTree.OwnerPlatform.ProvidedPlatformType)
            {
                // MicroAutoBox boards get a fixed board type, and their name is the platform's IP
                // address.
                case PfmPlatformType.MicroautoboxII:
                    boardType = BoardType.AutoboxIISingle;
                    boardName = GetPhsBoardName(hardwareNode.HardwareTree.OwnerPlatform);
                    break;
                case PfmPlatformType.MicroautoboxIIc:
                    boardType = BoardType.AutoboxIIc;
                    boardName = GetPhsBoardName(hardwareNode.HardwareTree.OwnerPlatform);
                    break;
                case PfmPlatformType.MicroautoboxIII:
                    boardType = BoardType.AutoboxIIISingle;
                    boardName = GetPhsBoardName(hardwareNode.HardwareTree.OwnerPlatform);
                    break;
                case PfmPlatformType.MicroLabBox:
                case PfmPlatformType.RapidPro:
                case PfmPlatformType.SCALEXIO:
                case PfmPlatformType.MicroLabBoxE:
                case PfmPlatformType.SCALEXIOSimPLC:
                    // Only ApplicationPart nodes resolve a name here; any other node type leaves
                    // the name empty, so no event is raised. A missing property makes ToString
                    // throw, and the catch below logs it.
                    if (hardwareNode.HardwareType == "ApplicationPart")
                    {
                        var applicationName = ((IHardwareProperties)hardwareNode).GetProperty("ApplicationName").ToString();
                        var applicationPartGuid = ((IHardwareProperties)hardwareNode).GetProperty("ApplicationPartGuid").ToString();
                        boardType = GetSmartBoardType(hardwareNode.HardwareTree.OwnerPlatform);
                        boardName = GetSmartBoardName(hardwareNode.HardwareTree.OwnerPlatform, applicationName, applicationPartGuid);
                    }
                    break;
                case PfmPlatformType.VirtualECU:
                    // Virtual ECU nodes use the "Name" property where the other smart platforms
                    // use "ApplicationName".
                    if (hardwareNode.HardwareType == "VPU" || hardwareNode.HardwareType == "VEcuVPU")
                    {
                        var name = ((IHardwareProperties)hardwareNode).GetProperty("Name").ToString();
                        var applicationPartGuid = ((IHardwareProperties)hardwareNode).GetProperty("ApplicationPartGuid").ToString();
                        boardType = GetSmartBoardType(hardwareNode.HardwareTree.OwnerPlatform);
                        boardName = GetSmartBoardName(hardwareNode.HardwareTree.OwnerPlatform, name, applicationPartGuid);
                    }
                    break;
                default:
                    break;
            }

            // The command id is checked only after the board has been resolved, so board
            // resolution runs even for ids that end up doing nothing.
            switch ((ContextMenuCommandId)commandId)
            {
                case ContextMenuCommandId.Connect:
                    // An empty name, for example from a MicroAutoBox without an IP address entry
                    // or from an unsupported node, suppresses the event silently.
                    if (!string.IsNullOrEmpty(boardName))
                    {
                        this.platformNavigator.FireContextMenuItemCommandInvokedEvent(new ContextMenuItemCommandInvokedEventArgs(ContextMenuCommandId.Connect, boardName, boardType));
                    }
                    break;

                case ContextMenuCommandId.CreateSequence:
                    if (!string.IsNullOrEmpty(boardName))
                    {
                        this.platformNavigator.FireContextMenuItemCommandInvokedEvent(new ContextMenuItemCommandInvokedEventArgs(ContextMenuCommandId.CreateSequence, boardName, boardType));
                    }
                    break;

                default:
                    break;
            }
        }
        catch (Exception ex)
        {
            this.platformNavigator.FireNewLogMessageEvent(new LogMessageEventArgs(LogLevel.Error, Resources.INFO_PLATFORM_NAV, DateTime.Now, string.Empty, string.Empty, ex.Message));
        }

        // The callback result is always null, whether or not an event was raised.
        return null;
    }

    #endregion IContextMenuCallback
}
