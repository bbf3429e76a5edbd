/*
 * Brings a game into GAME/INSTALLED from an existing layout, a folder, a ZIP or an ISO image.
 * Prepare is the entry point: it first moves an older layout with Migrate, then either rechecks
 * the installed executable or calls Import, and finally moves stray browser saves. Every input
 * file becomes a Source whose Open delegate is read later. Check and Identify name the edition,
 * Plan checks each destination and collects (source, target, already there) tuples, and only then
 * does Write copy them. ReadIso parses ISO 9660 directories into Sources that are slices of the
 * image file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using EmulatorPatch;

/// <summary>
/// Imports the user's game into GAME/INSTALLED and the user's saves into its SAVES folder.
/// </summary>
static partial class GameImport
{
    /// <summary>
    /// One file to import: its "/"-separated name, its length and how to read it. A slice is read
    /// from a larger stream (a file in an ISO image), so bytes past its length are not checked.
    /// </summary>
    sealed class Source { public string Name; public long Length; public Func<Stream> Open; public bool Slice; }

    /// <summary>
    /// The files every complete installation holds (stubs/game/FORMATS.md).
    /// </summary>
    static readonly string[] Required = { "AL.EXE", "INST.DAT", "QUEUETXT.DAT", "CLUETXT.DAT", "MAIN.YSU", "EXPPAL.DAT", "VIDEO.000", "VIDEO.001", "VIDEO.002", "VIDEO.003", "VIDEO.004", "VIDEO.005", "VIDEO.006", "VIDEO.007" };
    /// <summary>
    /// MaxFiles bounds ZIP entries, walked files, planned files and ISO records. MaxFolders bounds
    /// the directories one Walk visits. MaxMigrated bounds the files Migrate moves.
    /// </summary>
    const int MaxFiles = 4096, MaxFolders = 512, MaxMigrated = 1024;
    /// <summary>
    /// 2L &lt;&lt; 30 is 2,147,483,648 bytes, the ceiling on the summed Length of one plan or one
    /// migration.
    /// </summary>
    const long MaxBytes = 2L << 30;
    /// <summary>
    /// CdLabel is compared with an ISO volume label; Cd is compared with the entry name that
    /// Identify returns.
    /// </summary>
    const string CdLabel = "AL_CD_V110", Cd = "CD 1.10";
    /// <summary>
    /// Backslash, colon, the wildcard, quote, angle-bracket and pipe characters, and the control
    /// characters 0 to 31; any path part holding one is refused.
    /// </summary>
    static readonly char[] Unsafe = "\\:*?\"<>|".Concat(Enumerable.Range(0, 32).Select(i => (char)i)).ToArray();

    /// <summary>
    /// Brings the game into ROOT/GAME/INSTALLED and returns it with its CD image or CD folder. With
    /// no input, an installed game is used as it is, and otherwise the single ZIP or ISO in GAME is
    /// imported. Nothing that exists is overwritten; every check runs before the first write.
    /// </summary>
    internal static PreparedGame Prepare(string root, string input, Action<string> report)
    {
        string game = Target(root, "GAME"), installed = Target(game, "INSTALLED"), exePath = Path.Combine(installed, "AL.EXE");
        // Created first, because Directory.GetFiles below throws on a missing directory.
        Directory.CreateDirectory(game);
        // A plain file named INSTALLED would block the directory creation and every write beneath
        // it.
        if (File.Exists(installed)) throw new IOException("GAME/INSTALLED must be a directory.");
        // Only an AL.EXE lying directly in GAME, in any case, marks the older layout, and Migrate
        // runs before anything reads INSTALLED.
        if (Directory.GetFiles(game).Any(f => Path.GetFileName(f).ToUpperInvariant() == "AL.EXE")) Migrate(game, installed, report);
        // Import and the CD search below fill in IsoPath or CdDirectory on this object.
        var prepared = new PreparedGame { GameDirectory = installed };
        string version;
        // An explicit input is imported even if a game is installed; Plan then refuses any
        // existing file that differs.
        if (input == null && File.Exists(exePath))
        {
            // Read through Target, which refuses a link on the path, unlike the plain Path.Combine
            // used for exePath.
            byte[] original = File.ReadAllBytes(Target(installed, "AL.EXE"));
            // Only top-level names are passed, since every Required name is a top-level file;
            // false keeps the AL/ prefix out of messages.
            version = Check(Directory.GetFiles(installed).Select(Path.GetFileName), original, false);
            if (version == "1.00")
            {
                // A 1.00 game moved in from the older layout: updated in place, its executable kept.
                byte[] updated = UpdateSierra101(root, original, report);
                // The 1.00 backup is planned and written before the executable changes, so a
                // different existing backup stops the update through Plan's exception.
                var backup = new List<Tuple<Source, string, bool>>();
                Plan(backup, new[] { Bytes("UPDATES/SIERRA101/AL.EXE", original) }, installed);
                Write(backup);
                // A unique temporary name in the same folder; MoveFileReplacing then swaps it in
                // over the old executable in one step.
                string temp = exePath + "." + Guid.NewGuid().ToString("N") + ".TMP";
                File.WriteAllBytes(temp, updated);
                Patcher.MoveFileReplacing(temp, exePath);
                report("Sierra 1.01 installed. Original 1.00 backed up in GAME/INSTALLED/UPDATES.");
                // Identifying the updated bytes confirms they are a known edition and yields the
                // name used by the CD check below.
                version = Identify(updated);
            }
        }
        else
        {
            if (input == null)
            {
                // Only the top level of GAME is searched, matched by extension in any case.
                string[] found = Directory.GetFiles(game).Where(f => Regex.IsMatch(f, @"\.(zip|iso)$", RegexOptions.IgnoreCase)).ToArray();
                if (found.Length > 1) throw new IOException("Several ZIP or ISO files are in GAME. Select the one to import.");
                input = found.FirstOrDefault() ?? throw new FileNotFoundException("Select the game ZIP, CD ISO, or an extracted game folder.");
            }
            // Prepare and Import compare the image's folder with game as strings, and game is
            // already a full path from Target.
            version = Import(Path.GetFullPath(input), game, installed, prepared, root, report);
            report("English " + version + " ready. Original executable and existing saves preserved.");
        }
        // Runs after both branches, so saves move whether the game was just imported or already
        // installed.
        MoveBrowserSaves(game, installed, report);
        // A CD edition with no media found by Import, for example an installed CD game on a later
        // run with no input, still needs its image or folder.
        if (version == Cd && prepared.IsoPath == null && prepared.CdDirectory == null)
        {
            string[] images = Directory.GetFiles(game).Where(f => f.EndsWith(".ISO", StringComparison.OrdinalIgnoreCase)).ToArray();
            if (images.Length > 1) throw new IOException("Several ISO images are in GAME. Keep one image for this CD installation.");
            string label, media = Path.Combine(game, "CD");
            // ReadIso parses the whole directory tree here, so a malformed image fails now rather
            // than at mount time.
            if (images.Length == 1) { ReadIso(images[0], out label); if (label != CdLabel) throw new InvalidDataException("The ISO in GAME is not the Alien Legacy CD."); prepared.IsoPath = images[0]; }
            else if (Directory.Exists(media)) prepared.CdDirectory = media;
            else report("This CD installation still needs its ISO image. Place the Alien Legacy CD ISO in GAME, or import the complete extracted CD tree.");
        }
        return prepared;
    }

    /// <summary>
    /// The full path of a "/"-separated name inside directory. Refuses a name that leaves it and a
    /// path through a symbolic link or junction.
    /// </summary>
    internal static string Target(string directory, string relative)
    {
        // The full path resolves relative segments in the base, so only the checks below govern
        // the added parts.
        string path = Path.GetFullPath(directory);
        if (Link(path)) throw new IOException("GAME must not contain a directory junction or symbolic link.");
        foreach (string part in relative.Split('/'))
        {
            // Empty parts come from leading, trailing or doubled slashes. Example: "AL/../X"
            // splits into "AL", "..", "X" and is refused at "..".
            if (part.Length == 0 || part == "." || part == ".." || part.IndexOfAny(Unsafe) >= 0) throw new IOException("A file path leaves GAME.");
            path = Path.Combine(path, part);
            // Checked after each part, so a link anywhere along the path is refused; a part that
            // does not exist yet is not a link.
            if (Link(path)) throw new IOException("GAME must not contain a symbolic link or directory junction.");
        }
        return path;
    }

    /// <summary>
    /// Imports a game folder, an extracted CD tree, a ZIP or an ISO image, and returns the edition
    /// installed. The edition is identified and every file checked before anything is written.
    /// </summary>
    static string Import(string path, string game, string installed, PreparedGame prepared, string root, Action<string> report)
    {
        if (Link(path)) throw new IOException("Cannot import through a symbolic link or directory junction.");
        List<Source> files = null, tree = null;
        string image = null, extracted = null;
        ZipArchive zip = null;
        try
        {
            // The kind is chosen by existence and extension: a directory first, then a .zip file,
            // then a .iso file below.
            bool folder = Directory.Exists(path), archive = !folder && File.Exists(path) && Regex.IsMatch(path, @"\.zip$", RegexOptions.IgnoreCase);
            // No skip predicate, so every file under the folder is listed, named relative to it.
            if (folder) { report("Copying the selected game folder..."); files = Walk(path, null); }
            else if (archive) { report("Reading ZIP archive..."); files = Entries(zip = ZipFile.OpenRead(path)); }
            else if (File.Exists(path) && Regex.IsMatch(path, @"\.iso$", RegexOptions.IgnoreCase)) image = path;
            else throw new FileNotFoundException("Select the game ZIP, CD ISO, or an extracted game folder.");
            if (image == null)
            {
                // Leaf uppercases, so AL.EXE is found in any case and at any depth.
                var exes = files.Where(f => Leaf(f.Name) == "AL.EXE").ToList();
                var isos = files.Where(f => Leaf(f.Name).EndsWith(".ISO")).ToList();
                if (exes.Count > 1) throw new InvalidDataException(archive ? "The ZIP contains several AL.EXE files. Import one edition at a time." : "Several copies of AL.EXE were found. Select the folder of one edition.");
                if (exes.Count == 0 && isos.Count > 1) throw new InvalidDataException(archive ? "The ZIP contains several ISO images. Import one CD edition at a time." : "The selected folder contains several ISO images.");
                if (exes.Count + isos.Count == 0) throw new FileNotFoundException(archive ? "The ZIP must contain one AL.EXE game folder or one ISO image." : "AL.EXE was not found in the selected game folder.");
                // The folder keeps its trailing slash, or is "" for a top-level AL.EXE. Example:
                // "GAME/AL.EXE" gives "GAME/".
                string gameFolder = exes.Count == 1 ? Folder(exes[0].Name) : null;
                // An extracted CD tree holds the installation in AL/ and the CD-only media around it.
                if (folder && gameFolder != null && gameFolder.ToUpperInvariant() == "AL/") tree = files;
                // Under drops files outside the game folder and strips its prefix, so
                // "GAME/VIDEO.000" becomes "VIDEO.000".
                if (gameFolder != null) files = Under(files, gameFolder);
                else if (folder) image = Path.Combine(path, isos[0].Name);
                else
                {
                    // The image is kept in GAME for the D: mount, and removed again if the import fails.
                    isos[0].Name = Leaf(isos[0].Name);
                    // Planning alone resolves and checks the destination in GAME, which becomes
                    // the image path used below.
                    var plan = new List<Tuple<Source, string, bool>>();
                    Plan(plan, isos, game);
                    image = plan[0].Item2;
                    // Only an image this call creates is marked for deletion; an identical image
                    // already in GAME stays if the import fails.
                    if (!File.Exists(image)) extracted = image;
                    // Written at once, because ReadIso below needs the image on disk.
                    try { Write(plan); }
                    catch (EndOfStreamException) { throw new EndOfStreamException("Truncated ISO in ZIP."); }
                    catch (InvalidDataException) { throw new InvalidDataException("Incorrect ISO length in ZIP."); }
                }
            }
            // One plan holds every file of the import, so the count and size limits cover all of
            // them together.
            var work = new List<Tuple<Source, string, bool>>();
            if (image != null)
            {
                report("Preparing the CD installation...");
                string label;
                // ReadIso names files from the image root; only the AL/ folder's files are kept,
                // without the prefix.
                files = Under(ReadIso(image, out label), "AL/");
                if (label != CdLabel) throw new InvalidDataException("The image is not the supported English 1.10 CD.");
                if (!files.Any(f => f.Name == "AL.EXE")) throw new InvalidDataException("The ISO does not contain the Alien Legacy CD installation.");
                // IsoPath always points into GAME; an image selected elsewhere gets a copy planned
                // there.
                prepared.IsoPath = Path.GetDirectoryName(image) == game ? image : Path.Combine(game, Leaf(image));
                if (prepared.IsoPath != image) Plan(work, new[] { FromFile(Leaf(image), image) }, game);
            }
            Source exe = files.First(f => f.Name.ToUpperInvariant() == "AL.EXE");
            // Read enforces the exact length, so a truncated or overlong executable fails here.
            byte[] executable = Read(exe);
            // True only changes the missing-file message to name the AL/ folder of the image.
            string version = Check(files.Select(f => f.Name), executable, image != null);
            if (image != null && version != Cd) throw new InvalidDataException("The ISO does not match the supported CD edition.");
            // Removed so the final bytes, updated or not, are added back once as AL.EXE.
            files.Remove(exe);
            if (version == "1.00")
            {
                // The original 1.00 bytes are installed as a backup under UPDATES.
                files.Add(Bytes("UPDATES/SIERRA101/AL.EXE", executable));
                executable = UpdateSierra101(root, executable, report);
                version = Identify(executable);
            }
            files.Add(Bytes("AL.EXE", executable));
            // The whole extracted folder, AL/ included, is copied under GAME/CD as media for the
            // CD mount.
            if (tree != null && version == Cd) { report("Preparing the extracted CD media folder..."); Plan(work, tree, Target(game, "CD")); prepared.CdDirectory = Path.Combine(game, "CD"); }
            // Planned after the ISO copy and CD tree, so a clash between them and the installation
            // is caught before writing.
            Plan(work, files, installed);
            report("Importing game files (" + work.Count + ")...");
            // Write puts AL.EXE last and skips files already present and identical.
            Write(work);
            if (files.Any(f => f.Name == "UPDATES/SIERRA101/AL.EXE")) report("Sierra 1.01 installed. Original 1.00 backed up in GAME/INSTALLED/UPDATES.");
            if (prepared.CdDirectory != null) report("Extracted CD media ready for a virtual CD-ROM mount.");
            return version;
        }
        catch { if (extracted != null && File.Exists(extracted)) File.Delete(extracted); throw; }
        finally { if (zip != null) zip.Dispose(); }
    }

    /// <summary>
    /// Identifies the executable and checks that the installation holds every required file.
    /// </summary>
    static string Check(IEnumerable<string> names, byte[] executable, bool image)
    {
        // Identified first so the missing-file message can name the edition.
        string version = Identify(executable);
        // Uppercased on both sides, so names match in any case.
        var present = new HashSet<string>(names.Select(n => n.ToUpperInvariant()));
        // Reports the first absent name in Required's order.
        string missing = Required.FirstOrDefault(r => !present.Contains(r));
        if (missing != null) throw new FileNotFoundException(version == "1.00" ? "The 1.00 game is incomplete: missing " + missing + ". Import the complete game folder or ZIP." : image ? "The CD image is incomplete: missing AL/" + missing + "." : "The game installation is incomplete: missing " + missing + ". Import the complete game ZIP or the CD ISO.");
        return version;
    }

    /// <summary>
    /// Hashes through a Source to reuse the streaming hash, giving the edition message for unknown
    /// bytes; GetExecutableId then picks the entry and checks its memory signature with default
    /// options.
    /// </summary>
    static string Identify(byte[] executable)
    {
        string hash = Hash(Bytes("AL.EXE", executable));
        if (!EmbeddedTable.GetEntries().Any(e => e.Hashes.Contains(hash))) throw new InvalidDataException("Unsupported AL.EXE. Import the recognized original English 1.00, 1.01 or CD 1.10 edition. Original 1.00 is updated automatically with Sierra's official 1.01 patch.");
        return Patcher.GetExecutableId(executable, new PlayOptions());
    }

    /// <summary>
    /// The files of a ZIP, refusing unsafe names, links and names that differ only in case.
    /// </summary>
    static List<Source> Entries(ZipArchive zip)
    {
        if (zip.Entries.Count > MaxFiles) throw new InvalidDataException("The ZIP contains too many entries.");
        var files = new List<Source>();
        var seen = new HashSet<string>();
        foreach (ZipArchiveEntry entry in zip.Entries)
        {
            string name = entry.FullName;
            // Absolute names, backslashes, colons and ".." parts are refused outright.
            if (name.StartsWith("/") || name.Contains("\\") || name.Contains(":") || name.Split('/').Contains("..")) throw new InvalidDataException("Unsafe archive path: " + name);
            // Directory entries carry no data; their files appear under their own full names.
            if (name.EndsWith("/")) continue;
            // Windows drops trailing dots and spaces, so such names could land on another file.
            if (name.Split('/').Any(p => p.Length == 0 || p == "." || p.EndsWith(".") || p.EndsWith(" ") || p.IndexOfAny(Unsafe) >= 0)) throw new InvalidDataException("Unsafe archive filename: " + name);
            // The upper 16 bits hold a Unix mode; file type 0xA000 is a symbolic link.
            if ((entry.ExternalAttributes >> 16 & 0xF000) == 0xA000) throw new InvalidDataException("Game files must not be symbolic links.");
            // Example: "a.dat" and "A.DAT" would land on the same Windows file, so the second is
            // refused.
            if (!seen.Add(name.ToUpperInvariant())) throw new InvalidDataException("The ZIP has conflicting file names: " + name);
            // The Open delegate reads the entry later, so the archive must remain open until
            // writing ends.
            files.Add(new Source { Name = name, Length = entry.Length, Open = entry.Open });
        }
        return files;
    }

    /// <summary>
    /// The files under a folder, named relative to it, refusing links; skip leaves names out.
    /// </summary>
    static List<Source> Walk(string root, Func<string, bool> skip)
    {
        var files = new List<Source>();
        // The stack holds folders still to list, starting from the root without a trailing
        // separator.
        var pending = new Stack<string>(new[] { root.TrimEnd(Path.DirectorySeparatorChar) });
        // Each popped folder counts, the root included.
        for (int folders = 1; pending.Count > 0; folders++)
        {
            if (folders > MaxFolders) throw new IOException("Too many source folders.");
            foreach (string entry in Directory.GetFileSystemEntries(pending.Pop()))
            {
                // Example: root C:\G and entry C:\G\AL\X.DAT give "AL/X.DAT".
                string name = entry.Substring(root.TrimEnd(Path.DirectorySeparatorChar).Length + 1).Replace(Path.DirectorySeparatorChar, '/');
                // A skipped folder is not pushed, so nothing beneath it is listed.
                if (skip != null && skip(name)) continue;
                if (Directory.Exists(entry)) { if (Link(entry)) throw new IOException("Game folders must not contain symbolic links or junctions."); pending.Push(entry); }
                else if (Link(entry)) throw new IOException("Game files must not be symbolic links.");
                else if (files.Count == MaxFiles) throw new IOException("Too many game files.");
                else files.Add(FromFile(name, entry));
            }
        }
        return files;
    }

    /// <summary>
    /// Keeps everything through the last slash: "A/B/C" gives "A/B/", and a name with no slash
    /// gives "".
    /// </summary>
    static string Folder(string name) { return name.Substring(0, name.LastIndexOf('/') + 1); }
    /// <summary>
    /// Uppercased, so the callers' comparisons with "AL.EXE" and ".ISO" ignore case.
    /// </summary>
    static string Leaf(string name) { return name.Substring(name.LastIndexOf('/') + 1).ToUpperInvariant(); }
    static List<Source> Under(List<Source> files, string folder)
    {
        // The prefix matches in any case; Slice is carried over so ISO files keep their length
        // rule.
        return files.Where(f => f.Name.StartsWith(folder, StringComparison.OrdinalIgnoreCase)).Select(f => new Source { Name = f.Name.Substring(folder.Length), Length = f.Length, Open = f.Open, Slice = f.Slice }).ToList();
    }
    static Source Bytes(string name, byte[] bytes) { return new Source { Name = name, Length = bytes.Length, Open = () => new MemoryStream(bytes, false) }; }
    /// <summary>
    /// The length is taken now, when the Source is made, and Pump later enforces it.
    /// </summary>
    static Source FromFile(string name, string path) { return new Source { Name = name, Length = new FileInfo(path).Length, Open = () => File.OpenRead(path) }; }
    /// <summary>
    /// A reparse point covers symbolic links and junctions alike.
    /// </summary>
    static bool Link(string path) { return (File.Exists(path) || Directory.Exists(path)) && (File.GetAttributes(path) & FileAttributes.ReparsePoint) != 0; }

    /// <summary>
    /// Hands exactly Length bytes of the source to sink, refusing a shorter or a longer source.
    /// </summary>
    static void Pump(Source source, Action<byte[], int> sink)
    {
        using (Stream stream = source.Open())
        {
            var buffer = new byte[81920];
            long left = source.Length;
            int count;
            // Each read asks for at most the bytes left, so any excess stays in the stream for the
            // check below.
            while (left > 0 && (count = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, left))) > 0) { sink(buffer, count); left -= count; }
            if (left > 0) throw new EndOfStreamException("Truncated source file: " + source.Name);
            // One extra byte proves the source is longer than Length; a slice skips this because
            // the ISO continues past the file.
            if (!source.Slice && stream.Read(buffer, 0, 1) > 0) throw new InvalidDataException("Incorrect source length: " + source.Name);
        }
    }
    static byte[] Read(Source source) { var bytes = new MemoryStream(); Pump(source, (b, n) => bytes.Write(b, 0, n)); return bytes.ToArray(); }
    static string Hash(Source source)
    {
        using (SHA256 sha = SHA256.Create())
        {
            Pump(source, (b, n) => sha.TransformBlock(b, 0, n, null, 0));
            // The empty final block completes the hash after every chunk went through
            // TransformBlock.
            sha.TransformFinalBlock(new byte[0], 0, 0);
            return BitConverter.ToString(sha.Hash).Replace("-", "").ToLowerInvariant();
        }
    }
    /// <summary>
    /// Lengths are compared first, so differing files are not hashed.
    /// </summary>
    static bool Same(string file, Source source) { return new FileInfo(file).Length == source.Length && Hash(FromFile(file, file)) == Hash(source); }

    /// <summary>
    /// Adds the files' destinations under directory to plan, after every check: a file already
    /// there must be identical (it is then left alone), nothing else is in the way.
    /// </summary>
    static void Plan(List<Tuple<Source, string, bool>> plan, IList<Source> files, string directory)
    {
        // Entries already planned count too, so the limits hold for the whole import.
        if (plan.Count + files.Count > MaxFiles) throw new IOException("Too many game files.");
        if (plan.Sum(p => p.Item1.Length) + files.Sum(f => f.Length) > MaxBytes) throw new IOException("The import exceeds the 2 GB safety limit.");
        foreach (Source file in files)
        {
            // Destinations are uppercased, so installed names are uppercase whatever the source
            // used.
            string name = file.Name.ToUpperInvariant(), target = Target(directory, name);
            // Compared without case, as Windows resolves paths.
            if (plan.Any(p => string.Equals(p.Item2, target, StringComparison.OrdinalIgnoreCase))) throw new IOException("Two source files have the same destination: " + name);
            if (Directory.Exists(target)) throw new IOException("A directory conflicts with " + name);
            bool exists = File.Exists(target);
            // An identical file is recorded as present, so Write skips it.
            if (exists && !Same(target, file)) throw new IOException("GAME already contains a different " + name + ". No existing file was overwritten. Use a separate AL-MARS folder for another edition.");
            plan.Add(Tuple.Create(file, target, exists));
        }
    }

    /// <summary>
    /// Copies the planned files through temporary files. AL.EXE comes last, so an interrupted
    /// import never leaves what looks like an installed game; File.Move never overwrites.
    /// </summary>
    static void Write(List<Tuple<Source, string, bool>> plan)
    {
        // Files already present are skipped. OrderBy on a bool puts false first and keeps the
        // order otherwise, so AL.EXE is written last.
        foreach (var item in plan.Where(p => !p.Item3).OrderBy(p => Path.GetFileName(p.Item2) == "AL.EXE"))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(item.Item2));
            string temp = item.Item2 + "." + Guid.NewGuid().ToString("N") + ".TMP";
            try
            {
                // CreateNew fails rather than reuse a temporary file; Pump's length checks leave a
                // failed copy only as the temporary file, removed in finally.
                using (var output = new FileStream(temp, FileMode.CreateNew)) Pump(item.Item1, (b, n) => output.Write(b, 0, n));
                File.Move(temp, item.Item2);
            }
            finally { if (File.Exists(temp)) File.Delete(temp); }
        }
    }

    /// <summary>
    /// Reads an ISO 9660 image: its volume label and its files, named from the root. Only the
    /// primary volume descriptor, 2048-byte sectors and single-extent files are supported.
    /// </summary>
    static List<Source> ReadIso(string path, out string label)
    {
        var files = new List<Source>();
        using (FileStream image = File.OpenRead(path))
        {
            // The primary descriptor sits in sector 16, so at least 17 sectors of 2048 bytes are
            // needed.
            if (image.Length < 17 * 2048) throw new InvalidDataException("The image is not an ISO 9660 data CD.");
            byte[] volume = ReadAt(image, 16 * 2048, 2048);
            // Type 1 with identifier "CD001" is a primary volume descriptor.
            if (volume[0] != 1 || Encoding.ASCII.GetString(volume, 1, 5) != "CD001") throw new InvalidDataException("The image is not an ISO 9660 data CD.");
            // The logical block size at byte 128 must be 2048.
            if (Both(volume, 128, 2, "A standard ISO 9660 image is required.") != 2048) throw new InvalidDataException("A standard 2048-byte ISO 9660 image is required.");
            // The volume space size at byte 80 is the image's sector count.
            long sectors = Both(volume, 80, 4, "A standard ISO 9660 image is required.");
            if (sectors * 2048 > image.Length) throw new EndOfStreamException("The ISO image is truncated.");
            // The volume identifier is 32 bytes at byte 40, padded with spaces.
            label = Encoding.ASCII.GetString(volume, 40, 32).TrimEnd(' ');
            // Each queued directory is its name prefix, extent sector, byte size and depth.
            var pending = new Queue<Tuple<string, long, long, int>>();
            var seen = new HashSet<long>();
            // The root directory record starts at byte 156; its extent is at +2 (158) and its size
            // at +10 (166).
            pending.Enqueue(Tuple.Create("", Both(volume, 158, 4, "Invalid ISO directory record."), Both(volume, 166, 4, "Invalid ISO directory record."), 0));
            while (pending.Count > 0)
            {
                var folder = pending.Dequeue();
                // Eight levels at most, each directory read once, so a looping tree stops.
                if (folder.Item4 > 8 || folder.Item3 > 1 << 20 || !seen.Add(folder.Item2)) throw new InvalidDataException("Invalid ISO directory tree.");
                // Sizes round up to whole sectors: 4096 bytes take 2 sectors, 4097 take 3.
                if (folder.Item2 + (folder.Item3 + 2047) / 2048 > sectors) throw new InvalidDataException("An ISO extent lies outside the image.");
                byte[] data = ReadAt(image, folder.Item2 * 2048, folder.Item3);
                for (int at = 0; at < data.Length;)
                {
                    int length = data[at];
                    // A record never crosses a sector; a zero length pads to the next sector.
                    if (length == 0) { at = (at / 2048 + 1) * 2048; continue; }
                    // A record has 33 fixed bytes and at least one name byte; the name length is
                    // at +32 and must fit in the record.
                    if (length < 34 || at % 2048 + length > 2048 || at + length > data.Length || 33 + data[at + 32] > length) throw new InvalidDataException("Invalid ISO directory record.");
                    // Flag bit 1 marks a directory and bit 7 a multi-extent file.
                    int flags = data[at + 25];
                    string message = (flags & 2) != 0 ? "Invalid ISO directory record." : "Invalid ISO file extent.";
                    long extent = Both(data, at + 2, 4, message), size = Both(data, at + 10, 4, message);
                    string name = Encoding.ASCII.GetString(data, at + 33, data[at + 32]);
                    at += length;
                    // These one-byte names are the self and parent entries of each directory.
                    if (name == "\0" || name == "\u0001") continue;
                    if ((flags & 0x80) != 0) throw new InvalidDataException("Multi-extent ISO files are not supported.");
                    // The ";1" version and a trailing dot are stripped: "AL.EXE;1" gives "AL.EXE",
                    // "README.;1" gives "README".
                    if ((flags & 2) == 0) name = name.Split(';')[0].TrimEnd('.');
                    if (!Regex.IsMatch(name, (flags & 2) != 0 ? "^[A-Z0-9_]{1,31}$" : @"^[A-Z0-9_]{1,30}(\.[A-Z0-9_]{1,30})?$")) throw new InvalidDataException("Invalid ISO filename.");
                    // Counts files, directories read and directories queued together against
                    // MaxFiles.
                    if (files.Count + seen.Count + pending.Count > MaxFiles) throw new InvalidDataException("Too many ISO files.");
                    if ((flags & 2) != 0) { pending.Enqueue(Tuple.Create(folder.Item1 + name + "/", extent, size, folder.Item4 + 1)); continue; }
                    if (extent + (size + 2047) / 2048 > sectors) throw new InvalidDataException("An ISO extent is outside the image.");
                    // Each Open creates its own stream at the extent; the stream runs past the
                    // file, hence Slice.
                    files.Add(new Source { Name = folder.Item1 + name, Length = size, Slice = true, Open = () => { Stream stream = File.OpenRead(path); stream.Position = extent * 2048; return stream; } });
                }
            }
        }
        return files;
    }

    static byte[] ReadAt(Stream stream, long offset, long length)
    {
        var data = new byte[length];
        stream.Position = offset;
        int read = 0, count;
        while (read < length && (count = stream.Read(data, read, (int)length - read)) > 0) read += count;
        if (read < length) throw new EndOfStreamException("Truncated ISO.");
        return data;
    }

    /// <summary>
    /// An ISO 9660 both-endian number: the little-endian copy, then the big-endian one, equal.
    /// </summary>
    static long Both(byte[] data, int at, int size, string message)
    {
        long little = 0, big = 0;
        // Example: bytes 00 08 00 00 then 00 00 08 00 give little 2048 and big 2048, so 2048 is
        // returned.
        for (int i = 0; i < size; i++) { little |= (long)data[at + i] << (8 * i); big = big << 8 | data[at + size + i]; }
        if (little != big) throw new InvalidDataException(message);
        return little;
    }

    /// <summary>
    /// Moves a game placed directly in GAME (the older layout) into GAME/INSTALLED. ZIP and ISO
    /// files, browser saves and the CD folder stay. Every check runs before the first move; a file
    /// already in INSTALLED must be identical, and its copy in GAME is then removed.
    /// </summary>
    static void Migrate(string game, string installed, Action<string> report)
    {
        report("Moving the existing game into GAME/INSTALLED...");
        // INSTALLED, CD, and top-level ZIP, ISO and SAV files stay; the [^/]* part limits the
        // extensions to names directly in GAME.
        Func<string, bool> stays = name => name == "INSTALLED" || name == "CD" || Regex.IsMatch(name, @"^[^/]*\.(zip|iso|sav)$", RegexOptions.IgnoreCase);
        List<Source> files = Walk(game, stays);
        if (files.Count > MaxMigrated) throw new IOException("Too many files to migrate safely.");
        if (files.Sum(f => f.Length) > MaxBytes) throw new IOException("The installation exceeds the migration safety limits.");
        var moves = new List<Tuple<string, string, bool>>();
        foreach (Source file in files)
        {
            string name = file.Name.ToUpperInvariant(), target = Target(installed, name);
            // Every parent folder of the name is checked: "A/B/C.DAT" checks "A", then "A/B".
            for (int slash = name.IndexOf('/'); slash > 0; slash = name.IndexOf('/', slash + 1))
                if (File.Exists(Path.Combine(installed, name.Substring(0, slash)))) throw new IOException("Migration conflict: " + name.Substring(0, slash) + " is already a file in INSTALLED. No files were moved.");
            if (Directory.Exists(target) || File.Exists(target) && !Same(target, file)) throw new IOException("INSTALLED already contains " + name + ". No files were moved or overwritten.");
            // The source path keeps the original case; the flag is true only for an identical file
            // already in INSTALLED.
            moves.Add(Tuple.Create(Path.Combine(game, file.Name), target, File.Exists(target)));
        }
        foreach (var move in moves)
        {
            // An identical copy is already installed, so only the old one is deleted.
            if (move.Item3) File.Delete(move.Item1);
            else { Directory.CreateDirectory(Path.GetDirectoryName(move.Item2)); File.Move(move.Item1, move.Item2); }
        }
        // Empty folders left by the moves are removed; the folders that stay are not touched.
        foreach (string folder in Directory.GetDirectories(game)) if (!stays(Path.GetFileName(folder))) Prune(folder);
    }

    static void Prune(string folder)
    {
        // Depth first, so emptied subfolders are gone before their parent is tested.
        foreach (string inner in Directory.GetDirectories(folder)) Prune(inner);
        if (!Directory.EnumerateFileSystemEntries(folder).Any()) Directory.Delete(folder);
    }

    /// <summary>
    /// A browser save left in its old place, GAME/*.SAV, moves to GAME/INSTALLED/SAVES under its
    /// name or a free 8.3 name; an identical save already there only removes the old copy.
    /// </summary>
    static void MoveBrowserSaves(string game, string installed, Action<string> report)
    {
        foreach (string file in Directory.GetFiles(game).Where(f => f.EndsWith(".SAV", StringComparison.OrdinalIgnoreCase)))
        {
            if (Link(file)) throw new IOException("GAME must not contain a symbolic link or directory junction.");
            string name = Path.GetFileName(file), target = null;
            Directory.CreateDirectory(Target(installed, "SAVES"));
            // At most 100 candidates, n from 0 to 99, each built by ShortName from the save's
            // name.
            for (int n = 0; target == null; n++)
            {
                if (n > 99) throw new IOException("No free name for the migrated browser save.");
                string candidate = Target(installed, "SAVES/" + ShortName(name, n));
                // A free name takes the save; an identical save under the name only removes the
                // old copy, and a different one moves on to the next n.
                if (!File.Exists(candidate)) { File.Move(file, candidate); target = candidate; }
                else if (Same(candidate, FromFile(name, file))) { File.Delete(file); target = candidate; }
            }
            report("Browser save moved to SAVES/" + Path.GetFileName(target));
        }
    }
}
