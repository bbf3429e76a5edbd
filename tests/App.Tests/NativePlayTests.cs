using System;
using System.IO;
using System.Text;
using Xunit;

public class NativePlayTests
{
    static readonly string Editions = Environment.GetEnvironmentVariable("AL_MARS_EDITIONS");

    static void Entry(byte[] ring, int slot, string tag, int index)
    {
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
        BitConverter.GetBytes(5).CopyTo(ring, 0);
        Assert.False(notes.Observe(ring));
        BitConverter.GetBytes(6).CopyTo(ring, 0);
        Assert.True(notes.Observe(ring));
        Assert.False(notes.Observe(ring));
        var raw = new byte[CoordinateNotes.RawRingBytes];
        BitConverter.GetBytes(2).CopyTo(raw, 0);
        Encoding.ASCII.GetBytes("Alien ruins detected near G-5.").CopyTo(raw, 4);
        Assert.True(notes.Observe(raw));
        const string expected = "G-5  |  Objet d'exploration [CLUE #0]\r\nB-11  |  Objet d'exploration [CLUE #1]\r\nK-7  |  Conseiller non identifié [QUEU #1]";
        Assert.Equal(expected, notes.Display);
        Assert.Equal(expected + "\r\n", File.ReadAllText(history));
        Assert.Equal("Invalid coordinate ring.", Assert.Throws<InvalidDataException>(() => notes.Observe(new byte[100])).Message);
    }
}
