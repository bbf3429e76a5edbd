#!/usr/bin/env python3
"""Stand-in editions of Alien Legacy for AL-MARS's tests and tries.

The real game can't be had here, and its fingerprints, fix sites and file layouts are not in the
source. This script writes, deterministically, stand-in editions "1.00", "1.01" and "CD 1.10" whose
files have the formats that the launcher reads (stubs/game/FORMATS.md fixes them). Each AL.EXE is a
tiny real-mode DOS program that prints one line and exits with code 0; its MZ load module covers the
whole file, and e_lfanew points at a bound LE header whose code object holds the three fix sites of
001_App/memory-patches.json and the coordinate mailbox. None of it is the game.

Usage: python3 stubs/game/make-editions.py OUT
"""
import hashlib, os, shutil, struct, sys, zipfile

# Layout of every AL.EXE: MZ header (4 paragraphs), real-mode code and message at 0x40, LE header at
# 0x100, object table and object page table after it, one 4 KiB code page (the code object) at 0x200.
LE_AT, PAGES_AT, PAGE = 0x100, 0x200, 0x1000
MESSAGE = "Alien Legacy {} - AL-MARS stand-in edition, not the game.\r\n$"

# The fix sites: (kind, tag, start in the code object, original bytes, fixed bytes). The fixed bytes
# of "message-queue" and "exploration-keys" call a hook at HOOK (a RET) in the code object.
HOOK = 0x700
def call(start):
    return b"\xe8" + struct.pack("<i", HOOK - (start + 5))

def sites(queue, day, keys, variable):
    v = struct.pack("<I", variable)
    return [("", "message-queue", queue, b"\x8b\x15" + v + b"\x42\x83\xe2\x1f\x89\x15" + v, call(queue) + b"\x90" * 11),
            ("exploration-no-day-cost", "exploration-day", day, b"\xff\x05" + struct.pack("<I", variable + 0x24) + b"\x8b\x45\xf8\x40", b"\x90" * 6 + b"\x8b\x45\xf8\x40"),
            ("exploration-wasd", "exploration-keys", keys, b"\x3c\x48\x74\x1a\x3c\x50\x74\x22\x3c\x4b\x74\x2a", call(keys) + b"\x90" * 7)]

# The Sierra 1.01 update (the stand-in updater in stubs/sierra101 does exactly this to 1.00): the
# version text "1.00" at file offset 0x5B becomes "1.01", and the 16-byte block at code object
# offset 0x600 (file offset 0x800) becomes ROUTINE_101 (its jl 7C turns into jle 7E).
ROUTINE = 0x600
ROUTINE_100 = bytes.fromhex("a100420200" "85c0" "7c08" "48" "a300420200" "c3")
ROUTINE_101 = bytes.fromhex("a100420200" "85c0" "7e08" "48" "a300420200" "c3")

EDITIONS = {  # name: (version text, fix sites, mailbox offset, routine)
    "1.00": ("1.00", sites(0x120, 0x250, 0x390, 0x241A0), 0x800, ROUTINE_100),
    "1.01": ("1.01", sites(0x120, 0x250, 0x390, 0x241A0), 0x800, ROUTINE_101),
    "CD 1.10": ("CD 1.10", sites(0x140, 0x290, 0x3B0, 0x251E0), 0x880, ROUTINE_101),
}

def executable(name):
    version, fixes, mailbox, routine = EDITIONS[name]
    code = bytearray(b"\xcc" * PAGE)
    for kind, tag, start, key, payload in fixes:
        code[start:start + len(key)] = key
    code[HOOK] = 0xC3
    code[ROUTINE:ROUTINE + 16] = routine
    code[mailbox:mailbox + 1812] = bytes(1812)  # text ring at +0, raw ring at +272, both zero
    size = PAGES_AT + PAGE
    text = MESSAGE.format(version).encode("cp437")
    # push cs; pop ds; mov dx,message; mov ah,9; int 21h; mov ax,4C00h; int 21h; message
    real = b"\x0e\x1f\xba" + struct.pack("<H", 14) + b"\xb4\x09\xcd\x21\xb8\x00\x4c\xcd\x21" + text
    image = bytearray(size)
    module = size - 0x40
    # MZ: bytes in last page, pages, relocations, header paragraphs, min/max alloc, SS, SP, checksum,
    # IP, CS, relocation table, overlay; the stack (256 bytes) lies after the image.
    image[0:28] = b"MZ" + struct.pack("<13H", size % 512, (size + 511) // 512, 0, 4, 0x10, 0xFFFF, (module + 15) // 16, 0x100, 0, 0, 0, 0x40, 0)
    struct.pack_into("<I", image, 0x3C, LE_AT)
    image[0x40:0x40 + len(real)] = real
    le = bytearray(0xC4)
    le[0:2] = b"LE"
    struct.pack_into("<HH", le, 0x08, 2, 1)                  # 80386, OS/2 format (as DOS extenders bind it)
    struct.pack_into("<IIIII", le, 0x14, 1, 1, HOOK, 1, PAGE)  # pages, EIP object and EIP, ESP object and ESP
    struct.pack_into("<II", le, 0x28, PAGE, PAGE)             # page size, last page size
    struct.pack_into("<III", le, 0x40, 0xC4, 1, 0xDC)         # object table, object count, object page table
    struct.pack_into("<I", le, 0x80, PAGES_AT)                # data pages (from the start of the file)
    objects = struct.pack("<6I", PAGE, 0, 0x2005, 1, 1, 0)    # code object: size, base, flags (read, execute, 32-bit), first page, pages
    image[LE_AT:LE_AT + 0xE0] = le + objects + bytes([0, 0, 1, 0])
    assert len(code) == PAGE
    image[PAGES_AT:] = code
    return bytes(image)

def text_table(texts):
    data = [t.encode("cp437") for t in texts]
    offsets, at = [], 0
    for d in data:
        offsets.append(at)
        at += len(d)
    offsets.append(at)
    return struct.pack("<HBB", len(data), 2, 0) + struct.pack("<%dH" % len(offsets), *offsets) + b"".join(data)

QUEUE = ["Welcome aboard the Calypso, Commander.",
         "Send a probe to meridian K, sector 7.",
         "Long-range scans show ore along the C or D parallels,~between meridians 3 and 4.",
         "Gaea reports unusual readings in sector 12.",
         "The Mass Driver is ready to launch."]
CLUES = ["Alien ruins detected near G-5.", "A crashed probe lies at meridian B, sector 11.", "Nothing of interest here."]

INSTALLATIONS = ["EMPTY", "FARM", "MINE", "FACTORY", "LAB", "HABITAT", "POWER", "SENSOR", "SPACEPORT", "MASSDRIVER",
                 "DEFENSE", "REFINERY", "DEPOT", "HOSPITAL", "SCHOOL", "COMM", "SHIELD", "MONITOR", "BIOLAB",
                 "FUSION", "ARMORY", "HANGAR", "DOCK", "BEACON"]
CYCLE = 30  # the Mass Driver's cycle in days (INST.DAT type 9)

def inst_dat():
    return b"".join(n.encode().ljust(10, b"\0") + struct.pack("<HHH", 10 + i, CYCLE if i == 9 else 0, i % 3)
                    for i, n in enumerate(INSTALLATIONS))

def main_ysu():
    # uint32 table bytes, uint32 entries; 600 entries (width, height, uint32 pixel offset, 0);
    # the portraits are entries 588 to 595, 40 by 32, their pixels after the table.
    table = bytearray(6000)
    for p in range(8):
        struct.pack_into("<HHIH", table, (588 + p) * 10, 40, 32, p * 1280, 0)
    return struct.pack("<II", 6000, 600) + bytes(table) + b"".join(bytes([16 + p]) * 1280 for p in range(8))

def exppal_dat():
    # uint16 count, uint16 offset width 4, count+1 offsets from the end of the table, 768-byte palettes;
    # the portrait palettes are 138 to 145.
    count = 146
    return struct.pack("<HH", count, 4) + struct.pack("<%dI" % (count + 1), *[i * 768 for i in range(count + 1)]) + \
        b"".join(bytes((i + j) & 63 for j in range(768)) for i in range(count))

def video(n):
    return b"ALVIDEO" + bytes([n]) + struct.pack("<HH", 40, 32) + bytes([n * 8 + j % 8 for j in range(1280)])

def game_files(name):
    files = {"AL.EXE": executable(name), "INST.DAT": inst_dat(), "QUEUETXT.DAT": text_table(QUEUE),
             "CLUETXT.DAT": text_table(CLUES), "MAIN.YSU": main_ysu(), "EXPPAL.DAT": exppal_dat()}
    for n in range(8):
        files["VIDEO.00%d" % n] = video(n)
    return files

def save(cd, slots):
    """slots: {world index: [(type, status, phase, level, counter, stock), ...]}"""
    record = 112 if cd else 96
    body = bytearray(50 * record + (64 if cd else 0))
    for w in range(50):
        struct.pack_into("<HBB", body, w * record, 100 + w, 8, 0)
        for s, slot in enumerate(slots.get(w, [])):
            struct.pack_into("<BBBBHHH", body, w * record + 4 + s * 10, *slot, 0)
    if cd:
        body[-64:-56] = b"CD 1.10\0"
    return b"ALSV" + struct.pack("<HHII", 2 if cd else 1, 0, len(body), 0) + bytes(body)

MD, FARM, MINE = 9, 1, 2
SAVES = {
    "FLOPPY1.SAV": save(False, {0: [(MD, 3, 0, 1, 12, 40), (FARM, 3, 0, 2, 0, 5)], 4: [(MD, 3, 0, 2, 30, 7)]}),
    # world 0: zero counter, world 1: excessive counter (both repaired); world 2 under construction
    # and world 3 offline keep theirs
    "FLOPPY2.SAV": save(False, {0: [(MD, 3, 0, 1, 0, 40)], 1: [(MINE, 3, 0, 1, 0, 9), (MD, 3, 0, 1, 500, 12)],
                                2: [(MD, 3, 1, 1, 0, 0)], 3: [(MD, 1, 0, 1, 900, 3)]}),
    "CD1.SAV": save(True, {0: [(MD, 3, 0, 1, 999, 40)], 5: [(MD, 3, 0, 1, 20, 8)]}),
    "EMPTY.SAV": b"",
}

CD_MEDIA = {"README.TXT": b"ALIEN LEGACY CD 1.10 (AL-MARS stand-in, not the game)\r\n",
            "MOVIES.DAT": bytes(range(256)) * 16}

STAMP = (2026, 1, 1, 0, 0, 0)

def write_zip(path, entries):
    with zipfile.ZipFile(path, "w", zipfile.ZIP_DEFLATED) as archive:
        for name, data in entries:
            info = zipfile.ZipInfo(name, STAMP)
            info.compress_type, info.create_system, info.external_attr = zipfile.ZIP_DEFLATED, 3, 0o644 << 16
            archive.writestr(info, data)

def both16(v): return struct.pack("<H", v) + struct.pack(">H", v)
def both32(v): return struct.pack("<I", v) + struct.pack(">I", v)
ISO_DATE = bytes([126, 1, 1, 0, 0, 0, 0])

def dir_record(name, lba, size, directory):
    ident = name if isinstance(name, bytes) else name.encode("ascii")
    rec = struct.pack("<BB", 0, 0) + both32(lba) + both32(size) + ISO_DATE + bytes([2 if directory else 0, 0, 0]) + both16(1) + bytes([len(ident)]) + ident
    rec += b"\0" * (len(rec) % 2)
    return bytes([len(rec)]) + rec[1:]

def write_iso(path, root_files, subdirs):
    """ISO 9660 level 1: root_files {name: bytes}, subdirs {name: {name: bytes}} (one level)."""
    S = 2048
    names = sorted(subdirs)
    lba = 20 + 1 + len(names)  # 16 system, PVD, terminator, L and M path tables, root, subdirectories
    extents = {}
    for d, files in [("", root_files)] + [(n, subdirs[n]) for n in names]:
        for f in sorted(files):
            extents[(d, f)] = lba
            lba += max(1, (len(files[f]) + S - 1) // S)
    dirs = {"": 20}
    for i, n in enumerate(names):
        dirs[n] = 21 + i
    def directory(d, files, parent):
        out = dir_record(b"\0", dirs[d], S, True) + dir_record(b"\1", dirs[parent], S, True)
        entries = [(n, dir_record(n, dirs[n], S, True)) for n in names] if d == "" else []
        entries += [(f, dir_record(f + ";1", extents[(d, f)], len(files[f]), False)) for f in files]
        for _, rec in sorted(entries):
            out += rec
        assert len(out) <= S
        return out.ljust(S, b"\0")
    def path_table(fmt):
        out = struct.pack("<BB", 1, 0) + struct.pack(fmt + "IH", 20, 1) + b"\0\0"
        for n in names:
            out += struct.pack("<BB", len(n), 0) + struct.pack(fmt + "IH", dirs[n], 1) + n.encode() + b"\0" * (len(n) % 2)
        return out
    ltable, mtable = path_table("<"), path_table(">")
    date = b"2026010100000000\0"
    pvd = (b"\1CD001\1\0" + b" " * 32 + b"AL_CD_V110".ljust(32) + bytes(8) + both32(lba) + bytes(32) + both16(1) + both16(1) + both16(S)
           + both32(len(ltable)) + struct.pack("<II", 18, 0) + struct.pack(">II", 19, 0) + dir_record(b"\0", 20, S, True)
           + b" " * 128 + b"SIERRA ON-LINE (AL-MARS STAND-IN)".ljust(128) + b" " * 256 + b" " * 111
           + date * 2 + b"0000000000000000\0" * 2 + b"\1\0")
    image = bytearray(lba * S)
    image[16 * S:16 * S + len(pvd)] = pvd
    image[17 * S:17 * S + 7] = b"\xffCD001\1"
    image[18 * S:18 * S + len(ltable)] = ltable
    image[19 * S:19 * S + len(mtable)] = mtable
    image[20 * S:21 * S] = directory("", root_files, "")
    for n in names:
        image[dirs[n] * S:(dirs[n] + 1) * S] = directory(n, subdirs[n], "")
    for (d, f), at in extents.items():
        data = (root_files if d == "" else subdirs[d])[f]
        image[at * S:at * S + len(data)] = data
    with open(path, "wb") as out:
        out.write(image)

def write_folder(folder, files):
    os.makedirs(folder, exist_ok=True)
    for name, data in files.items():
        with open(os.path.join(folder, name), "wb") as out:
            out.write(data)

def main(out):
    for name in ["1.00", "1.01", "CD-1.10", "SAVES", "AL-1.00.ZIP", "AL-1.01.ZIP", "AL-CD-1.10.ISO", "AL-CD-1.10.ZIP", "SAVES.ZIP"]:
        path = os.path.join(out, name)
        if os.path.isdir(path): shutil.rmtree(path)
        elif os.path.exists(path): os.remove(path)
    os.makedirs(out, exist_ok=True)
    for name in ["1.00", "1.01"]:
        files = game_files(name)
        write_folder(os.path.join(out, name), files)
        write_zip(os.path.join(out, "AL-%s.ZIP" % name), [("ALIEN/" + f, files[f]) for f in sorted(files)])
    cd = game_files("CD 1.10")
    write_folder(os.path.join(out, "CD-1.10", "INSTALL"), cd)
    write_folder(os.path.join(out, "CD-1.10", "MEDIA", "AL"), cd)
    write_folder(os.path.join(out, "CD-1.10", "MEDIA"), CD_MEDIA)
    iso = os.path.join(out, "AL-CD-1.10.ISO")
    write_iso(iso, CD_MEDIA, {"AL": cd})
    with open(iso, "rb") as f:
        write_zip(os.path.join(out, "AL-CD-1.10.ZIP"), [("AL-CD-1.10.ISO", f.read())])
    write_folder(os.path.join(out, "SAVES"), SAVES)
    write_zip(os.path.join(out, "SAVES.ZIP"), [("SAVES/" + f, SAVES[f]) for f in ["FLOPPY1.SAV", "FLOPPY2.SAV", "CD1.SAV"]])
    for name in EDITIONS:
        print("%-8s AL.EXE sha256 %s" % (name, hashlib.sha256(executable(name)).hexdigest()))

if __name__ == "__main__":
    if len(sys.argv) != 2:
        sys.exit(__doc__)
    main(sys.argv[1])
