#!/usr/bin/env bash
# Installs what the site needs (Debian packages, npm packages), starts PostgreSQL, creates the database
# (loading db/schema.sql and db/seed.sql when it is new, or always with --reset-db) and builds src/.
set -euo pipefail
cd "$(dirname "$0")/.."

paquetes=()
command -v mono >/dev/null || paquetes+=(mono-complete)
[ -e /usr/lib/libgdiplus.so ] || [ -e /usr/lib/libgdiplus.so.0 ] || ls /usr/lib/*/libgdiplus.so* >/dev/null 2>&1 || paquetes+=(libgdiplus)
command -v fastcgi-mono-server4 >/dev/null || paquetes+=(mono-fastcgi-server4)
command -v nginx >/dev/null || paquetes+=(nginx)
command -v pg_ctlcluster >/dev/null || paquetes+=(postgresql)
/usr/bin/python3 -c "import aiosmtpd" 2>/dev/null || paquetes+=(python3-aiosmtpd)
if [ ${#paquetes[@]} -gt 0 ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y "${paquetes[@]}"
fi

cluster=$(pg_lsclusters -h | head -n 1)
versao=$(echo "$cluster" | awk '{print $1}')
nome=$(echo "$cluster" | awk '{print $2}')
echo "$cluster" | grep -q online || pg_ctlcluster "$versao" "$nome" start

sql() { su postgres -c "psql -v ON_ERROR_STOP=1 -qtA $*"; }
[ "$(sql "-c \"select 1 from pg_roles where rolname='torrinia'\"")" = 1 ] ||
    sql "-c \"create role torrinia login password 'torrinia'\""
novo=0
if [ "$(sql "-c \"select 1 from pg_database where datname='torrinia'\"")" != 1 ]; then
    sql "-c \"create database torrinia owner torrinia\""
    novo=1
fi
if [ $novo = 1 ] || [ "${1:-}" = "--reset-db" ]; then
    PGPASSWORD=torrinia psql -h 127.0.0.1 -U torrinia -d torrinia -v ON_ERROR_STOP=1 -q -f db/schema.sql -f db/seed.sql >/dev/null
fi

(cd src && npm install --no-audit --no-fund --silent)
dotnet build src/Torrinia.csproj -nologo -v q
