#!/bin/bash
# Runs LaunchFnkey under Mono beside the DCHU service stand-in, as at the start of a console session.
#   ./start.sh           the hotkey package is installed
#   ./start.sh missing   only another package is installed
# The event logs are kept in the folder of MONO_EVENTLOG_TYPE and the installed packages in the
# folder WINDOWSAPPS; unset, both are made anew under run/.
set -e
cd "$(dirname "$0")"
bin=src/LaunchFnkey/bin/Debug/net48
[ -f $bin/LaunchFnkey.exe ] && [ -f stubs/PowerBiosServer/bin/Debug/net48/PowerBiosServer.exe ] || dotnet build
rm -rf run
export MONO_EVENTLOG_TYPE=${MONO_EVENTLOG_TYPE:-local:$PWD/run/eventlog}
export WINDOWSAPPS=${WINDOWSAPPS:-$PWD/run/WindowsApps}
mkdir -p "$WINDOWSAPPS/Another.App_0000000000000"
[ "$1" = missing ] || mkdir -p "$WINDOWSAPPS/$(grep -o 'Contains("[^"]*")' src/LaunchFnkey/Program.cs | cut -d'"' -f2)"

# The service and the FnKey it starts share a process group, stopped when LaunchFnkey exits; the
# script ends once they are gone, so that a next run sees no FnKey.
set -m
mono stubs/PowerBiosServer/bin/Debug/net48/PowerBiosServer.exe &
trap "kill -- -$!; while pgrep -g $! >/dev/null; do sleep 0.1; done" EXIT
until [ -d "${MONO_EVENTLOG_TYPE#local:}/PowerBiosServerLog" ]; do sleep 0.2; done

# Mono shows another Mono program as mono-sgen, its executable, so LaunchFnkey runs on a copy of mono
# named LaunchFnkey: a second copy then finds the first by name, as on Windows.
cp -u "$(readlink -f "$(command -v mono)")" $bin/LaunchFnkey
$bin/LaunchFnkey $bin/LaunchFnkey.exe
