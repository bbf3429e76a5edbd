using System;
using System.IO;
using System.Linq;
using EmulatorPatch;
using Xunit;

public class EditionTests
{
    internal static byte[] Executable(string edition)
    {
        return File.ReadAllBytes(Path.Combine(Environment.GetEnvironmentVariable("AL_MARS_EDITIONS"), edition, "AL.EXE"));
    }

    [Theory]
    [InlineData("1.00", "1.00")]
    [InlineData("1.01", "1.01")]
    [InlineData("CD-1.10/INSTALL", "CD 1.10")]
    public void EachStandInEditionIsNamedAndItsMailboxLiesInItsCodeObject(string folder, string name)
    {
        byte[] bytes = Executable(folder);
        int start, size;
        Assert.Equal(name, Patcher.GetExecutableId(bytes, new PlayOptions()));
        Assert.True(Patcher.CodeObject(bytes, out start, out size));
        // The mailbox must fit wholly inside the code object, so its offset can range only from 0
        // to size - 1812.
        Assert.InRange(EmbeddedTable.MailboxOffset(name), 0, size - 1812);
    }

    [Fact]
    public void UnknownExecutableAndUnknownLayoutAreRefused()
    {
        byte[] bytes = Executable("1.01");
        // Changing a single byte is enough for the identification to reject the file.
        bytes[0x50]++;
        Assert.Equal("The original AL.EXE is not a recognized English 1.01 or CD 1.10 executable.", Assert.Throws<InvalidDataException>(() => Patcher.GetExecutableId(bytes, new PlayOptions())).Message);
        Assert.Equal("Unknown coordinate layout.", Assert.Throws<InvalidDataException>(() => EmbeddedTable.MailboxOffset("2.00")).Message);
    }

    [Fact]
    public void EntriesHoldThreeSectionsThatTheOptionsFilter()
    {
        var entries = EmbeddedTable.GetEntries().ToList();
        Assert.Equal(new[] { "1.00", "1.01", "CD 1.10" }, entries.Select(e => e.Name));
        var noDayCost = new PlayOptions { ExplorationNoDayCost = false };
        var off = new PlayOptions { ApplyPatches = false };
        foreach (var entry in entries)
        {
            Assert.Equal(new[] { "message-queue", "exploration-day", "exploration-keys" }, entry.Sections.Select(s => s.Tag));
            // With ExplorationNoDayCost off, only the exploration-day section is filtered out;
            // with ApplyPatches off, no section is enabled.
            Assert.Equal(new[] { "message-queue", "exploration-keys" }, entry.Sections.Where(s => noDayCost.Enables(s.Kind)).Select(s => s.Tag));
            Assert.Empty(entry.Sections.Where(s => off.Enables(s.Kind)));
        }
    }

    [Theory]
    [InlineData(0, "The original executable does not match its memory signature: exploration-keys")]
    [InlineData(1, "The original executable has an incomplete memory signature.")]
    [InlineData(2, "The memory patch manifest lacks a sufficiently specific complete image signature.")]
    public void SignatureFaultsAreRefused(int fault, string message)
    {
        var entry = EmbeddedTable.GetEntries().Single(e => e.Name == "1.01");
        // Each fault alters the entry in memory before CheckSignature runs: fault 0 changes one
        // key byte of the exploration-keys section, fault 1 moves its start to 4090, and fault 2
        // leaves a single section.
        if (fault == 0) entry.Sections[2].Key[3]++;
        if (fault == 1) entry.Sections[2].Start = 4090;
        if (fault == 2) entry.Sections.RemoveRange(0, 2);
        Assert.Equal(message, Assert.Throws<InvalidDataException>(() => Patcher.CheckSignature(Executable("1.01"), entry, new PlayOptions())).Message);
    }

    const string Manifest = "{\"Entries\":[{\"Name\":\"1.01\",\"Hashes\":[\"HASH\"],\"Sections\":[{\"Kind\":\"\",\"Start\":1,\"Key\":\"00ff\",\"Payload\":\"0102\",\"Tag\":\"t\"}]}]}";

    [Theory]
    [InlineData("{", "")]
    [InlineData("HASH", "AB")]
    [InlineData("0102", "01")]
    [InlineData("00ff", "0g0f")]
    [InlineData("1,", "-1,")]
    [InlineData("\"Name\":\"1.01\",", "")]
    public void InvalidManifestsAreRefused(string part, string replacement)
    {
        // The manifest is valid only once HASH becomes 64 hex characters; each row's replacement
        // is applied before that substitution, so the HASH row leaves the two-character AB in its
        // place.
        string valid = Manifest.Replace("HASH", new string('a', 64));
        Assert.Single(EmbeddedTable.Parse(valid));
        Assert.Equal("Invalid memory patch manifest.", Assert.Throws<InvalidDataException>(() => EmbeddedTable.Parse(Manifest.Replace(part, replacement).Replace("HASH", new string('a', 64)))).Message);
    }
}
