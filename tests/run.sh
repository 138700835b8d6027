#!/usr/bin/env bash
# Builds everything and runs every test against a throwaway MariaDB on 127.0.0.1, which it
# stops by its pid at the end (forms need a display: xvfb-run gives one).
set -eu
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
dotnet build Enterprise.slnx
db=$(mktemp -d)
port=$((20000 + RANDOM % 20000))
while (echo >"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do port=$((port + 1)); done
trap 'bash scripts/mariadb.sh stop "$db"; rm -rf "$db"' EXIT
bash scripts/mariadb.sh start "$db" "$port"
export TEST_DB_PORT=$port
xvfb-run -a dotnet test Enterprise.slnx --no-build
