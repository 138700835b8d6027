#!/usr/bin/env bash
# Starts the server (Kestrel on 127.0.0.1, settings in BlazorSystem/src/Server/appsettings.json).
# Any setting can be given after the command, e.g.
#   bash scripts/start-server.sh --urls http://127.0.0.1:5200 --Database:Address 10.0.0.5 --Database:Port 3307
# When the database is on this machine and nothing answers on its port, a MariaDB of the
# project's own is started (data in .data/mariadb); when the AI API's address is on this machine
# and nothing answers there, the stand-in of stubs/AIApi is started. Both are stopped by their pid
# when the server ends.
set -eu
cd "$(dirname "$0")/.."
# LANVONEX joins paths with a backslash
export MONO_IOMAP=all
dotnet build BlazorSystem/src/Server -nologo -v q >/dev/null
dotnet build stubs/AIApi -nologo -v q >/dev/null
# the defaults of appsettings.json
address=127.0.0.1; port=3306; ai=http://127.0.0.1:5101/v1; key=local-key
args=("$@")
for ((i = 0; i < ${#args[@]}; i++)); do
  case "${args[i]}" in
    --Database:Address) address=${args[i+1]} ;;
    --Database:Address=*) address=${args[i]#*=} ;;
    --Database:Port) port=${args[i+1]} ;;
    --Database:Port=*) port=${args[i]#*=} ;;
    --AI:Address) ai=${args[i+1]} ;;
    --AI:Address=*) ai=${args[i]#*=} ;;
    --AI:Key) key=${args[i+1]} ;;
    --AI:Key=*) key=${args[i]#*=} ;;
  esac
done
listening() { (echo >"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
started=(); stub=""; server=""
stop() {
  for p in $server $stub; do kill "$p" 2>/dev/null; wait "$p" 2>/dev/null || true; done
  for d in "${started[@]}"; do bash scripts/mariadb.sh stop "$d"; done
}
trap stop EXIT
trap 'exit 0' INT TERM
if [ "$address" = 127.0.0.1 ] && ! listening "$port"; then
  bash scripts/mariadb.sh start .data/mariadb "$port"
  started+=(".data/mariadb")
fi
hostport=${ai#*://}; hostport=${hostport%%/*}
if [ "${hostport%:*}" = 127.0.0.1 ] && ! listening "${hostport##*:}"; then
  mono stubs/AIApi/bin/Debug/net48/AIApi.exe --urls "http://$hostport/" --key "$key" &
  stub=$!
fi
mono BlazorSystem/src/Server/bin/Debug/net48/BlazorSystem.Server.exe "$@" &
server=$!
wait "$server"
