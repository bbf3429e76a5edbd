using System.IO.Compression;
using System.Security.Cryptography;
using System.Windows.Forms;

/// <summary>
/// Binary must stay in step with Current, adding the fourth part.
/// </summary>
internal static class LauncherVersion
{
    internal const string Current = "1.1.12";
    internal const string Binary = "1.1.12.0";
}
