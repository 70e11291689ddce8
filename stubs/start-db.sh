#!/usr/bin/env bash
# Stand-in for the K/3 Cloud host's SQL Server database: installs PostgreSQL when missing, starts it,
# recreates the database named in Common.config and loads host.sql, ../schema.sql and the SQL files given.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
setting() { sed -n "s/.*key=\"ConnectionString\".*$1=\([^;\"]*\).*/\1/p" "$here/Common.config"; }
if ! command -v pg_ctlcluster >/dev/null; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql >/dev/null
fi
ver=$(ls /usr/lib/postgresql | sort -n | tail -1)
pg_lsclusters -h | grep -q "^$ver *main" || pg_createcluster "$ver" main >/dev/null
pg_ctlcluster "$ver" main start &>/dev/null || true
db=$(setting Database)
sql() { PGOPTIONS=--client-min-messages=warning runuser -u postgres -- psql -q -v ON_ERROR_STOP=1 "$@"; }
sql -c "alter user postgres password '$(setting Password)'"
sql -c "drop database if exists $db" -c "create database $db encoding 'UTF8' template template0 locale 'C'"
for f in "$here/host.sql" "$here/../schema.sql" "$@"; do sql -d "$db" < "$f"; done
