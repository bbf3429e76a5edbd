using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;

namespace EmulatorPatch
{
    /// <summary>
    /// Browser play: prepares the js-dos bundle and serves it to the browser.
    /// </summary>
    sealed partial class Patcher
    {
        /// <summary>
        /// The page and the js-dos runtime that build.sh copies into BROWSER/.
        /// </summary>
        static readonly string[] BrowserRuntime = { "INDEX.HTML", "emulators.js", "wdosbox.js", "wdosbox.wasm", "wlibzip.js", "wlibzip.wasm" };

        /// <summary>
        /// Builds game.jsdos in the session folder (options.Session, or a new folder under the temp
        /// path), then, unless PrepareOnly, serves it until the page finishes, the window closes or
        /// the session times out. Errors are thrown to the caller, which reports them.
        /// </summary>
        internal int Run(PlayOptions options, Action<string> report, Func<bool> cancellation)
        {
            if (options.Probe) throw new InvalidOperationException("Launch probes use DOSBox. Use --browser --prepare-only to verify browser preparation.");
            report("Preparing your game for the browser...");
            PreparedGame game = GameImport.Prepare(Path.GetFullPath(options.Root), options.Input, report);
            if (options.Game != null) game.GameDirectory = Path.GetFullPath(options.Game);
            if (options.Iso != null) game.IsoPath = Path.GetFullPath(options.Iso);
            string target = GameImport.Target(game.GameDirectory, "AL.EXE");
            byte[] original = File.ReadAllBytes(target);
            string version = GetExecutableId(original, options);
            if (version == "CD 1.10" && String.IsNullOrEmpty(game.IsoPath) && String.IsNullOrEmpty(game.CdDirectory)) throw new FileNotFoundException("Browser mode requires your CD ISO or complete CD folder for version 1.10.");
            if (options.ApplyPatches) SaveRepairer.RepairDirectory(game.GameDirectory, version, report);
            else report("AL-MARS fixes disabled. Automatic Mass Driver save repair skipped.");
            var sections = new List<EmbeddedTable.TableSection>();
            foreach (EmbeddedTable.TableEntry entry in EmbeddedTable.GetEntries())
                if (entry.Name == version) foreach (EmbeddedTable.TableSection section in entry.Sections) if (options.Enables(section.Kind)) sections.Add(section);
            if (options.ApplyPatches && sections.Count == 0) throw new InvalidDataException("Browser fixes were not verified.");
            string session = options.Session == null ? Path.Combine(Path.GetTempPath(), "AL-MARS", Guid.NewGuid().ToString("N")) : Path.GetFullPath(options.Session);
            Directory.CreateDirectory(session);
            string bundle = Path.Combine(session, "game.jsdos");
            WriteBundle(bundle, game, BrowserCopy(original, sections), options.PortraitMap, report);
            // The copy is checked as the browser will read it, from the written bundle.
            byte[] written;
            using (var archive = new ZipArchive(File.OpenRead(bundle), ZipArchiveMode.Read))
            using (Stream entry = archive.GetEntry("AL/AL.EXE").Open())
            using (var copy = new MemoryStream()) { entry.CopyTo(copy); written = copy.ToArray(); }
            int code = sections.Count == 0 ? 0 : BrowserCode(written, out int codeSize);
            foreach (EmbeddedTable.TableSection section in sections)
                if (!GamePatcher.SequenceAt(written, code + section.Start, section.Payload)) throw new InvalidDataException("Browser fix verification failed: " + section.Tag);
            if (Digest(File.ReadAllBytes(target)) != Digest(original)) throw new IOException("The original AL.EXE changed during preparation.");
            report(options.ApplyPatches ? "Browser game prepared. All fixes verified." : "Browser game prepared without AL-MARS fixes. Original executable and LE header preserved.");
            if (options.PrepareOnly) { report("Browser game ready. Bundle: " + bundle); return 0; }
            string runtime = Path.Combine(Path.GetFullPath(options.Root), "BROWSER");
            foreach (string file in BrowserRuntime)
                if (!File.Exists(Path.Combine(runtime, file))) throw new FileNotFoundException("Browser runtime is missing " + file + ". Use the complete AL-MARS package.");
            CoordinateNotes notes = null;
            // As in DOSBox play, notes that cannot be set up leave the game running without them.
            try { notes = options.ApplyPatches ? new CoordinateNotes(GameImport.Target(game.GameDirectory, "QUEUETXT.DAT"), String.IsNullOrEmpty(options.CoordinateFile) ? CoordinateNotes.HistoryPath(options.Root) : options.CoordinateFile, options.AppendCoordinate) : null; }
            catch (Exception ex) { report("Coordinate notes unavailable: " + ex.Message); }
            // The server calls the capture from its worker threads, one per request.
            Action<byte[]> capture = notes == null ? null : (Action<byte[]>)delegate(byte[] snapshot) { lock (notes) notes.ObserveBrowserSnapshot(snapshot); };
            using (var server = new BrowserServer(runtime, bundle, Path.Combine(game.GameDirectory, "SAVES"), Path.Combine(session, "BROWSER.LOG"), options.Language, capture))
            {
                report("Opening Alien Legacy in your browser... " + server.Url);
                // A browser that does not open is no failure: the address opens the session.
                new Thread(delegate() { try { Process.Start(new ProcessStartInfo(server.Url) { UseShellExecute = true }); } catch (Exception ex) { report(ex.Message + ": " + server.Url); } }) { IsBackground = true }.Start();
                server.Run(cancellation);
            }
            report("Browser session finished. Saves are kept in GAME\\INSTALLED\\SAVES.");
            return 0;
        }

        /// <summary>
        /// A ZIP with .jsdos/dosbox.conf: the game folder under AL/ without SAVES (the server sends
        /// the saves as saves.jsdos), exe as AL/AL.EXE, the portrait map applied, and the CD image as
        /// CD.ISO or the CD folder under CD/. The autoexec prints AL-MARS-FINISHED when AL.EXE ends,
        /// which tells the page to send the last saves and finish.
        /// </summary>
        static void WriteBundle(string bundle, PreparedGame game, byte[] exe, byte[] portraits, Action<string> report)
        {
            string cd = "";
            using (var archive = new ZipArchive(File.Create(bundle), ZipArchiveMode.Create))
            {
                archive.CreateEntry("AL/");
                foreach (string relative in GameFiles(game.GameDirectory, ""))
                {
                    if (relative.StartsWith("SAVES/", StringComparison.OrdinalIgnoreCase)) continue;
                    if (relative.EndsWith("/")) { archive.CreateEntry("AL/" + relative); continue; }
                    // Portraits are shuffled among the files at the top of the game folder only.
                    bool top = relative.IndexOf('/') < 0;
                    byte[] data = relative == "AL.EXE" ? exe : File.ReadAllBytes(GameImport.Target(game.GameDirectory, portraits == null || !top ? relative : PortraitShuffle.SourceName(relative, portraits)));
                    if (portraits != null && top && PortraitShuffle.AssetFile(relative)) data = PortraitShuffle.Asset(relative, data, portraits);
                    using (Stream entry = archive.CreateEntry("AL/" + relative).Open()) entry.Write(data, 0, data.Length);
                }
                if (!String.IsNullOrEmpty(game.IsoPath))
                {
                    report("Preparing browser CD files: " + Path.GetFileName(game.IsoPath));
                    using (Stream entry = archive.CreateEntry("CD.ISO").Open()) using (FileStream iso = File.OpenRead(game.IsoPath)) iso.CopyTo(entry);
                    cd = "imgmount d CD.ISO -t iso\n";
                }
                else if (!String.IsNullOrEmpty(game.CdDirectory))
                {
                    report("Preparing browser CD files: " + Path.GetFileName(Path.GetFullPath(game.CdDirectory).TrimEnd('/', '\\')));
                    archive.CreateEntry("CD/");
                    foreach (string relative in GameFiles(game.CdDirectory, ""))
                        if (relative.EndsWith("/")) archive.CreateEntry("CD/" + relative);
                        else using (Stream entry = archive.CreateEntry("CD/" + relative).Open()) using (FileStream source = File.OpenRead(Path.Combine(game.CdDirectory, relative))) source.CopyTo(entry);
                    cd = "mount d CD -t cdrom -label AL_CD_V110\n";
                }
                byte[] config = Encoding.ASCII.GetBytes("[dosbox]\nmachine=svga_s3\nmemsize=32\n[cpu]\ncore=normal\ncputype=486\ncycles=23000\n[dos]\nxms=true\nems=true\numb=true\nkeyboardlayout=us\n[autoexec]\n@echo off\nmount c .\n" + cd + "c:\ncd AL\nAL.EXE\necho AL-MARS-FINISHED\n");
                using (Stream entry = archive.CreateEntry(".jsdos/dosbox.conf").Open()) entry.Write(config, 0, config.Length);
            }
        }

        /// <summary>
        /// The "/"-separated names of the files and folders (ending in "/") under root/relative, each
        /// folder before its contents, refusing links, so that nothing comes from outside root. js-dos
        /// extracts a file only into a folder that exists or has its own entry.
        /// </summary>
        static IEnumerable<string> GameFiles(string root, string relative)
        {
            string folder = Path.Combine(root, relative);
            foreach (string directory in Directory.GetDirectories(folder))
            {
                if ((File.GetAttributes(directory) & FileAttributes.ReparsePoint) != 0) throw new IOException("Browser game files must not use directory links.");
                yield return relative + Path.GetFileName(directory) + "/";
                foreach (string file in GameFiles(root, relative + Path.GetFileName(directory) + "/")) yield return file;
            }
            foreach (string file in Directory.GetFiles(folder))
            {
                if ((File.GetAttributes(file) & FileAttributes.ReparsePoint) != 0) throw new IOException("Browser game files must not use symbolic links.");
                yield return relative + Path.GetFileName(file);
            }
        }

        /// <summary>
        /// The browser's AL.EXE: a copy of original with each section's Payload written over its Key
        /// in the LE code object. No sections gives the original bytes.
        /// </summary>
        internal static byte[] BrowserCopy(byte[] original, IList<EmbeddedTable.TableSection> sections)
        {
            byte[] copy = (byte[])original.Clone();
            if (sections.Count == 0) return copy;
            int code = BrowserCode(copy, out int size);
            foreach (EmbeddedTable.TableSection section in sections)
            {
                if (section.Start < 0 || section.Payload.Length != section.Key.Length || section.Start > size - section.Payload.Length) throw new InvalidDataException("Browser routines exceed the existing code pages.");
                if (!GamePatcher.SequenceAt(copy, code + section.Start, section.Key)) throw new InvalidDataException("Browser fix verification failed: " + section.Tag);
                Array.Copy(section.Payload, 0, copy, code + section.Start, section.Payload.Length);
            }
            return copy;
        }

        /// <summary>
        /// The file offset of the LE code object, and in size the bytes of it that the file holds
        /// (CodeObject), with the error that tells what of the LE header is wrong.
        /// </summary>
        static int BrowserCode(byte[] exe, out int size)
        {
            int le = exe.Length >= 0x40 ? BitConverter.ToInt32(exe, 0x3C) : -1, start;
            if (le < 0x40 || le > exe.Length - 0xC4 || exe[le] != 'L' || exe[le + 1] != 'E') throw new InvalidDataException("The browser copy has no bound LE header.");
            int objects = le + BitConverter.ToInt32(exe, le + 0x40), pages = BitConverter.ToInt32(exe, le + 0x14);
            if (BitConverter.ToInt32(exe, le + 0x28) <= 0 || BitConverter.ToInt32(exe, le + 0x44) <= 0 || pages <= 0 || objects < le || objects > exe.Length - 24) throw new InvalidDataException("Unexpected LE code layout in browser copy.");
            int first = BitConverter.ToInt32(exe, objects + 0x0C), count = BitConverter.ToInt32(exe, objects + 0x10);
            if ((BitConverter.ToInt32(exe, objects + 8) & 4) == 0 || first < 1 || count < 1 || first > pages - count + 1) throw new InvalidDataException("Unexpected LE code object in browser copy.");
            // The object's pages in the file must hold all of its virtual size.
            if (!CodeObject(exe, out start, out size) || size != BitConverter.ToInt32(exe, objects)) throw new InvalidDataException("Browser code size was not verified.");
            return start;
        }
    }
}
