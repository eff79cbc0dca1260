// Stand-in for torneTec's Platform Management: the interfaces of its platforms and events.
using System;
using System.Collections.Generic;

namespace torneTec.InterfaceDefinitions.PlatformManagement;

/// <summary>
/// The kinds of platforms.
/// </summary>
public enum PfmPlatformType
{
    Group1,
    FirstPHS,
    HostPC,
    MicroautoboxII,
    MicroautoboxIIc,
    MicroautoboxIII,
    MicroLabBox,
    MicroLabBoxE,
    SCALEXIO,
    RapidPro,
    SCALEXIOSimPLC,
    VirtualECU
}

/// <summary>
/// The kinds of interface connections.
/// </summary>
public enum PfmInterfaceConnectionType
{
    CMP_INTERFACE,
    DS2650_SWITCHMATRIX_INTERFACE
}

/// <summary>
/// The pieces of information that a platform may hold.
/// </summary>
public enum PlatformInformation
{
    IPAdress
}

/// <summary>
/// The activities that the Platform Management announces.
/// </summary>
public enum PmActivity
{
    STARTUP_READY,
    STARTUP_READY_CONNECTED,
    CONNECTIONS_UPDATING,
    UPLOADING,
    ONLINE_RISK
}

/// <summary>
/// A registered platform.
/// </summary>
public interface IPlatformObject
{
    /// <summary>
    /// The platform's kind.
    /// </summary>
    PfmPlatformType ProvidedPlatformType { get; }
}

/// <summary>
/// The information that a platform holds.
/// </summary>
public interface IPlatformInformation
{
    /// <summary>
    /// Whether the platform holds the piece of information.
    /// </summary>
    bool HasPlatformInformation(PlatformInformation information);

    /// <summary>
    /// The piece of information that the platform holds.
    /// </summary>
    object GetPlatformInformation(PlatformInformation information);
}

/// <summary>
/// A node of a platform's hardware tree.
/// </summary>
public interface IHardwareNode
{
    /// <summary>
    /// The kind of hardware, such as "ProcessorBoard" or "ApplicationPart".
    /// </summary>
    string HardwareType { get; }

    /// <summary>
    /// The tree that holds the node.
    /// </summary>
    IHardwareTree HardwareTree { get; }
}

/// <summary>
/// A platform's hardware tree.
/// </summary>
public interface IHardwareTree
{
    /// <summary>
    /// The platform that owns the tree.
    /// </summary>
    IPlatformObject OwnerPlatform { get; }
}

/// <summary>
/// The named properties of a hardware node.
/// </summary>
public interface IHardwareProperties
{
    /// <summary>
    /// The named property's value.
    /// </summary>
    object GetProperty(string name);
}

/// <summary>
/// A node of the navigator.
/// </summary>
public interface IPlatformNode
{
    /// <summary>
    /// What the node shows: a platform or a hardware node.
    /// </summary>
    object Source { get; }
}

/// <summary>
/// Tells when platforms leave the Platform Management.
/// </summary>
public interface IPlaformManagementEvents
{
    /// <summary>
    /// A platform is about to be removed.
    /// </summary>
    event EventHandler<RemovingPlatformEventArgs> OnRemovingPlatform;

    /// <summary>
    /// A platform is unregistered by the user.
    /// </summary>
    event EventHandler<PlatformObjectEventArgs> OnUnregisterPlatform;
}

/// <summary>
/// Refreshes the Platform Management's interface connections.
/// </summary>
public interface IRefreshInterfaceConnectionProvider
{
    /// <summary>
    /// Refreshes the connections of the given types and the platforms behind them.
    /// </summary>
    void RefreshPlatformManagement(IEnumerable<PfmInterfaceConnectionType> connectionTypes);
}

/// <summary>
/// Names a platform.
/// </summary>
public class PlatformObjectEventArgs : EventArgs
{
    /// <summary>
    /// Names the platform.
    /// </summary>
    public PlatformObjectEventArgs(IPlatformObject platformObject)
    {
        PlatformObject = platformObject;
    }

    /// <summary>
    /// The platform.
    /// </summary>
    public IPlatformObject PlatformObject { get; }
}

/// <summary>
/// Names the platform that is about to be removed.
/// </summary>
public class RemovingPlatformEventArgs : PlatformObjectEventArgs
{
    /// <summary>
    /// Names the platform.
    /// </summary>
    public RemovingPlatformEventArgs(IPlatformObject platformObject)
        : base(platformObject)
    {
    }
}

/// <summary>
/// Names the upcoming activity.
/// </summary>
public class PmActivityEventArgs : EventArgs
{
    /// <summary>
    /// Names the activity.
    /// </summary>
    public PmActivityEventArgs(PmActivity activity)
    {
        Activity = activity;
    }

    /// <summary>
    /// The activity.
    /// </summary>
    public PmActivity Activity { get; }
}
