#!/usr/bin/env bash
# Starts the site at http://127.0.0.1:8080/Torrinia/Login.aspx: setup (packages, database, build), then
# fastcgi-mono-server4 on 127.0.0.1:9000 behind nginx on 127.0.0.1:8080. Stop it with scripts/stop.sh.
set -euo pipefail
cd "$(dirname "$0")/.."
raiz=$(pwd)
bash scripts/setup.sh "$@"
bash scripts/stop.sh >/dev/null 2>&1 || true

run="$raiz/.run"
mkdir -p "$run" src/Anexos src/OrdemServico
sed "s#@RAIZ@#$raiz#g" scripts/nginx.conf > "$run/nginx.conf"
nginx -p "$run" -c "$run/nginx.conf"

# the site folder is the working directory: the Anexos and OrdemServico settings are relative to it
cd src
nohup fastcgi-mono-server4 /socket=tcp:127.0.0.1:9000 /applications=/Torrinia:"$raiz/src" \
    > "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"

for i in $(seq 1 120); do
    if curl -s -o /dev/null -w '%{http_code}' http://127.0.0.1:8080/Torrinia/Login.aspx | grep -q 200; then
        echo "Torrinia: http://127.0.0.1:8080/Torrinia/Login.aspx"
        exit 0
    fi
    sleep 1
done
echo "the site did not answer; see $run/fastcgi.log" >&2
exit 1
