#!/bin/bash
# Installs what the project needs on a new Debian machine, builds everything and runs all tests.
# The tests open sockets and remoting channels and windows: they run in a network namespace that
# has only loopback, on Xvfb, with the environment of env.sh in a fresh run/tests folder.
set -e
cd "$(dirname "$0")"
RUN="$PWD/run/tests"
rm -rf "$RUN"
. ./env.sh
install_missing
dotnet build DiagnosticsUtility.slnx
unshare --net sh -c 'ip link set lo up && exec xvfb-run -a dotnet test --no-build tests/DiagnosticsUtility.Tests.csproj'
