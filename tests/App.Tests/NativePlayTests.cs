using System;
using System.IO;
using System.Text;
using Xunit;

public class NativePlayTests
{
    static readonly string Editions = Environment.GetEnvironmentVariable("AL_MARS_EDITIONS");

    static int Run(out string output, params string[] args)
    {
        TextWriter console = Console.Out; var captured = new StringWriter();
        Console.SetOut(captured);
        try { return LauncherWindowTests.RunProgram(args); } finally { Console.SetOut(console); output = captured.ToString(); }
    }

    // Apply patches off: the stand-in emulator hands LAUNCH.CONF to Debian's dosbox (under the
    // tests' Xvfb), where the stand-in AL.EXE runs and ends.
    [Theory]
    [InlineData("AL-1.01.ZIP", false, null)]
    [InlineData("AL-CD-1.10.ISO", true, "imgmount d \"{0}/GAME/AL-CD-1.10.ISO\" -t iso\n")]
    [InlineData("CD-1.10/MEDIA", false, "mount d \"{0}/GAME/CD\" -t cdrom -label AL_CD_V110\n")]
    public void EachChoicePlaysTheStandInGameThroughDosbox(string input, bool classic, string cdMount)
    {
        string root = LauncherWindowTests.NewRoot(), session = Path.Combine(root, "SESSION"), output;
        foreach (string emulator in new[] { "DOSBOX/DOSBOX-X.EXE", "DOSBOX074/DOSBOX.EXE" })
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, emulator)));
            File.Copy(Path.Combine(Environment.GetEnvironmentVariable("AL_MARS_LAYOUT"), emulator), Path.Combine(root, emulator));
        }
        // Non-classic rows pass --no-patches again in place of --dosbox-074, so only the classic
        // row asks for DOSBox 0.74-3.
        Assert.Equal(0, Run(out output, "--root", root, "--input", Path.Combine(Editions, input), "--no-patches", "--session", session, classic ? "--dosbox-074" : "--no-patches"));
        Assert.EndsWith("Session finished. AL.EXE is unchanged." + Environment.NewLine, output);
        string config = File.ReadAllText(Path.Combine(session, "LAUNCH.CONF"));
        Assert.Contains("Runtime " + (classic ? "DOSBox 0.74-3" : "DOSBox-X") + "; game version " + (input == "AL-1.01.ZIP" ? "1.01" : "CD 1.10"), File.ReadAllText(Path.Combine(session, "PLAY.LOG")));
        // The startbanner=false line appears in the configuration exactly when DOSBox-X runs.
        Assert.Equal(classic, !config.Contains("startbanner=false"));
        // The command block mounts GAME/INSTALLED as C, adds the CD mount only for CD inputs, then
        // starts AL.EXE and exits.
        Assert.Contains("mount c \"" + root + "/GAME/INSTALLED\"\n" + (cdMount == null ? "" : string.Format(cdMount, root)) + "c:\nAL.EXE\nexit\n", config);
    }

    [Fact]
    public void MissingEmulatorIsReported()
    {
        string root = LauncherWindowTests.NewRoot(), output;
        // With no DOSBOX folder under root, the run returns 1 and its last line names the missing
        // file.
        Assert.Equal(1, Run(out output, "--root", root, "--input", Path.Combine(Editions, "AL-1.01.ZIP"), "--no-patches"));
        Assert.EndsWith("ERROR: DOSBOX\\DOSBOX-X.EXE is missing. Use the complete AL-MARS package." + Environment.NewLine, output);
    }

    static void Entry(byte[] ring, int slot, string tag, int index)
    {
        // Slots are 8 bytes each after a 4-byte header; for example, slot 2 puts its tag at 20 and
        // its index at 24.
        Encoding.ASCII.GetBytes(tag).CopyTo(ring, 4 + slot * 8);
        BitConverter.GetBytes(index).CopyTo(ring, 8 + slot * 8);
    }

    [Fact]
    public void RingsOfTheStandInTablesAddNotesOnlyForNewPublishedEntries()
    {
        string history = Path.Combine(LauncherWindowTests.NewRoot(), "COORDINATES.TXT");
        var notes = new CoordinateNotes(Path.Combine(Editions, "1.01", "QUEUETXT.DAT"), history);
        var ring = new byte[CoordinateNotes.TextRingBytes];
        Entry(ring, 0, "queu", 1); Entry(ring, 1, "xxxx", 0); Entry(ring, 2, "CLUE", 1);
        // The first observation with 5 in the header adds no note; changing it to 6 adds one, and
        // seeing the same buffer again adds nothing.
        BitConverter.GetBytes(5).CopyTo(ring, 0);
        Assert.False(notes.Observe(ring));
        BitConverter.GetBytes(6).CopyTo(ring, 0);
        Assert.True(notes.Observe(ring));
        Assert.False(notes.Observe(ring));
        var raw = new byte[CoordinateNotes.RawRingBytes];
        BitConverter.GetBytes(2).CopyTo(raw, 0);
        // The raw ring holds 2 in its first four bytes and the message text from offset 4.
        Encoding.ASCII.GetBytes("Alien ruins detected near G-5.").CopyTo(raw, 4);
        Assert.True(notes.Observe(raw));
        const string expected = "G-5  |  Objet d'exploration [CLUE #0]\r\nB-11  |  Objet d'exploration [CLUE #1]\r\nK-7  |  Navigateur [QUEU #1]";
        Assert.Equal(expected, notes.Display);
        Assert.Equal(expected + "\r\n", File.ReadAllText(history));
        // A 100-byte buffer is refused as an invalid ring.
        Assert.Equal("Invalid coordinate ring.", Assert.Throws<InvalidDataException>(() => notes.Observe(new byte[100])).Message);
    }
}
