/*
 * Defines the launcher's version once as constants and applies them to the assembly's version,
 * file version and informational version attributes.
 */
using System.IO.Compression;
using System.Security.Cryptography;
using System.Windows.Forms;

[assembly: System.Reflection.AssemblyVersion(LauncherVersion.Binary)]
[assembly: System.Reflection.AssemblyFileVersion(LauncherVersion.Binary)]
[assembly: System.Reflection.AssemblyInformationalVersion(LauncherVersion.Current)]

internal static class LauncherVersion
{
    internal const string Current = "1.1.12";
    /// <summary>
    /// Four-part numeric form of Current, as the assembly and file version attributes expect.
    /// </summary>
    internal const string Binary = "1.1.12.0";
}
