#!/usr/bin/env python3
"""Stand-in for the street-lamp controller on the serial line (DL/T645-2007).

The real controller can't be had here. This one sits on one end of a socat pty
pair and answers the frames the program's panels send to its address:
  read  (0x11) date 04000101 / time 04000102 -> 0x91 with its own clock
  write (0x14) date or time                  -> sets its clock, 0x94 00; bad data -> 0xD4 01
  factory reset (0x1F)                       -> 0x9F
A frame with a bad checksum or for another address gets no answer.

usage: LampController.py PTY_PATH ADDRESS(12 digits)
"""
import datetime
import os
import sys

DATE_DI = bytes([0x34, 0x34, 0x33, 0x37])
TIME_DI = bytes([0x35, 0x34, 0x33, 0x37])


def bcd(value):
    return (value // 10) << 4 | value % 10


def from_bcd(byte):
    if byte >> 4 > 9 or byte & 0xF > 9:
        raise ValueError("not BCD")
    return (byte >> 4) * 10 + (byte & 0xF)


class Controller:
    def __init__(self, address):
        self.address = bytes.fromhex(address)[::-1]   # low byte first, as on the line
        self.offset = datetime.timedelta()

    def clock(self):
        return datetime.datetime.now() + self.offset

    def frame(self, control, data=b""):
        body = bytes([0x68]) + self.address + bytes([0x68, control, len(data)]) + bytes((b + 0x33) & 0xFF for b in data)
        return body + bytes([sum(body) & 0xFF, 0x16])

    def answer(self, control, data):
        if control == 0x11:
            now = self.clock()
            if data == DATE_DI:
                value = [now.isoweekday() % 7, now.day, now.month, now.year % 100]
            elif data == TIME_DI:
                value = [now.second, now.minute, now.hour]
            else:
                return self.frame(0xD1, b"\x01")
            return self.frame(0x91, bytes(b - 0x33 for b in data) + bytes(bcd(v) for v in value))
        if control == 0x14:
            value = [(b - 0x33) & 0xFF for b in data[12:]]
            try:
                now = self.clock()
                if data[:4] == DATE_DI and len(value) == 4:
                    day, month, year = (from_bcd(v) for v in value[1:4])
                    wanted = now.replace(year=2000 + year, month=month, day=day)
                elif data[:4] == TIME_DI and len(value) == 3:
                    second, minute, hour = (from_bcd(v) for v in value)
                    wanted = now.replace(hour=hour, minute=minute, second=second)
                else:
                    raise ValueError("unknown data")
            except ValueError:
                return self.frame(0xD4, b"\x01")
            self.offset += wanted - now
            return self.frame(0x94)
        if control == 0x1F:
            self.offset = datetime.timedelta()
            return self.frame(0x9F)
        return None

    def take(self, buf):
        """Returns (reply or None, bytes used) for the first whole frame in buf, or (None, 0)."""
        start = buf.find(0x68)
        if start < 0:
            return None, len(buf)
        if len(buf) - start < 12:
            return None, start
        length = buf[start + 9]
        end = start + 12 + length
        if buf[start + 7] != 0x68:
            return None, start + 1
        if len(buf) < end:
            return None, start
        frame = buf[start:end]
        if frame[-1] != 0x16 or sum(frame[:-2]) & 0xFF != frame[-2] or frame[1:7] != self.address:
            return None, end
        return self.answer(frame[8], frame[10:10 + length]), end


def main():
    controller = Controller(sys.argv[2])
    fd = os.open(sys.argv[1], os.O_RDWR | os.O_NOCTTY)
    buf = b""
    while True:
        chunk = os.read(fd, 256)
        if not chunk:
            break
        buf += chunk
        while True:
            reply, used = controller.take(buf)
            if used == 0:
                break
            buf = buf[used:]
            if reply:
                os.write(fd, reply)


if __name__ == "__main__":
    main()
