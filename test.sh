#!/bin/bash
# Installs what the project needs on a new Debian machine, builds everything and runs all tests.
# The tests open sockets and remoting channels and windows: they run in a network namespace that
# has only loopback, on Xvfb, with the environment of env.sh in a fresh run/tests folder.
set -e
cd "$(dirname "$0")"
missing=
for tool in mono:mono-devel xvfb-run:xvfb xauth:xauth ip:iproute2; do
	command -v "${tool%%:*}" >/dev/null || missing="$missing ${tool#*:}"
done
if [ -n "$missing" ]; then
	apt-get update -qq
	DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing
fi
dotnet build DiagnosticsUtility.slnx
rm -rf run/tests
RUN="$PWD/run/tests"
. ./env.sh
unshare --net sh -c 'ip link set lo up && exec xvfb-run -a dotnet test --no-build tests/DiagnosticsUtility.Tests.csproj'
