/*
 * Watches the game's shared ring buffers, decodes the message texts they point to, extracts map
 * coordinates and commander names from those texts, and keeps the resulting notes newest first,
 * either in a history file or through a caller's callback. CoordinateNotes loads the main text
 * table and every .DAT table beside it once. Observe then reads each ring's sequence counter and
 * handles only the slots written since the previous call, passing each extracted note through Add,
 * which deduplicates it and republishes Display. CoordinateNotebooks decides which TXT file holds
 * that history, validating paths and persisting the open list and active choice in
 * COORDINATES.INI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using EmulatorPatch;

// Retains map coordinates displayed by compatible messages. Message indexes read from
// the game's rings are decoded against its text tables.
sealed class CoordinateNotes
{
    internal const int RingBytes=68; // uint sequence + 32 uint16 indexes
    internal const int TextRingBytes=4+32*8; // uint sequence + 32 (table tag, uint32 index) pairs
    internal const int RawRingBytes=4+4*384; // uint sequence + four 384-byte text slots
    internal const int RawRingAt=272; // the raw ring's offset in the mailbox, after the text ring
    internal static int MailboxOffset(string version) { return EmbeddedTable.MailboxOffset(version); }
    /// <summary>
    /// Entry counts already handled for the text/index ring and the raw ring. Both start at zero,
    /// so the first call processes whatever the ring still holds. Differences are masked to 31
    /// bits, so wrapping of the uint counter still yields the right gap.
    /// </summary>
    uint seen,seenRaw;
    /// <summary>
    /// Table read from the constructor's path; only 68-byte index rings look up entries here.
    /// </summary>
    readonly string[] texts;
    /// <summary>
    /// Keyed by the first four characters of a lower-cased .DAT file name, read as a little-endian
    /// uint; text-ring tags are lower-cased to match these keys.
    /// </summary>
    readonly Dictionary<uint,string[]> tables=new Dictionary<uint,string[]>();
    /// <summary>
    /// Labels for the QUEU table, by message id, taken from the optional embedded resource.
    /// </summary>
    readonly Dictionary<int,string> queueSources=new Dictionary<int,string>();
    readonly List<string> notes=new List<string>();
    /// <summary>
    /// Used only in callback mode, where it stops the same note being sent to the callback twice in
    /// one session.
    /// </summary>
    readonly HashSet<string> observedNotes=new HashSet<string>(StringComparer.Ordinal);
    readonly string historyPath;
    readonly Func<string,string> appendNote;
    internal string Display{get;private set;}
    internal CoordinateNotes(string path):this(path,null){}
    internal CoordinateNotes(string path,string history):this(path,history,null) {}
    internal CoordinateNotes(string path,string history,Func<string,string> append)
    {
        // The resource is optional. Each row must look like "id|label" with an integer id, or
        // Split/Parse throws; a repeated id keeps the last label.
        using (Stream manifest=Assembly.GetExecutingAssembly().GetManifestResourceStream("coordinate-sources")) if (manifest!=null) using (StreamReader reader=new StreamReader(manifest)) {
            string row; while ((row=reader.ReadLine())!=null) {
                string[] fields=row.Split('|'); queueSources[int.Parse(fields[0])]=fields[1];
            }
        }
        // A bad main table throws here, unlike the neighbouring .DAT files below, whose
        // InvalidDataException is swallowed so one bad table does not stop loading.
        historyPath=history; appendNote=append; texts=ReadTexts(path);
        foreach (string file in Directory.GetFiles(Path.GetDirectoryName(Path.GetFullPath(path)),"*.DAT")) {
            string name=Path.GetFileName(file).ToLowerInvariant(); if (name.Length<4) continue;
            // For example "clue.dat" keys its table under the bytes 'c','l','u','e'. Only format
            // errors are skipped; I/O errors still propagate.
            try { tables[BitConverter.ToUInt32(Encoding.ASCII.GetBytes(name.Substring(0,4)),0)]=ReadTexts(file); }
            catch (InvalidDataException) { }
        }
        // In callback mode no history is read here, so Display stays empty until the callback
        // supplies the first full display.
        if (appendNote==null) notes.AddRange(LoadHistory(historyPath));
        Display=string.Join("\r\n",notes.ToArray());
    }
    internal static string HistoryPath(string root) { return Path.Combine(root,"COORDINATES.TXT"); }
    internal static string[] LoadHistory(string path)
    {
        // A null path or a missing file both give an empty history.
        if (path == null || !File.Exists(path)) return new string[0];
        return File.ReadAllLines(path,Encoding.UTF8);
    }
    internal static string LoadDisplay(string root) { return string.Join("\r\n",LoadHistory(HistoryPath(root))); }
    /// <summary>
    /// Switches source labels between French and English. With "en", French labels become English;
    /// with any other validated language, English becomes French. Only the part after the last "  |
    /// " is changed, and only when it ends in a "[TAG #n]" reference or is the unidentified-source
    /// label. For example, "B-7  |  Zeus  |  Rapport [RPTT #12]" with "en" becomes "B-7  |  Zeus  |
    /// Report [RPTT #12]". The pairs are applied in order, so the full unidentified-source phrase
    /// is replaced before the shorter "Texte " prefix can split it.
    /// </summary>
    internal static string TranslateDisplay(string display,string language) {
        LauncherText.ValidateLanguage(language);
        string[,] names={
            {"Navigateur","Navigator"},{"Ingénieur","Engineer"},{"Scientifique","Scientist"},
            {"Conseiller militaire","Military advisor"},{"Ordinateur JCN 2000","Computer JCN 2000"},
            {"Conseiller non identifié","Unidentified advisor"},{"Objet d'exploration","Exploration object"},
            {"Journal PDA","PDA log"},{"Rapport","Report"},{"Texte affiché — source non identifiée","Displayed text — unidentified source"},{"Texte ","Text "}
        };
        // Both CRLF and LF input are accepted; the result is always joined with CRLF.
        string[] lines=(display??"").Split(new[]{"\r\n","\n"},StringSplitOptions.None);
        for (int i=0;i<lines.Length;i++) {
            int split=lines[i].LastIndexOf("  |  ",StringComparison.Ordinal); if (split<0) continue;
            string source=lines[i].Substring(split+5);
            if (!Regex.IsMatch(source,"\\[[A-Z0-9]{4} #\\d+\\]$") && source!="Texte affiché — source non identifiée" && source!="Displayed text — unidentified source") continue;
            for (int j=0;j<names.GetLength(0);j++) source=source.Replace(names[j,language=="en"?0:1],names[j,language=="en"?1:0]);
            lines[i]=lines[i].Substring(0,split+5)+source;
        }
        return string.Join("\r\n",lines);
    }
    internal static void SaveHistory(string path,string text)
    {
        // Writes to a uniquely named sibling file, then replaces the target in one move. The
        // finally block removes the temporary file whenever the write or the move did not consume
        // it.
        string temp=path+"."+Guid.NewGuid().ToString("N")+".TMP";
        try{File.WriteAllText(temp,text,new UTF8Encoding(false));Patcher.MoveFileReplacing(temp,path);}
        finally{if(File.Exists(temp))File.Delete(temp);}}
    /// <summary>
    /// Returns whether Display changed. In file mode the note is checked against the loaded history
    /// as well, so a coordinate seen in an earlier session is not added again.
    /// </summary>
    bool Add(string note)
    {
        if (observedNotes.Contains(note)) return false;
        if (appendNote!=null) {
            // The callback commits the history and returns the whole display, which is adopted as is.
            string before=Display;
            Display=appendNote(note);
            observedNotes.Add(note);
            // Afterwards notes mirrors the callback's lines, so later rebuilding of Display in
            // Observe uses the callback's content.
            notes.Clear(); notes.AddRange(Display.Split(new[]{"\r\n","\n"},StringSplitOptions.None));
            return Display!=before;
        }
        if (notes.Contains(note)) return false;
        var proposed=new List<string>(notes); proposed.Insert(0,note); string candidate=string.Join("\r\n",proposed.ToArray());
        // The file is saved before the in-memory list changes, so if SaveHistory throws, notes and
        // Display keep their previous state.
        if (historyPath!=null) SaveHistory(historyPath,candidate+"\r\n"); // retained after the launcher exits
        notes.Insert(0,note); Display=candidate; return true;
    }
    /// <summary>
    /// Builds a note's source label from a table tag and a message id. The tag's four bytes are
    /// upper-cased for display; for example, a tag from "rptt" with id 12 gives "Rapport [RPTT
    /// #12]", and an unrecognised tag "abcd" with id 3 gives "Texte ABCD [ABCD #3]". A QUEU id
    /// without an entry in queueSources falls back to the unidentified-advisor label.
    /// </summary>
    string Source(uint tag, int id) {
        string name=Encoding.ASCII.GetString(BitConverter.GetBytes(tag)).ToUpperInvariant();
        string label;
        if (name=="QUEU") { if (!queueSources.TryGetValue(id,out label)) label="Conseiller non identifié"; }
        else if (name=="CLUE") label="Objet d'exploration";
        else if (name=="CHAT") label="Dialogue";
        else if (name=="LOGT") label="Journal PDA";
        else if (name=="RPTT") label="Rapport";
        else label="Texte "+name;
        return label+" ["+name+" #"+id+"]";
    }
    /// <summary>
    /// Finds which loaded table entry a raw on-screen text came from. It takes an exact match, or
    /// containment when the raw text has at least 32 characters; entries shorter than 12 characters
    /// are ignored. Table texts and raw texts both have '~' turned into newlines, so they compare
    /// alike. Only a single match is trusted; zero or several give the unidentified-source label.
    /// </summary>
    string RawSource(string text) {
        string clean=text.Trim(), unterminated=clean.TrimEnd('\0');
        var matches=new List<string>();
        foreach (var table in tables) for (int id=0;id<table.Value.Length;id++) {
            string source=table.Value[id].Trim(); if (source.Length<12) continue;
            if (source==unterminated || (unterminated.Length>=32 && source.Contains(unterminated)))
                matches.Add(Source(table.Key,id));
        }
        return matches.Count==1 ? matches[0] : "Texte affiché — source non identifiée";
    }
    /// <summary>
    /// Table layout: a uint16 count at 0, an offset width of 1, 2 or 4 at byte 2, then count+1
    /// little-endian offsets from byte 4, then the text data. Entry i spans offsets i to i+1,
    /// relative to the data start. For example, count 2 with width 2 puts offsets at 4, 6 and 8,
    /// and the data starts at 10. Files under 8 bytes or over 4 MiB are rejected.
    /// </summary>
    static string[] ReadTexts(string path) {
        byte[] data=File.ReadAllBytes(path); if (data.Length<8 || data.Length>4194304) throw new InvalidDataException("Invalid message text table.");
        int count=BitConverter.ToUInt16(data,0), width=data[2]; if (count==0 || (width!=1 && width!=2 && width!=4)) throw new InvalidDataException("Invalid message text index.");
        int dataStart=4+(count+1)*width; if (dataStart>data.Length) throw new InvalidDataException("Incomplete message text index.");
        string[] result=new string[count]; Encoding codePage=Encoding.GetEncoding(437);
        // Offsets must be non-decreasing and must not reach past the end of the file. Texts are
        // decoded as code page 437, trailing NULs are trimmed, and '~' becomes a newline.
        for (int i=0;i<count;i++) { uint start=Offset(data,4+i*width,width), end=Offset(data,4+(i+1)*width,width); if (end<start || end>data.Length-dataStart) throw new InvalidDataException("Message text offset out of range."); result[i]=codePage.GetString(data,dataStart+(int)start,(int)(end-start)).TrimEnd('\0').Replace('~','\n'); }
        return result;
    }
    static uint Offset(byte[] data,int at,int width) { return width==2?BitConverter.ToUInt16(data,at):(width==1?data[at]:BitConverter.ToUInt32(data,at)); }
    /// <summary>
    /// Returns the coordinates and commander names found in a text as "B-4, C-5  |  Zeus, Hera", or
    /// null when no coordinate or sector is found. Commander names alone never produce a note.
    /// Duplicates are dropped in order of first appearance, and int.Parse strips leading zeros.
    /// </summary>
    internal static string Describe(string text) {
        List<string> results=new List<string>();
        // Matches a capital letter and one or two digits that stand apart from other letters or
        // digits, with an optional '-' or ',' between them; for example "B-07" and "C, 12" give
        // "B-7" and "C-12".
        foreach (Match m in Regex.Matches(text,"(?<![A-Za-z0-9])([A-Z])\\s*[-,]?\\s*(\\d{1,2})(?![A-Za-z0-9])")) {
            string value=m.Groups[1].Value+"-"+int.Parse(m.Groups[2].Value); if (!results.Contains(value)) results.Add(value);
        }
        // Only the first "meridian X … sector N" pair counts, and it may span lines; for example
        // "meridian F, sector 3" gives "F-3".
        Match m2=Regex.Match(text,"\\bmeridian\\s+([A-Z])\\b[\\s\\S]*?\\bsector\\s+(\\d{1,2})\\b");
        if (m2.Success) { string value=m2.Groups[1].Value+"-"+int.Parse(m2.Groups[2].Value); if (!results.Contains(value)) results.Add(value); }
        Match lettersCoordinate=Regex.Match(text,"\\b([A-Z](?:\\s*(?:,|or|and)\\s*[A-Z])*)\\s+parallels?\\b");
        Match digitsCoordinate=Regex.Match(text,"\\bmeridians?\\s+(\\d{1,2}(?:\\s*(?:,|or|and)\\s*\\d{1,2})*)\\b",RegexOptions.IgnoreCase);
        // Every listed letter is paired with every listed number. For example "B and C parallels"
        // with "meridians 4 or 5" gives B-4, B-5, C-4 and C-5. Only the first phrase of each kind
        // is used.
        if (lettersCoordinate.Success && digitsCoordinate.Success) foreach (Match letter in Regex.Matches(lettersCoordinate.Groups[1].Value,"\\b[A-Z]\\b")) foreach (Match number in Regex.Matches(digitsCoordinate.Groups[1].Value,"\\d{1,2}")) {
            string value=letter.Value+"-"+int.Parse(number.Value); if (!results.Contains(value)) results.Add(value);
        }
        List<string> commanders=new List<string>();
        // The match is case-insensitive, but deduplication compares exact text, so "Zeus" and
        // "ZEUS" are both kept.
        foreach (Match m in Regex.Matches(text,"\\b(Gaea|Rhea|Prometheus|Hermes|Hebe|Ares|Hades|Zeus|Cronus|Poseidon|Hera|Demeter|Apollo|Artemis|Hephaestus|Aphrodite)\\b",RegexOptions.IgnoreCase)) {
            if (!commanders.Contains(m.Value)) commanders.Add(m.Value);
        }
        // Sector numbers are listed only when no coordinate token was found and a commander is named.
        if (results.Count==0 && commanders.Count>0) foreach (Match m in Regex.Matches(text,"\\bsector\\s+(\\d{1,3})\\b",RegexOptions.IgnoreCase)) {
            // One to three digits are accepted here; for example "sector 007" gives "Sector 7".
            string value="Sector "+int.Parse(m.Groups[1].Value); if (!results.Contains(value)) results.Add(value);
        }
        if (results.Count==0) return null;
        return string.Join(", ",results.ToArray())+(commanders.Count==0 ? "" : "  |  "+string.Join(", ",commanders.ToArray()));
    }
    // A snapshot holds the text ring at offset 0 and the raw ring at offset 272; an odd
    // sequence in either means it is mid-write and the snapshot is ignored.
    internal bool ObserveBrowserSnapshot(byte[] snapshot) {
        // The snapshot must be exactly 272 + 1540 = 1812 bytes. Bytes 260 to 271 belong to neither
        // ring and are not read.
        if (snapshot==null || snapshot.Length!=RawRingAt+RawRingBytes) throw new InvalidDataException("Invalid browser coordinate snapshot.");
        // Both counters are checked before either ring is processed, so a write in progress on one
        // ring defers both.
        if ((BitConverter.ToUInt32(snapshot,0)&1)!=0 || (BitConverter.ToUInt32(snapshot,RawRingAt)&1)!=0) return false;
        byte[] textRing=new byte[TextRingBytes],rawRing=new byte[RawRingBytes];
        Array.Copy(snapshot,0,textRing,0,textRing.Length); Array.Copy(snapshot,RawRingAt,rawRing,0,rawRing.Length);
        // Both rings are always observed; the second call is not skipped when the first reports a
        // change.
        bool changed=Observe(textRing); if (Observe(rawRing)) changed=true;
        return changed;
    }
    /// <summary>
    /// Takes a counter that is already halved. Only the last four messages can still be in the
    /// ring. Each message sits in slot (index &amp; 3) at 4 + slot*384 and ends at its first NUL or
    /// at 384 bytes. For example, with seenRaw 5 and count 10, five are missed, four are taken
    /// starting at index 6, and slots 2, 3, 0 and 1 are read.
    /// </summary>
    internal bool ObserveRaw(byte[] ring, uint count) {
        uint missed=count-seenRaw&0x7FFFFFFF; if (missed==0) return false;
        uint take=Math.Min(missed,4), first=count-take; bool changed=false;
        for (uint j=0;j<take;j++) { int at=4+ (((int)(first+j))&3)*384,length=0; while (length<384 && ring[at+length]!=0) length++;
            string text=Encoding.GetEncoding(437).GetString(ring,at,length).Replace('~','\n'); string facts=Describe(text);
            if (facts!=null) changed |= Add(facts+"  |  "+RawSource(text)); }
        seenRaw=count; if (changed) Display=string.Join("\r\n",notes.ToArray()); return changed;
    }
    /// <summary>
    /// Takes one of three layouts, told apart by length. A 68-byte ring holds uint16 ids into
    /// texts; a 260-byte ring holds (tag, uint32 id) pairs resolved through tables; a 1540-byte raw
    /// ring goes to ObserveRaw. The writer keeps the counter odd while writing, and half of it is
    /// the entry count. For example, a count of 14 means 7 entries; with seen at 3, entries 3 to 6
    /// are read from slots 3 to 6.
    /// </summary>
    internal bool Observe(byte[] ring)
    {
        if (ring==null || (ring.Length!=RingBytes && ring.Length!=TextRingBytes && ring.Length!=RawRingBytes)) throw new InvalidDataException("Invalid coordinate ring.");
        uint count=BitConverter.ToUInt32(ring,0); if ((count&1)!=0) return false; // odd count: the game is mid-write
        if (ring.Length==RawRingBytes) return ObserveRaw(ring,count>>1);
        uint actual=count>>1;
        uint missed=actual-seen&0x7FFFFFFF; if (missed==0) return false;
        // Only the last 32 entries can still be in the ring; older missed ones are gone.
        uint take=Math.Min(missed,32),first=actual-take; bool changed=false;
        for (uint j=0;j<take;j++) {
            // Index-ring entries all use texts together with a fixed default tag for labelling.
            int slot=(int)(first+j)&31; string[] source=texts; uint sourceTag=0x75657571; int id;
            // ORing with 0x20202020 lower-cases ASCII letters so the tag matches the file-name
            // keys. The checked cast throws OverflowException for ids of 2^31 or more, and tags
            // with no loaded table are skipped.
            if (ring.Length==TextRingBytes) { sourceTag=BitConverter.ToUInt32(ring,4+slot*8)|0x20202020u; id=checked((int)BitConverter.ToUInt32(ring,8+slot*8)); if (!tables.TryGetValue(sourceTag,out source)) continue; }
            else id=BitConverter.ToUInt16(ring,4+slot*2);
            if (id<0 || id>=source.Length) continue;
            string facts=Describe(source[id]);
            if (facts!=null) changed |= Add(facts+"  |  "+Source(sourceTag,id));
        }
        // seen advances even past skipped entries. The method also returns true when more than 32
        // entries were missed, so callers learn that entries were dropped even if no note was
        // added.
        seen=actual; if (changed) Display=string.Join("\r\n",notes.ToArray()); return changed || missed>32;
    }
}

// One launcher may have several coordinate TXT files.
sealed class CoordinateNotebooks
{
    /// <summary>
    /// root has no trailing separator except for a drive root. The manifest and the default
    /// notebook both live in it.
    /// </summary>
    readonly string root, manifestPath, defaultPath;
    readonly List<string> paths=new List<string>();
    string activePath;
    internal IList<string> Paths { get { return paths.AsReadOnly(); } }
    internal string ActivePath { get { return activePath; } }
    internal CoordinateNotebooks(string directory):this(directory,true) {}
    internal CoordinateNotebooks(string directory,bool loadPreferences) {
        if (string.IsNullOrWhiteSpace(directory)) throw new ArgumentException("Choose a coordinate notebook folder.");
        root=Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar,Path.AltDirectorySeparatorChar);
        // "C:" identifies a drive's current directory, not the drive root.
        if (root.Length==2 && root[1]==':') root+=Path.DirectorySeparatorChar;
        manifestPath=Path.Combine(root,"COORDINATES.INI"); defaultPath=CoordinateNotes.HistoryPath(root);
        paths.Add(defaultPath); activePath=defaultPath;
        // Passing false for loadPreferences ignores an existing manifest; the next Save still
        // overwrites it.
        if (loadPreferences && File.Exists(manifestPath)) Load();
    }
    /// <summary>
    /// Paths compare ordinally and case-insensitively throughout.
    /// </summary>
    static bool Same(string first,string second){return string.Equals(first,second,StringComparison.OrdinalIgnoreCase);}
    /// <summary>
    /// Turns user input into a full .TXT path. Device-prefixed paths, drive-relative or
    /// rooted-relative forms, UNC paths without server, share and file, reserved device names (also
    /// with an extension, such as "nul.txt"), trailing dots or spaces, and invalid characters are
    /// all rejected. "." and ".." are allowed, but a relative path must still end inside root after
    /// resolution; for example "a\..\..\x.txt" is rejected. Absolute paths may point anywhere.
    /// </summary>
    string Resolve(string path) {
        if (string.IsNullOrWhiteSpace(path)) throw new ArgumentException("Choose a coordinate TXT file.");
        string clean=path.Replace(Path.AltDirectorySeparatorChar,Path.DirectorySeparatorChar);
        if (clean.StartsWith("\\\\?\\",StringComparison.Ordinal) || clean.StartsWith("\\\\.\\",StringComparison.Ordinal)) throw new ArgumentException("Invalid coordinate TXT path.");
        // Only "X:\", UNC and, where "/" is the separator, "/" forms count as absolute.
        // Drive-relative "C:x" and rooted "\x" paths are rejected.
        bool absolute=Regex.IsMatch(clean,"^[A-Za-z]:\\\\") || clean.StartsWith("\\\\",StringComparison.Ordinal) || clean.StartsWith("/",StringComparison.Ordinal);
        if (Path.IsPathRooted(clean) && !absolute) throw new ArgumentException("Use a complete coordinate TXT path.");
        string[] parts=clean.Split(new[]{Path.DirectorySeparatorChar},StringSplitOptions.RemoveEmptyEntries);
        if (clean.StartsWith("\\\\",StringComparison.Ordinal) && parts.Length<3) throw new ArgumentException("Invalid coordinate TXT path.");
        for (int i=0;i<parts.Length;i++) {
            string part=parts[i];
            if (i==0 && Regex.IsMatch(part,"^[A-Za-z]:$")) continue;
            if (part=="." || part=="..") continue;
            if (part.EndsWith(".",StringComparison.Ordinal) || part.EndsWith(" ",StringComparison.Ordinal) || part.IndexOfAny(Path.GetInvalidFileNameChars())>=0 || Regex.IsMatch(part,"^(CON|PRN|AUX|NUL|COM[1-9]|LPT[1-9]|CONIN\\$|CONOUT\\$)(\\.|$)",RegexOptions.IgnoreCase|RegexOptions.CultureInvariant))
                throw new ArgumentException("Invalid coordinate TXT path.");
        }
        string full=Path.GetFullPath(absolute ? clean : Path.Combine(root,clean));
        if (!absolute && !IsInsideRoot(full)) throw new ArgumentException("A relative coordinate TXT path must stay in the launcher folder.");
        if (!string.Equals(Path.GetExtension(full),".TXT",StringComparison.OrdinalIgnoreCase)) throw new ArgumentException("Coordinate notebooks must be TXT files.");
        return full;
    }
    bool IsInsideRoot(string path) {
        // The separator is appended so that "C:\Game2\x.txt" does not count as inside "C:\Game".
        string prefix=root.EndsWith(Path.DirectorySeparatorChar.ToString(),StringComparison.Ordinal) ? root : root+Path.DirectorySeparatorChar;
        return path.StartsWith(prefix,StringComparison.OrdinalIgnoreCase);
    }
    /// <summary>
    /// Paths inside root are stored relative to it, so the manifest keeps working if the folder
    /// moves; other paths are stored absolute. Resolve reverses this on load.
    /// </summary>
    string Portable(string path) {return !IsInsideRoot(path) ? path : path.Substring(root.Length).TrimStart(Path.DirectorySeparatorChar,Path.AltDirectorySeparatorChar);}
    int IndexOf(IList<string> items,string path) {for (int i=0;i<items.Count;i++) if (Same(items[i],path)) return i;return -1;}
    /// <summary>
    /// Parses the manifest strictly. Blank lines and lines starting with ';' or '#' are skipped. It
    /// needs exactly one "version=1" and one "active", and "file" lines must not repeat; any other
    /// key, a missing '=', or invalid UTF-8 throws. The active path must be one of the files. The
    /// default notebook is put first if it is missing, and activePath takes the list's own
    /// spelling.
    /// </summary>
    void Load() {
        List<string> loaded=new List<string>(); string active=null; bool seenVersion=false;
        foreach (string raw in File.ReadAllLines(manifestPath,new UTF8Encoding(false,true))) {
            if (raw.Length==0 || raw.StartsWith(";",StringComparison.Ordinal) || raw.StartsWith("#",StringComparison.Ordinal)) continue;
            int split=raw.IndexOf('='); if (split<=0) throw new InvalidDataException("Invalid coordinate notebook settings.");
            string key=raw.Substring(0,split),value=raw.Substring(split+1);
            if (key=="version") { if (seenVersion || value!="1") throw new InvalidDataException("Invalid coordinate notebook settings."); seenVersion=true; }
            else if (key=="active") { if (active!=null) throw new InvalidDataException("Invalid coordinate notebook settings."); active=Resolve(value); }
            else if (key=="file") { string file=Resolve(value); if (IndexOf(loaded,file)>=0) throw new InvalidDataException("Duplicate coordinate notebook path."); loaded.Add(file); }
            else throw new InvalidDataException("Invalid coordinate notebook settings.");
        }
        if (!seenVersion || active==null || IndexOf(loaded,active)<0) throw new InvalidDataException("Invalid coordinate notebook settings.");
        if (IndexOf(loaded,defaultPath)<0)loaded.Insert(0,defaultPath);
        paths.Clear(); paths.AddRange(loaded); activePath=paths[IndexOf(paths,active)];
    }
    /// <summary>
    /// Replaces the manifest through a temporary file. The in-memory list and the active path
    /// change only after the write succeeds, so a failure leaves both as they were.
    /// </summary>
    void Save(List<string> updated,string selected) {
        StringBuilder text=new StringBuilder("version=1\r\nactive="+Portable(selected)+"\r\n");
        foreach (string path in updated) text.Append("file=").Append(Portable(path)).Append("\r\n");
        string temporary=manifestPath+"."+Guid.NewGuid().ToString("N")+".TMP";
        try {
            File.WriteAllText(temporary,text.ToString(),new UTF8Encoding(false));
            Patcher.MoveFileReplacing(temporary,manifestPath);
        } finally { if (File.Exists(temporary)) File.Delete(temporary); }
        paths.Clear(); paths.AddRange(updated); activePath=selected;
    }
    /// <summary>
    /// Adds a new path at the end and makes it active. An already listed path reuses its stored
    /// spelling, and nothing is written when it is already active.
    /// </summary>
    void Register(string path) {
        var proposed=new List<string>(paths); int existing=IndexOf(proposed,path);
        if (existing<0) proposed.Add(path); else path=proposed[existing];
        if (existing>=0 && Same(activePath,path)) return;
        Save(proposed,path);
    }
    internal void Create(string path) {
        string full=Resolve(path);
        // FileMode.CreateNew throws if the file already exists. The empty file is flushed to disk
        // before it is registered.
        using (FileStream stream=new FileStream(full,FileMode.CreateNew,FileAccess.Write,FileShare.None)) stream.Flush(true);
        Register(full);
    }
    internal void Open(string path) {
        string full=Resolve(path); if (!File.Exists(full)) throw new FileNotFoundException("Coordinate TXT file not found.",full);
        Register(full);
    }
    /// <summary>
    /// Only open notebooks can be selected, and the manifest is rewritten only when the active
    /// notebook actually changes.
    /// </summary>
    internal void Select(string path) { string full=Resolve(path); int index=IndexOf(paths,full); if (index<0) throw new ArgumentException("This coordinate notebook is not open."); if (!Same(activePath,paths[index])) Save(new List<string>(paths),paths[index]); }
    internal void Close(string path) {
        string full=Resolve(path); int index=IndexOf(paths,full); if (index<0) throw new ArgumentException("This coordinate notebook is not open.");
        // The default notebook cannot be closed; the call returns without error. Closing the
        // active notebook makes the default active.
        if (Same(paths[index],defaultPath)) return; var proposed=new List<string>(paths); proposed.RemoveAt(index);
        Save(proposed,Same(activePath,full)?defaultPath:activePath);
    }
}
