// Stand-in for torneTec's Platform Management, which commands real hardware: its coordinator, feature manager
// and command manager, working on the platforms of the stand-in's platforms file.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using torneTec.Common.Configuration;
using torneTec.Common.ServiceProvider;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.PlatformManagement.Foundation;
using torneTec.PlatformManagement.Foundation.Utils;

namespace torneTec.PlatformManagement;

/// <summary>
/// Starts the Platform Management step by step and shuts it down.
/// </summary>
public class PlatformManagementCoordinator
{
    private readonly Navigator navigator;
    private NavigatorContainer container;

    /// <summary>
    /// Creates the Platform Management, not started yet.
    /// </summary>
    public PlatformManagementCoordinator()
    {
        navigator = new Navigator(FeatureManager);
    }

    /// <summary>
    /// Makes the window that the navigator is shown in.
    /// </summary>
    public NavigatorContainerFactory WindowFactory { get; set; }

    /// <summary>
    /// Hands out the features.
    /// </summary>
    public FeatureManager FeatureManager { get; } = new();

    /// <summary>
    /// Carries out the commands; there from <see cref="Connect"/> on.
    /// </summary>
    public CommandManager CommandManager { get; private set; }

    /// <summary>
    /// An activity of the Platform Management is upcoming.
    /// </summary>
    public event EventHandler<PmActivityEventArgs> ActivityUpcoming;

    /// <summary>
    /// Sets the product that the Platform Management runs in; false for an empty name.
    /// </summary>
    public bool SetProductContext(string productName)
    {
        return !string.IsNullOrEmpty(productName);
    }

    /// <summary>
    /// Offers the features and registers the platforms of the file that the setting "PlatformsFile" names;
    /// false when the file is no XML.
    /// </summary>
    public bool Connect(object owner, object configuration)
    {
        var settings = (IReadSettings)ServiceProvider.GetService(typeof(IReadSettings).GUID);
        CommandManager = new CommandManager(navigator, FeatureManager, settings.ReadSetting("PlatformsFile"));
        FeatureManager.AddFeature(PlatformManagementConstants.s_FeatureProviderNavigator, navigator);
        FeatureManager.AddFeature(PlatformManagementConstants.s_FeatureProviderContextmenuProvider, navigator);
        FeatureManager.AddFeature("RefreshInterfaceConnectionProvider", CommandManager);
        try
        {
            CommandManager.OnCommand(CommandManager.RegisterPlatform);
            return true;
        }
        catch (XmlException)
        {
            return false;
        }
    }

    /// <summary>
    /// Lets the features hook into each other.
    /// </summary>
    public bool ConnectToOtherComponents()
    {
        FeatureManager.ConnectToOtherComponents();
        return true;
    }

    /// <summary>
    /// Shows the navigator in the window that <see cref="WindowFactory"/> makes.
    /// </summary>
    public bool InsertGUIElements()
    {
        container = WindowFactory.Create();
        container.Controls.Add(navigator.TreeView);
        return true;
    }

    /// <summary>
    /// Announces that the start-up is done.
    /// </summary>
    public bool StartupCompleted()
    {
        ActivityUpcoming?.Invoke(this, new PmActivityEventArgs(PmActivity.STARTUP_READY));
        return true;
    }

    /// <summary>
    /// Starts shutting down.
    /// </summary>
    public void StartShutDown()
    {
        // The stand-in runs nothing in the background that would have to stop.
    }

    /// <summary>
    /// Takes the navigator's window away.
    /// </summary>
    public void RemoveGUIElements()
    {
        container.Parent?.Controls.Remove(container);
    }

    /// <summary>
    /// Lets the features unhook from each other.
    /// </summary>
    public void RemoveComponentConnections()
    {
        FeatureManager.RemoveComponentConnections();
    }

    /// <summary>
    /// Disposes the features and forgets the registered platforms.
    /// </summary>
    public void Disconnect()
    {
        FeatureManager.Disconnect();
        navigator.TreeView.Nodes.Clear();
    }
}

/// <summary>
/// Hands out the Platform Management's features by name, and tells of its steps and of the platforms that leave it.
/// </summary>
public class FeatureManager : IComponentStateEvents, IPlaformManagementEvents
{
    private readonly Dictionary<string, object> features = new();

    /// <summary>
    /// See <see cref="IComponentStateEvents.OnConnectToOtherComponents"/>
    /// </summary>
    public event EventHandler<ComponentStateEventArgs> OnConnectToOtherComponents;

    /// <summary>
    /// See <see cref="IComponentStateEvents.OnRemoveComponentConnections"/>
    /// </summary>
    public event EventHandler<ComponentStateEventArgs> OnRemoveComponentConnections;

    /// <summary>
    /// See <see cref="IPlaformManagementEvents.OnRemovingPlatform"/>
    /// </summary>
    public event EventHandler<RemovingPlatformEventArgs> OnRemovingPlatform;

    /// <summary>
    /// See <see cref="IPlaformManagementEvents.OnUnregisterPlatform"/>
    /// </summary>
    public event EventHandler<PlatformObjectEventArgs> OnUnregisterPlatform;

    internal List<FeatureProviderBase> Providers { get; } = new();

    /// <summary>
    /// The named feature, else null.
    /// </summary>
    public object GetFeature(string name)
    {
        return features.TryGetValue(name, out var feature) ? feature : null;
    }

    internal void AddFeature(string name, object feature)
    {
        features[name] = feature;
    }

    internal void ConnectToOtherComponents()
    {
        OnConnectToOtherComponents?.Invoke(this, new ComponentStateEventArgs());
    }

    internal void RemoveComponentConnections()
    {
        OnRemoveComponentConnections?.Invoke(this, new ComponentStateEventArgs());
    }

    internal void RemovingPlatform(IPlatformObject platform)
    {
        OnRemovingPlatform?.Invoke(this, new RemovingPlatformEventArgs(platform));
    }

    internal void UnregisterPlatform(IPlatformObject platform)
    {
        OnUnregisterPlatform?.Invoke(this, new PlatformObjectEventArgs(platform));
    }

    internal void Disconnect()
    {
        Providers.ForEach(provider => provider.Dispose());
        Providers.Clear();
        features.Clear();
    }
}

/// <summary>
/// Carries out the Platform Management's commands on the platforms of the platforms file.
/// </summary>
public class CommandManager : IRefreshInterfaceConnectionProvider
{
    internal const int RegisterPlatform = 41018;
    internal const int ManageRecentHardware = 41030;
    internal const int RefreshPlatformConnections = 41031;

    private readonly Navigator navigator;
    private readonly FeatureManager featureManager;
    private readonly string platformsFile;

    internal CommandManager(Navigator navigator, FeatureManager featureManager, string platformsFile)
    {
        this.navigator = navigator;
        this.featureManager = featureManager;
        this.platformsFile = platformsFile;
    }

    /// <summary>
    /// 41018 registers the file's new platforms; 41030 writes the registered ones to the console;
    /// 41031 reads the file again, removes the platforms that left it and registers the new ones.
    /// </summary>
    public void OnCommand(int commandId)
    {
        switch (commandId)
        {
            case RegisterPlatform:
                Platform.Load(platformsFile).ForEach(navigator.Register);
                break;
            case ManageRecentHardware:
                foreach (var platform in navigator.Platforms)
                {
                    Console.WriteLine($"Registered platform: {platform.Name} ({platform.ProvidedPlatformType})");
                }
                break;
            case RefreshPlatformConnections:
                var platforms = Platform.Load(platformsFile);
                foreach (var platform in navigator.Platforms.Where(registered => platforms.All(other => other.Name != registered.Name)).ToList())
                {
                    featureManager.RemovingPlatform(platform);
                    navigator.Remove(platform);
                }
                platforms.ForEach(navigator.Register);
                break;
        }
    }

    /// <summary>
    /// Refreshes the connections of the given types, then the platforms as 41031 does.
    /// </summary>
    public void RefreshPlatformManagement(IEnumerable<PfmInterfaceConnectionType> connectionTypes)
    {
        Console.WriteLine($"Refreshing interface connections: {string.Join(", ", connectionTypes)}");
        OnCommand(RefreshPlatformConnections);
    }
}
