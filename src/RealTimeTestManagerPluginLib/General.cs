namespace torneTec.RealTimeTesting.RealTimeTestManager.PlatformNavigator
{
  public enum ContextMenuCommandId
  {
    NotSet = 0,
    Connect = 1001,
    CreateSequence = 1002
  }
}
