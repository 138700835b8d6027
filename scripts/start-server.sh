#!/usr/bin/env bash
# Starts the server (Kestrel on 127.0.0.1, settings in 004_BlazorSystem/src/Server/appsettings.json).
# Any setting can be given after the command, e.g.
#   bash scripts/start-server.sh --urls http://127.0.0.1:5200 --Database:Address 10.0.0.5 --Database:Port 3307
# When the database is on this machine and nothing answers on its port, a MariaDB of the
# project's own is started (data in .data/mariadb) and stopped by its pid when the server ends.
set -eu
cd "$(dirname "$0")/.."
dotnet build 004_BlazorSystem/src/Server -nologo -v q >/dev/null
address=127.0.0.1; port=3306
args=("$@")
for ((i = 0; i < ${#args[@]}; i++)); do
  case "${args[i]}" in
    --Database:Address) address=${args[i+1]} ;;
    --Database:Address=*) address=${args[i]#*=} ;;
    --Database:Port) port=${args[i+1]} ;;
    --Database:Port=*) port=${args[i]#*=} ;;
  esac
done
started=()
if [ "$address" = 127.0.0.1 ] && ! (echo >"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
  bash scripts/mariadb.sh start .data/mariadb "$port"
  started+=(".data/mariadb")
fi
server=""
stop() {
  [ -z "$server" ] || { kill "$server" 2>/dev/null; wait "$server" 2>/dev/null || true; }
  for d in "${started[@]}"; do bash scripts/mariadb.sh stop "$d"; done
}
trap stop EXIT
trap 'exit 0' INT TERM
mono 004_BlazorSystem/src/Server/bin/Debug/net48/BlazorSystem.Server.exe "$@" &
server=$!
wait "$server"
