// Stand-in for torneTec's Platform Management: the window that its navigator is shown in.
using System;
using System.Windows.Forms;

namespace torneTec.PlatformManagement.Foundation.Utils;

/// <summary>
/// Makes the window that the navigator is shown in.
/// </summary>
public class NavigatorContainerFactory
{
    private readonly Func<NavigatorContainer> create;

    /// <summary>
    /// Makes the window with the given function.
    /// </summary>
    public NavigatorContainerFactory(Func<NavigatorContainer> create)
    {
        this.create = create;
    }

    /// <summary>
    /// Makes the window.
    /// </summary>
    public NavigatorContainer Create()
    {
        return create();
    }
}

/// <summary>
/// The window that the navigator is shown in.
/// </summary>
public class NavigatorContainer : UserControl
{
}
