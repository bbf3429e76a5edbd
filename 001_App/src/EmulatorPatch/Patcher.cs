using System;
using System.IO;
using System.Security.Cryptography;

namespace EmulatorPatch
{
    /// <summary>
    /// Identifies the user's AL.EXE from the memory patch manifest, prepares and runs the browser
    /// session, and replaces files for the launcher's settings, notebooks and saves.
    /// </summary>
    sealed partial class Patcher
    {
        /// <summary>
        /// Moves source onto destination, replacing an existing destination in one step.
        /// </summary>
        internal static void MoveFileReplacing(string source, string destination)
        {
            if (File.Exists(destination)) File.Replace(source, destination, null);
            else File.Move(source, destination);
        }

        /// <summary>
        /// The fewest Key bytes, over all sections, that make an entry's memory signature specific
        /// enough to tell its image apart.
        /// </summary>
        internal const int MinimumSignature = 16;

        /// <summary>
        /// Names the manifest entry whose Hashes hold the SHA-256 of the executable (the last one if
        /// several do), after checking its memory signature against the executable.
        /// </summary>
        internal static string GetExecutableId(byte[] executable, PlayOptions options)
        {
            string hash = Digest(executable);
            EmbeddedTable.TableEntry found = null;
            foreach (EmbeddedTable.TableEntry entry in EmbeddedTable.GetEntries())
                if (entry.Hashes.Contains(hash))
                    found = entry;
            if (found == null)
                throw new InvalidDataException("The original AL.EXE is not a recognized English 1.01 or CD 1.10 executable.");
            CheckSignature(executable, found, options);
            return found.Name;
        }

        /// <summary>
        /// The SHA-256 of bytes in lowercase hex, the form of the manifest's Hashes.
        /// </summary>
        static string Digest(byte[] bytes)
        {
            using (SHA256 sha = SHA256.Create())
                return BitConverter.ToString(sha.ComputeHash(bytes)).Replace("-", "").ToLowerInvariant();
        }

        /// <summary>
        /// The memory signature is every section's Key at its Start in the LE code object, whatever
        /// the options apply: the complete image must match before any fix is written. Enables only
        /// refuses a Kind that the options do not know.
        /// </summary>
        internal static void CheckSignature(byte[] executable, EmbeddedTable.TableEntry entry, PlayOptions options)
        {
            int signed = 0, start, size;
            foreach (EmbeddedTable.TableSection section in entry.Sections)
            {
                options.Enables(section.Kind);
                signed += section.Key.Length;
            }
            if (signed < MinimumSignature)
                throw new InvalidDataException("The memory patch manifest lacks a sufficiently specific complete image signature.");
            if (!CodeObject(executable, out start, out size))
                throw new InvalidDataException("The original executable has an incomplete memory signature.");
            foreach (EmbeddedTable.TableSection section in entry.Sections)
            {
                if (section.Start > size - section.Key.Length)
                    throw new InvalidDataException("The original executable has an incomplete memory signature.");
                if (!GamePatcher.SequenceAt(executable, start + section.Start, section.Key))
                    throw new InvalidDataException("The original executable does not match its memory signature: " + section.Tag);
            }
        }

        /// <summary>
        /// Finds the first LE object (the code object) in the file: e_lfanew at 0x3C, the LE header's
        /// page size (+0x28), object table (+0x40, from the header), object count (+0x44) and data
        /// pages (+0x80, from the file start); the object's virtual size (+0), flags (+8, bit 2
        /// executable), first page (+0x0C, 1-based) and page count (+0x10). Its pages are contiguous,
        /// so it is the file's bytes from start on, size of them at most. False if any of it is
        /// missing or out of the file.
        /// </summary>
        internal static bool CodeObject(byte[] file, out int start, out int size)
        {
            start = size = 0;
            if (file.Length < 0x40 || file[0] != 'M' || file[1] != 'Z')
                return false;
            long header = BitConverter.ToUInt32(file, 0x3C);
            if (header > file.Length - 0xC4 || file[header] != 'L' || file[header + 1] != 'E')
                return false;
            long page = BitConverter.ToUInt32(file, (int)header + 0x28), table = header + BitConverter.ToUInt32(file, (int)header + 0x40);
            if (BitConverter.ToUInt32(file, (int)header + 0x44) == 0 || table > file.Length - 24)
                return false;
            long first = BitConverter.ToUInt32(file, (int)table + 0x0C), at = BitConverter.ToUInt32(file, (int)header + 0x80) + (first - 1) * page;
            if ((BitConverter.ToUInt32(file, (int)table + 8) & 4) == 0 || first == 0 || page == 0 || at > file.Length)
                return false;
            start = (int)at;
            size = (int)Math.Min(Math.Min(BitConverter.ToUInt32(file, (int)table), BitConverter.ToUInt32(file, (int)table + 0x10) * page), file.Length - at);
            return true;
        }
    }
}
