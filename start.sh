#!/bin/bash
# Starts DiagnosticsUtility under Mono in its own folder. It runs in a network namespace that has
# only loopback, where this machine's name resolves to 127.0.0.1. Without a DISPLAY it runs on Xvfb.
set -e
cd "$(dirname "$0")"
. ./env.sh
install_missing
[ -e bin/DiagnosticsUtility.exe ] || dotnet build DiagnosticsUtility.slnx
# Mono names every other mono process after its runtime binary. The program checks for a running
# copy by process name, so it runs on a copy of that binary named after itself.
[ -x "$RUN/DiagnosticsUtility" ] || cp "$(readlink -f "$(command -v mono)")" "$RUN/DiagnosticsUtility"
cd bin
xvfb=
[ -n "$DISPLAY" ] || xvfb="xvfb-run -a"
exec unshare --net sh -c "ip link set lo up && exec $xvfb '$RUN/DiagnosticsUtility' DiagnosticsUtility.exe"
