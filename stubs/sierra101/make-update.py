#!/usr/bin/env python3
"""Stand-in for Sierra's official Alien Legacy 1.01 updater, for AL-MARS's build and tests.

The real updater can't be had. This script writes, deterministically, a tiny real-mode DOS MZ program
(hand-assembled below) that, run in the folder holding AL.EXE, opens AL.EXE, checks that the bytes the
1.01 update rewrites hold their 1.00 values, writes the 1.01 bytes (stubs/game/FORMATS.md: the version
text at 0x5E, the jl at 0x807 that becomes jle) and exits with code 0, or with code 1 when AL.EXE is
missing or is not the stand-in 1.00. build.sh embeds it in PLAY-AL-MARS.exe where the real one would be.

Usage: python3 stubs/sierra101/make-update.py OUT.EXE
"""
import struct, sys

# (file offset, 1.00 byte, 1.01 byte)
CHANGES = [(0x5E, 0x30, 0x31), (0x807, 0x7C, 0x7E)]

def program():
    # Items: bytes, ("j", opcode, label) short jump, ("call", label), ("at", label) 16-bit address, a label.
    close, read, write = b"\xb4\x3e\xcd\x21", b"\xb4\x3f", b"\xb4\x40"
    one = b"\xb9\x01\x00\xcd\x21"  # mov cx,1; int 21h (with dx set just before)
    items = [
        b"\x0e\x1f\xb8\x02\x3d\xba", ("at", "name"), b"\xcd\x21",   # push cs; pop ds; open AL.EXE read/write
        ("j", 0x72, "fail"), b"\x89\xc3\xbe", ("at", "table"),       # jc fail; mov bx,ax; mov si,table
        "check", ("call", "seek"), read, b"\xba", ("at", "byte"), one,  # read one byte at [si]
        ("j", 0x72, "shut"), b"\x48", ("j", 0x75, "shut"),           # jc/short read: fail
        b"\xa0", ("at", "byte"), b"\x3a\x44\x02", ("j", 0x75, "shut"),  # cmp al,[si+2] (its 1.00 value)
        b"\x83\xc6\x04\x81\xfe", ("at", "end"), ("j", 0x72, "check"),  # next change
        b"\xbe", ("at", "table"),
        "write", ("call", "seek"), write, b"\x8d\x54\x03", one,      # write [si+3] (its 1.01 value)
        ("j", 0x72, "shut"), b"\x48", ("j", 0x75, "shut"),
        b"\x83\xc6\x04\x81\xfe", ("at", "end"), ("j", 0x72, "write"),
        close, ("j", 0x72, "fail"), b"\xb8\x00\x4c\xcd\x21",         # close; exit 0
        "shut", close, "fail", b"\xb8\x01\x4c\xcd\x21",              # close; exit 1
        "seek", b"\xb8\x00\x42\x31\xc9\x8b\x14\xcd\x21\xc3",         # lseek to [si] from the start; ret
        "name", b"AL.EXE\0",
        "table", b"".join(struct.pack("<HBB", *c) for c in CHANGES), "end",
        "byte", b"\0"]
    size = {"j": 2, "call": 3, "at": 2}
    labels, at = {}, 0
    for item in items:
        if isinstance(item, str): labels[item] = at
        else: at += len(item) if isinstance(item, bytes) else size[item[0]]
    code = b""
    for item in items:
        if isinstance(item, bytes): code += item
        elif item[0] == "j": code += bytes([item[1]]) + struct.pack("<b", labels[item[2]] - len(code) - 2)
        elif item[0] == "call": code += b"\xe8" + struct.pack("<h", labels[item[1]] - len(code) - 3)
        elif item[0] == "at": code += struct.pack("<H", labels[item[1]])
    return code

def executable():
    code = program()
    size = 32 + len(code)
    # MZ: bytes in last page, pages, no relocations, 2 header paragraphs, 256 bytes of stack after the
    # code (SS:SP), IP 0, CS 0: the code's offsets are from the start of the load module.
    return b"MZ" + struct.pack("<13H", size % 512, (size + 511) // 512, 0, 2, 0x10, 0xFFFF, (len(code) + 15) // 16, 0x100, 0, 0, 0, 0x1C, 0) + bytes(4) + code

if __name__ == "__main__":
    if len(sys.argv) != 2:
        sys.exit(__doc__)
    with open(sys.argv[1], "wb") as out:
        out.write(executable())
