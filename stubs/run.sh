#!/usr/bin/env bash
# Runs a command with the stand-ins of SoltaTo's outside parts: builds libHardwareID.so (for
# HardwareID.dll) onto LD_LIBRARY_PATH and starts the activation service stand-in, stopped after.
set -e
stubs=$(cd "$(dirname "$0")" && pwd)
gcc -shared -fPIC -o "$stubs/libHardwareID.so" "$stubs/HardwareID.c"
python3 "$stubs/service.py" &
service=$!
trap 'kill $service' EXIT
until (: </dev/tcp/127.0.0.1/80) 2>/dev/null; do kill -0 $service; sleep 0.2; done
LD_LIBRARY_PATH="$stubs${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}" "$@"
