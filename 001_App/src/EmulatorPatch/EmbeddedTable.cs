/*
 * Reads the patch manifest embedded in the assembly and turns it into checked TableEntry objects,
 * one per edition, each with its SHA-256 hashes, an optional mailbox offset and its byte sections.
 * GetEntries reads and parses the resource again on every call. Parse checks every member and
 * raises the same InvalidDataException for any flaw, so callers never get a partly built list.
 * MailboxOffset looks up one entry by name over a fresh parse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

namespace EmulatorPatch
{
    /// <summary>
    /// The memory patch manifest: one entry per recognized edition of AL.EXE, read from the embedded
    /// resource memory-patches.json (byte strings in hex).
    /// </summary>
    static class EmbeddedTable
    {
        /// <summary>
        /// A parsed section: Key and Payload are the same nonzero length, and Start is 0 or more,
        /// counted from the start of the LE code object.
        /// </summary>
        internal sealed class TableSection
        {
            public string Kind;
            public int Start;
            public byte[] Key;
            public byte[] Payload;
            public string Tag;
        }

        /// <summary>
        /// Mailbox stays null when the manifest leaves it out; MailboxOffset then throws
        /// "Coordinate layout is missing."
        /// </summary>
        internal sealed class TableEntry
        {
            public string Name;
            public List<string> Hashes = new List<string>();
            public List<TableSection> Sections = new List<TableSection>();
            public int? Mailbox;
        }

        // The manifest as JavaScriptSerializer reads it; a missing member stays null.
        private sealed class Manifest { public List<Entry> Entries; }
        private sealed class Entry { public string Name; public List<string> Hashes; public int? Mailbox; public List<Section> Sections; }
        private sealed class Section { public string Kind; public int? Start; public string Key; public string Payload; public string Tag; }

        /// <summary>
        /// Each call opens the resource and parses it again, so every call returns new lists and
        /// section objects.
        /// </summary>
        internal static IEnumerable<TableEntry> GetEntries()
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("memory-patches.json"))
            {
                if (stream == null)
                    throw Invalid();
                using (var reader = new StreamReader(stream))
                    return Parse(reader.ReadToEnd());
            }
        }

        /// <summary>
        /// Every entry needs a unique Name, at least one lowercase SHA-256 hash and a Sections list; every
        /// section a Kind, a Start of 0 or more, a Tag, and Key and Payload of the same nonzero length.
        /// </summary>
        internal static List<TableEntry> Parse(string json)
        {
            Manifest manifest;
            try { manifest = new JavaScriptSerializer().Deserialize<Manifest>(json); }
            catch (Exception) { throw Invalid(); }
            if (manifest == null || manifest.Entries == null || manifest.Entries.Count == 0)
                throw Invalid();
            var result = new List<TableEntry>();
            var names = new HashSet<string>();
            foreach (Entry entry in manifest.Entries)
            {
                // When Mailbox is null, the lifted comparison entry.Mailbox < 0 is false, so a
                // missing mailbox passes and only a negative one fails. names.Add returning false
                // rejects a duplicate Name.
                if (entry == null || string.IsNullOrEmpty(entry.Name) || !names.Add(entry.Name) || entry.Hashes == null || entry.Hashes.Count == 0 || entry.Sections == null || entry.Mailbox < 0)
                    throw Invalid();
                var table = new TableEntry { Name = entry.Name, Mailbox = entry.Mailbox };
                foreach (string hash in entry.Hashes)
                {
                    // \z, unlike $, lets no trailing newline through, and the class is lowercase
                    // only, so an uppercase hash is refused.
                    if (hash == null || !Regex.IsMatch(hash, "^[0-9a-f]{64}\\z"))
                        throw Invalid();
                    table.Hashes.Add(hash);
                }
                foreach (Section section in entry.Sections)
                {
                    // Kind must not be null but may be empty; Start is checked for null before its
                    // value is taken.
                    if (section == null || section.Kind == null || section.Start == null || section.Start < 0 || string.IsNullOrEmpty(section.Tag))
                        throw Invalid();
                    byte[] key = Hex(section.Key), payload = Hex(section.Payload);
                    if (key.Length != payload.Length)
                        throw Invalid();
                    table.Sections.Add(new TableSection { Kind = section.Kind, Start = section.Start.Value, Key = key, Payload = payload, Tag = section.Tag });
                }
                result.Add(table);
            }
            return result;
        }

        /// <summary>
        /// The regex needs at least one pair of lowercase hex digits, so null, empty, odd-length or
        /// uppercase text throws; for example "0a0b" becomes the two bytes 0x0A and 0x0B.
        /// </summary>
        private static byte[] Hex(string value)
        {
            if (value == null || !Regex.IsMatch(value, "^(?:[0-9a-f]{2})+\\z"))
                throw Invalid();
            var bytes = new byte[value.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(value.Substring(i * 2, 2), 16);
            return bytes;
        }

        /// <summary>
        /// Every manifest fault gives this one message, so a caller cannot tell which rule failed.
        /// </summary>
        private static Exception Invalid()
        {
            return new InvalidDataException("Invalid memory patch manifest.");
        }

        /// <summary>
        /// The offset of the coordinate mailbox in the code object of the edition named version.
        /// </summary>
        internal static int MailboxOffset(string version)
        {
            // Names are unique after Parse, so at most one entry can match.
            foreach (TableEntry entry in GetEntries())
                if (entry.Name == version)
                {
                    if (entry.Mailbox == null)
                        throw new InvalidDataException("Coordinate layout is missing.");
                    return entry.Mailbox.Value;
                }
            throw new InvalidDataException("Unknown coordinate layout.");
        }
    }
}
