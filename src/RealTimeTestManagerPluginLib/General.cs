/*
 * Defines the numeric ids of the navigator's context menu commands.
 */
namespace torneTec.RealTimeTesting.RealTimeTestManager.PlatformNavigator
{
  public enum ContextMenuCommandId
  {
    Connect = 1001,
    CreateSequence = 1002
  }
}
