/*
 * Patches a recognised game executable in the memory of a separately launched process, leaving the
 * file on disk unchanged. Run hashes the executable, picks the matching patch group built from the
 * embedded table, writes a config holding a loopback port, starts the launcher and accepts its
 * connection. It then drives the launcher through Command, a numbered request and reply exchange
 * over that socket. Once a recognisable state appears, FindImage locates the program image in a
 * memory dump, WriteMemory writes the replacement bytes and a second dump verifies them. The
 * file's hash is checked again after patching and after the process ends, and every step goes to a
 * session log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Windows.Forms;

namespace EmulatorPatch
{
    /// <summary>
    /// Each instance holds the state of one Run: the socket streams and the command counter only
    /// become valid after the connection is accepted, so Command and WriteMemory must not be called
    /// before that point in Run.
    /// </summary>
    sealed class GamePatcher
    {
        private StreamReader reader;
        private StreamWriter writer;
        private StreamWriter log;
        /// <summary>
        /// Incremented by every Command call; the number is echoed in the reply framing, so a reply
        /// that belongs to an earlier command cannot be taken for the current one.
        /// </summary>
        private int sequence;
        /// <summary>
        /// UI callback taken from Run's show argument; Log passes text to it only when asked to
        /// show it.
        /// </summary>
        private Action<string> coordinates;

        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "GetShortPathName", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern uint GetShortPathName(string path, System.Text.StringBuilder result, uint size);

        /// <summary>
        /// Returns a path that can go into the plain-text config. The Windows short form is
        /// requested first, and the original path is used if that call returns 0. Any character
        /// left above 127 raises IOException, and so does a quote or a line break, since the value
        /// is spliced into config text.
        /// </summary>
        private static string AsciiPath(string path)
        {
            var result = new System.Text.StringBuilder(4096);
            string value = GetShortPathName(path, result, 4096) > 0 ? result.ToString() : path;
            foreach (char c in value)
                if (c > 127)
                    throw new IOException(App.Localization.StringTable.Text0());
            if (value.IndexOf('"') >= 0 || value.IndexOf('\n') >= 0 || value.IndexOf('\r') >= 0)
                throw new IOException(App.Localization.StringTable.Text1());
            return value;
        }

        /// <summary>
        /// Hashes the whole file and returns BitConverter's hex text, after the string-table
        /// replacement, in lower case; Run compares this form directly with the strings in each
        /// group's Hashes.
        /// </summary>
        private static string Sha256(string path)
        {
            using (var stream = File.OpenRead(path))
            using (var sha256 = System.Security.Cryptography.SHA256.Create())
                return BitConverter.ToString(sha256.ComputeHash(stream)).Replace(App.Localization.StringTable.Text2(), App.Localization.StringTable.Text3()).ToLowerInvariant();
        }

        private static byte[] HexBytes(string value)
        {
            var bytes = new byte[value.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(value.Substring(i * 2, 2), 16);
            return bytes;
        }

        /// <summary>
        /// Bounds-checked comparison: an offset that is negative, or that leaves too little room
        /// for the needle, returns false instead of throwing, so callers can probe any candidate
        /// position. For 10 bytes of data and a 4-byte needle, offsets 0 through 6 are compared and
        /// offset 7 returns false.
        /// </summary>
        internal static bool SequenceAt(byte[] data, int offset, byte[] needle)
        {
            if (offset < 0 || offset > data.Length - needle.Length)
                return false;
            for (int i = 0; i < needle.Length; i++)
                if (data[offset + i] != needle[i])
                    return false;
            return true;
        }

        /// <summary>
        /// Builds one group per embedded table entry and copies its accepted hashes. Only the
        /// sections whose kind the options enable are added, so a group can end up with fewer
        /// sites, or none, depending on the options.
        /// </summary>
        private static List<PatchGroup> Targets(PlayOptions options)
        {
            var result = new List<PatchGroup>();
            PatchGroup target = null;
            foreach (EmbeddedTable.TableEntry definition in EmbeddedTable.GetEntries())
            {
                target = new PatchGroup { Name = definition.Name };
                target.Hashes.AddRange(definition.Hashes);
                result.Add(target);
                foreach (EmbeddedTable.TableSection patch in definition.Sections)
                    if (options.Enables(patch.Kind))
                        target.Sites.Add(new PatchSite { Offset = patch.Start, SearchBytes = patch.Key, ReplaceBytes = patch.Payload, Label = patch.Tag });
            }
            return result;
        }

        /// <summary>
        /// Each log line is stamped in UTC and flushed at once, so the file is complete even when
        /// the run ends in an exception; passing false for show keeps detail lines out of the UI
        /// callback.
        /// </summary>
        private void Log(string text, bool show = true)
        {
            if (log != null)
            {
                log.WriteLine(DateTime.UtcNow.ToString(App.Localization.StringTable.Text4()) + App.Localization.StringTable.Text5() + text);
                log.Flush();
            }
            if (show && coordinates != null)
                coordinates(text);
        }

        /// <summary>
        /// Sends one numbered command and collects reply lines until the line that closes this
        /// number arrives. For the third command the counter becomes 3, the request carries 3, and
        /// reading stops at the terminator built with 3. If the stream ends first, or the collected
        /// text does not open with the header for the same number, IOException reports both the
        /// command and the full reply.
        /// </summary>
        private string Command(string text)
        {
            int current = sequence = sequence + 1;
            writer.WriteLine(App.Localization.StringTable.Text6() + current + App.Localization.StringTable.Text5() + text);
            writer.Flush();
            var sb = new System.Text.StringBuilder();
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                sb.AppendLine(line);
                if (line == App.Localization.StringTable.Text7() + current)
                    break;
            }
            string result = sb.ToString();
            if (line == null || !result.StartsWith(App.Localization.StringTable.Text8() + current + App.Localization.StringTable.Text9()))
                throw new IOException(App.Localization.StringTable.Text10() + text + App.Localization.StringTable.Text11() + result);
            return result;
        }

        /// <summary>
        /// Finds the start offset of the program image in a dump. Each position where the first
        /// site's original or patched bytes occur gives a candidate base equal to that position
        /// minus the site's offset. The candidate is kept only if every site shows either its
        /// original or its patched bytes, so a partly or fully patched image is still found. With a
        /// first-site offset of 0x40 and a hit at 0x1040, the candidate is 0x1000, and a site at
        /// offset 0x80 is checked at 0x1080.
        /// </summary>
        private static int FindImage(byte[] data, PatchGroup target)
        {
            PatchSite first = target.Sites[0];
            int found = -1;
            for (int i = 0; i <= data.Length - first.SearchBytes.Length; i++)
            {
                if (SequenceAt(data, i, first.SearchBytes) || SequenceAt(data, i, first.ReplaceBytes))
                {
                    // A hit that lies earlier than the first site's offset would put the image
                    // start before the dump, so it is skipped.
                    int candidate = i - first.Offset;
                    if (candidate < 0)
                        continue;
                    bool compatible = true;
                    foreach (PatchSite site in target.Sites)
                        if (!(SequenceAt(data, candidate + site.Offset, site.SearchBytes) || SequenceAt(data, candidate + site.Offset, site.ReplaceBytes)))
                        {
                            compatible = false;
                            break;
                        }
                    if (compatible)
                    {
                        // Several hits can lead to the same base, so only a second, different base
                        // counts as ambiguous; when nothing matches, -1 is returned.
                        if (found >= 0 && found != candidate)
                            throw new IOException(App.Localization.StringTable.Text12());
                        found = candidate;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Writes the bytes in chunks of at most 32, one command per chunk, each addressed at start
        /// plus the chunk's offset. 70 bytes at 0x5000 become writes at 0x5000, 0x5020 and 0x5040
        /// of 32, 32 and 6 bytes. A reply without the expected acknowledgement raises IOException,
        /// and any earlier chunks stay written.
        /// </summary>
        private void WriteMemory(int start, byte[] bytes)
        {
            for (int offset = 0; offset < bytes.Length; offset += 32)
            {
                var line = new System.Text.StringBuilder(App.Localization.StringTable.Text13() + (start + offset).ToString(App.Localization.StringTable.Text14()));
                for (int i = offset; i < Math.Min(offset + 32, bytes.Length); i++)
                    line.Append(App.Localization.StringTable.Text15() + bytes[i].ToString(App.Localization.StringTable.Text16()) + App.Localization.StringTable.Text17());
                if (!Command(line.ToString()).Contains(App.Localization.StringTable.Text18()))
                    throw new IOException(App.Localization.StringTable.Text19());
            }
        }

        /// <summary>
        /// Assembles the launcher config from the port and the game directory. An ISO path is added
        /// when one is set, otherwise a CD directory when that is set, otherwise neither; the probe
        /// flags choose between alternative fragments. Every path passes through AsciiPath, so an
        /// unusable path fails here, before the launcher starts.
        /// </summary>
        private string Config(PreparedGame prepared, PlayOptions options, int port)
        {
            var sb = new System.Text.StringBuilder(App.Localization.StringTable.Text20() + (options.HeadlessProbe ? App.Localization.StringTable.Text22() : App.Localization.StringTable.Text21()) + App.Localization.StringTable.Text23());
            sb.Append(App.Localization.StringTable.Text24() + port + App.Localization.StringTable.Text11());
            sb.Append(App.Localization.StringTable.Text25() + (options.Probe ? App.Localization.StringTable.Text27() : App.Localization.StringTable.Text26()) + App.Localization.StringTable.Text28() + AsciiPath(prepared.GameDirectory) + App.Localization.StringTable.Text29());
            if (!String.IsNullOrEmpty(prepared.IsoPath))
                sb.Append(App.Localization.StringTable.Text30() + AsciiPath(prepared.IsoPath) + App.Localization.StringTable.Text31());
            else if (!String.IsNullOrEmpty(prepared.CdDirectory))
                sb.Append(App.Localization.StringTable.Text32() + AsciiPath(prepared.CdDirectory) + App.Localization.StringTable.Text33());
            sb.Append(App.Localization.StringTable.Text34());
            return sb.ToString();
        }

        /// <summary>
        /// Returns 0 on success, including the PrepareOnly early return, and 1 after any exception;
        /// the exception is logged and shown, and a launched process that is still running is
        /// killed.
        /// </summary>
        public int Run(PlayOptions options, Action<string> show)
        {
            System.Diagnostics.Process process = null;
            System.Net.Sockets.TcpListener listener = null;
            System.Net.Sockets.TcpClient client = null;
            string edited = null;
            coordinates = show;
            try
            {
                PreparedGame prepared = GameImport.Prepare(Path.GetFullPath(options.Root), options.Input, show);
                if (options.Game != null)
                    prepared.GameDirectory = Path.GetFullPath(options.Game);
                if (options.Iso != null)
                    prepared.IsoPath = Path.GetFullPath(options.Iso);
                string gameExe = Path.Combine(prepared.GameDirectory, App.Localization.StringTable.Text35());
                string before = Sha256(gameExe);
                PatchGroup matched = null;
                // When more than one group lists the hash, the last one in table order is used,
                // because the loop keeps overwriting matched.
                foreach (PatchGroup candidate in Targets(options))
                    if (candidate.Hashes.Contains(before))
                        matched = candidate;
                if (matched == null)
                    throw new IOException(App.Localization.StringTable.Text36());
                // Save repair runs before the PrepareOnly check, so it happens even when nothing
                // is launched.
                SaveRepairer.RepairDirectory(prepared.GameDirectory, matched.Name, show);
                if (options.PrepareOnly)
                {
                    show(App.Localization.StringTable.Text37() + matched.Name + App.Localization.StringTable.Text38());
                    return 0;
                }
                string patchLauncher = Path.Combine(options.Root, App.Localization.StringTable.Text39(), App.Localization.StringTable.Text40());
                if (!File.Exists(patchLauncher))
                    throw new FileNotFoundException(App.Localization.StringTable.Text41());
                // Without an explicit session, each run gets a new GUID-named folder under the
                // temp directory; the launcher runs with this folder as its working directory, and
                // the report and dump files below are read from it.
                string session = options.Session != null ? Path.GetFullPath(options.Session) : Path.Combine(Path.GetTempPath(), App.Localization.StringTable.Text42(), Guid.NewGuid().ToString(App.Localization.StringTable.Text43()));
                Directory.CreateDirectory(session);
                log = new StreamWriter(Path.Combine(session, App.Localization.StringTable.Text44()), false, new UTF8Encoding(false));
                Log(App.Localization.StringTable.Text45() + matched.Name + App.Localization.StringTable.Text46() + before, false);
                Log(App.Localization.StringTable.Text47() + (options.ExplorationNoDayCost ? App.Localization.StringTable.Text49() : App.Localization.StringTable.Text48()), false);
                Log(App.Localization.StringTable.Text50(), true);
                // Port 0 lets the system pick a free loopback port; the real number is read back
                // and written into the config.
                listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
                listener.Start();
                int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
                File.WriteAllText(Path.Combine(session, App.Localization.StringTable.Text51()), Config(prepared, options, port), new UTF8Encoding(false));
                var requested = new System.Diagnostics.ProcessStartInfo(patchLauncher, App.Localization.StringTable.Text52() + (options.HeadlessProbe ? App.Localization.StringTable.Text53() : App.Localization.StringTable.Text3()));
                requested.WorkingDirectory = session;
                requested.UseShellExecute = false;
                if (options.Probe)
                    requested.EnvironmentVariables[App.Localization.StringTable.Text54()] = App.Localization.StringTable.Text55();
                process = System.Diagnostics.Process.Start(requested);
                var timer = System.Diagnostics.Stopwatch.StartNew();
                // Polls every 100 ms for the incoming connection, and gives up after 30 seconds or
                // as soon as the process exits.
                while (!listener.Pending())
                {
                    if (process.HasExited || timer.ElapsedMilliseconds > 30000)
                        throw new IOException(App.Localization.StringTable.Text56());
                    System.Threading.Thread.Sleep(100);
                }
                // Only one connection is accepted; the listener is then stopped and set to null,
                // so finally does not stop it a second time.
                client = listener.AcceptTcpClient();
                listener.Stop();
                listener = null;
                // With these timeouts, a Command read or write that stalls fails after 15 seconds
                // instead of blocking forever.
                client.ReceiveTimeout = 15000;
                client.SendTimeout = 15000;
                reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { NewLine = App.Localization.StringTable.Text11() };
                Command(App.Localization.StringTable.Text57());
                var original = File.ReadAllBytes(gameExe);
                // Offset built from three little-endian 16-bit header words: the words at 8 and 22
                // are each multiplied by 16, and the word at 20 is added as is. The values 0x20,
                // 0x100 and 0x10 give 0x200 + 0x1000 + 0x10 = 0x1210. The 16 bytes at that offset
                // are the fingerprint looked for below.
                int imageBase = BitConverter.ToUInt16(original, 8) * 16 + BitConverter.ToUInt16(original, 22) * 16 + BitConverter.ToUInt16(original, 20);
                var sample = new byte[16];
                Array.Copy(original, imageBase, sample, 0, 16);
                string realReport = Path.Combine(session, App.Localization.StringTable.Text58());
                bool match = false;
                timer.Restart();
                // For up to 10 seconds, every 250 ms, the state is checked two ways: a report file
                // that begins with the sample, or a reply that contains both marker texts. After
                // each failed check, the same follow-up command used by the later loops is sent.
                while (!match && timer.ElapsedMilliseconds < 10000)
                {
                    System.Threading.Thread.Sleep(250);
                    Command(App.Localization.StringTable.Text59());
                    Command(App.Localization.StringTable.Text60());
                    match = File.Exists(realReport) && SequenceAt(File.ReadAllBytes(realReport), 0, sample);
                    if (!match)
                    {
                        string real = Command(App.Localization.StringTable.Text61());
                        match = real.Contains(App.Localization.StringTable.Text62()) && real.Contains(App.Localization.StringTable.Text63());
                    }
                    if (!match)
                        Command(App.Localization.StringTable.Text64());
                }
                // The report file is removed whether or not a match was found, so a leftover copy
                // cannot satisfy the check in a later run that shares this session folder.
                if (File.Exists(realReport))
                    File.Delete(realReport);
                if (!match)
                    throw new IOException(App.Localization.StringTable.Text65());
                Log(App.Localization.StringTable.Text66(), false);
                Command(App.Localization.StringTable.Text64());
                timer.Restart();
                int loadBase = -1;
                edited = Path.Combine(session, App.Localization.StringTable.Text67());
                // Waits up to 90 seconds, checking every 2 seconds, for both marker texts; only
                // then is a new dump requested and searched. The old dump is deleted first, so
                // File.Exists reflects only the dump from this command.
                while (loadBase < 0 && timer.ElapsedMilliseconds < 90000)
                {
                    System.Threading.Thread.Sleep(2000);
                    if (process.HasExited)
                        throw new IOException(App.Localization.StringTable.Text68());
                    Command(App.Localization.StringTable.Text59());
                    string memory = Command(App.Localization.StringTable.Text61());
                    if (memory.Contains(App.Localization.StringTable.Text62()) && memory.Contains(App.Localization.StringTable.Text63()))
                    {
                        if (File.Exists(edited))
                            File.Delete(edited);
                        Command(App.Localization.StringTable.Text69());
                        int found = File.Exists(edited) ? FindImage(File.ReadAllBytes(edited), matched) : -1;
                        if (found >= 0)
                            loadBase = found + 0x100000;
                    }
                    if (loadBase < 0)
                        Command(App.Localization.StringTable.Text64());
                }
                if (loadBase < 0)
                    throw new IOException(App.Localization.StringTable.Text70());
                Log(App.Localization.StringTable.Text71() + loadBase.ToString(App.Localization.StringTable.Text14()), false);
                // Sites are written from the last one to the first.
                for (int index = matched.Sites.Count - 1; index >= 0; index--)
                    WriteMemory(loadBase + matched.Sites[index].Offset, matched.Sites[index].ReplaceBytes);
                // A second dump confirms that each site now holds its replacement bytes. On a
                // mismatch, this dump is kept under a separate name in the session folder, and the
                // error names the site's label and address.
                Command(App.Localization.StringTable.Text69());
                var afterBytes = File.ReadAllBytes(edited);
                foreach (PatchSite site in matched.Sites)
                    if (!SequenceAt(afterBytes, loadBase - 0x100000 + site.Offset, site.ReplaceBytes))
                    {
                        File.Copy(edited, Path.Combine(session, App.Localization.StringTable.Text72()), true);
                        throw new IOException(App.Localization.StringTable.Text73() + site.Label + App.Localization.StringTable.Text74() + (loadBase + site.Offset).ToString(App.Localization.StringTable.Text14()) + App.Localization.StringTable.Text75());
                    }
                File.Delete(edited);
                // The executable on disk must still hash as it did before, because the patch goes
                // into the process's memory only.
                if (Sha256(gameExe) != before)
                    throw new IOException(App.Localization.StringTable.Text76());
                Log(App.Localization.StringTable.Text77(), false);
                Command(App.Localization.StringTable.Text64());
                Log(App.Localization.StringTable.Text78(), true);
                if (options.Probe)
                {
                    // The wait is clamped to between 1 and 30 seconds: a ProbeSeconds of 0 waits 1
                    // second, and 45 waits 30.
                    System.Threading.Thread.Sleep(Math.Max(1, Math.Min(30, options.ProbeSeconds)) * 1000);
                    if (process.HasExited)
                        throw new IOException(App.Localization.StringTable.Text79());
                    Command(App.Localization.StringTable.Text59());
                    Log(App.Localization.StringTable.Text80() + Command(App.Localization.StringTable.Text81()), false);
                    Log(App.Localization.StringTable.Text82() + Command(App.Localization.StringTable.Text83()), false);
                    Log(App.Localization.StringTable.Text84() + Command(App.Localization.StringTable.Text85()), false);
                    Command(App.Localization.StringTable.Text86());
                    var location = File.ReadAllBytes(Path.Combine(session, App.Localization.StringTable.Text87()));
                    // The first byte of this session file is logged, and the value 3 triggers a
                    // further text capture.
                    Log(App.Localization.StringTable.Text88() + location[0].ToString(App.Localization.StringTable.Text16()), false);
                    if (location[0] == 3)
                    {
                        Command(App.Localization.StringTable.Text89());
                        var text = File.ReadAllBytes(Path.Combine(session, App.Localization.StringTable.Text90()));
                        var chars = new System.Text.StringBuilder();
                        // The capture is read as byte pairs, keeping the first byte of each pair.
                        // Control and non-ASCII values become spaces, and a line break follows
                        // every 80 kept characters, when i is 158, 318 and so on.
                        for (int i = 0; i + 1 < text.Length; i += 2)
                        {
                            chars.Append(text[i] < 32 || text[i] >= 127 ? ' ' : (char)text[i]);
                            if (i % 160 == 158)
                                chars.AppendLine();
                        }
                        Log(App.Localization.StringTable.Text91() + chars, false);
                    }
                    // In probe mode the process is killed after sampling; otherwise Run blocks
                    // until the process ends by itself.
                    process.Kill();
                    process.WaitForExit();
                }
                else
                    process.WaitForExit();
                // The hash is checked again after the process ends, so a change to the file during
                // the run is reported as a failure.
                if (Sha256(gameExe) != before)
                    throw new IOException(App.Localization.StringTable.Text92());
                Log(App.Localization.StringTable.Text93(), true);
                return 0;
            }
            catch (Exception exception)
            {
                Log(App.Localization.StringTable.Text94() + exception.Message, true);
                if (process != null && !process.HasExited)
                {
                    process.Kill();
                    process.WaitForExit();
                }
                return 1;
            }
            finally
            {
                // Cleanup runs on every path. A leftover dump is removed, the socket is closed and
                // the log is disposed; the listener is stopped here only when the failure came
                // before the connection was accepted.
                if (edited != null && File.Exists(edited)) File.Delete(edited);
                if (client != null) client.Close();
                if (listener != null) listener.Stop();
                if (log != null) log.Dispose();
            }
        }

        /// <summary>
        /// One patch location. Offset counts from the image start found by FindImage, SearchBytes
        /// are the expected original bytes, ReplaceBytes are the bytes written, and Label names the
        /// site in error messages.
        /// </summary>
        private sealed class PatchSite
        {
            public int Offset;
            public byte[] SearchBytes;
            public byte[] ReplaceBytes;
            public string Label;
        }

        /// <summary>
        /// Patches for one executable: Hashes holds the strings compared with Sha256's output, and
        /// Sites holds the locations the options enabled.
        /// </summary>
        private sealed class PatchGroup
        {
            public string Name;
            public List<string> Hashes = new List<string>();
            public List<PatchSite> Sites = new List<PatchSite>();
        }
    }
}
