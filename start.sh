#!/bin/bash
# Starts the program here, with the stand-in lamp controller (stubs/LampController.py, address
# 000000000001) on one end of a socat pty pair; the other end is /dev/ttyS90, which the channel
# editor lists (run as root: the link is made in /dev).
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build AutoTest.slnx -v q -nologo
gcc -shared -fPIC -o stubs/ptyserial.so stubs/ptyserial.c -ldl
CONTROLLER=$(mktemp -u /tmp/lampcontroller.XXXX)
socat pty,raw,echo=0,link=/dev/ttyS90 pty,raw,echo=0,link="$CONTROLLER" & SOCAT=$!
trap 'kill $SOCAT $LAMP 2>/dev/null' EXIT
while [ ! -e "$CONTROLLER" ]; do sleep 0.2; done
python3 stubs/LampController.py "$CONTROLLER" 000000000001 & LAMP=$!
LD_PRELOAD="$PWD/stubs/ptyserial.so" mono AppAutoTest/bin/Debug/AppAutoTest.exe
