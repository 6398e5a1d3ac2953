#!/bin/sh
# Hosts the Composer site (../Composer, bin/ from `dotnet build`) with mono-fastcgi-server4 behind
# nginx on 127.0.0.1:PORT (first argument, else 8013). Run files and logs, while it runs:
# /tmp/talberen-composer.PORT. Stop: stop.sh PORT.
set -e
PORT=${1:-8013}
SITE=$(cd "$(dirname "$0")/../Composer" && pwd)
D=${TMPDIR:-/tmp}/talberen-composer.$PORT
[ -f "$SITE/bin/Talberen.Composer.dll" ] || { echo "build Talberen.Composer.csproj first" >&2; exit 1; }
mkdir -p "$D/run" "$D/logs" "$D/tmp"
cat > "$D/nginx.conf" <<CONF
daemon on; pid run/nginx.pid; error_log logs/error.log; worker_processes 1;
events { worker_connections 64; }
http {
  access_log logs/access.log; client_max_body_size 50m;
  client_body_temp_path tmp/body; fastcgi_temp_path tmp/fastcgi; proxy_temp_path tmp/proxy;
  uwsgi_temp_path tmp/uwsgi; scgi_temp_path tmp/scgi;
  server {
    listen 127.0.0.1:$PORT; server_name localhost; root $SITE;
    location / {
      fastcgi_pass unix:$D/run/app.sock; include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name; fastcgi_param PATH_INFO "";
    }
  }
}
CONF
rm -f "$D/run/app.sock"
# from the run folder: Mono writes its crash files into the working directory
(cd "$D" && exec fastcgi-mono-server4 /applications=/:"$SITE"/ /socket=unix:"$D/run/app.sock" \
  /logfile="$D/logs/fastcgi.log" > "$D/logs/fastcgi.out" 2>&1) &
echo $! > "$D/run/fastcgi.pid"
i=0; while [ ! -S "$D/run/app.sock" ]; do i=$((i+1)); [ $i -gt 300 ] && { echo "fastcgi-mono-server4 did not start" >&2; exit 1; }; sleep 0.1; done
chmod 666 "$D/run/app.sock"   # nginx workers run as nobody
nginx -c "$D/nginx.conf" -p "$D/"
# the first request compiles Global.asax and starts the application
curl -s -m 120 -o /dev/null "http://127.0.0.1:$PORT/viewForm.aspx"
echo "Composer at http://127.0.0.1:$PORT/"
