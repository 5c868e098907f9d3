#!/usr/bin/env bash
# Starts the OTP server stand-in on 127.0.0.1:$FEP_PORT, then the program pointed at it, on a
# handset-sized screen of 240x320 (display :$START_SCREEN): a Xephyr window on the current DISPLAY
# or, when there is none, its own Xvfb. The server and that screen stop when the program ends.
# Run build.sh first.
set -euo pipefail
cd "$(dirname "$0")"
export FEP_ADDR=127.0.0.1 FEP_PORT="${FEP_PORT:-20004}"

screen=:${START_SCREEN:-9}
if [ -n "${DISPLAY:-}" ]; then
    Xephyr $screen -screen 240x320 -nolisten tcp >/dev/null 2>&1 &
else
    Xvfb $screen -screen 0 240x320x24 -nolisten tcp >/dev/null 2>&1 &
fi
x=$!
export DISPLAY=$screen
mono stubs/FepServer/bin/Release/net48/FepServer.exe &
server=$!
trap 'kill $server $x 2>/dev/null' EXIT
sleep 2

mono src/bin/Release/net48/Security.exe
