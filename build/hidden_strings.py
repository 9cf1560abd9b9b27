#!/usr/bin/env python3
"""Build step for the hidden-string resource that ResourceStrings (ResourceStrings.cs) reads.

The real resource is not in the repo. This writes a stand-in in which every entry is empty,
so that ResourceStrings.GetString returns "" for every key the compiled sources use:

  hidden_strings.py write OUT SOURCE...   writes the stand-in for the keys found in SOURCE files
  hidden_strings.py patch ASSEMBLY        renames the placeholder resource to the real name

Layout (as ResourceStrings.cs reads it): Int16 0 ^ 0xCED8, Int16 3 ^ 0xDA86 (3 key bytes an entry); the
entry of key k stands at p = k ^ 410322293: three key bytes, then Int32 length 0 ^ p ^ 0xC754CFDB.
"""
import re, struct, sys

XOR = 410322293
PLACEHOLDER = b'HiddenStringsResourceName27'          # 27 bytes, the UTF-8 length of the name
NAME = '\u2007\u2000\u2006\u2003\u2008\u200a\u2000\u2001\u2001'.encode('utf-8')


def write(out, sources):
    keys = set()
    for path in sources:
        with open(path, encoding='utf-8', errors='replace') as f:
            keys.update(int(k) for k in re.findall(r'\b41\d{7}\b', f.read()))
    keys.discard(XOR)
    positions = [k ^ XOR for k in keys]
    data = bytearray(max(positions + [4]) + 7)
    struct.pack_into('<hh', data, 0, 0 ^ -12584, 3 ^ -9594)
    for p in positions:
        data[p:p + 3] = b'\1\2\3'
        struct.pack_into('<I', data, p + 3, (p ^ 0xC754CFDB) & 0xFFFFFFFF)
    with open(out, 'wb') as f:
        f.write(data)


def patch(assembly):
    with open(assembly, 'rb') as f:
        data = f.read()
    if NAME + b'\0' in data:
        return
    if data.count(PLACEHOLDER + b'\0') != 1:
        sys.exit('hidden_strings: placeholder resource name not found once in ' + assembly)
    with open(assembly, 'wb') as f:
        f.write(data.replace(PLACEHOLDER + b'\0', NAME + b'\0'))


if __name__ == '__main__':
    if sys.argv[1] == 'write':
        write(sys.argv[2], sys.argv[3:])
    else:
        patch(sys.argv[2])
