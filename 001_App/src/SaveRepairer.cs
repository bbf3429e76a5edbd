using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EmulatorPatch;

/// <summary>
/// Repairs the Mass Driver counters of the saves in a game folder. The save and INST.DAT layouts
/// are those of the stand-in editions (stubs/game/FORMATS.md).
/// </summary>
static class SaveRepairer
{
    /// <summary>
    /// Larger files are not read as saves.
    /// </summary>
    internal const int MaxSave = 65536;

    internal static SaveRepairResult RepairDirectory(string gameDirectory, string version, Action<string> report)
    {
        string saves = Path.Combine(gameDirectory, "SAVES");
        return RepairFiles(gameDirectory, version, Directory.Exists(saves) ? Directory.GetFiles(saves).Where(IsSave).OrderBy(f => f, StringComparer.Ordinal) : Enumerable.Empty<string>(), report);
    }

    internal static bool IsSave(string path) { return Path.GetExtension(path).Equals(".SAV", StringComparison.OrdinalIgnoreCase); }

    /// <summary>
    /// The Mass Driver (installation type 9) cycle in days, from its INST.DAT record.
    /// </summary>
    internal static int Cycle(string gameDirectory)
    {
        byte[] inst = File.ReadAllBytes(Path.Combine(gameDirectory, "INST.DAT"));
        if (inst.Length < 160) throw new InvalidDataException("INST.DAT is too short for the Mass Driver definition.");
        int cycle = BitConverter.ToUInt16(inst, 9 * 16 + 12);
        if (cycle == 0) throw new InvalidDataException("The Mass Driver cycle is zero in INST.DAT.");
        return cycle;
    }

    /// <summary>
    /// Null for a save that the edition reads (floppy saves everywhere, CD saves in CD 1.10 only),
    /// otherwise the start of the message that refuses it.
    /// </summary>
    internal static string Check(byte[] save, bool cd)
    {
        if (save.Length < 16 || save[0] != 'A' || save[1] != 'L' || save[2] != 'S' || save[3] != 'V') return "Unknown or truncated Alien Legacy save: ";
        int layout = BitConverter.ToUInt16(save, 4), body = layout == 1 ? 4800 : layout == 2 ? 5664 : -1;
        if (body < 0) return "Unknown or truncated Alien Legacy save: ";
        if (BitConverter.ToUInt32(save, 8) != body || save.Length > 16 + body) return "Incorrect save length: ";
        if (save.Length < 16 + body) return "Truncated save: ";
        return layout == 2 && !cd ? "CD saves cannot be loaded in the floppy edition: " : null;
    }

    /// <summary>
    /// Sets each complete, operating and online Mass Driver whose counter is zero or above the
    /// cycle back to the cycle, in all 50 world records of a checked save. Returns how many.
    /// </summary>
    internal static int Repair(byte[] save, int cycle)
    {
        int record = save[4] == 1 ? 96 : 112, repaired = 0;
        for (int world = 16; world < 16 + 50 * record; world += record)
            for (int slot = world + 4; slot < world + 84; slot += 10)
            {
                int counter = BitConverter.ToUInt16(save, slot + 4);
                if (save[slot] != 9 || save[slot + 2] != 0 || (save[slot + 1] & 3) != 3 || counter != 0 && counter <= cycle) continue;
                save[slot + 4] = (byte)cycle; save[slot + 5] = (byte)(cycle >> 8); repaired++;
            }
        return repaired;
    }

    /// <summary>
    /// Repairs the given saves of the game folder: each original goes to SAVES/BACKUP (a free
    /// NAME.001 ... when an older, different backup holds the name) before the repaired copy
    /// replaces it. A save without bad counters is not written.
    /// </summary>
    internal static SaveRepairResult RepairFiles(string gameDirectory, string version, IEnumerable<string> files, Action<string> report)
    {
        var result = new SaveRepairResult();
        int cycle = 0;
        foreach (string file in files)
        {
            if (cycle == 0) cycle = Cycle(gameDirectory);
            string name = Path.GetFileName(file), problem;
            try
            {
                byte[] original = new FileInfo(file).Length > MaxSave ? null : File.ReadAllBytes(file), save;
                if (original == null) problem = "Oversized save.";
                else if (Check(original, version == "CD 1.10") != null) problem = "Unrecognized or incompatible save layout.";
                else
                {
                    int counters = Repair(save = (byte[])original.Clone(), cycle);
                    if (counters == 0) continue;
                    string backups = Path.Combine(Path.GetDirectoryName(file), "BACKUP"), backup = Path.Combine(backups, name);
                    Directory.CreateDirectory(backups);
                    for (int n = 1; File.Exists(backup) && !File.ReadAllBytes(backup).SequenceEqual(original); n++) backup = Path.Combine(backups, Path.ChangeExtension(name, n.ToString("000")));
                    if (!File.Exists(backup)) { File.WriteAllBytes(backup + ".TMP", original); Patcher.MoveFileReplacing(backup + ".TMP", backup); }
                    File.WriteAllBytes(file + ".TMP", save);
                    if (File.ReadAllBytes(file).SequenceEqual(original))
                    {
                        Patcher.MoveFileReplacing(file + ".TMP", file);
                        result.Files++; result.Counters += counters;
                        report(name + ": " + counters + " Mass Driver counters repaired.");
                        continue;
                    }
                    File.Delete(file + ".TMP");
                    problem = "Save changed during inspection; repair skipped.";
                }
            }
            catch (IOException ex) { problem = ex.Message; }
            result.Skipped++;
            report(name + ": " + problem);
        }
        return result;
    }
}
