/*
 * Drive GameImport.Prepare and the program's command line with ZIP, ISO and folder inputs, and
 * check that broken or unsafe inputs are refused with exact messages. Refusal runs Prepare with a
 * no-op progress callback and returns the message of whatever exception is thrown. The
 * broken-image and ZIP cases also check that GAME/INSTALLED was never created. The remaining tests
 * cover existing files, paths that leave GAME, symbolic links, and the move from an older GAME
 * layout into INSTALLED.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Xunit;

public class ImportTests
{
    static string Editions(string name) { return Path.Combine(Environment.GetEnvironmentVariable("AL_MARS_EDITIONS"), name); }
    static string Refusal(string root, string input) { return Assert.ThrowsAny<Exception>(() => GameImport.Prepare(root, input, delegate { })).Message; }

    [Fact]
    public void CdZipLeftInGameIsImportedAndFoundAgain()
    {
        string root = LauncherWindowTests.NewRoot(), game = Path.Combine(root, "GAME");
        Directory.CreateDirectory(game);
        File.Copy(Editions("AL-CD-1.10.ZIP"), Path.Combine(game, "AL-CD-1.10.ZIP"));
        // A prepare-only run with no input must find the ZIP already in GAME and unpack its ISO
        // beside it; the following Prepare with null input must find that ISO again.
        Assert.Equal(0, LauncherWindowTests.RunProgram("--root", root, "--prepare-only", "--no-patches"));
        PreparedGame prepared = GameImport.Prepare(root, null, delegate { });
        Assert.Equal(Path.Combine(game, "AL-CD-1.10.ISO"), prepared.IsoPath);
        Assert.Equal(File.ReadAllBytes(Editions("CD-1.10/INSTALL/AL.EXE")), File.ReadAllBytes(Path.Combine(prepared.GameDirectory, "AL.EXE")));
    }

    // Each case changes bytes at an offset from an anchor: the primary volume descriptor's "CD001"
    // or AL.EXE's name in its directory record (record length at -33, extent at -31, flags at -8).
    [Theory]
    [InlineData("CD001", -1, "02", "The image is not an ISO 9660 data CD.")]
    [InlineData("CD001", 127, "00020200", "A standard 2048-byte ISO 9660 image is required.")]
    [InlineData("CD001", 127, "00080000", "A standard ISO 9660 image is required.")]
    [InlineData("CD001", 79, "FFFF00000000FFFF", "The ISO image is truncated.")]
    [InlineData("AL.EXE;1", -33, "10", "Invalid ISO directory record.")]
    [InlineData("AL.EXE;1", -31, "FFFF", "Invalid ISO file extent.")]
    [InlineData("AL.EXE;1", -31, "FFFF00000000FFFF", "An ISO extent is outside the image.")]
    [InlineData("AL.EXE;1", -8, "80", "Multi-extent ISO files are not supported.")]
    [InlineData("AL.EXE;1", 0, "61", "Invalid ISO filename.")]
    public void IsoReaderRefusesBrokenImages(string anchor, int offset, string hex, string message)
    {
        byte[] image = File.ReadAllBytes(Editions("AL-CD-1.10.ISO")), find = Encoding.ASCII.GetBytes(anchor);
        // A plain byte scan finds the first place the anchor occurs, and the row's offset is added
        // to that position.
        int at = Enumerable.Range(0, image.Length).First(i => find.Select((b, j) => image[i + j] == b).All(x => x)) + offset;
        // Writes two hex digits per byte, starting at at. ISO 9660 stores numeric fields
        // both-endian, so 00020200 gives a 512-byte block size in both halves, 00080000 gives 2048
        // only in the little-endian half, and FFFF alone changes just one half of an extent.
        for (int i = 0; i < hex.Length / 2; i++) image[at + i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
        string root = LauncherWindowTests.NewRoot(), iso = Path.Combine(root, "BROKEN.ISO");
        File.WriteAllBytes(iso, image);
        Assert.Equal(message, Refusal(root, iso));
        Assert.False(Directory.Exists(Path.Combine(root, "GAME", "INSTALLED")));
    }

    [Theory]
    [InlineData("Unsafe archive path: ../AL.EXE", "../AL.EXE")]
    [InlineData("Unsafe archive filename: A/AL?.EXE", "A/AL?.EXE")]
    [InlineData("The ZIP has conflicting file names: a/al.exe", "A/AL.EXE", "a/al.exe")]
    [InlineData("Game files must not be symbolic links.", "A/LINK")]
    [InlineData("The ZIP contains several AL.EXE files. Import one edition at a time.", "A/AL.EXE", "B/AL.EXE")]
    [InlineData("The ZIP contains several ISO images. Import one CD edition at a time.", "A.ISO", "B.ISO")]
    [InlineData("The ZIP must contain one AL.EXE game folder or one ISO image.", "README.TXT")]
    public void ZipSafetyRules(string message, params string[] names)
    {
        string root = LauncherWindowTests.NewRoot(), zip = Path.Combine(root, "GAME.ZIP");
        using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            foreach (string name in names)
            {
                ZipArchiveEntry entry = archive.CreateEntry(name);
                // The high 16 bits of the external attributes carry a Unix file mode; this value
                // marks the entry as a symbolic link.
                if (name.EndsWith("LINK")) entry.ExternalAttributes = unchecked((int)0xA1FF0000);
                using (Stream stream = entry.Open()) stream.WriteByte(1);
            }
        Assert.Equal(message, Refusal(root, zip));
        Assert.False(Directory.Exists(Path.Combine(root, "GAME", "INSTALLED")));
    }

    [Fact]
    public void DifferentFileInGameStopsTheImportAndLinksAreRefused()
    {
        string root = LauncherWindowTests.NewRoot(), installed = Path.Combine(root, "GAME", "INSTALLED");
        GameImport.Prepare(root, Editions("1.01"), delegate { });
        File.WriteAllText(Path.Combine(installed, "INST.DAT"), "mine");
        // The ZIP holds the same edition, so only the changed INST.DAT conflicts; the next check
        // shows the file was left as written.
        Assert.Equal("GAME already contains a different INST.DAT. No existing file was overwritten. Use a separate AL-MARS folder for another edition.", Refusal(root, Editions("AL-1.01.ZIP")));
        Assert.Equal("mine", File.ReadAllText(Path.Combine(installed, "INST.DAT")));
        Assert.Equal("A file path leaves GAME.", Assert.Throws<IOException>(() => GameImport.Target(installed, "SAVES/../../AL.EXE")).Message);
        // Makes SAVES a symbolic link with the system ln tool, so Target must refuse any path that
        // goes through it.
        Process.Start("ln", "-s " + Path.Combine(root, "ELSEWHERE") + " " + Path.Combine(installed, "SAVES")).WaitForExit();
        Assert.Equal("GAME must not contain a symbolic link or directory junction.", Assert.Throws<IOException>(() => GameImport.Target(installed, "SAVES/A.SAV")).Message);
    }

    [Fact]
    public void OlderLayoutMovesIntoInstalledAndAConflictMovesNothing()
    {
        string root = LauncherWindowTests.NewRoot(), game = Path.Combine(root, "GAME"), installed = Path.Combine(game, "INSTALLED");
        Directory.CreateDirectory(Path.Combine(game, "SAVES"));
        Directory.CreateDirectory(installed);
        foreach (string file in Directory.GetFiles(Editions("1.01"))) File.Copy(file, Path.Combine(game, Path.GetFileName(file)));
        File.WriteAllText(Path.Combine(game, "SAVES", "A.SAV"), "dos");
        // A.SAV exists both in the old GAME/SAVES and in GAME itself, so one of them must be
        // renamed when both move into INSTALLED/SAVES.
        File.WriteAllText(Path.Combine(game, "A.SAV"), "browser");
        File.WriteAllText(Path.Combine(installed, "AL.EXE"), "other");
        Assert.Equal("INSTALLED already contains AL.EXE. No files were moved or overwritten.", Refusal(root, null));
        // The refusal leaves INSTALLED holding only the conflicting file.
        Assert.Equal(new[] { "AL.EXE" }, Directory.GetFileSystemEntries(installed).Select(Path.GetFileName));
        File.Delete(Path.Combine(installed, "AL.EXE"));
        GameImport.Prepare(root, null, delegate { });
        Assert.Equal(new[] { "INSTALLED" }, Directory.GetFileSystemEntries(game).Select(Path.GetFileName));
        Assert.Equal("dos", File.ReadAllText(Path.Combine(installed, "SAVES", "A.SAV")));
        // The copy from GAME itself gets the name A01.SAV because the SAVES copy keeps A.SAV.
        Assert.Equal("browser", File.ReadAllText(Path.Combine(installed, "SAVES", "A01.SAV")));
    }
}
