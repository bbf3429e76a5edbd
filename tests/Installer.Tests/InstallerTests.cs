/*
 * Builds in-memory zip payloads and their SHA-256 hashes for the installer tests. It checks that
 * install, protocol registration and update work end to end. The test installs 1.1.12, registers
 * the protocol under a throwaway key, then updates to 1.1.13 and expects the old files in the
 * returned backup folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using Xunit;

public class InstallerTests
{
    internal static MemoryStream Payload(string version, string channel = "beta")
    {
        var stream = new MemoryStream();
        // leaveOpen true keeps the MemoryStream usable after the archive is disposed, which is
        // when the zip's central directory gets written. So the rewind comes only after this
        // block.
        using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
        {
            // Each entry holds its own name and the version, e.g. "DOSBOX/DOSBOX-X.EXE 1.1.12", so
            // tests can tell installed versions apart by content.
            foreach (string name in new[] { "PLAY-AL-MARS.exe", "AL-MARS-LINK.EXE", "DOSBOX/DOSBOX-X.EXE", "BROWSER/INDEX.HTML", "LICENSES/SOURCES.TXT" })
                using (var writer = new StreamWriter(zip.CreateEntry("AL-MARS/" + name).Open())) writer.Write(name + " " + version);
            using (var writer = new StreamWriter(zip.CreateEntry("AL-MARS/AL-MARS-VERSION.JSON").Open()))
                writer.Write("{\"Channel\":\"" + channel + "\",\"Version\":\"" + version + "\",\"ReleaseDate\":\"2026-12-02\"}");
        }
        stream.Position = 0;
        return stream;
    }

    internal static string Hash(Stream stream)
    {
        stream.Position = 0;
        // Gives lower-case hex without dashes: bytes AB 01 become "AB-01", then "ab01". The stream
        // is left at its end.
        using (var sha = SHA256.Create()) return BitConverter.ToString(sha.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
    }

    [Fact]
    public void InstallRegistersAndUpdateReplacesInPlaceWithBackup()
    {
        string parent = Path.Combine(Path.GetTempPath(), "al-mars-install-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(parent);
        // A GUID-named key under the current user's classes keeps registration off real protocol
        // keys.
        string target = Path.Combine(parent, "AL-MARS"), key = @"Software\Classes\al-mars-test-" + Guid.NewGuid().ToString("N");
        using (var first = Payload("1.1.12")) Installation.Install(first, target, Hash(first));
        Assert.Equal("PLAY-AL-MARS.exe 1.1.12", File.ReadAllText(Path.Combine(target, "PLAY-AL-MARS.exe")));
        Installation.RegisterProtocol(target, key);
        using (RegistryKey command = Registry.CurrentUser.OpenSubKey(key + @"\shell\open\command"))
            Assert.Equal(LaunchCommands.ProtocolCommand(target), command.GetValue(""));
        Registry.CurrentUser.DeleteSubKeyTree(key);
        using (var second = Payload("1.1.13"))
        {
            string backup = Installation.Update(second, target, Hash(second));
            Assert.Equal("PLAY-AL-MARS.exe 1.1.12", File.ReadAllText(Path.Combine(backup, "PLAY-AL-MARS.exe")));
        }
        Assert.Equal("PLAY-AL-MARS.exe 1.1.13", File.ReadAllText(Path.Combine(target, "PLAY-AL-MARS.exe")));
        Assert.Equal("1.1.13", ReleaseUpdates.ReadLocal(target).Version);
    }
}
