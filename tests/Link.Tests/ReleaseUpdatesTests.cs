/*
 * Starts a local release server process once per test class, serving the built beta installer
 * under both channels, and runs ReleaseUpdates against it. The tests cover fetching and
 * downloading the beta release, the stable update path with its dialogs answered automatically,
 * and refusal of wrong-size or wrong-hash downloads. They also cover manifest validation and which
 * version counts as newer. Tests that create update folders find them by comparing temp directory
 * listings before and after.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The stand-in release server, started on a free loopback port, serving the built beta installer
// as both channels' installer; AL_MARS_DOWNLOADS points ReleaseUpdates at it.
public sealed class ReleaseServer : IDisposable
{
    internal readonly string Installer = Path.Combine(Environment.GetEnvironmentVariable("AL_MARS_LAYOUT"), "..", "al-mars-loader.exe");
    readonly Process server;
    internal readonly string folder = Path.Combine(Path.GetTempPath(), "al-mars-release-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Copies the installer into stable and beta subfolders and finds the server script by walking
    /// up from the test binaries' folder. It starts the server on port 0, so the system picks a
    /// free port. The server's first output line must end with the base URL after its last space,
    /// which becomes AL_MARS_DOWNLOADS.
    /// </summary>
    public ReleaseServer()
    {
        foreach (string channel in new[] { "stable", "beta" })
        {
            Directory.CreateDirectory(Path.Combine(folder, channel));
            File.Copy(Installer, Path.Combine(folder, channel, "al-mars-loader.exe"));
        }
        string root = AppDomain.CurrentDomain.BaseDirectory, script = "stubs/release-server/release-server.py";
        while (!File.Exists(Path.Combine(root, script))) root = Path.GetDirectoryName(root.TrimEnd('/'));
        server = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(root, script) + "\" \"" + folder + "\" 0") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
        string line = server.StandardOutput.ReadLine();
        Environment.SetEnvironmentVariable("AL_MARS_DOWNLOADS", line.Substring(line.LastIndexOf(' ') + 1));
    }

    /// <summary>
    /// Clears the variable, stops the server and waits for it to exit before deleting the folder it
    /// serves from.
    /// </summary>
    public void Dispose() { Environment.SetEnvironmentVariable("AL_MARS_DOWNLOADS", null); server.Kill(); server.WaitForExit(); Directory.Delete(folder, true); }
}

/// <summary>
/// IClassFixture gives every test in this class one shared ReleaseServer.
/// </summary>
public class ReleaseUpdatesTests : IClassFixture<ReleaseServer>
{
    readonly ReleaseServer server;
    public ReleaseUpdatesTests(ReleaseServer server) { this.server = server; }

    [Fact]
    public void FetchesTheBetaManifestAndDownloadsTheInstallerItDescribes()
    {
        ReleaseInfo release = ReleaseUpdates.Fetch(), built = ReleaseUpdates.ReadLocal(Environment.GetEnvironmentVariable("AL_MARS_LAYOUT"));
        // The served manifest must match the version file of the layout the installer was built
        // from.
        Assert.Equal(built.Channel + " " + built.Version + " " + built.ReleaseDate, release.Channel + " " + release.Version + " " + release.ReleaseDate);
        string download = ReleaseUpdates.DownloadBeta(release);
        Assert.Equal(File.ReadAllBytes(server.Installer), File.ReadAllBytes(download));
        // The download lands in its own folder, removed here along with the file.
        Directory.Delete(Path.GetDirectoryName(download), true);
        // The stable URL serves a beta installer here, so its manifest is of the wrong channel.
        Assert.Equal("Unexpected AL-MARS update channel.", Assert.Throws<InvalidDataException>(() => ReleaseUpdates.FetchStable()).Message);
    }

    [Fact]
    public void AnUpdateFromTheStableManifestDownloadsAndStartsTheStableInstaller()
    {
        // For this test the stable route serves the stable installer, to a stable installation older than it.
        string stable = Environment.GetEnvironmentVariable("AL_MARS_STABLE_INSTALLER"), served = Path.Combine(server.folder, "stable", "al-mars-loader.exe");
        string installation = Path.Combine(Path.GetTempPath(), "al-mars-stable-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(installation);
        File.WriteAllText(Path.Combine(installation, "AL-MARS-VERSION.JSON"), "{\"Channel\":\"stable\",\"Version\":\"1.1.9\"}");
        // Overwrites the served stable installer; the finally block puts the beta one back so
        // later tests see the original content.
        File.Copy(stable, served, true);
        // Existing update folders are listed first so the one this run creates can be found by
        // difference.
        string[] before = Directory.GetDirectories(Path.GetTempPath(), "AL-MARS-UPDATE-*");
        // Yes to the update question; an error box after it would make BeforePlay return true.
        using (var timer = new Timer { Interval = 100 })
        {
            // Every 100 ms each open form gets DialogResult Yes, which closes a modal box with
            // that answer. The forms are copied to an array because closing changes OpenForms.
            timer.Tick += delegate { foreach (Form box in Application.OpenForms.Cast<Form>().ToArray()) box.DialogResult = DialogResult.Yes; };
            timer.Start();
            try { Assert.False(ReleaseUpdates.BeforePlay(installation, true, false, ReleaseUpdates.FetchStable)); }
            finally { File.Copy(server.Installer, served, true); }
        }
        // Single requires exactly one new update folder.
        string download = Directory.GetDirectories(Path.GetTempPath(), "AL-MARS-UPDATE-*").Except(before).Single();
        // Stops the started installer, matched by a command line containing the folder path.
        Process.Start("pkill", "-f " + download).WaitForExit();
        Assert.Equal(File.ReadAllBytes(stable), File.ReadAllBytes(Path.Combine(download, "al-mars-loader.exe")));
        Directory.Delete(download, true); Directory.Delete(installation, true);
    }

    [Theory]
    [InlineData(1, false, "Invalid AL-MARS download size.")]
    [InlineData(0, true, "AL-MARS download checksum mismatch.")]
    public void ADownloadOfAnotherSizeOrChecksumIsRefusedAndRemoved(long extraBytes, bool otherHash, string message)
    {
        ReleaseInfo release = ReleaseUpdates.Fetch();
        // One extra byte gives a size mismatch; the second row keeps the size and replaces the
        // hash instead.
        release.InstallerBytes += extraBytes;
        if (otherHash) release.InstallerSha256 = new string('0', 64);
        int before = Directory.GetDirectories(Path.GetTempPath(), "AL-MARS-UPDATE-*").Length;
        Assert.Equal(message, Assert.Throws<InvalidDataException>(() => ReleaseUpdates.DownloadBeta(release)).Message);
        // An equal folder count shows the refused download's folder was removed.
        Assert.Equal(before, Directory.GetDirectories(Path.GetTempPath(), "AL-MARS-UPDATE-*").Length);
    }

    [Theory]
    [InlineData("beta", "1.1.13", "2026-12-20", "a", 104857600, null)]
    [InlineData("alpha", "1.1.13", "2026-12-20", "a", 1, "Invalid AL-MARS channel.")]
    [InlineData("beta", "1.1", "2026-12-20", "a", 1, "Invalid AL-MARS version.")]
    [InlineData("beta", "1.1.13", "2026-13-02", "a", 1, "Invalid release manifest.")]
    [InlineData("beta", "1.1.13", "2026-12-20", "A", 1, "Invalid release manifest.")]
    [InlineData("beta", "1.1.13", "2026-12-20", "abc", 1, "Invalid release manifest.")]
    [InlineData("beta", "1.1.13", "2026-12-20", "a", 0, "Invalid release manifest.")]
    [InlineData("beta", "1.1.13", "2026-12-20", "a", 104857601, "Invalid release manifest.")]
    public void ManifestRules(string channel, string version, string date, string sha, long bytes, string message)
    {
        // A one-character sha stands for 64 of that character.
        string text = new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(new ReleaseInfo { Channel = channel, Version = version, ReleaseDate = date,
            InstallerSha256 = sha.Length == 1 ? new string(sha[0], 64) : sha, InstallerBytes = bytes });
        // Only the first row is valid: 104857600 bytes is accepted while one byte more is refused.
        // Zero bytes, upper-case or three-character hashes, a two-part version, month 13 and an
        // unknown channel are all refused.
        if (message == null) Assert.Equal(bytes, ReleaseUpdates.ParseManifest(text).InstallerBytes);
        else Assert.Equal(message, Assert.Throws<InvalidDataException>(() => ReleaseUpdates.ParseManifest(text)).Message);
    }

    [Theory]
    [InlineData("beta", "1.1.13", "beta", "1.1.12", true)]
    [InlineData("beta", "1.1.12", "beta", "1.1.12", false)]
    [InlineData("beta", "1.1.13", "stable", "1.1.10", false)]
    [InlineData("beta", "1.1.13", null, null, true)]
    public void OnlyAHigherVersionOfTheInstalledChannelIsOffered(string channel, string version, string installedChannel, string installedVersion, bool newer)
    {
        var installed = installedVersion == null ? null : new ReleaseInfo { Channel = installedChannel, Version = installedVersion };
        // 1.1.13 over beta 1.1.12 is newer and an equal version is not. A stable 1.1.10 install is
        // not offered beta 1.1.13. With no installation at all, the release counts as newer.
        Assert.Equal(newer, ReleaseUpdates.IsNewer(new ReleaseInfo { Channel = channel, Version = version }, installed));
    }
}
