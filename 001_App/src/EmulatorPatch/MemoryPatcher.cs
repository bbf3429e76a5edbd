using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace EmulatorPatch
{
    /// <summary>
    /// Verifies and patches the game image inside the emulator process that this launcher started.
    /// </summary>
    static class MemoryPatcher
    {
        internal sealed class PatchResult
        {
            public string ModuleName;
            public int BlockCount;
            public List<long> Segments = new List<long>();
            public long SegmentBaseOffset;
            public long AddressBase;
        }

        internal static PatchResult PatchProcessSafely(Process process, string target, PlayOptions options, Action<string> log)
        {
            throw new NotImplementedException("Issue 7: MemoryPatcher.PatchProcessSafely.");
        }

        internal static PatchResult PatchProcessUnverified(Process process, string target, PlayOptions options, Action<string> log)
        {
            throw new NotImplementedException("Issue 7: MemoryPatcher.PatchProcessUnverified.");
        }

        internal static byte ReadProcessStatus(Process process, PatchResult probe)
        {
            throw new NotImplementedException("Issue 7: MemoryPatcher.ReadProcessStatus.");
        }

        internal static void RewriteSegments(Process process, PatchResult probe)
        {
            throw new NotImplementedException("Issue 7: MemoryPatcher.RewriteSegments.");
        }

        internal static byte[] ReadCoordinateNotes(Process process, PatchResult probe)
        {
            throw new NotImplementedException("Issue 7: MemoryPatcher.ReadCoordinateNotes.");
        }

        internal static byte[] ReadExtendedBlock(Process process, PatchResult probe)
        {
            throw new NotImplementedException("Issue 7: MemoryPatcher.ReadExtendedBlock.");
        }
    }
}
