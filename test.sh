#!/usr/bin/env bash
# Builds (build.sh), then runs the tests on their own Xvfb screen (240x320) with a fresh HOME,
# so the registry starts empty and no real home is touched.
set -euo pipefail
cd "$(dirname "$0")"
bash build.sh

export NUGET_PACKAGES="${NUGET_PACKAGES:-$HOME/.nuget/packages}" DOTNET_CLI_HOME="${DOTNET_CLI_HOME:-$HOME}"
export HOME="$(mktemp -d)"
screen=:$((90 + RANDOM % 100))
Xvfb $screen -screen 0 240x320x24 -nolisten tcp >/dev/null 2>&1 &
xvfb=$!
trap 'kill $xvfb 2>/dev/null; rm -rf "$HOME"' EXIT
export DISPLAY=$screen
sleep 1

dotnet test tests/Security.Tests -c Release --no-build -nologo
