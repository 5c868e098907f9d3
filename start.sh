#!/usr/bin/env bash
# Starts the OTP server stand-in on 127.0.0.1:$FEP_PORT, then the program pointed at it, under
# the current DISPLAY or, when there is none, on its own Xvfb screen of 240x320. The server stops
# when the program ends. Run build.sh first.
set -euo pipefail
cd "$(dirname "$0")"
export FEP_ADDR=127.0.0.1 FEP_PORT="${FEP_PORT:-20004}"

if [ -z "${DISPLAY:-}" ]; then
    export DISPLAY=:${START_SCREEN:-9}
    Xvfb $DISPLAY -screen 0 240x320x24 -nolisten tcp >/dev/null 2>&1 &
    xvfb=$!
fi
mono stubs/FepServer/bin/Release/net48/FepServer.exe &
server=$!
trap 'kill $server ${xvfb:-} 2>/dev/null' EXIT
sleep 2

mono src/bin/Release/net48/Security.exe
