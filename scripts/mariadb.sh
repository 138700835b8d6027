#!/usr/bin/env bash
# A MariaDB server of the project's own on 127.0.0.1, its data and pid file in one folder.
#   scripts/mariadb.sh start DIR PORT   (makes the data folder the first time; user root, no password)
#   scripts/mariadb.sh stop DIR         (stops the server by its pid)
set -eu
dir=$(realpath -m "$2")
case "$1" in
start)
  port=$3
  if [ ! -d "$dir/data/mysql" ]; then
    mkdir -p "$dir/data"
    mariadb-install-db --no-defaults --datadir="$dir/data" --auth-root-authentication-method=normal \
      --skip-test-db --user="$(id -un)" >"$dir/install.log" 2>&1
  fi
  /usr/sbin/mariadbd --no-defaults --datadir="$dir/data" --port="$port" --bind-address=127.0.0.1 \
    --socket="$dir/mysqld.sock" --pid-file="$dir/mysqld.pid" --log-error="$dir/mysqld.log" \
    --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci --user="$(id -un)" >/dev/null 2>&1 &
  for _ in $(seq 1 60); do
    mariadb-admin --no-defaults --socket="$dir/mysqld.sock" -uroot ping >/dev/null 2>&1 && exit 0
    sleep 0.5
  done
  echo "MariaDB did not start; see $dir/mysqld.log" >&2
  exit 1
  ;;
stop)
  [ -f "$dir/mysqld.pid" ] || exit 0
  pid=$(cat "$dir/mysqld.pid")
  kill "$pid" 2>/dev/null || true
  while kill -0 "$pid" 2>/dev/null; do sleep 0.2; done
  ;;
esac
