/*
 * Hosts the platform management navigator inside a Windows Forms user control. The constructor
 * registers settings, environment and help services. It then runs the coordinator through a fixed
 * startup chain: product context, connect, context menu, component connections, GUI insertion and
 * startup completion, stopping at the first step that returns false and keeping the outcome in
 * InitializationSucceeded. Only when every step succeeds does it subscribe to the coordinator's
 * activity event and the feature manager's platform removal events, and Cleanup removes those
 * subscriptions before shutting the coordinator down in reverse order. Removal and unregistration
 * of some platform types become a PlatformRemovedEvent carrying a board name, while the command
 * methods pass fixed command ids to the coordinator's command manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using torneTec.Common.Configuration;
using torneTec.Common.HelpAccess;
using torneTec.Common.ServiceProvider;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.PlatformManagement;
using torneTec.PlatformManagement.Foundation.Utils;
using torneTec.RealTimeTesting.RealTimeTestManager.Core;
using torneTec.RealTimeTesting.RealTimeTestManager.Plugin.Implementation;

namespace torneTec.RealTimeTesting.RealTimeTestManager.PlatformNavigator
{
  public class PlatformNavigator : UserControl
  {
    /// <summary>
    /// Set in the constructor and set to null by Cleanup; the command methods use it without a null
    /// check, so calling them after Cleanup throws a NullReferenceException.
    /// </summary>
    private PlatformManagementCoordinator platformManagementCoordinator;

    /// <summary>
    /// punkOwner is passed unchanged to Connect; a startup step that returns false ends the chain
    /// without an exception from this code, so callers read InitializationSucceeded afterwards.
    /// </summary>
    public PlatformNavigator(object punkOwner)
    {
      InitializeComponent();

      // Service Provider to be provided with necessary services
      ServiceProvider serviceProvider = new ServiceProvider();
      // Each service is registered under the GUID of the interface it implements, so lookups go by
      // interface type.
      ReadSettings readSettings = new ReadSettings();
      serviceProvider.RegisterService(readSettings, typeof(IReadSettings).GUID);
      EnvironmentAccessor environmentAccessor = new EnvironmentAccessor();
      serviceProvider.RegisterService(environmentAccessor, typeof(IEnvironmentAccessor).GUID);

      // HelpManager is needed by the Platform Management
      HelpManager helpManager = new HelpManager();
      serviceProvider.RegisterService(helpManager, typeof(IHelpManager).GUID);

      // Platform navigator
      platformManagementCoordinator = new PlatformManagementCoordinator();

      // Create the navigator's container, docked to fill this control
      var navigatorContainerFactory = new NavigatorContainerFactory(() =>
      {
        // Runs each time the coordinator asks the factory for a window: a new container is
        // created, filled to this control's size and added to its Controls before being returned.
        NavigatorContainer container = new NavigatorContainer();
        container.Dock = DockStyle.Fill;
        Controls.Add(container);
        return container;
      });

      // Assigned before the startup chain begins, so the factory is in place for every later step.
      platformManagementCoordinator.WindowFactory = navigatorContainerFactory;

      // Each later step runs only if this one and all earlier ones returned true; for example, if
      // Connect returns false, no ContextMenuProvider is created and the property stays false.
      InitializationSucceeded = platformManagementCoordinator.SetProductContext(environmentAccessor.ProductName);

      if (InitializationSucceeded)
      {
        InitializationSucceeded = platformManagementCoordinator.Connect(punkOwner, null);

        if (InitializationSucceeded)
        {
          // Create the context menu the PlatformNavigator shows
          ContextMenuProvider contextMenuProvider = new ContextMenuProvider(this);

          InitializationSucceeded = contextMenuProvider.Create(platformManagementCoordinator.FeatureManager, null);

          if (InitializationSucceeded)
          {
            InitializationSucceeded = platformManagementCoordinator.ConnectToOtherComponents();

            if (InitializationSucceeded)
            {
              InitializationSucceeded = platformManagementCoordinator.InsertGUIElements();

              if (InitializationSucceeded)
              {
                InitializationSucceeded = platformManagementCoordinator.StartupCompleted();

                if (InitializationSucceeded)
                {
                  // These handlers are attached only when every startup step has succeeded.
                  platformManagementCoordinator.ActivityUpcoming += PlatformManagementEvents_ActivityUpcoming;
                  // Subscribe to changes of platform list
                  IPlaformManagementEvents pmEvents = platformManagementCoordinator.FeatureManager as IPlaformManagementEvents;
                  // If the feature manager does not implement the events interface, no platform
                  // removal notifications reach this control.
                  if (pmEvents != null)
                  {
                    pmEvents.OnRemovingPlatform += PlatformManagementEvents_OnRemovingPlatform;
                    pmEvents.OnUnregisterPlatform += PlatformManagementEvents_OnUnregisterPlatform;
                  }
                }
              }
            }
          }
        }
      }
    }

    private int GetProcessId()
    {
      return Process.GetCurrentProcess().Id;
    }

    #region Public functions

    /// <summary>
    /// Detaches the handlers, then shuts down in the reverse of the startup order; the finally
    /// block clears the field even when a step throws, so a second call does nothing, although the
    /// exception still propagates.
    /// </summary>
    public void Cleanup()
    {
      if (platformManagementCoordinator != null)
      {
        try
        {
          // Removing a handler that was never added has no effect, so this also works after a
          // startup chain that stopped early.
          platformManagementCoordinator.ActivityUpcoming -= PlatformManagementEvents_ActivityUpcoming;

          IPlaformManagementEvents pmEvents = platformManagementCoordinator.FeatureManager as IPlaformManagementEvents;
          if (pmEvents != null)
          {
            pmEvents.OnRemovingPlatform -= PlatformManagementEvents_OnRemovingPlatform;
            pmEvents.OnUnregisterPlatform -= PlatformManagementEvents_OnUnregisterPlatform;
          }

          platformManagementCoordinator.StartShutDown();

          platformManagementCoordinator.RemoveGUIElements();

          platformManagementCoordinator.RemoveComponentConnections();

          platformManagementCoordinator.Disconnect();
        }
        finally
        {
          platformManagementCoordinator = null;
        }
      }
    }

    public event EventHandler<ContextMenuItemCommandInvokedEventArgs> ContextMenuItemCommandInvokedEvent;
    public event EventHandler<ApplicationStateChangedEventArgs> ApplicationStateChangedEvent;
    public event EventHandler<LogMessageEventArgs> NewLogMessageEvent;
    public event EventHandler<PlatformRemovedEventArgs> PlatformRemovedEvent;

    /// <summary>
    /// Each Fire method raises its event with this control as sender only if a handler is attached;
    /// with no handlers the call does nothing.
    /// </summary>
    public void FireContextMenuItemCommandInvokedEvent(ContextMenuItemCommandInvokedEventArgs args)
    {
      if (ContextMenuItemCommandInvokedEvent != null)
      {
        ContextMenuItemCommandInvokedEvent(this, args);
      }
    }

    public void FireApplicationStateChangedEvent(ApplicationStateChangedEventArgs args)
    {
      if (ApplicationStateChangedEvent != null)
      {
        ApplicationStateChangedEvent(this, args);
      }
    }

    public void FirePlatformRemovedEvent(PlatformRemovedEventArgs args)
    {
      if (PlatformRemovedEvent != null)
      {
        PlatformRemovedEvent(this, args);
      }
    }

    public void FireNewLogMessageEvent(LogMessageEventArgs args)
    {
      if (NewLogMessageEvent != null)
      {
        NewLogMessageEvent(this, args);
      }
    }

    #region Commands

    /// <summary>
    /// Invoke register platform
    /// </summary>
    public void ShowRegisterPlatformDialog()
    {
      // The command id goes straight to the command manager; the summary names the dialog it
      // opens.
      platformManagementCoordinator.CommandManager.OnCommand(41018);
    }

    /// <summary>
    /// Invoke show recent hardware dialog
    /// </summary>
    public void ShowManageRecentHardwareDialog()
    {
      platformManagementCoordinator.CommandManager.OnCommand(41030);
    }

    /// <summary>
    /// Refresh platform connections
    /// </summary>
    public void RefreshPlatformConnections()
    {
      platformManagementCoordinator.CommandManager.OnCommand(41031);
    }

    /// <summary>
    /// Refresh platform configuration
    /// </summary>
    public void RefreshPlatformConfiguration()
    {
      // The feature is looked up by name; if it is missing or does not implement the interface,
      // the refresh is skipped without an error.
      IRefreshInterfaceConnectionProvider refreshInterfaceConnectionProvider = platformManagementCoordinator.FeatureManager.GetFeature("RefreshInterfaceConnectionProvider") as IRefreshInterfaceConnectionProvider;

      if (refreshInterfaceConnectionProvider != null)
      {
        // Uses the two connection types from ConnectionTypes below.
        refreshInterfaceConnectionProvider.RefreshPlatformManagement(ConnectionTypes);
      }
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Enumeration of connection types
    /// </summary>
    public IEnumerable<PfmInterfaceConnectionType> ConnectionTypes
    {
      get
      {
        // Each read builds a new list holding the same two connection types.
        return new List<PfmInterfaceConnectionType>()
        {
          PfmInterfaceConnectionType.CMP_INTERFACE,
          PfmInterfaceConnectionType.DS2650_SWITCHMATRIX_INTERFACE,
        };
      }
    }
    #endregion
    #endregion

    public bool InitializationSucceeded { get; private set; }

    #region Event handling

    private void PlatformManagementEvents_ActivityUpcoming(object sender, PmActivityEventArgs e)
    {
      // Every listed activity ends in a plain break, so no activity currently leads to any action.
      switch (e.Activity)
      {
        case PmActivity.STARTUP_READY:
          break;
        case PmActivity.STARTUP_READY_CONNECTED:
          break;
        case PmActivity.CONNECTIONS_UPDATING:
          break;
        case PmActivity.UPLOADING:
          break;
        case PmActivity.ONLINE_RISK:
          break;
      }
    }

    private void PlatformManagementEvents_OnRemovingPlatform(object sender, RemovingPlatformEventArgs e)
    {
      // Both the removing and the unregistering notification lead to the same method, so a
      // platform reported by both raises PlatformRemovedEvent twice.
      PlatformRemoved(e.PlatformObject);
    }

    private void PlatformManagementEvents_OnUnregisterPlatform(object sender, PlatformObjectEventArgs e)
    {
      PlatformRemoved(e.PlatformObject);
    }

    private void PlatformRemoved(IPlatformObject platformObject)
    {
      // Only Group1, FirstPHS and HostPC platforms raise PlatformRemovedEvent, with the board name
      // taken from ContextMenuProvider.GetPhsBoardName; every other type is ignored.
      switch (platformObject.ProvidedPlatformType)
      {
        case PfmPlatformType.Group1:
        case PfmPlatformType.FirstPHS:
        case PfmPlatformType.HostPC:
          {
            string boardName = ContextMenuProvider.GetPhsBoardName(platformObject);
            FirePlatformRemovedEvent(new PlatformRemovedEventArgs(boardName));
          }
          break;

        default:
          break;
      }
    }

    private void PlatformRemoved(string platformName)
    {
    }

    private void ApplicationStateChanged(object platform)
    {
    }

    #endregion

    private void PlatformNavigator_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
      HelpAdapter.ShowHelp(11116);
      // Marking the event handled keeps Windows Forms from passing the help request on to the
      // parent control.
      hlpevent.Handled = true;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // PlatformNavigator
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoScroll = true;
      this.AutoSize = true;
      this.BackColor = System.Drawing.SystemColors.ControlDark;
      this.Name = "PlatformNavigator";
      this.Size = new System.Drawing.Size(40, 40);
      this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.PlatformNavigator_HelpRequested);
      this.ResumeLayout(false);

    }
    #endregion

    #region IComponents

    private IContainer components;

    #endregion
  }

  /// <summary>
  /// Carries the board name of a removed platform to PlatformRemovedEvent subscribers.
  /// </summary>
  public class PlatformRemovedEventArgs : EventArgs
  {
    public PlatformRemovedEventArgs(string boardName)
    {
      this.boardName = boardName;
    }

    public String BoardName
    {
      get { return this.boardName; }
    }

    private string boardName;
  }
}
