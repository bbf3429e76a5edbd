/*
 * Installs and updates a self-contained loader folder from a zipped package whose SHA-256 must
 * match, and registers a per-user al-mars URL protocol that points at it. Install unpacks into a
 * hidden sibling folder, checks every entry against the IsLoaderFile allow-list and renames that
 * folder into place. Update takes a per-path named mutex, repairs any interrupted update from the
 * on-disk journal, stages the new package with Install, then swaps in only new or changed files
 * after backing them up and writing UPDATE-PENDING.JSON, so Restore can undo the swap.
 * ApplyChannelInstaller gets the package out of a downloaded installer through a separate
 * AppDomain and passes it to Update.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using Microsoft.Win32;

static class Installation {
    /// <summary>
    /// Per-user key under HKEY_CURRENT_USER, used by default by CheckProtocolOwner and
    /// RegisterProtocol.
    /// </summary>
    internal const string RegistryPath = @"Software\Classes\al-mars";
    /// <summary>
    /// Stored in the key's Owner value; a key carrying any other Owner value is treated as another
    /// application's.
    /// </summary>
    internal const string Owner = "ZalvoDex.AL-MARS";
    /// <summary>
    /// Journal at the installation root; while it exists, an update may have replaced only some
    /// files.
    /// </summary>
    internal const string PendingFile = "UPDATE-PENDING.JSON";
    /// <summary>
    /// Kept inside the installation, with one subfolder per update.
    /// </summary>
    private const string BackupFolder = "UPDATE-BACKUPS";

    /// <summary>
    /// Returns the full target path. The target must not exist yet, its parent must exist, and
    /// payload must be seekable because it is read twice.
    /// </summary>
    internal static string Install(Stream payload, string target, string expectedHash) {
        // Trimming the trailing separator makes GetDirectoryName return the real parent:
        // C:\Games\AL-MARS\ yields C:\Games instead of C:\Games\AL-MARS.
        target = Path.GetFullPath(target).TrimEnd(Path.DirectorySeparatorChar);
        string parent = Path.GetDirectoryName(target);
        if (string.IsNullOrEmpty(parent) || !Directory.Exists(parent))
            throw new IOException("Choose an existing parent folder. / Choisis un dossier parent existant.");
        if (Directory.Exists(target) || File.Exists(target))
            throw new IOException("This folder already exists. Choose a new folder; your existing files will be preserved. / Ce dossier existe déjà. Choisis un nouveau dossier; tes fichiers seront conservés.");
        // Only the parent chain is checked, because the target does not exist yet.
        EnsureNoReparse(parent);

        payload.Position = 0;
        string actual;
        // Hex is lowercase with no dashes and compared ordinally, so expectedHash must be 64
        // lowercase hex characters to match.
        using (SHA256 sha = SHA256.Create()) actual = BitConverter.ToString(sha.ComputeHash(payload)).Replace("-", "").ToLowerInvariant();
        if (!string.Equals(actual, expectedHash, StringComparison.Ordinal)) throw new InvalidDataException("Invalid package checksum. / Empreinte du paquet incorrecte.");
        // Hashing read to the end, so the stream is rewound before the zip reader uses it.
        payload.Position = 0;

        // Staging beside the target, in the same parent, makes the final Directory.Move a rename
        // within one folder; the GUID keeps parallel runs apart.
        string staged = Path.Combine(parent, ".al-mars-install-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(staged);
        try {
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // leaveOpen is true, so the caller's stream stays open after extraction.
            using (var archive = new ZipArchive(payload, ZipArchiveMode.Read, true)) {
                foreach (var entry in archive.Entries) {
                    // Every entry must sit under AL-MARS/; Substring(8) strips those eight
                    // characters, so AL-MARS/DOSBOX/DOSBOX-X.EXE becomes DOSBOX/DOSBOX-X.EXE, and
                    // the bare AL-MARS/ entry becomes empty and is skipped.
                    if (!entry.FullName.StartsWith("AL-MARS/", StringComparison.Ordinal)) throw new InvalidDataException("Invalid package root.");
                    string relative = entry.FullName.Substring(8);
                    if (relative.Length == 0) continue;
                    if (relative.Contains("\\") || relative.Contains(":") || relative.StartsWith("/") || relative.Contains("\0")) throw new InvalidDataException("Invalid package path.");
                    // The trailing slash is trimmed first so a folder entry like DOSBOX/ is judged
                    // by its real segments; empty segments (a//b), dot segments and names ending
                    // in a dot or space, which Windows path handling trims, are refused.
                    foreach (string part in relative.TrimEnd('/').Split('/')) {
                        if (part.Length == 0 || part == "." || part == ".." || part.EndsWith(".") || part.EndsWith(" ")) throw new InvalidDataException("Invalid package path.");
                    }
                    string dest = Path.GetFullPath(Path.Combine(staged, relative.Replace('/', Path.DirectorySeparatorChar)));
                    // After resolving, dest must lie strictly inside staged, and the
                    // case-insensitive set refuses two entries that resolve to one path, such as
                    // a/B.txt and A/b.txt.
                    if (!dest.StartsWith(staged + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase) || !seen.Add(dest)) throw new InvalidDataException("Duplicate or escaping package path.");
                    // Folder entries skip IsLoaderFile, whose empty-segment test would reject a
                    // name like DOSBOX/.
                    if (entry.FullName.EndsWith("/")) Directory.CreateDirectory(dest);
                    else {
                        if (!IsLoaderFile(relative)) throw new InvalidDataException("The package cannot replace game files or personal settings.");
                        // A file's parent folder may have no entry of its own in the archive.
                        Directory.CreateDirectory(Path.GetDirectoryName(dest));
                        // CreateNew throws if the file already exists, a second guard against
                        // duplicates.
                        using (Stream zip = entry.Open())
                        using (FileStream file = new FileStream(dest, FileMode.CreateNew, FileAccess.Write)) zip.CopyTo(file);
                    }
                }
            }
            // The package is accepted only if all five of these files were extracted.
            foreach (string required in new[] { "PLAY-AL-MARS.exe", "AL-MARS-LINK.EXE", "DOSBOX/DOSBOX-X.EXE", "BROWSER/INDEX.HTML", "LICENSES/SOURCES.TXT" })
                if (!File.Exists(Path.Combine(staged, required))) throw new InvalidDataException("Incomplete package: " + required);
            // Reached only after every check passed; once moved, staged no longer exists and the
            // finally block leaves the result alone.
            Directory.Move(staged, target);
            return target;
        } finally {
            // On any failure the partial staging folder is deleted.
            if (Directory.Exists(staged)) Directory.Delete(staged, true);
        }
    }

    /// <summary>
    /// A missing key passes; a key whose Owner value is absent or different throws, so another
    /// program's registration is not overwritten.
    /// </summary>
    internal static void CheckProtocolOwner(string registryPath = RegistryPath) {
        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(registryPath)) {
            if (key != null && !string.Equals(key.GetValue("Owner") as string, Owner, StringComparison.Ordinal))
                throw new IOException("The al-mars protocol belongs to another application. / Le protocole al-mars appartient à une autre application.");
        }
    }

    internal static void RegisterProtocol(string target, string registryPath = RegistryPath) {
        CheckProtocolOwner(registryPath);
        // CreateSubKey opens the key if present, so each value below is overwritten in place.
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(registryPath)) {
            key.SetValue("", "URL:AL-MARS Alien Legacy");
            // The empty URL Protocol value is what marks the key as a URL scheme handler for
            // Windows.
            key.SetValue("URL Protocol", "");
            key.SetValue("Owner", Owner);
            key.SetValue("InstallDirectory", Path.GetFullPath(target));
            // The executable path is quoted for spaces, and ,0 selects its first icon.
            using (RegistryKey icon = key.CreateSubKey("DefaultIcon")) icon.SetValue("", "\"" + Path.Combine(target, "PLAY-AL-MARS.exe") + "\",0");
            using (RegistryKey command = key.CreateSubKey(@"shell\open\command")) command.SetValue("", LaunchCommands.ProtocolCommand(target));
        }
    }

    /// <summary>
    /// Allow-list check for a root-relative, forward-slash path, with the same segment rules as
    /// Install; null, empty or trailing-slash names return false.
    /// </summary>
    internal static bool IsLoaderFile(string name) {
        if (string.IsNullOrEmpty(name) || name.Contains("\\") || name.Contains(":") || name.StartsWith("/")) return false;
        foreach (string part in name.Split('/')) {
            if (part.Length == 0 || part == "." || part == ".." || part.EndsWith(".") || part.EndsWith(" ") || part.IndexOf('\0') >= 0) return false;
        }
        // Upper-casing makes both lists case-insensitive, so play-al-mars.exe matches
        // PLAY-AL-MARS.EXE.
        string up = name.ToUpperInvariant();
        string ext = Path.GetExtension(up);
        // Extensions are checked before locations, so DOSBOX/dosbox-x.conf is refused even though
        // DOSBOX/ is an allowed folder.
        if (new[] { ".SAV", ".ISO", ".INI", ".CONF", ".CFG" }.Contains(ext)) return false;
        // The listed names count only at the root; anything under the four folders is accepted.
        return new[] { "PLAY.EXE", "PLAY-AL-MARS.EXE", "AL-MARS-LINK.EXE", "README.TXT", "BUGS.TXT", "AL-MARS-VERSION.JSON", "INSTALLER-NOTICE.TXT" }.Contains(up)
            || up.StartsWith("DOSBOX/") || up.StartsWith("DOSBOX074/") || up.StartsWith("BROWSER/") || up.StartsWith("LICENSES/");
    }

    /// <summary>
    /// Walks from path up to the drive root and throws if any existing component is a symbolic link
    /// or junction; missing components are skipped, so a not-yet-created path can be checked, and
    /// the loop ends when GetDirectoryName returns null at the root.
    /// </summary>
    internal static void EnsureNoReparse(string path) {
        path = Path.GetFullPath(path);
        while (!string.IsNullOrEmpty(path)) {
            if (File.Exists(path) || Directory.Exists(path))
                if ((File.GetAttributes(path) & FileAttributes.ReparsePoint) != 0) throw new IOException("Symbolic links and junctions are refused during installation. / Les liens symboliques et jonctions sont refusés pendant l’installation.");
            path = Path.GetDirectoryName(path);
        }
    }

    /// <summary>
    /// Returns the full path for name under root; the result must be strictly below root (root
    /// itself or ../x throws), and its whole chain is checked for reparse points, so callers also
    /// call it just to validate.
    /// </summary>
    private static string Inside(string root, string name) {
        root = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar);
        string path = Path.GetFullPath(Path.Combine(root, name.Replace('/', Path.DirectorySeparatorChar)));
        if (!path.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)) throw new InvalidDataException("Update path escapes the installation.");
        EnsureNoReparse(path);
        return path;
    }

    /// <summary>
    /// Same lowercase hex format as Install, so digests compare to expected and journal hashes by
    /// plain string equality.
    /// </summary>
    private static string Digest(string path) {
        using (FileStream stream = File.OpenRead(path))
        using (SHA256 sha = SHA256.Create()) return BitConverter.ToString(sha.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
    }

    /// <summary>
    /// Fails before any backup is made: a folder in the way, a read-only file, or a file another
    /// process holds open, which makes the FileShare.None open throw. A missing path passes.
    /// </summary>
    private static void CheckWritable(string path) {
        if (Directory.Exists(path)) throw new IOException("A loader file conflicts with a directory.");
        if (File.Exists(path)) {
            if ((File.GetAttributes(path) & FileAttributes.ReadOnly) != 0) throw new IOException("A loader file is read-only.");
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
        }
    }

    /// <summary>
    /// The source is consumed in both branches; File.Replace is given no backup name, so it keeps
    /// none.
    /// </summary>
    private static void ReplaceFile(string source, string destination) {
        Directory.CreateDirectory(Path.GetDirectoryName(destination));
        if (File.Exists(destination)) File.Replace(source, destination, null);
        else File.Move(source, destination);
    }

    /// <summary>
    /// Validates the journal before Restore trusts any path in it; the 1 MiB limit is checked
    /// before the file is read.
    /// </summary>
    private static UpdateJournal ReadJournal(string target) {
        string path = Inside(target, PendingFile);
        if (new FileInfo(path).Length > 1024 * 1024) throw new InvalidDataException("Invalid update recovery journal.");
        UpdateJournal journal = new JavaScriptSerializer().Deserialize<UpdateJournal>(File.ReadAllText(path));
        // Backup must be exactly UPDATE-BACKUPS/ plus one segment, and the file list must hold 1
        // to 2048 entries.
        if (journal == null || journal.Backup == null || !journal.Backup.StartsWith(BackupFolder + "/", StringComparison.Ordinal) || journal.Backup.Split('/').Length != 2 || journal.Files == null || journal.Files.Count == 0 || journal.Files.Count > 2048)
            throw new InvalidDataException("Invalid update recovery journal.");
        // Accepts only names shaped like those built during an update: a UTC timestamp and a
        // 32-digit lowercase hex GUID.
        if (!Regex.IsMatch(journal.Backup, @"^UPDATE-BACKUPS/\d{8}T\d{6}Z-[a-f0-9]{32}$"))
            throw new InvalidDataException("Invalid update backup path.");
        var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (UpdateFile file in journal.Files) {
            // Names are unique case-insensitively; the Inside calls only validate the live and
            // backup paths, and their results are discarded.
            if (!IsLoaderFile(file.Name) || !names.Add(file.Name)) throw new InvalidDataException("Invalid update recovery file.");
            Inside(target, file.Name); Inside(target, journal.Backup + "/" + file.Name);
        }
        return journal;
    }

    /// <summary>
    /// Works in two passes: the first changes nothing and aborts on a missing or altered backup, so
    /// recovery never leaves a mix of restored and unrestored files.
    /// </summary>
    private static void Restore(string target, UpdateJournal journal) {
        foreach (UpdateFile file in journal.Files) {
            string destination = Inside(target, file.Name);
            CheckWritable(destination);
            // Replaced files need a backup still hashing to OldSha256; a created file is kept, and
            // recovery stops, if it no longer hashes to NewSha256, while an absent created file is
            // fine.
            if (file.Existed) {
                string old = Inside(target, journal.Backup + "/" + file.Name);
                if (!File.Exists(old) || Digest(old) != file.OldSha256) throw new IOException("The old loader backup is missing or damaged.");
            } else if (File.Exists(destination) && Digest(destination) != file.NewSha256) throw new IOException("A newly created loader file has changed; recovery will not delete it.");
        }
        foreach (UpdateFile file in journal.Files) {
            string destination = Inside(target, file.Name);
            if (file.Existed) {
                // Copying to a temporary file and then swapping keeps the backup intact for
                // another attempt; the finally block removes the temporary file if ReplaceFile did
                // not consume it.
                string temporary = destination + ".restore-" + Guid.NewGuid().ToString("N");
                Directory.CreateDirectory(Path.GetDirectoryName(destination));
                try {
                    File.Copy(Inside(target, journal.Backup + "/" + file.Name), temporary);
                    ReplaceFile(temporary, destination);
                } finally { if (File.Exists(temporary)) File.Delete(temporary); }
            } else if (File.Exists(destination)) File.Delete(destination);
        }
    }

    internal static void ReturnToStable(string installer, ReleaseInfo release, string target) {
        ApplyChannelInstaller(installer, release, target, "stable");
    }

    /// <summary>
    /// The channel must be stable or beta and must equal the release's own channel.
    /// </summary>
    internal static void ApplyChannelInstaller(string installer, ReleaseInfo release, string target, string channel) {
        if ((channel != "stable" && channel != "beta") || ReleaseUpdates.ChannelOf(release) != channel) throw new InvalidDataException("Unexpected release channel.");
        byte[] data;
        using (FileStream input = File.OpenRead(installer)) {
            // After VerifyDownload runs on the open file, the stream is rewound and read fully
            // into memory.
            ReleaseUpdates.VerifyDownload(input, release); input.Position = 0;
            // The checked cast throws for files over int.MaxValue bytes; the loop handles short
            // reads, and a shortfall means the file ended early.
            data = new byte[checked((int)input.Length)];
            int offset = 0, read;
            while (offset < data.Length && (read = input.Read(data, offset, data.Length - offset)) > 0) offset += read;
            if (offset != data.Length) throw new IOException("Incomplete channel installer.");
        }
        string hash, version; byte[] package;
        AppDomainSetup setup = new AppDomainSetup();
        setup.ApplicationBase = Path.GetDirectoryName(typeof(ChannelPackageReader).Assembly.Location);
        // Each call gets a fresh, uniquely named AppDomain rooted at this assembly's folder, which
        // receives the bytes through SetData and is unloaded in the finally block.
        AppDomain reader = AppDomain.CreateDomain("AL-MARS-Package-" + Guid.NewGuid().ToString("N"), null, setup);
        try {
            reader.SetData("VerifiedInstaller", data);
            // ToArray brings the answer across in one call: Mono's Stream.Read does not copy a
            // buffer back from another AppDomain.
            using (Stream response = new MemoryStream(((MemoryStream)reader.CreateInstanceFromAndUnwrap(
                typeof(ChannelPackageReader).Assembly.Location, typeof(ChannelPackageReader).FullName)).ToArray())) {
                using (BinaryReader binary = new BinaryReader(response)) {
                    // The reply size is capped at the package limit plus 4096 bytes before any
                    // parsing.
                    if (response.Length > 104857600L + 4096L) throw new InvalidDataException("Oversized package response.");
                    // The first string is the installer's BuildInfo.PayloadSha256, the expected hash for Update.
                    hash = binary.ReadString(); version = binary.ReadString();
                    // The reply is two length-prefixed strings, an Int32 length and that many
                    // bytes, and it must end exactly there: a length of 10 with 9 bytes left, or
                    // trailing bytes, is rejected.
                    int length = binary.ReadInt32();
                    if (length < 0 || length > 104857600L) throw new InvalidDataException("Invalid package length.");
                    package = binary.ReadBytes(length);
                    if (package.Length != length || response.Position != response.Length) throw new InvalidDataException("Incomplete package response.");
                }
            }
        } finally { AppDomain.Unload(reader); }
        // The reported version must equal the release's.
        if (version != release.Version) throw new InvalidDataException("Channel installer version mismatch.");
        using (MemoryStream stream = new MemoryStream(package, false)) {
            using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Read, true)) {
                // The payload's own AL-MARS-VERSION.JSON must exist, be at most 16384 bytes
                // uncompressed and name the same version and channel, so release, reply and
                // payload all agree.
                ZipArchiveEntry metaEntry = zip.GetEntry("AL-MARS/AL-MARS-VERSION.JSON");
                if (metaEntry == null || metaEntry.Length > 16384) throw new InvalidDataException("Channel version metadata missing.");
                using (StreamReader metaReader = new StreamReader(metaEntry.Open())) {
                    ReleaseInfo payloadMeta = new JavaScriptSerializer().Deserialize<ReleaseInfo>(metaReader.ReadToEnd());
                    if (payloadMeta == null || payloadMeta.Version != release.Version || ReleaseUpdates.ChannelOf(payloadMeta) != channel)
                        throw new InvalidDataException("Channel payload version mismatch.");
                }
            }
            // Rewound for Update; allowChannelSwitch lets the version go down when the channel
            // changes.
            stream.Position = 0; Update(stream, target, hash, null, true);
        }
    }

    /// <summary>
    /// Returns false when there is no journal; if Restore throws, the journal stays and the next
    /// call retries.
    /// </summary>
    internal static bool RecoverPending(string target) {
        EnsureNoReparse(target);
        if (!File.Exists(Inside(target, PendingFile))) return false;
        UpdateJournal journal = ReadJournal(target);
        Restore(target, journal); File.Delete(Inside(target, PendingFile));
        return true;
    }

    /// <summary>
    /// Returns the backup folder, or null when nothing differs; the installation must contain one
    /// of the two launchers.
    /// </summary>
    internal static string Update(Stream payload, string target, string expectedHash, Action<int> afterReplace = null, bool allowChannelSwitch = false) {
        target = Path.GetFullPath(target).TrimEnd(Path.DirectorySeparatorChar);
        EnsureNoReparse(target);
        if (!Directory.Exists(target) || (!File.Exists(Inside(target, "PLAY-AL-MARS.exe")) && !File.Exists(Inside(target, "PLAY.EXE"))))
            throw new IOException("The registered AL-MARS installation is missing.");
        string key;
        // Hashing the upper-cased full path gives paths differing only in case one mutex; Local\
        // limits it to the current session.
        using (SHA256 sha = SHA256.Create()) key = "Local\\AL-MARS-UPDATE-" + BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(target.ToUpperInvariant()))).Replace("-", "");
        using (Mutex mutex = new Mutex(false, key)) {
            bool locked;
            // WaitOne(0) does not wait, so a concurrent update fails at once; an abandoned mutex
            // still passes ownership to this thread, and its leftovers are handled by journal
            // recovery.
            try { locked = mutex.WaitOne(0); }
            catch (AbandonedMutexException) { locked = true; }
            if (!locked) throw new IOException("Another AL-MARS update is running.");
            try { return UpdateLocked(payload, target, expectedHash, afterReplace, allowChannelSwitch); }
            finally { mutex.ReleaseMutex(); }
        }
    }

    private static string UpdateLocked(Stream payload, string target, string expectedHash, Action<int> afterReplace, bool allowChannelSwitch) {
        // Finishes undoing any interrupted update first; otherwise the journal's CreateNew open
        // would fail and the diff would compare half-updated files.
        RecoverPending(target);
        string staged = Path.Combine(Path.GetDirectoryName(target), ".al-mars-update-" + Guid.NewGuid().ToString("N"));
        try {
            Install(payload, staged, expectedHash);
            ReleaseInfo candidate = ReleaseUpdates.ReadLocal(staged);
            if (candidate == null) throw new InvalidDataException("The update has no version information.");
            ReleaseInfo current = ReleaseUpdates.ReadLocal(target);
            // A lower parsed candidate version throws unless channel switching is allowed and the
            // channels differ; no local version skips the check.
            if (current != null && ReleaseUpdates.ParseVersion(candidate.Version) < ReleaseUpdates.ParseVersion(current.Version)
                && !(allowChannelSwitch && ReleaseUpdates.ChannelOf(current) != ReleaseUpdates.ChannelOf(candidate)))
                throw new IOException("An older installer cannot downgrade AL-MARS. / Un ancien installateur ne peut pas rétrograder AL-MARS.");
            var files = new List<UpdateFile>();
            // Each staged file is listed only if new or its hash differs; files only in the target
            // are left untouched.
            foreach (string path in Directory.GetFiles(staged, "*", SearchOption.AllDirectories)) {
                // Drops the staging folder and separator, turning ...\DOSBOX\DOSBOX-X.EXE into
                // DOSBOX/DOSBOX-X.EXE.
                string name = path.Substring(staged.Length + 1).Replace('\\', '/');
                if (!IsLoaderFile(name)) throw new InvalidDataException("The update contains personal files.");
                string destination = Inside(target, name); string newHash = Digest(path); bool existed = File.Exists(destination); string oldHash = existed ? Digest(destination) : null;
                if (!existed || oldHash != newHash) files.Add(new UpdateFile { Name = name, Existed = existed, OldSha256 = oldHash, NewSha256 = newHash });
            }
            if (files.Count == 0) return null;
            // The version file sorts last (key 1 against 0), so it changes only after every other
            // file; the rest go by name.
            files = files.OrderBy(item => string.Equals(item.Name, "AL-MARS-VERSION.JSON", StringComparison.OrdinalIgnoreCase) ? 1 : 0)
                        .ThenBy(item => item.Name, StringComparer.OrdinalIgnoreCase).ToList();
            // All writability checks finish before any backup; the launcher paths are checked even
            // if unchanged, so a running launcher blocks the update, while missing ones pass.
            foreach (var item in files) CheckWritable(Inside(target, item.Name));
            foreach (string required in new[] { "PLAY.EXE", "PLAY-AL-MARS.exe", "AL-MARS-LINK.EXE", @"DOSBOX/DOSBOX-X.EXE" }) CheckWritable(Inside(target, required));

            string backup = BackupFolder + "/" + DateTime.UtcNow.ToString("yyyyMMddTHHmmssZ") + "-" + Guid.NewGuid().ToString("N");
            string backupRoot = Inside(target, backup);
            Directory.CreateDirectory(backupRoot);
            foreach (var item in files.Where(item => item.Existed)) {
                string copy = Inside(target, backup + "/" + item.Name);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(Inside(target, item.Name), copy);
                // Flush(true) forces the copy to disk before rehashing shows it matches the
                // journal's OldSha256.
                using (var stream = new FileStream(copy, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) stream.Flush(true);
                if (Digest(copy) != item.OldSha256) throw new IOException("Backup verification failed.");
            }
            var journal = new UpdateJournal { Backup = backup, PreviousVersion = current == null ? null : current.Version, Version = candidate.Version, Files = files };
            string json = new JavaScriptSerializer().Serialize(journal);
            // This copy stays with the backup; recovery reads only UPDATE-PENDING.JSON.
            File.WriteAllText(Path.Combine(backupRoot, "UPDATE-INFO.JSON"), json);
            // The complete recovery path is on disk before the first live loader file changes.
            using (var pending = new FileStream(Inside(target, PendingFile), FileMode.CreateNew, FileAccess.Write, FileShare.None)) {
                // CreateNew refuses an existing journal, and Flush(true) writes it to disk before
                // any replacement.
                byte[] bytes = Encoding.UTF8.GetBytes(json); pending.Write(bytes, 0, bytes.Length); pending.Flush(true);
            }

            try {
                int replaced = 0;
                foreach (var item in files) {
                    ReplaceFile(Inside(staged, item.Name), Inside(target, item.Name));
                    // The callback gets a 1-based running count: 1, 2, 3 for three files.
                    if (afterReplace != null) afterReplace(++replaced);
                }
                // Hashes are checked only after every file is replaced, and the journal is removed
                // only on success.
                foreach (var item in files) if (Digest(Inside(target, item.Name)) != item.NewSha256) throw new IOException("Installed update verification failed.");
                File.Delete(Inside(target, PendingFile));
            } catch (Exception original) {
                // If restoring fails, the journal and backup remain for RecoverPending, and both
                // exceptions are kept.
                try { Restore(target, journal); File.Delete(Inside(target, PendingFile)); }
                catch (Exception recovery) { throw new IOException("Update stopped. Keep the backup and retry after closing PLAY-AL-MARS.exe and the game. / Mise à jour interrompue. Garde la sauvegarde et réessaie après avoir fermé PLAY-AL-MARS.exe et le jeu.", new AggregateException(original, recovery)); }
                throw new IOException("Update stopped; the previous loader was restored. / Mise à jour interrompue; l’ancien lanceur a été rétabli.", original);
            }
            return backupRoot;
        } finally {
            // Replaced files were moved out of staging, so only unchanged or leftover files are
            // deleted here.
            if (Directory.Exists(staged)) Directory.Delete(staged, true);
        }
    }
}
