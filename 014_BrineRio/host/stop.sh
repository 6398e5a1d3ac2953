#!/bin/sh
# Stops the server that start.sh started on PORT (first argument, else 8014) and removes its run
# folder. The RabbitMQ broker keeps running (.ci/rabbitmq.sh stop ends it).
D=${TMPDIR:-/tmp}/brinerio-server.${1:-8014}
[ -f "$D/run/nginx.pid" ] && nginx -c "$D/nginx.conf" -p "$D/" -s quit
[ -f "$D/run/fastcgi.pid" ] && kill "$(cat "$D/run/fastcgi.pid")" 2>/dev/null
i=0; while [ -f "$D/run/nginx.pid" ] && [ $i -lt 50 ]; do i=$((i+1)); sleep 0.1; done
rm -rf "$D"
