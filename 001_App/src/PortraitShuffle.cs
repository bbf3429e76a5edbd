/*
 * Builds and applies a random permutation of eight portraits that moves each portrait's thumbnail
 * record and palette together. Create shuffles even and odd indexes separately, so each index
 * stays in its parity class and, where possible, none maps to itself. Validate enforces the same
 * parity-preserving eight-entry permutation. Asset copies source slot mapping[t] into target slot
 * t in MAIN.YSU or EXPPAL.DAT, and SourceName redirects a VIDEO.00t name to VIDEO.00 followed by
 * mapping[t].
 */
using System;
using System.IO;

// Split bitmaps and embedded palettes together. The original portrait file/figure pairs remain intact.
static class PortraitShuffle
{
    internal static byte[] Identity() { return new byte[]{0,1,2,3,4,5,6,7}; }
    internal static byte[] Create()
    {
        // The generator is seeded from a new GUID's hash rather than left to the default seed.
        Random rng = new Random(Guid.NewGuid().GetHashCode());
        byte[] mapping = new byte[]{0,1,2,3,4,5,6,7};
        for (int parity = 0; parity < 2; parity++)
        {
            byte[] group = new byte[]{(byte)parity,(byte)(parity+2),(byte)(parity+4),(byte)(parity+6)}; bool changed = false;
            for (int attempt = 0; attempt < 64; attempt++)
            {
                // A Fisher–Yates shuffle of the four same-parity indexes, retried up to 64 times
                // until no index keeps its own position.
                for (int i = 3; i > 0; i--) { int j = rng.Next(i + 1); byte t = group[i]; group[i] = group[j]; group[j] = t; }
                changed = true;
                for (int i = 0; i < 4; i++) if (group[i] == parity + i * 2) changed = false;
                if (changed) break;
            }
            // Fallback rotation: for the even group, slots 0, 2, 4 and 6 receive 2, 4, 6 and 0.
            if (!changed) for (int i = 0; i < 4; i++) group[i] = (byte)(parity + ((i + 1) % 4 * 2));
            for (int i = 0; i < 4; i++) mapping[parity + i * 2] = group[i];
        }
        return mapping;
    }
    internal static void Validate(byte[] mapping)
    {
        if (mapping == null || mapping.Length != 8) throw new InvalidDataException("Invalid portrait mapping.");
        bool[] seen=new bool[8];
        for (int i=0;i<8;i++)
        {
            // Rejects values of 8 or more, repeated values, and values whose parity differs from
            // their slot.
            int value=mapping[i]; if (value>=8 || seen[value] || (value&1)!=(i&1)) throw new InvalidDataException("Invalid portrait mapping.");
            seen[value]=true;
        }
    }
    internal static string SourceName(string name, byte[] mapping)
    {
        string leaf=Path.GetFileName(name.Replace('/','\\'));
        // Only a leaf of exactly "VIDEO.00" plus a digit from 0 to 7 is redirected, keeping the
        // directory prefix; for example "CD/VIDEO.003" with mapping[3] = 5 becomes "CD/VIDEO.005".
        if (leaf.Length==9 && leaf.StartsWith("VIDEO.00",StringComparison.OrdinalIgnoreCase) && leaf[8]>='0' && leaf[8]<='7')
            return name.Substring(0,name.Length-9)+"VIDEO.00"+mapping[leaf[8]-'0'];
        return name;
    }
    internal static byte[] Asset(string name, byte[] original, byte[] mapping)
    {
        Validate(mapping); string leaf=Path.GetFileName(name.Replace('/','\\')).ToUpperInvariant();
        if (leaf!="MAIN.YSU" && leaf!="EXPPAL.DAT") return original;
        byte[] data=(byte[])original.Clone();
        if (leaf=="MAIN.YSU")
        {
            // The header uint must be at least 5960 and no larger than the file length minus 8.
            // Records are 10 bytes each starting at offset 8, and portrait t is record 588 + t.
            // Every read comes from original, so earlier copies into data never feed later ones.
            if (original.Length<8 || BitConverter.ToUInt32(original,0)<5960 || (ulong)BitConverter.ToUInt32(original,0)>(ulong)original.Length-8) throw new InvalidDataException("Invalid portrait image table.");
            for (int target=0;target<8;target++) {
                int from=8+(588+mapping[target])*10, to=8+(588+target)*10;
                if (BitConverter.ToUInt16(original,from)!=40 || BitConverter.ToUInt16(original,from+2)!=32) throw new InvalidDataException("Invalid portrait thumbnail dimensions.");
                Array.Copy(original,from,data,to,10);
            }
        }
        else
        {
            if (original.Length<8 || BitConverter.ToUInt16(original,2)!=4) throw new InvalidDataException("Invalid portrait palette table.");
            int count=BitConverter.ToUInt16(original,0), tableOffset=checked(8+count*4);
            // A count of 146 or more keeps every offset read for entries 138 to 146 inside the
            // header. Offsets are relative to tableOffset, and each target palette must span
            // exactly 768 bytes up to the next entry.
            if (count<=145 || tableOffset>original.Length) throw new InvalidDataException("Invalid portrait palette table.");
            for (int target=0;target<8;target++) {
                int from=checked(tableOffset+(int)BitConverter.ToUInt32(original,4+(138+mapping[target])*4));
                int to=checked(tableOffset+(int)BitConverter.ToUInt32(original,4+(138+target)*4));
                int nextTo=checked(tableOffset+(int)BitConverter.ToUInt32(original,4+(139+target)*4));
                if (nextTo-to!=768 || from<0 || from>original.Length-768 || to<0 || to>original.Length-768) throw new InvalidDataException("Invalid portrait palette size.");
                Array.Copy(original,from,data,to,768);
            }
        }
        return data;
    }
    internal static bool AssetFile(string name)
    {
        string leaf=Path.GetFileName(name.Replace('/','\\'));
        return leaf.Equals("MAIN.YSU",StringComparison.OrdinalIgnoreCase) || leaf.Equals("EXPPAL.DAT",StringComparison.OrdinalIgnoreCase);
    }
}
