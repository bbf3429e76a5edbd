using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using EmulatorPatch;

/// <summary>
/// Imports saved games into GAME/INSTALLED/SAVES and repairs them there.
/// </summary>
static partial class GameImport
{
    /// <summary>
    /// Safety limits of a save ZIP: entries, and the total size of its .SAV entries.
    /// </summary>
    const int MaxSaveEntries = 1024;
    const long MaxSaveBytes = 16L << 20;

    /// <summary>
    /// Reads every .SAV file of a folder or ZIP before writing any. A save that the installed
    /// edition cannot read is reported and left out; when none is readable, the first refusal is thrown.
    /// Each save gets an 8.3 name; when the name holds another save, NAME01.SAV, NAME02.SAV ...
    /// With patches, a save already imported and repaired counts as identical too.
    /// </summary>
    internal static SaveImportResult ImportSaves(string root, string input, Action<string> report, bool applyPatches)
    {
        string game = Path.Combine(root, "GAME", "INSTALLED"), exe = Path.Combine(game, "AL.EXE");
        if (!File.Exists(exe)) throw new InvalidOperationException("Import your game before importing saves.");
        var found = new List<KeyValuePair<string, byte[]>>();
        if (Directory.Exists(input))
        {
            foreach (string file in Directory.GetFiles(input).Where(SaveRepairer.IsSave).OrderBy(f => f, StringComparer.Ordinal))
                using (Stream stream = File.OpenRead(file)) found.Add(new KeyValuePair<string, byte[]>(Path.GetFileName(file), ReadSave(stream)));
        }
        else if (File.Exists(input) && input.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
        {
            using (ZipArchive zip = ZipFile.OpenRead(input))
            {
                if (zip.Entries.Count > MaxSaveEntries) throw new InvalidDataException("Too many entries in the save ZIP.");
                long total = 0;
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    // The upper half of the external attributes holds the Unix file mode.
                    if ((entry.ExternalAttributes >> 16 & 0xF000) == 0xA000) throw new InvalidDataException("Save ZIPs must not contain symbolic links.");
                    string path = entry.FullName.Replace('\\', '/'), name = path.Substring(path.LastIndexOf('/') + 1);
                    if (path.StartsWith("/") || path.Contains(":") || path.Split('/').Contains("..")) throw new InvalidDataException("Unsafe archive path: " + entry.FullName);
                    if (!SaveRepairer.IsSave(name)) continue;
                    if (name.Any(c => c < ' ' || "<>\"|?*".IndexOf(c) >= 0) || Regex.IsMatch(name.Split('.')[0], "^(CON|PRN|AUX|NUL|COM[1-9]|LPT[1-9])$", RegexOptions.IgnoreCase)) throw new InvalidDataException("Unsafe archive filename: " + entry.FullName);
                    if ((total += entry.Length) > MaxSaveBytes) throw new InvalidDataException("The ZIP exceeds the import safety limits.");
                    using (Stream stream = entry.Open()) found.Add(new KeyValuePair<string, byte[]>(name, ReadSave(stream)));
                }
            }
        }
        else throw new ArgumentException("Select a save folder or a ZIP containing .SAV files.");
        if (found.Count == 0) throw new FileNotFoundException("No .SAV files were found in the selected folder or ZIP.");
        string version = Patcher.GetExecutableId(File.ReadAllBytes(exe), new PlayOptions { Root = root });
        string[] refusals = found.Select(save => save.Value == null || save.Value.Length == 0 ? "Empty or oversized save: " : SaveRepairer.Check(save.Value, version == "CD 1.10"))
            .Select((problem, i) => problem == null ? null : problem + found[i].Key + (problem.StartsWith("CD") ? ". Use CD 1.10." : "")).ToArray();
        if (refusals.All(refusal => refusal != null)) throw new InvalidDataException(refusals[0]);
        int cycle = 0;
        if (applyPatches) try { cycle = SaveRepairer.Cycle(game); } catch (Exception ex) { report("Save repair unavailable: " + ex.Message); }
        string saves = Path.Combine(game, "SAVES");
        Directory.CreateDirectory(saves);
        var result = new SaveImportResult();
        var imported = new List<string>();
        for (int i = 0; i < found.Count; i++)
        {
            var save = found[i];
            if (refusals[i] != null) { report(refusals[i]); continue; }
            byte[] repaired = (byte[])save.Value.Clone();
            if (cycle > 0) SaveRepairer.Repair(repaired, cycle);
            int n = 0;
            string target = Path.Combine(saves, ShortName(save.Key, n));
            while (File.Exists(target) && !File.ReadAllBytes(target).SequenceEqual(save.Value) && !File.ReadAllBytes(target).SequenceEqual(repaired))
                if (++n > 999) throw new IOException("No free name for imported saves.");
                else target = Path.Combine(saves, ShortName(save.Key, n));
            if (File.Exists(target)) { result.Duplicates++; continue; }
            File.WriteAllBytes(target + ".TMP", save.Value);
            Patcher.MoveFileReplacing(target + ".TMP", target);
            result.Imported++; if (n > 0) result.Renamed++;
            imported.Add(target);
            report("Save ready: " + Path.GetFileName(target));
        }
        if (cycle > 0) { SaveRepairResult repair = SaveRepairer.RepairFiles(game, version, imported, report); result.RepairedCounters = repair.Counters; result.RepairSkipped = repair.Skipped; }
        return result;
    }

    /// <summary>
    /// Null when the save is larger than SaveRepairer.MaxSave.
    /// </summary>
    static byte[] ReadSave(Stream stream)
    {
        var buffer = new MemoryStream();
        byte[] block = new byte[4096];
        for (int read; buffer.Length <= SaveRepairer.MaxSave && (read = stream.Read(block, 0, block.Length)) > 0;) buffer.Write(block, 0, read);
        return buffer.Length > SaveRepairer.MaxSave ? null : buffer.ToArray();
    }

    /// <summary>
    /// NAME.SAV from the name's letters, digits, '_' and '-', upper case, at most 8 characters with
    /// the two (or more) digits of attempt N, so that BrowserServer serves it too.
    /// </summary>
    static string ShortName(string name, int attempt)
    {
        string stem = new string(Path.GetFileNameWithoutExtension(name).ToUpperInvariant().Where(c => c >= 'A' && c <= 'Z' || c >= '0' && c <= '9' || c == '_' || c == '-').ToArray());
        string suffix = attempt == 0 ? "" : attempt.ToString("D2");
        if (stem.Length == 0) stem = "SAVE";
        return stem.Substring(0, Math.Min(stem.Length, 8 - suffix.Length)) + suffix + ".SAV";
    }

    internal static SaveRepairResult RepairSaves(string root, Action<string> report)
    {
        string game = Path.Combine(root, "GAME", "INSTALLED"), exe = Path.Combine(game, "AL.EXE");
        if (!File.Exists(exe)) throw new InvalidOperationException("Import your game before repairing saves.");
        return SaveRepairer.RepairDirectory(game, Patcher.GetExecutableId(File.ReadAllBytes(exe), new PlayOptions { Root = root }), report);
    }
}
