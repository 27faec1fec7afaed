#!/usr/bin/env python3
"""Docking-station stand-in: a plain replacement for the USB docking station, and the instrument
docked in it, that these machines lack.

It opens a pseudo-terminal in raw mode, links it at the path given (default /tmp/tigercub-dock),
prints the terminal's path, and answers the dock protocol as the program speaks it: frames
02 | slave | len | cmd | data | 03 | CRC-16 XMODEM (high byte first), one answer per request, in
order, never unasked. Pass-through messages (02) go to the instrument, which keeps a 64 KB memory
(configuration at 0, datalog records from 0x400 in the layout of DatalogRun.cs, 0xFF where erased);
they get no answer while the instrument is undocked.

Start:  python3 stubs/dock/dock.py [link]      then options.ini [Dock] Ports=<link>
Lines on stdin "undock", "dock", "quit"; SIGUSR1 toggles docked.
"""
import datetime
import os
import pty
import select
import signal
import struct
import sys
import tty

EPOCH = datetime.datetime(2010, 1, 1)
STORESTART, STOREEND = 0x400, 0xFFC0


def crc16(data):
    crc = 0
    for b in data:
        crc ^= b << 8
        for _ in range(8):
            crc = ((crc << 1) ^ 0x1021 if crc & 0x8000 else crc << 1) & 0xFFFF
    return crc


def seconds(when):
    return int((when - EPOCH).total_seconds())


def run_records(kind, start, readings):
    """A start record (0xFFFE run, 0xFFFC bump) and data records of up to 30 readings."""
    recs = struct.pack('<HHI', kind, 0xFFFF, start) + b'\xff' * 56
    for i in range(0, len(readings), 30):
        part = readings[i:i + 30]
        recs += struct.pack('<HH%dH' % len(part), len(part), 0xFFFF, *part) + b'\xff' * (60 - 2 * len(part))
    return recs


def profile(n, peak):
    """n readings in tenths of a ppm rising to peak and falling back."""
    return [peak * min(i, n - 1 - i) * 2 // (n - 1) for i in range(n)]


class Instrument:
    def __init__(self):
        self.mem = bytearray(b'\xff' * 0x10000)
        self.info = bytearray(b'\xff' * 0x10000)
        self.id = bytes.fromhex('00A1B2C3D4E5')
        self.version = 45            # reported as "0.0.45"
        self.battery = 87
        self.offset = 0              # clock minus this machine's clock, in seconds
        now = datetime.datetime.now().replace(microsecond=0)
        cfg = bytearray(256)
        cfg[0:22] = b'PID' + bytes(19)                   # sensor id
        cfg[0x16] = 0xC0 | 0x20 | 7                      # volume 3, vibrate, audio config 7
        cfg[0x1A] = 0                                    # units ppm
        cfg[0x1C:0x1E] = b'\xff\xff'                     # screens enabled
        cfg[0x21] = 1                                    # auto start
        struct.pack_into('<I2xH', cfg, 0x3C, seconds(now - datetime.timedelta(days=2)), 10)  # cal date, log interval
        struct.pack_into('<8i', cfg, 0x44, 50000, 0, 100000, 0, 0, 0, 0, 0)              # alarms
        struct.pack_into('<H6i', cfg, 0x64, 21932, 0, 0, 100000, 0, 0, 100000)           # cal valid, cal data
        cfg[0x80:0x87] = b'Cub one'
        cfg[0xA0:0xAB] = cfg[0xC0:0xCB] = b'Isobutylene'
        struct.pack_into('<ii', cfg, 0xE0, 1000, 1000)   # PID factors
        cfg[0xE9:0xEB] = bytes([3, 1])                   # lamp 10.6 eV, EH40
        struct.pack_into('<HHII', cfg, 0xEC, 56, 56, 0xFFFFFFFF, 0xFFFFFFFF)  # weights, no STEL/TWA
        self.mem[0:256] = cfg
        log = (run_records(0xFFFE, seconds(now - datetime.timedelta(days=3)), profile(91, 500)) +
               run_records(0xFFFE, seconds(now - datetime.timedelta(days=1)), profile(45, 200)) +
               run_records(0xFFFC, seconds(now - datetime.timedelta(hours=2)), profile(21, 1000)))
        self.mem[STORESTART:STORESTART + len(log)] = log

    def clock(self):
        return seconds(datetime.datetime.now()) + self.offset

    def answer(self, cmd, data):
        """The reply (command, data) to one instrument request."""
        addr = struct.unpack('>H', data[0:2])[0] if len(data) >= 2 else 0
        if cmd == 0x01:
            return 0x81, bytes(self.mem[addr:addr + 32])
        if cmd == 0x02:
            self.mem[addr:addr + len(data) - 2] = data[2:]
            return 0x82, b''
        if cmd == 0x03:
            return 0x83, struct.pack('<H', self.version)
        if cmd == 0x04:
            return 0x84, self.id
        if cmd == 0x05:
            length, csum = struct.unpack('>HH', data[2:6])
            if sum(self.mem[addr:addr + length]) & 0xFFFF != csum:
                return 0x80, bytes([12])
            return 0x85, b''
        if cmd == 0x0A:
            return 0x8A, struct.pack('<I', self.clock())
        if cmd == 0x0B:
            year, month, day, hour, minute, second = struct.unpack('>HBBBBB', data[0:7])
            self.offset = seconds(datetime.datetime(year, month, day, hour, minute, second)) - seconds(datetime.datetime.now())
            return 0x8B, struct.pack('<I', self.clock())
        if cmd == 0x0C:
            self.info[addr:addr + len(data) - 2] = data[2:]
            return 0x8C, b''
        if cmd == 0x0D:
            return 0x8D, bytes(self.info[addr:addr + 32])
        if cmd == 0x0E:
            self.info[addr & ~0x3F:(addr & ~0x3F) + 64] = b'\xff' * 64
            return 0x8E, b''
        if cmd == 0x0F:
            self.mem[STORESTART:STOREEND] = b'\xff' * (STOREEND - STORESTART)
            return 0x8F, b''
        if cmd == 0x10:
            return 0x90, struct.pack('<H', self.battery)
        if cmd in (0x11, 0x12):
            struct.pack_into('<I', self.mem, 0x3C, self.clock())
            struct.pack_into('<H', self.mem, 0x64, 21932)
            return cmd | 0x80, bytes([0])
        if cmd == 0x13:
            end = STORESTART
            while self.mem[end:end + 2] != b'\xff\xff':
                end += 64
            recs = run_records(0xFFFC, self.clock(), profile(21, 1000))[:STOREEND - end]
            self.mem[end:end + len(recs)] = recs
            return 0x93, bytes([0])
        return 0x80, bytes([1])


class Dock:
    def __init__(self):
        self.cub = Instrument()
        self.docked = True
        self.flash = bytearray(b'\xff' * 0x10000)   # the new code image, written by 05
        self.info = bytearray(b'\xff' * 0x10000)    # the upgrader, written by 0B/0C
        self.version, self.code_crc = 0x0203, 0x1D0F
        self.serial = bytes.fromhex('0011223344556677')
        self.led = self.valves = b''

    def answer(self, cmd, data):
        """The reply (command, data) to one dock request, or None for none."""
        if cmd == 0x02:
            if not self.docked:
                return None
            rcmd, rdata = self.cub.answer(data[0], data[2:2 + data[1]])
            return 0x82, bytes([rcmd, len(rdata)]) + rdata
        if cmd == 0x03:
            current = 300 if self.docked else 0
            return 0x83, bytes([self.docked | 8, current >> 8, current & 0xFF])
        if cmd == 0x04:
            addr = struct.unpack('>I', data[0:4])[0]
            return 0x84, bytes(self.flash[addr:addr + 32])
        if cmd == 0x05:
            addr = struct.unpack('>I', data[0:4])[0]
            self.flash[addr:addr + 32] = data[4:36]
            return 0x85, bytes(self.flash[addr:addr + 32])
        if cmd == 0x07:
            return 0x87, struct.pack('<HH', self.version, self.code_crc) + self.serial
        if cmd == 0x08:
            addr, length, csum = struct.unpack('>HHH', data[0:6])
            if sum(self.flash[addr:addr + length]) & 0xFFFF != csum:
                return 10, b''
            self.code_crc = crc16(self.flash[addr:addr + length])
            return 0x88, b''
        if cmd in (0x09, 0x0D):
            if cmd == 0x09:
                self.led = data
            else:
                self.valves = data
            return cmd | 0x80, b''
        if cmd == 0x0A:
            return 0x8A, b''
        if cmd == 0x0B:
            addr = struct.unpack('>H', data[0:2])[0] & ~0x7F
            self.info[addr:addr + 128] = b'\xff' * 128
            return 0x8B, b''
        if cmd == 0x0C:
            addr = struct.unpack('>H', data[0:2])[0]
            self.info[addr:addr + 32] = data[2:34]
            return 0x8C, b''
        return None


def frames(buf):
    """Takes the complete frames off the front of buf; yields (slave, cmd, data) of good ones."""
    while True:
        del buf[:buf.find(2) if 2 in buf else len(buf)]
        if len(buf) < 3 or len(buf) < buf[2] + 6:
            return
        frame = bytes(buf[:buf[2] + 6])
        del buf[:len(frame)]
        if frame[-3] == 3 and crc16(frame[1:-3]) == (frame[-2] << 8 | frame[-1]):
            yield frame[1], frame[3], frame[4:-3]


def main():
    link = sys.argv[1] if len(sys.argv) > 1 else '/tmp/tigercub-dock'
    master, slave = pty.openpty()
    tty.setraw(slave)
    if os.path.lexists(link):
        os.remove(link)
    os.symlink(os.ttyname(slave), link)
    print(os.ttyname(slave), flush=True)
    dock, buf, inputs = Dock(), bytearray(), [master, sys.stdin]

    def toggle(*_):
        dock.docked = not dock.docked
    signal.signal(signal.SIGUSR1, toggle)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    try:
        while True:
            for f in select.select(inputs, [], [])[0]:
                if f is sys.stdin:
                    line = sys.stdin.readline()
                    if not line:
                        inputs.remove(sys.stdin)
                    elif line.strip() in ('dock', 'undock'):
                        dock.docked = line.strip() == 'dock'
                    elif line.strip() == 'quit':
                        return
                    continue
                buf += os.read(master, 4096)
                for slave_id, cmd, data in frames(buf):
                    reply = dock.answer(cmd, data)
                    if reply:
                        body = bytes([slave_id, len(reply[1]) + 1, reply[0]]) + reply[1]
                        c = crc16(body)
                        os.write(master, b'\x02' + body + bytes([3, c >> 8, c & 0xFF]))
    finally:
        os.remove(link)


if __name__ == '__main__':
    main()
