/*
 * Carries the state of a real-time application together with the name and type of the board it
 * runs on. The constructor accepts only the Stopped, Running, Starting and Stopping states.
 */
using System;
using torneTec.PlatformManagement.Automation;
using torneTec.RealTimeTesting.RealTimeTestManager.Core;

namespace torneTec.RealTimeTesting.RealTimeTestManager.PlatformNavigator;
public class ApplicationStateChangedEventArgs : EventArgs
{
    public ApplicationStateChangedEventArgs(ApplicationState applicationState, string boardName, BoardType boardType)
    {
        // Any other value, such as an integer cast to the enum, makes the constructor throw before
        // any property is assigned.
        if (applicationState != ApplicationState.Stopped &&
            applicationState != ApplicationState.Running &&
            applicationState != ApplicationState.Starting &&
            applicationState != ApplicationState.Stopping)
        {
            throw new ArgumentNullException(nameof(applicationState));
        }

        ApplicationState = applicationState;
        BoardName = boardName;
        BoardType = boardType;
    }

    public ApplicationState ApplicationState { get; private set; }

    public string BoardName { get; private set; }

    public BoardType BoardType { get; private set; }
}
