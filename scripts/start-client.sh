#!/usr/bin/env bash
# Starts the Windows Forms client against a server, building it first when a source is newer
# than the program. Without an address the client takes the one it saved last, else
# http://127.0.0.1:5100. Without a display it runs under xvfb-run.
#   scripts/start-client.sh [server-address]
# Its settings (GptData.xml) and translation history stay beside the program.
set -eu
cd "$(dirname "$0")/.."
exe=ChatAI_Translater/bin/Debug/net48/ChatAI_Translater.exe
if [ ! -f "$exe" ] || [ -n "$(find LANVONEX ChatAI_Translater BlazorSystem \
    -path '*/bin' -prune -o -path '*/obj' -prune -o \( -name '*.cs' -o -name '*.csproj' \) -newer "$exe" -print -quit)" ]; then
  dotnet build ChatAI_Translater/ChatAI_Translater.csproj
fi
cd "$(dirname "$exe")"
export MONO_IOMAP=all
run=(mono ChatAI_Translater.exe ${1:+--server "$1"})
[ -n "${DISPLAY:-}" ] || run=(xvfb-run -a "${run[@]}")
exec "${run[@]}"
