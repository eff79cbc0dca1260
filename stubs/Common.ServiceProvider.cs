// Stand-in for torneTec's common service provider: the services registered in it are known process-wide.
using System;
using System.Collections.Generic;

namespace torneTec.Common.ServiceProvider;

/// <summary>
/// Registers services by the GUID of their interface and hands them out.
/// </summary>
public class ServiceProvider
{
    private static readonly Dictionary<Guid, object> services = new();

    /// <summary>
    /// Registers the service under the given id, in place of one registered before.
    /// </summary>
    public void RegisterService(object service, Guid serviceId)
    {
        services[serviceId] = service;
    }

    /// <summary>
    /// The service registered under the given id, else null.
    /// </summary>
    public static object GetService(Guid serviceId)
    {
        return services.TryGetValue(serviceId, out var service) ? service : null;
    }
}
