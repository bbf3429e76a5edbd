/*
 * Checks switching an installed beta build to the stable channel with the stable installer. Each
 * test installs a beta 1.1.12 payload into a fresh temporary folder. It then describes an
 * installer as a manifest would: its version file, SHA-256 and byte length. One test expects the
 * switch to succeed. A theory alters the channel, version or hash, or offers the beta installer,
 * and expects a refusal that leaves the beta install untouched.
 */
using System;
using System.IO;
using Xunit;

public class ChannelInstallerTests
{
    // The stable installer that build.sh builds for the tests, and the beta one of the build.
    static readonly string Stable = Environment.GetEnvironmentVariable("AL_MARS_STABLE_INSTALLER");
    /// <summary>
    /// The beta installer sits in the parent directory of the layout folder.
    /// </summary>
    static readonly string Beta = Path.Combine(Environment.GetEnvironmentVariable("AL_MARS_LAYOUT"), "..", "al-mars-loader.exe");

    static ReleaseInfo Release(string installer)
    {
        // What the release server's manifest says of this installer.
        ReleaseInfo release = ReleaseUpdates.ReadLocal(Path.Combine(Path.GetDirectoryName(installer), "AL-MARS"));
        // Hash rewinds the stream and reads it to the end, and Length does not depend on the
        // position, so both values describe the whole file.
        using (var stream = File.OpenRead(installer)) { release.InstallerSha256 = InstallerTests.Hash(stream); release.InstallerBytes = stream.Length; }
        return release;
    }

    static string BetaInstallation()
    {
        // A new GUID per call gives each installation its own folder.
        string target = Path.Combine(Path.GetTempPath(), "al-mars-channel-" + Guid.NewGuid().ToString("N"));
        using (var payload = InstallerTests.Payload("1.1.12")) Installation.Install(payload, target, InstallerTests.Hash(payload));
        return target;
    }

    [Fact]
    public void ReturnToStableAppliesTheStableInstallersPayloadOverABetaInstallation()
    {
        string target = BetaInstallation();
        ReleaseInfo release = Release(Stable);
        Installation.ApplyChannelInstaller(Stable, release, target, "stable");
        ReleaseInfo installed = ReleaseUpdates.ReadLocal(target);
        Assert.Equal("stable " + release.Version, installed.Channel + " " + installed.Version);
        // The launcher in the target must be byte-identical to the one beside the stable
        // installer.
        Assert.Equal(File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(Stable), "AL-MARS", "PLAY-AL-MARS.exe")), File.ReadAllBytes(Path.Combine(target, "PLAY-AL-MARS.exe")));
    }

    [Theory]
    [InlineData(false, "beta", null, false, "Unexpected release channel.")]
    [InlineData(false, "stable", "9.9.9", false, "Channel installer version mismatch.")]
    [InlineData(false, "stable", null, true, "AL-MARS download checksum mismatch.")]
    [InlineData(true, "stable", null, false, "Channel payload version mismatch.")]
    public void AWrongChannelVersionOrChecksumChangesNothing(bool betaInstaller, string channel, string version, bool otherHash, string message)
    {
        // Rows in order: a beta channel is requested, the version is set to 9.9.9, the hash is
        // replaced, or the beta installer is offered as stable. Each must raise its own message.
        string target = BetaInstallation(), installer = betaInstaller ? Beta : Stable;
        ReleaseInfo release = Release(installer);
        // The beta installer offered as a stable release: only its payload tells its channel.
        release.Channel = "stable";
        if (version != null) release.Version = version;
        if (otherHash) release.InstallerSha256 = new string('0', 64);
        Assert.Equal(message, Assert.Throws<InvalidDataException>(() => Installation.ApplyChannelInstaller(installer, release, target, channel)).Message);
        // The install still reads as beta 1.1.12, so the refused switch wrote nothing.
        Assert.Equal("beta 1.1.12", ReleaseUpdates.ReadLocal(target).Channel + " " + ReleaseUpdates.ReadLocal(target).Version);
    }
}
