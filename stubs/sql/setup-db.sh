#!/usr/bin/env bash
# Stand-in database server for the program (written for SQL Server): starts PostgreSQL 15 on
# localhost if no cluster runs, creates the program's user and database and loads the T-SQL
# functions its given SQL calls. Idempotent. Settings: GALRARO_DB_NAME, GALRARO_DB_USER, GALRARO_DB_PASSWORD.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
name="${GALRARO_DB_NAME:-galraro}" user="${GALRARO_DB_USER:-galraro}" password="${GALRARO_DB_PASSWORD:-galraro}"

as_postgres() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else sudo -u postgres "$@"; fi; }

if ! pg_lsclusters -h | awk '$4 == "online"' | grep -q .; then
    pg_lsclusters -h | awk '$1 == "15" && $2 == "main"' | grep -q . || as_postgres pg_createcluster 15 main
    as_postgres pg_ctlcluster 15 main start
fi

psql_admin() { as_postgres psql -v ON_ERROR_STOP=1 -qtAc "$1"; }
[ "$(psql_admin "SELECT 1 FROM pg_roles WHERE rolname = '$user'")" = 1 ] \
    || psql_admin "CREATE ROLE \"$user\" LOGIN PASSWORD '$password'"
[ "$(psql_admin "SELECT 1 FROM pg_database WHERE datname = '$name'")" = 1 ] \
    || psql_admin "CREATE DATABASE \"$name\" OWNER \"$user\""

PGPASSWORD="$password" psql -v ON_ERROR_STOP=1 -q -h localhost -U "$user" -d "$name" -f "$here/tsql-functions.sql"
# Once more as the superuser, for what only a superuser makes (a cast); the user's objects stay as they are.
as_postgres psql -v ON_ERROR_STOP=1 -q -d "$name" < "$here/tsql-functions.sql"
echo "PostgreSQL ready: Host=localhost;Database=$name;Username=$user;Password=$password"
