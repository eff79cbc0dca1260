// Stand-in for torneTec's common configuration library: settings come from the environment.
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace torneTec.Common.Configuration;

/// <summary>
/// Reads named settings.
/// </summary>
[Guid("f96091bc-c6b2-4f4c-b6e1-8790b3ea9406")]
public interface IReadSettings
{
    /// <summary>
    /// The value of the named setting, else null.
    /// </summary>
    string ReadSetting(string name);
}

/// <summary>
/// Reads named settings from the environment variables of the same name.
/// </summary>
public class ReadSettings : IReadSettings
{
    /// <summary>
    /// See <see cref="IReadSettings.ReadSetting"/>
    /// </summary>
    public string ReadSetting(string name)
    {
        return Environment.GetEnvironmentVariable(name);
    }
}

/// <summary>
/// Tells about the running program.
/// </summary>
[Guid("0b727263-2f09-4359-aef1-91748a0b4f8d")]
public interface IEnvironmentAccessor
{
    /// <summary>
    /// The running program's product name.
    /// </summary>
    string ProductName { get; }
}

/// <summary>
/// Tells about the running program.
/// </summary>
public class EnvironmentAccessor : IEnvironmentAccessor
{
    /// <summary>
    /// See <see cref="IEnvironmentAccessor.ProductName"/>
    /// </summary>
    public string ProductName => Application.ProductName;
}
