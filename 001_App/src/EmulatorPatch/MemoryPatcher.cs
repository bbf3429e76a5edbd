/*
 * Finds AL.EXE's code image inside the guest RAM of the emulator that this launcher started, then
 * either writes the manifest's fixes there or only confirms the original bytes. Locate polls Find
 * until it sees exactly one complete image, and records in a PatchResult the RAM base, the image
 * offset and the host address of each selected section. Apply suspends every emulator thread, runs
 * Find again and writes each section with a read-back check. Every access goes through Use, which
 * binds a result to one process id and start time and rechecks the RAM region. Read keeps each
 * access inside that region, and the ring readers use the mailbox offset to copy the game's
 * coordinate buffers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace EmulatorPatch
{
    /// <summary>
    /// Verifies and patches the game image inside the emulator process that this launcher started.
    /// Windows only: every call goes to kernel32. The guest RAM is the emulator's private committed
    /// read/write region whose BIOS area holds the reset jump and date at linear 0xFFFF0; the game
    /// image is the one place in it where every manifest section of the edition holds its Key (or
    /// already its Payload) at its Start.
    /// </summary>
    static class MemoryPatcher
    {
        /// <summary>
        /// AddressBase is the host address of guest linear 0, SegmentBaseOffset is the image's
        /// distance from it, and Segments[i] is the host address of Sections[i], equal to
        /// AddressBase + SegmentBaseOffset + Start. Image holds every section of the edition, and
        /// Sections only the selected ones.
        /// </summary>
        internal sealed class PatchResult
        {
            public string Version;
            public int BlockCount;
            public List<long> Segments = new List<long>();
            public long SegmentBaseOffset;
            public long AddressBase;
            // The owner process, the guest RAM's end, whether Sections (at Segments) were written, and
            // every section of the edition, which together locate the image.
            internal int ProcessId; internal DateTime Started; internal long RegionEnd; internal bool Written;
            internal List<EmbeddedTable.TableSection> Sections = new List<EmbeddedTable.TableSection>(), Image = new List<EmbeddedTable.TableSection>();
        }

        [StructLayout(LayoutKind.Sequential)] struct MemoryInfo { public IntPtr BaseAddress, AllocationBase; public uint AllocationProtect; public IntPtr RegionSize; public uint State, Protect, Type; }
        [StructLayout(LayoutKind.Sequential)] struct ThreadEntry { public int Size, Usage, ThreadId, OwnerProcessId, BasePriority, DeltaPriority, Flags; }
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)] struct ProcessEntry { public int Size, Usage, ProcessId; public IntPtr HeapId; public int ModuleId, Threads, ParentProcessId, BasePriority, Flags; [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)] public string ExeFile; }
        [DllImport("kernel32.dll", SetLastError = true)] static extern IntPtr OpenProcess(int access, bool inherit, int processId);
        [DllImport("kernel32.dll", SetLastError = true)] static extern IntPtr VirtualQueryEx(IntPtr process, IntPtr address, out MemoryInfo info, IntPtr length);
        [DllImport("kernel32.dll", SetLastError = true)] static extern bool ReadProcessMemory(IntPtr process, IntPtr address, byte[] buffer, IntPtr size, out IntPtr done);
        [DllImport("kernel32.dll", SetLastError = true)] static extern bool WriteProcessMemory(IntPtr process, IntPtr address, byte[] buffer, IntPtr size, out IntPtr done);
        [DllImport("kernel32.dll", SetLastError = true)] static extern IntPtr CreateToolhelp32Snapshot(int flags, int processId);
        [DllImport("kernel32.dll", SetLastError = true)] static extern bool Thread32First(IntPtr snapshot, ref ThreadEntry entry);
        [DllImport("kernel32.dll", SetLastError = true)] static extern bool Thread32Next(IntPtr snapshot, ref ThreadEntry entry);
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "Process32FirstW")] static extern bool Process32First(IntPtr snapshot, ref ProcessEntry entry);
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "Process32NextW")] static extern bool Process32Next(IntPtr snapshot, ref ProcessEntry entry);
        [DllImport("kernel32.dll", SetLastError = true)] static extern IntPtr OpenThread(int access, bool inherit, int threadId);
        [DllImport("kernel32.dll", SetLastError = true)] static extern int GetProcessIdOfThread(IntPtr thread);
        [DllImport("kernel32.dll", SetLastError = true)] static extern int SuspendThread(IntPtr thread);
        [DllImport("kernel32.dll", SetLastError = true)] static extern int ResumeThread(IntPtr thread);
        [DllImport("kernel32.dll", SetLastError = true)] static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// Both constants are guest linear offsets added to AddressBase: the reset vector at
        /// 0xFFFF0, and the BIOS data area byte at 0x449 that holds the current video mode.
        /// ScanBudget caps the bytes that one Find may read at 1 GiB.
        /// </summary>
        const int Bios = 0xFFFF0, VideoMode = 0x449;
        const long ScanBudget = 1L << 30;

        /// <summary>
        /// With original false, a section that already holds its Payload still counts as found.
        /// Only the kinds that options enables are written. Written makes RewriteSegments apply the
        /// fixes again instead of only checking them.
        /// </summary>
        internal static PatchResult PatchProcessSafely(Process process, string target, PlayOptions options, Action<string> log)
        {
            PatchResult result = Locate(process, target, options, false, options.Enables);
            result.Written = true; result.BlockCount = result.Sections.Count;
            Apply(process, result, log);
            return result;
        }

        /// <summary>
        /// Both scans accept only original bytes and select every kind. If the second scan places
        /// the image elsewhere, the image moved or loaded again between them. Written stays false.
        /// </summary>
        internal static PatchResult PatchProcessUnverified(Process process, string target, PlayOptions options, Action<string> log)
        {
            PatchResult result = Locate(process, target, options, true, kind => true), again = Locate(process, target, options, true, kind => true);
            if (again.AddressBase != result.AddressBase || again.SegmentBaseOffset != result.SegmentBaseOffset) throw new IOException("The original game image or its unique location changed during read-only verification.");
            log("Original game image at guest address " + result.SegmentBaseOffset.ToString("X") + "; nothing written.");
            return result;
        }

        /// <summary>
        /// Through Use, the read fails if the process, its start time or the RAM region no longer
        /// match the probe.
        /// </summary>
        internal static byte ReadVideoMode(Process process, PatchResult probe)
        {
            return Use(process, probe, false, handle => Read(handle, probe, probe.AddressBase + VideoMode, 1)[0]);
        }

        /// <summary>
        /// Written results get their fixes checked and written again where the game restored the
        /// original bytes; read-only results must still hold every original section.
        /// </summary>
        internal static void RewriteSegments(Process process, PatchResult probe)
        {
            // A read-only probe must still hold each Key at its recorded address; the lambda
            // returns 0 only because Use needs a value.
            if (probe.Written) { Apply(process, probe, delegate { }); return; }
            Use(process, probe, false, handle => { for (int i = 0; i < probe.Sections.Count; i++) if (!GamePatcher.SequenceAt(Read(handle, probe, probe.Segments[i], probe.Sections[i].Key.Length), 0, probe.Sections[i].Key)) throw new IOException("The original game image or its unique location changed during read-only verification."); return 0; });
        }

        internal static byte[] ReadCoordinateNotes(Process process, PatchResult probe) { return ReadRing(process, probe, 0, CoordinateNotes.TextRingBytes); }

        internal static byte[] ReadRawRing(Process process, PatchResult probe) { return ReadRing(process, probe, CoordinateNotes.RawRingAt, CoordinateNotes.RawRingBytes); }

        /// <summary>
        /// The game keeps a ring's sequence odd while it writes; a ring read while it is odd, or whose
        /// sequence moved during the read, is busy (null).
        /// </summary>
        static byte[] ReadRing(Process process, PatchResult probe, int offset, int length)
        {
            // With AddressBase 0x10000000, SegmentBaseOffset 0x200000 and mailbox 0x1234, the text
            // ring (offset 0) starts at 0x10201234.
            long at = probe.AddressBase + probe.SegmentBaseOffset + EmbeddedTable.MailboxOffset(probe.Version) + offset;
            // The ring's first four bytes are its sequence number, and they are read a second time
            // after the whole copy. An odd value, or a value that changed between the reads,
            // returns null, and the caller can try again.
            return Use(process, probe, false, handle => { byte[] ring = Read(handle, probe, at, length); uint sequence = BitConverter.ToUInt32(ring, 0); return (sequence & 1) != 0 || BitConverter.ToUInt32(Read(handle, probe, at, 4), 0) != sequence ? null : ring; });
        }

        /// <summary>
        /// Waits up to 60 s for the emulator to load the game, then returns its only location with the
        /// selected sections.
        /// </summary>
        static PatchResult Locate(Process process, string target, PlayOptions options, bool original, Func<string, bool> select)
        {
            // The version comes from the executable on disk. The process id and start time pin the
            // result to this process, so a later process that reuses the id fails in Use.
            var result = new PatchResult { Version = Patcher.GetExecutableId(File.ReadAllBytes(target), options), ProcessId = process.Id, Started = process.StartTime };
            // Every section of the edition goes into Image whatever its Kind, because the image is
            // located by all of its sections.
            foreach (EmbeddedTable.TableEntry entry in EmbeddedTable.GetEntries()) if (entry.Name == result.Version) foreach (EmbeddedTable.TableSection section in entry.Sections) if (section.Key != null && section.Key.Length > 0) result.Image.Add(section);
            var seen = new HashSet<byte>(); int total = 0;
            foreach (EmbeddedTable.TableSection section in result.Image) { total += section.Key.Length; foreach (byte b in section.Key) seen.Add(b); }
            // The keys must add up to at least 8 bytes with at least two distinct values. This
            // rules out a weak signature, such as a single 4-byte key or keys made only of zero
            // bytes.
            if (total < 8 || seen.Count < 2) throw new IOException("No nontrivial memory signature is available.");
            var timer = Stopwatch.StartNew();
            while (true)
            {
                if (process.HasExited) throw new IOException("The emulator exited before the original game image could be verified.");
                // With a null result, Use admits only a direct child of this launcher.
                if (Use(process, null, false, handle => Find(handle, result, original)))
                {
                    // Segments is filled in the order of Sections, so index i pairs a section with
                    // its address in Apply and RewriteSegments.
                    foreach (EmbeddedTable.TableSection section in result.Image) if (select(section.Kind)) { result.Sections.Add(section); result.Segments.Add(result.AddressBase + result.SegmentBaseOffset + section.Start); }
                    return result;
                }
                // The loop polls every 500 ms and gives up after 60000 ms.
                if (timer.ElapsedMilliseconds > 60000) throw new IOException("The complete original game image was not found in emulator RAM. No fixes were applied.");
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Scans the private committed read/write regions of at least 1 MiB (the emulator's guest RAM
        /// is one such allocation) within a bounded budget. Finding the image twice, in one RAM or in
        /// two, refuses.
        /// </summary>
        static bool Find(IntPtr handle, PatchResult result, bool original)
        {
            // The budget is counted across all regions in one scan, not for each region.
            long budget = ScanBudget, address = 0; bool found = false; MemoryInfo info;
            while (VirtualQueryEx(handle, (IntPtr)address, out info, (IntPtr)Marshal.SizeOf(typeof(MemoryInfo))) != IntPtr.Zero)
            {
                long start = info.BaseAddress.ToInt64(), size = info.RegionSize.ToInt64();
                // A region that does not reach past the current address would make the walk loop
                // forever, so it throws.
                if (size <= 0 || start + size <= address) throw new IOException("Invalid emulator RAM region.");
                address = start + size;
                // A region is skipped if it is not private committed read/write, is too small to
                // hold the 16 BIOS bytes at 0xFFFF0, or is larger than a byte array can hold.
                // Skipped regions do not use up the budget.
                if (!Private(info) || size < Bios + 16 || size > int.MaxValue) continue;
                if ((budget -= size) < 0) throw new IOException("The emulator RAM scan exceeded its bounded memory budget.");
                byte[] data = new byte[size]; IntPtr done;
                // A region that cannot be read in full is skipped rather than treated as an error.
                if (!ReadProcessMemory(handle, info.BaseAddress, data, info.RegionSize, out done) || done != info.RegionSize) continue;
                // Every byte offset whose data at offset + 0xFFFF0 passes Identity is tried as a
                // possible start of guest RAM.
                for (int ram = 0; ram + Bios + 16 <= data.Length; ram++)
                {
                    if (!Identity(data, ram + Bios)) continue;
                    EmbeddedTable.TableSection first = result.Image[0];
                    // The first section is the anchor. If its bytes appear at i, the image starts
                    // at i - first.Start. For example, a match at 0x50100 with Start 0x100 gives
                    // an image at 0x50000, and every section is then checked from there.
                    for (int i = ram; i + first.Key.Length <= data.Length; i++)
                    {
                        int image = i - first.Start;
                        // image < ram refuses an image that would start before the candidate RAM.
                        if (image < ram || !Holds(data, i, first, original)) continue;
                        bool complete = true;
                        foreach (EmbeddedTable.TableSection section in result.Image) complete &= Holds(data, image + section.Start, section, original);
                        if (!complete) continue;
                        // A second complete match throws, even for the same image seen from a
                        // second BIOS candidate that lies before it.
                        if (found) throw new IOException("Several complete game images matched in the emulator RAM. No memory was changed.");
                        // RegionEnd becomes the limit for every later Read.
                        found = true; result.AddressBase = start + ram; result.SegmentBaseOffset = image - ram; result.RegionEnd = start + size;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// With every emulator thread suspended, checks that the RAM, the BIOS, the video mode and
        /// the image are those found, then writes each enabled section that is not yet fixed, reads
        /// it back and compares. The threads are resumed in every case.
        /// </summary>
        static void Apply(Process process, PatchResult result, Action<string> log)
        {
            Use(process, result, true, handle =>
            {
                // The BIOS bytes and video mode are read before the threads stop and again after,
                // so a change in between is caught.
                byte[] before = Read(handle, result, result.AddressBase + Bios, 16), mode = Read(handle, result, result.AddressBase + VideoMode, 1);
                var suspended = new List<IntPtr>();
                try
                {
                    // Suspend adds each thread to the list as it goes, so the finally block
                    // resumes even the threads suspended before a failure.
                    Suspend(process.Id, suspended);
                    if (!GamePatcher.SequenceAt(Read(handle, result, result.AddressBase + Bios, 16), 0, before) || Read(handle, result, result.AddressBase + VideoMode, 1)[0] != mode[0]) throw new IOException("The emulator BIOS identity or game graphics mode changed before patching.");
                    // The check result carries only Image. Find runs with original false, so an
                    // image whose sections are already patched is still accepted at the same
                    // place.
                    var check = new PatchResult { Image = result.Image };
                    if (!Find(handle, check, false) || check.AddressBase != result.AddressBase || check.SegmentBaseOffset != result.SegmentBaseOffset) throw new IOException("The complete game image or its unique location changed before patching. No memory was changed.");
                    for (int i = 0; i < result.Sections.Count; i++)
                    {
                        EmbeddedTable.TableSection section = result.Sections[i]; long at = result.Segments[i];
                        byte[] now = Read(handle, result, at, section.Key.Length); IntPtr done;
                        // A section that already holds its Payload is skipped, so Apply can run
                        // again safely on each RewriteSegments call.
                        if (GamePatcher.SequenceAt(now, 0, section.Payload)) continue;
                        if (!GamePatcher.SequenceAt(now, 0, section.Key)) throw new IOException("Game memory changed before patching: " + section.Tag);
                        if (!WriteProcessMemory(handle, (IntPtr)at, section.Payload, (IntPtr)section.Payload.Length, out done) || done.ToInt64() != section.Payload.Length) throw new Win32Exception(Marshal.GetLastWin32Error());
                        byte[] back = new byte[section.Payload.Length];
                        if (!ReadProcessMemory(handle, (IntPtr)at, back, (IntPtr)back.Length, out done) || done.ToInt64() != back.Length) throw new IOException("Memory readback failed: " + section.Tag);
                        if (!GamePatcher.SequenceAt(back, 0, section.Payload)) throw new IOException("Memory readback changed: " + section.Tag);
                        log("RAM fix written: " + section.Tag + " at guest address " + (at - result.AddressBase).ToString("X"));
                    }
                }
                finally
                {
                    bool resumed = true;
                    // Every handle is resumed and closed before any failure is reported.
                    foreach (IntPtr thread in suspended) { resumed &= ResumeThread(thread) != -1; CloseHandle(thread); }
                    if (!resumed) throw new IOException("An emulator thread could not be resumed.");
                }
                return 0;
            });
        }

        /// <summary>
        /// Suspends the process's threads, snapshot after snapshot, until a snapshot shows no thread
        /// that is not yet suspended.
        /// </summary>
        static void Suspend(int processId, List<IntPtr> suspended)
        {
            // The known set keeps each thread from being suspended twice. Each new round looks for
            // threads created since the last snapshot.
            var known = new HashSet<int>();
            for (int round = 0; round < 10; round++)
            {
                bool added = false;
                foreach (int id in Snapshot(4, processId, false))
                {
                    if (!known.Add(id)) continue;
                    // 0x0802 combines THREAD_SUSPEND_RESUME and THREAD_QUERY_LIMITED_INFORMATION.
                    IntPtr thread = OpenThread(0x0802, false, id); if (thread == IntPtr.Zero) continue; // the thread already ended
                    // Between the snapshot and OpenThread, the id may have been reused by a thread
                    // of another process.
                    if (GetProcessIdOfThread(thread) != processId) { CloseHandle(thread); throw new IOException("An emulator thread changed ownership during suspension."); }
                    if (SuspendThread(thread) == -1) { int error = Marshal.GetLastWin32Error(); CloseHandle(thread); throw new Win32Exception(error); }
                    suspended.Add(thread); added = true;
                }
                // A round that suspends no new thread ends the loop. After ten rounds that each
                // found new threads, it throws, and the caller's finally block resumes what was
                // suspended.
                if (!added) return;
            }
            throw new IOException("The emulator thread set did not stabilize. No memory was changed.");
        }

        /// <summary>
        /// A Toolhelp snapshot: the ids of the process's threads (flags 4), or of the processes whose
        /// parent it is (flags 2).
        /// </summary>
        static List<int> Snapshot(int flags, int processId, bool children)
        {
            // The snapshot covers the whole system (process id 0). A return of -1 is
            // INVALID_HANDLE_VALUE.
            IntPtr snapshot = CreateToolhelp32Snapshot(flags, 0); if (snapshot == new IntPtr(-1)) throw new Win32Exception(Marshal.GetLastWin32Error());
            var ids = new List<int>();
            try
            {
                // Size must be set before the First call, or the call fails and the loop yields no
                // ids.
                if (children) { var entry = new ProcessEntry { Size = Marshal.SizeOf(typeof(ProcessEntry)) }; for (bool more = Process32First(snapshot, ref entry); more; more = Process32Next(snapshot, ref entry)) if (entry.ParentProcessId == processId) ids.Add(entry.ProcessId); }
                else { var entry = new ThreadEntry { Size = Marshal.SizeOf(typeof(ThreadEntry)) }; for (bool more = Thread32First(snapshot, ref entry); more; more = Thread32Next(snapshot, ref entry)) if (entry.OwnerProcessId == processId) ids.Add(entry.ThreadId); }
            }
            finally { CloseHandle(snapshot); }
            return ids;
        }

        /// <summary>
        /// Opens the emulator, which must still run and be this launcher's own child or, for a
        /// result, the process that the result was read from, with its RAM still private committed
        /// read/write memory.
        /// </summary>
        static T Use<T>(Process process, PatchResult result, bool write, Func<IntPtr, T> work)
        {
            if (process == null || process.HasExited) throw new IOException("The launched emulator process is no longer available.");
            if (result != null && (result.ProcessId != process.Id || result.Started != process.StartTime)) throw new IOException("The memory result belongs to another emulator process.");
            // Without a result, only a process whose parent is this launcher can be opened.
            if (result == null && !Snapshot(2, Process.GetCurrentProcess().Id, true).Contains(process.Id)) throw new IOException("Memory control is restricted to the emulator directly started by this launcher.");
            // 0x0410 is PROCESS_QUERY_INFORMATION with PROCESS_VM_READ; 0x0438 adds
            // PROCESS_VM_OPERATION and PROCESS_VM_WRITE for writing.
            IntPtr handle = OpenProcess(write ? 0x0438 : 0x0410, false, process.Id);
            if (handle == IntPtr.Zero) throw new IOException("The launched emulator process is no longer available.");
            try
            {
                MemoryInfo info;
                // The region that contains AddressBase must still be private committed read/write
                // and must still reach RegionEnd.
                if (result != null && (VirtualQueryEx(handle, (IntPtr)result.AddressBase, out info, (IntPtr)Marshal.SizeOf(typeof(MemoryInfo))) == IntPtr.Zero || !Private(info) || info.BaseAddress.ToInt64() + info.RegionSize.ToInt64() < result.RegionEnd)) throw new IOException("The identified RAM is no longer private committed read/write memory.");
                return work(handle);
            }
            finally { CloseHandle(handle); }
        }

        static byte[] Read(IntPtr handle, PatchResult result, long address, int count)
        {
            // Reads are kept within AddressBase to RegionEnd. A section address that runs past the
            // recorded region throws instead of reading other memory.
            if (address < result.AddressBase || address + count > result.RegionEnd) throw new IOException("Invalid emulator RAM region.");
            byte[] data = new byte[count]; IntPtr done;
            if (!ReadProcessMemory(handle, (IntPtr)address, data, (IntPtr)count, out done) || done.ToInt64() != count) throw new Win32Exception(Marshal.GetLastWin32Error());
            return data;
        }

        // MEM_COMMIT, MEM_PRIVATE, PAGE_READWRITE.
        static bool Private(MemoryInfo info) { return info.State == 0x1000 && info.Type == 0x20000 && info.Protect == 0x04; }

        // The reset vector's far jump, then the BIOS date MM/DD/YY at F000:FFF5.
        static bool Identity(byte[] data, int at)
        {
            // 0xEA is the far JMP opcode, and its four target bytes are not checked. The eight
            // bytes after them must be digits with '/' at positions 2 and 5.
            if (data[at] != 0xEA) return false;
            for (int i = 0; i < 8; i++) { byte c = data[at + 5 + i]; if (i % 3 == 2 ? c != '/' : c < '0' || c > '9') return false; }
            return true;
        }

        /// <summary>
        /// With original true, only the Key matches; otherwise the Payload counts as well.
        /// </summary>
        static bool Holds(byte[] data, int at, EmbeddedTable.TableSection section, bool original) { return GamePatcher.SequenceAt(data, at, section.Key) || (!original && GamePatcher.SequenceAt(data, at, section.Payload)); }
    }
}
