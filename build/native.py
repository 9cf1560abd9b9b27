#!/usr/bin/env python3
"""Builds the native stand-ins: each stubs/native/NAME[.part].c goes into libNAME.so in OUTDIR.

  native.py STUBDIR OUTDIR
"""
import collections, glob, os, subprocess, sys

stubs, out = sys.argv[1], sys.argv[2]
libs = collections.defaultdict(list)
for c in sorted(glob.glob(os.path.join(stubs, '*.c'))):
    libs[os.path.basename(c).split('.')[0]].append(c)
os.makedirs(out, exist_ok=True)
for name, sources in libs.items():
    target = os.path.join(out, 'lib%s.so' % name)
    if os.path.exists(target) and all(os.path.getmtime(s) <= os.path.getmtime(target) for s in sources):
        continue
    subprocess.run(['gcc', '-shared', '-fPIC', '-O1', '-pthread', '-o', target] + sources, check=True)
