#!/usr/bin/env bash
# Stops what scripts/start.sh started, and waits until each has exited and freed its port.
cd "$(dirname "$0")/.."
for arquivo in .run/nginx.pid .run/fastcgi.pid; do
    [ -f "$arquivo" ] || continue
    pid=$(cat "$arquivo")
    kill "$pid" 2>/dev/null
    while kill -0 "$pid" 2>/dev/null; do sleep 0.2; done
done
rm -f .run/nginx.pid .run/fastcgi.pid
exit 0
