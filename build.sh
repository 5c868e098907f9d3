#!/usr/bin/env bash
# Installs what is missing (Debian packages), builds the native stand-ins with gcc and then the
# program, the platform and server stand-ins and the tests (Release).
set -euo pipefail
cd "$(dirname "$0")"

need=""
for p in mono-complete xvfb xserver-xephyr fonts-nanum gcc libssl-dev; do
    dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
fi

native=stubs/native
gcc -shared -fPIC -O2 -o $native/libotpcore.so $native/otpcore.c -Wl,--version-script=$native/otpcore.map -lcrypto
gcc -shared -fPIC -O2 -o $native/libcoredll.so $native/handset.c
cp $native/libcoredll.so $native/libcellcore.so

dotnet build tests/Security.Tests -c Release -nologo -v q
