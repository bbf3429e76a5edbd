using System;
using System.Collections.Generic;

namespace EmulatorPatch
{
    /// <summary>
    /// The memory patch manifest: one entry per recognized edition of AL.EXE.
    /// </summary>
    static class EmbeddedTable
    {
        internal sealed class TableSection
        {
            public string Kind;
            public int Start;
            public byte[] Key;
            public byte[] Payload;
            public string Tag;
        }

        internal sealed class TableEntry
        {
            public string Name;
            public List<string> Hashes = new List<string>();
            public List<TableSection> Sections = new List<TableSection>();
        }

        internal static IEnumerable<TableEntry> GetEntries()
        {
            throw new NotImplementedException("Issue 3: EmbeddedTable.GetEntries.");
        }

        internal static int GetId(string version)
        {
            throw new NotImplementedException("Issue 3: EmbeddedTable.GetId.");
        }
    }
}
