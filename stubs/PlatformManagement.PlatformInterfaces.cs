// Stand-in for torneTec's Platform Management: the interfaces of platforms that run real-time applications.
using System.Collections.Generic;

namespace torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;

/// <summary>
/// A platform that runs real-time applications.
/// </summary>
public interface IRTApplicationSupportingPlatform
{
    /// <summary>
    /// The platform's real-time applications.
    /// </summary>
    IEnumerable<object> RTApplications { get; }
}

/// <summary>
/// A real-time application made of parts.
/// </summary>
public interface IControllableRealTimeApplication2
{
    /// <summary>
    /// The application's parts.
    /// </summary>
    IEnumerable<IRealTimeApplicationPart> ApplicationParts { get; }
}

/// <summary>
/// A part of a real-time application.
/// </summary>
public interface IRealTimeApplicationPart
{
    /// <summary>
    /// The part's id.
    /// </summary>
    string GUID { get; }

    /// <summary>
    /// The IP address under which the part runs.
    /// </summary>
    string IPAddress { get; }
}

/// <summary>
/// A platform with processing units.
/// </summary>
public interface IProcessingUnitOwningPlatform
{
    /// <summary>
    /// The platform's processing units.
    /// </summary>
    IEnumerable<IProcessingUnit> ProcessingUnits { get; }
}

/// <summary>
/// A processing unit.
/// </summary>
public interface IProcessingUnit
{
    /// <summary>
    /// The application parts that run on the unit.
    /// </summary>
    IEnumerable<IRealTimeApplicationPart> ApplicationParts { get; }
}
