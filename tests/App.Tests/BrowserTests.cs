using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using EmulatorPatch;
using Xunit;

public class BrowserTests
{
    static string Editions(string path) { return Path.Combine(Environment.GetEnvironmentVariable("AL_MARS_EDITIONS"), path); }

    /// <summary>
    /// Reads AL/AL.EXE out of the game.jsdos ZIP in the session folder; if the bundle lacks that
    /// entry, GetEntry returns null and the read fails.
    /// </summary>
    static byte[] BundledExecutable(string session)
    {
        using (ZipArchive archive = ZipFile.OpenRead(Path.Combine(session, "game.jsdos")))
        using (var copy = new MemoryStream()) { archive.GetEntry("AL/AL.EXE").Open().CopyTo(copy); return copy.ToArray(); }
    }

    [Fact]
    public void BrowserGameIsPreparedThenServedUntilThePageFinishes()
    {
        string root = LauncherWindowTests.NewRoot(), session = Path.Combine(root, "SESSION"), saves = Path.Combine(root, "GAME", "INSTALLED", "SAVES");
        byte[] original = File.ReadAllBytes(Editions("1.01/AL.EXE")), save = File.ReadAllBytes(Editions("SAVES/FLOPPY1.SAV"));
        var messages = new List<string>();
        var options = new PlayOptions { Root = root, Input = Editions("1.01"), Browser = true, PrepareOnly = true, Session = session, ApplyPatches = false };
        // A prepare-only run with patches off must leave the bundled executable byte-identical to
        // the edition's AL.EXE.
        Assert.Equal(0, PlayWindow.RunGame(options, messages.Add));
        Assert.Equal(original, BundledExecutable(session));
        options.ApplyPatches = true;
        Assert.Equal(0, PlayWindow.RunGame(options, messages.Add));
        Assert.Equal("Browser game ready. Bundle: " + Path.Combine(session, "game.jsdos"), messages.Last());
        byte[] patched = BundledExecutable(session);
        int start, size;
        // Section starts are relative to the code object, so each payload is compared at start +
        // section.Start in the patched copy.
        Assert.True(Patcher.CodeObject(patched, out start, out size));
        foreach (EmbeddedTable.TableSection section in EmbeddedTable.GetEntries().First(e => e.Name == "1.01").Sections)
            Assert.Equal(section.Payload, patched.Skip(start + section.Start).Take(section.Payload.Length));
        // Patching changes only the bundle; the installed AL.EXE stays the original.
        Assert.Equal(original, File.ReadAllBytes(Path.Combine(root, "GAME", "INSTALLED", "AL.EXE")));

        // The served session: BROWSER/ from the built layout, a save for saves.jsdos, then the
        // page's requests.
        Directory.CreateDirectory(Path.Combine(root, "BROWSER"));
        foreach (string file in Directory.GetFiles(Path.Combine(Environment.GetEnvironmentVariable("AL_MARS_LAYOUT"), "BROWSER"))) File.Copy(file, Path.Combine(root, "BROWSER", Path.GetFileName(file)));
        Directory.CreateDirectory(saves);
        File.WriteAllBytes(Path.Combine(saves, "GAME1.SAV"), save);
        options.PrepareOnly = false; options.Input = null;
        // Without PrepareOnly the call blocks while the page is served, so it runs on a task;
        // messages is locked because the callback now runs on another thread while the loop below
        // reads the list.
        Task<int> run = Task.Run(() => PlayWindow.RunGame(options, text => { lock (messages) messages.Add(text); }));
        string url = null;
        // Polls every 100 ms for at most 300 tries, about 30 seconds, and takes the URL as the
        // last space-separated word of the opening message; url stays null if that message never
        // appears.
        for (int i = 0; i < 300 && url == null; i++) { Thread.Sleep(100); lock (messages) url = messages.Where(m => m.StartsWith("Opening Alien Legacy in your browser... ")).Select(m => m.Split(' ').Last()).FirstOrDefault(); }
        ServicePointManager.Expect100Continue = false;
        using (var client = new WebClient())
        {
            using (var bundle = new ZipArchive(new MemoryStream(client.DownloadData(url + "saves.jsdos"))))
                Assert.NotNull(bundle.GetEntry("AL/SAVES/GAME1.SAV"));
            client.UploadData(url + "save/GAME2.SAV", save);
            // A snapshot one byte short of 1812 is refused with an HTTP error, which WebClient
            // raises as WebException.
            Assert.Throws<WebException>(() => client.UploadData(url + "coordinates", new byte[1811]));
            // A text ring with one entry: QUEUETXT.DAT #1, "Send a probe to meridian K, sector 7."
            byte[] snapshot = new byte[1812];
            // The tag at offset 4 and the index at offset 8 use the same slot layout as
            // NativePlayTests.Entry; index 1 selects the entry named above.
            snapshot[0] = 2; BitConverter.GetBytes(0x75657571).CopyTo(snapshot, 4); snapshot[8] = 1;
            client.UploadData(url + "coordinates", snapshot);
            // The empty finish request ends the served session, which lets run.Result return.
            client.UploadData(url + "finish", new byte[0]);
        }
        Assert.Equal(0, run.Result);
        Assert.Equal(save, File.ReadAllBytes(Path.Combine(saves, "GAME2.SAV")));
        Assert.StartsWith("K-7", File.ReadAllText(new CoordinateNotebooks(root).ActivePath));
        Assert.Equal("Browser session finished. Saves are kept in GAME\\INSTALLED\\SAVES.", messages.Last());
    }

    [Theory]
    [InlineData(0x100, 0, "The browser copy has no bound LE header.")]
    [InlineData(0x128, 0, "Unexpected LE code layout in browser copy.")]
    [InlineData(0x1CC, 0x2001, "Unexpected LE code object in browser copy.")]
    [InlineData(0x1C4, 0x2000, "Browser code size was not verified.")]
    [InlineData(0x1C4, 0x124, "Browser routines exceed the existing code pages.")]
    [InlineData(0x320, 0, "Browser fix verification failed: message-queue")]
    public void BrowserCopyRefusesAnUnexpectedLeHeaderOrCode(int offset, int value, string message)
    {
        // Offsets in the stand-in AL.EXE: LE header 0x100, its object table 0x1C4, code page 0x200.
        byte[] executable = File.ReadAllBytes(Editions("1.01/AL.EXE"));
        // Writes value as a 32-bit little-endian integer over the four bytes at offset; each row's
        // message names the check that rejects the change.
        BitConverter.GetBytes(value).CopyTo(executable, offset);
        var sections = EmbeddedTable.GetEntries().First(e => e.Name == "1.01").Sections;
        Assert.Equal(message, Assert.Throws<InvalidDataException>(() => Patcher.BrowserCopy(executable, sections)).Message);
    }
}
