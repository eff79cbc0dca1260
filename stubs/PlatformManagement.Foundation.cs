// Stand-in for torneTec's Platform Management: the base class of the features that plug into it.
using System;

namespace torneTec.PlatformManagement.Foundation;

/// <summary>
/// A feature created in the Platform Management's feature manager, which disposes it on disconnecting.
/// </summary>
public abstract class FeatureProviderBase : IDisposable
{
    /// <summary>
    /// The number of the feature's sub-module.
    /// </summary>
    protected abstract Int32 SubModuleNumber { get; }

    /// <summary>
    /// The feature manager that the feature is created in.
    /// </summary>
    public FeatureManager FeatureManager { get; private set; }

    /// <summary>
    /// Whether the feature is disposed.
    /// </summary>
    protected bool Disposed { get; private set; }

    /// <summary>
    /// Creates the feature in the given feature manager; false when it is none.
    /// </summary>
    public virtual bool Create(Object featureManager, Object configuration)
    {
        FeatureManager = featureManager as FeatureManager;
        FeatureManager?.Providers.Add(this);
        return FeatureManager is not null;
    }

    /// <summary>
    /// Disposes the feature.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
    }

    /// <summary>
    /// Disposes the feature.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        Disposed = true;
    }
}
