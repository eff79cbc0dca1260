// Stand-in for torneTec's Platform Management: the platforms, read from the stand-in's platforms file (see README.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;

namespace torneTec.PlatformManagement;

/// <summary>
/// A platform as a Platform element of the platforms file describes it.
/// </summary>
internal class Platform : IPlatformObject, IPlatformInformation, IRTApplicationSupportingPlatform, IProcessingUnitOwningPlatform
{
    private readonly Dictionary<PlatformInformation, object> information = new();

    internal Platform(XElement element)
    {
        Name = (string)element.Attribute("Name");
        ProvidedPlatformType = (PfmPlatformType)Enum.Parse(typeof(PfmPlatformType), (string)element.Attribute("Type"));
        if (element.Attribute("IPAddress") is not null)
        {
            information[PlatformInformation.IPAdress] = (string)element.Attribute("IPAddress");
        }
        ProcessingUnits = element.Elements("ProcessingUnit").Select(unit => new ProcessingUnit(unit)).ToList();
        HardwareTree = new HardwareTree(this, element.Elements("HardwareNode"));
    }

    /// <summary>
    /// The platforms of the given platforms file; none when there is no such file.
    /// </summary>
    internal static List<Platform> Load(string path)
    {
        var platforms = File.Exists(path) ? XDocument.Load(path).Root.Elements("Platform") : Enumerable.Empty<XElement>();
        return platforms.Select(element => new Platform(element)).ToList();
    }

    internal string Name { get; }

    internal HardwareTree HardwareTree { get; }

    public PfmPlatformType ProvidedPlatformType { get; }

    public IEnumerable<IProcessingUnit> ProcessingUnits { get; }

    /// <summary>
    /// Each processing unit runs one real-time application, made of the unit's application parts.
    /// </summary>
    public IEnumerable<object> RTApplications => ProcessingUnits;

    public bool HasPlatformInformation(PlatformInformation information)
    {
        return this.information.ContainsKey(information);
    }

    public object GetPlatformInformation(PlatformInformation information)
    {
        return this.information[information];
    }
}

/// <summary>
/// A processing unit and the application that its ApplicationPart elements make up.
/// </summary>
internal class ProcessingUnit : IProcessingUnit, IControllableRealTimeApplication2
{
    internal ProcessingUnit(XElement element)
    {
        ApplicationParts = element.Elements("ApplicationPart").Select(part => new ApplicationPart(part)).ToList();
    }

    public IEnumerable<IRealTimeApplicationPart> ApplicationParts { get; }
}

/// <summary>
/// An application part with its GUID and IP address.
/// </summary>
internal class ApplicationPart : IRealTimeApplicationPart
{
    internal ApplicationPart(XElement element)
    {
        GUID = (string)element.Attribute("GUID");
        IPAddress = (string)element.Attribute("IPAddress");
    }

    public string GUID { get; }

    public string IPAddress { get; }
}

/// <summary>
/// A platform's hardware nodes.
/// </summary>
internal class HardwareTree : IHardwareTree
{
    internal HardwareTree(IPlatformObject ownerPlatform, IEnumerable<XElement> nodes)
    {
        OwnerPlatform = ownerPlatform;
        Nodes = nodes.Select(node => new HardwareNode(this, node)).ToList();
    }

    internal List<HardwareNode> Nodes { get; }

    public IPlatformObject OwnerPlatform { get; }
}

/// <summary>
/// A hardware node: its HardwareType attribute, and its other attributes as its properties.
/// </summary>
internal class HardwareNode : IHardwareNode, IHardwareProperties
{
    private readonly Dictionary<string, object> properties;

    internal HardwareNode(IHardwareTree hardwareTree, XElement element)
    {
        HardwareTree = hardwareTree;
        properties = element.Attributes().ToDictionary(attribute => attribute.Name.LocalName, attribute => (object)attribute.Value);
        HardwareType = (string)element.Attribute("HardwareType");
        Text = (string)element.Attribute("Name") ?? HardwareType;
    }

    internal string Text { get; }

    public string HardwareType { get; }

    public IHardwareTree HardwareTree { get; }

    public object GetProperty(string name)
    {
        return properties.TryGetValue(name, out var value) ? value : throw new KeyNotFoundException($"The hardware node has no property '{name}'.");
    }
}
