#!/usr/bin/env bash
# Stand-in for CustomOC's Oracle database: installs and starts Debian's PostgreSQL, creates the role and the
# database that the README's CUSTOMOC_CONNECTION names (User ID app_user, Data Source orcl) and loads the schema.
# Run as root; each step is skipped where it is done already, so it can run again.
set -euo pipefail
cd "$(dirname "$0")/.."

if ! command -v pg_lsclusters >/dev/null || [ -z "$(pg_lsclusters -h)" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
fi
read -r version cluster port status _ < <(pg_lsclusters -h | head -n 1)
# A server that was killed leaves its socket lock behind, and a new process may hold the pid it names.
[ "$status" = online ] || { rm -f "/var/run/postgresql/.s.PGSQL.$port.lock"; pg_ctlcluster "$version" "$cluster" start; }

as_postgres() { runuser -u postgres -- psql -v ON_ERROR_STOP=1 -tAc "$1"; }
[ -n "$(as_postgres "SELECT 1 FROM pg_roles WHERE rolname = 'app_user'")" ] ||
    as_postgres "CREATE ROLE app_user LOGIN PASSWORD '<password>'"
[ -n "$(as_postgres "SELECT 1 FROM pg_database WHERE datname = 'orcl'")" ] ||
    as_postgres "CREATE DATABASE orcl OWNER app_user"

export PGPASSWORD='<password>'
app_user() { psql -h localhost -U app_user -d orcl -v ON_ERROR_STOP=1 -q "$@"; }
[ "$(app_user -tAc "SELECT to_regclass('v_department') IS NOT NULL")" = t ] ||
    app_user -f src/OracleCustomOC/CustomOC/schema.sql
echo "PostgreSQL is up: database orcl, role app_user"
