using System;
using System.IO;
using System.IO.Compression;
using Xunit;

public class SaveTests
{
    static readonly string Editions = Environment.GetEnvironmentVariable("AL_MARS_EDITIONS");

    /// <summary>
    /// A root whose GAME/INSTALLED holds the stand-in 1.01 edition.
    /// </summary>
    static string Installed(out string game)
    {
        string root = LauncherWindowTests.NewRoot();
        game = Path.Combine(root, "GAME", "INSTALLED");
        Directory.CreateDirectory(game);
        foreach (string file in Directory.GetFiles(Path.Combine(Editions, "1.01"))) File.Copy(file, Path.Combine(game, Path.GetFileName(file)));
        return root;
    }

    static string Run(params string[] args)
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try { Assert.Equal(0, LauncherWindowTests.RunProgram(args)); } finally { Console.SetOut(console); }
        return output.ToString();
    }

    [Fact]
    public void SavesFromFolderAndZipAreImportedOnceAndRepaired()
    {
        string game, root = Installed(out game);
        string output = Run("--root", root, "--import-saves", Path.Combine(Editions, "SAVES"));
        // The SAVES folder mixes usable saves with an empty file and a CD save, which are reported
        // and skipped.
        Assert.Contains("Empty or oversized save: EMPTY.SAV", output);
        Assert.Contains("CD saves cannot be loaded in the floppy edition: CD1.SAV. Use CD 1.10.", output);
        Assert.Contains("2 saves imported, 0 identical copies skipped, 0 renamed. 2 Mass Driver counters repaired (originals backed up).", output);
        Assert.Equal(File.ReadAllBytes(Path.Combine(Editions, "SAVES", "FLOPPY2.SAV")), File.ReadAllBytes(Path.Combine(game, "SAVES", "BACKUP", "FLOPPY2.SAV")));
        // Importing the same saves again from SAVES.ZIP finds only identical copies and imports
        // nothing.
        Assert.Contains("0 saves imported, 2 identical copies skipped, 0 renamed.", Run("--root", root, "--import-saves", Path.Combine(Editions, "SAVES.ZIP")));
    }

    [Fact]
    public void RepairSavesResetsBadCountersAndKeepsOriginals()
    {
        string game, root = Installed(out game), saves = Path.Combine(game, "SAVES");
        Directory.CreateDirectory(saves);
        foreach (string name in new[] { "FLOPPY1.SAV", "FLOPPY2.SAV" }) File.Copy(Path.Combine(Editions, "SAVES", name), Path.Combine(saves, name));
        // Only FLOPPY2.SAV needs repair, so FLOPPY1.SAV stays byte-identical and only FLOPPY2.SAV
        // gets a backup; a second run finds nothing to repair.
        Assert.Contains("2 Mass Driver counters repaired in 1 saves; 0 files skipped.", Run("--root", root, "--repair-saves"));
        Assert.Equal(File.ReadAllBytes(Path.Combine(Editions, "SAVES", "FLOPPY1.SAV")), File.ReadAllBytes(Path.Combine(saves, "FLOPPY1.SAV")));
        Assert.Equal(File.ReadAllBytes(Path.Combine(Editions, "SAVES", "FLOPPY2.SAV")), File.ReadAllBytes(Path.Combine(saves, "BACKUP", "FLOPPY2.SAV")));
        Assert.Contains("0 Mass Driver counters repaired in 0 saves", Run("--root", root, "--repair-saves"));
    }

    [Theory]
    [InlineData(9, 3, 0, 0, 6)]      // zero
    [InlineData(9, 3, 0, 400, 6)]    // excessive
    [InlineData(9, 3, 0, 4, 4)]      // normal
    [InlineData(9, 2, 0, 0, 0)]      // not operating
    [InlineData(9, 1, 0, 400, 400)]  // offline
    [InlineData(3, 3, 0, 0, 0)]      // other installation
    [InlineData(9, 3, 1, 0, 0)]      // construction phase
    public void OnlyBadCountersOfWorkingMassDriversAreRepaired(byte type, byte status, byte phase, int counter, int expected)
    {
        string game = LauncherWindowTests.NewRoot(), file = Path.Combine(game, "SAVES", "SLOT1.SAV");
        Directory.CreateDirectory(Path.Combine(game, "SAVES"));
        var inst = new byte[24 * 16];
        // Byte 12 of record 9 in INST.DAT, at 16 bytes per record, holds 6, the value a bad
        // counter is reset to in the rows that expect 6.
        inst[9 * 16 + 12] = 6;
        File.WriteAllBytes(Path.Combine(game, "INST.DAT"), inst);
        var save = new byte[16 + 4800];
        System.Text.Encoding.ASCII.GetBytes("ALSV").CopyTo(save, 0);
        // The 16-byte header holds ALSV, then 1 at byte 4 and the 4800-byte body length at byte 8.
        save[4] = 1; BitConverter.GetBytes(4800).CopyTo(save, 8);
        // 16 + 4704 + 4 + 70 = 4794; the slot's type, status and phase are its first three bytes,
        // and the 16-bit counter sits at 4798, inside the 4816-byte file.
        int slot = 16 + 49 * 96 + 4 + 7 * 10;
        save[slot] = type; save[slot + 1] = status; save[slot + 2] = phase; BitConverter.GetBytes((ushort)counter).CopyTo(save, slot + 4);
        File.WriteAllBytes(file, save);
        SaveRepairResult result = SaveRepairer.RepairDirectory(game, "1.01", delegate { });
        // A counter is counted and backed up only when the repair changes it.
        Assert.Equal(counter == expected ? 0 : 1, result.Counters);
        Assert.Equal(expected, BitConverter.ToUInt16(File.ReadAllBytes(file), slot + 4));
        Assert.Equal(counter != expected, File.Exists(Path.Combine(game, "SAVES", "BACKUP", "SLOT1.SAV")));
    }

    [Theory]
    [InlineData("symlink", "Save ZIPs must not contain symbolic links.")]
    [InlineData("../X.SAV", "Unsafe archive path: ../X.SAV")]
    [InlineData("SAVES/CON.SAV", "Unsafe archive filename: SAVES/CON.SAV")]
    [InlineData("entries", "Too many entries in the save ZIP.")]
    [InlineData("large", "The ZIP exceeds the import safety limits.")]
    [InlineData("README.TXT", "No .SAV files were found in the selected folder or ZIP.")]
    public void UnsafeSaveZipsAreRefusedBeforeAnyWrite(string entry, string message)
    {
        string root = LauncherWindowTests.NewRoot(), game = Path.Combine(root, "GAME", "INSTALLED"), zip = Path.Combine(root, "IN.ZIP");
        Directory.CreateDirectory(game);
        File.WriteAllBytes(Path.Combine(game, "AL.EXE"), new byte[1]);
        using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
        {
            // The entries row writes 1025 entries and every other row writes one; a row whose name
            // has no dot gets S0.SAV.
            for (int i = 0; i < (entry == "entries" ? 1025 : 1); i++)
            {
                ZipArchiveEntry written = archive.CreateEntry(entry.Contains(".") ? entry : "S" + i + ".SAV");
                if (entry == "symlink") written.ExternalAttributes = unchecked((int)0xA1FF0000);
                // 17 << 20 writes 17 MiB of zeros into one entry.
                if (entry == "large") using (Stream stream = written.Open()) stream.Write(new byte[17 << 20], 0, 17 << 20);
            }
        }
        Exception error = Assert.ThrowsAny<Exception>(() => GameImport.ImportSaves(root, zip, delegate { }, true));
        Assert.Equal(message, error.Message);
        // No SAVES folder shows that each refusal happened before the first write.
        Assert.False(Directory.Exists(Path.Combine(game, "SAVES")));
    }
}
