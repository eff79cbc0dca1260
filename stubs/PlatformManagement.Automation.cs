// Stand-in for torneTec's Platform Management: its automation types.
namespace torneTec.PlatformManagement.Automation;

/// <summary>
/// The states of a real-time application.
/// </summary>
public enum ApplicationState
{
    Stopped,
    Running,
    Starting,
    Stopping
}
