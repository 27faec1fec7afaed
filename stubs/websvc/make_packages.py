#!/usr/bin/env python3
"""Builds the stand-in packages that websvc.py serves, in the layout the program unzips.

<out>/<type>/<version>/<name>.zip with releasenotes.txt beside it, type as WSClient.TigerSoftwareType:
  3 PC program:          Upgrader.exe at the root (Upgrader.cs, a stand-in that only records it ran; built with mcs)
  4 instrument firmware: cub_<v>.bin (0xB000-byte header, then a 0x4000-byte image holding its version
                         as a little-endian u16 at image offset 0x3FDE, major*1000 + minor*100 + release,
                         as the instrument reports it) and upgrader.bin
  7 dock firmware:       dock_<v>.bin (32768 bytes; version 0.a.b as the dock reports it, a*256 + b, at
                         offset 0x3FDE) and dockupgrader.bin
The image content is filler, not firmware.

Usage: python3 make_packages.py [out folder] [--pc V] [--cub V] [--dock V]
"""
import argparse
import os
import shutil
import struct
import subprocess
import tempfile
import zipfile

HERE = os.path.dirname(os.path.abspath(__file__))


def image(size, version=None):
    data = bytearray(0xFF if i % 2 else i // 2 % 256 for i in range(size))
    if version is not None:
        data[0x3FDE:0x3FE0] = struct.pack("<H", version)
    return bytes(data)


def parts(version):
    return [int(p) for p in version.split(".")]


def package(out, software_type, version, name, files, notes):
    folder = os.path.join(out, str(software_type), version)
    os.makedirs(folder, exist_ok=True)
    with zipfile.ZipFile(os.path.join(folder, "%s_%s.zip" % (name, version)), "w", zipfile.ZIP_DEFLATED) as z:
        for entry, data in files.items():
            z.writestr(entry, data)
    with open(os.path.join(folder, "releasenotes.txt"), "w", encoding="utf-8") as f:
        f.write(notes)


def main():
    ap = argparse.ArgumentParser()
    ap.add_argument("out", nargs="?", default=os.path.join(HERE, "packages"))
    ap.add_argument("--pc", default="9.0.0")
    ap.add_argument("--cub", default="0.0.50")
    ap.add_argument("--dock", default="0.3.0")
    a = ap.parse_args()
    with tempfile.TemporaryDirectory() as tmp:
        exe = os.path.join(tmp, "Upgrader.exe")
        subprocess.run(["mcs", "-nologo", "-out:" + exe, os.path.join(HERE, "Upgrader.cs")], check=True)
        upgrader = open(exe, "rb").read()
    shutil.rmtree(a.out, ignore_errors=True)
    package(a.out, 3, a.pc, "TigerCubPC", {"Upgrader.exe": upgrader},
            "TigerCubPC %s (stand-in package)\r\nInstalls with Upgrader.exe." % a.pc)
    package(a.out, 4, a.cub, "CubFirmware", {"cub_%s.bin" % a.cub: bytes(0xB000) + image(0x4000, sum(p * m for p, m in zip(parts(a.cub), (1000, 100, 1)))),
                                             "upgrader.bin": image(0x800)},
            "Instrument firmware %s (stand-in package)" % a.cub)
    package(a.out, 7, a.dock, "DockFirmware", {"dock_%s.bin" % a.dock: image(32768, parts(a.dock)[1] * 256 + parts(a.dock)[2]),
                                               "dockupgrader.bin": image(0x800)},
            "Dock firmware %s (stand-in package)" % a.dock)
    print("packages in " + a.out)


if __name__ == "__main__":
    main()
