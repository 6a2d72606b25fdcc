# The program's environment under Mono, sourced by start.sh and test.sh: the Windows variables the
# code reads and the stand-ins for the Windows hosts the processors call. RUN is the folder that
# holds this run's data (default: run/ beside this file).

# Installs the Debian packages that the program and its tests need, when missing.
install_missing() {
	local missing= tool
	for tool in mono:mono-devel xvfb-run:xvfb xauth:xauth ip:iproute2; do
		command -v "${tool%%:*}" >/dev/null || missing="$missing ${tool#*:}"
	done
	if [ -n "$missing" ]; then
		apt-get update -qq
		DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing
	fi
}

ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
RUN=${RUN:-$ROOT/run}
# the code's backslash paths
export MONO_IOMAP=all
# %TEMP%\processes.xml, and %SystemDrive%\ for the back end's working folder and the default output.
# SystemDrive ends in / : Mono drops the lone backslash of %SystemDrive%\ from the paths that the
# processors pass to the stand-ins below as arguments, and the / keeps those paths whole.
export TEMP="$RUN/temp" SystemDrive="$RUN/drive/"
# %windir%\regedit.exe is the regedit stand-in
export windir="$ROOT/bin/windir"
# Mono's event log store: a log exists when its folder does
export MONO_EVENTLOG_TYPE="local:$RUN/eventlog"
# Mono's HKEY_LOCAL_MACHINE, where the msinfo32 stand-in is registered
export MONO_REGISTRY_PATH="$RUN/registry"
mkdir -p "$TEMP" "$SystemDrive" "$RUN/eventlog/System" "$RUN/eventlog/Application"
msinfo="$MONO_REGISTRY_PATH/LocalMachine/software/microsoft/shared tools/msinfo"
mkdir -p "$msinfo"
printf '<values>\n<value name="Path"\ntype="string">%s</value>\n</values>\n' "$ROOT/bin/MSInfo/MSInfo32.exe" > "$msinfo/values.xml"
