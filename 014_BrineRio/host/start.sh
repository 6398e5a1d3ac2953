#!/bin/sh
# Hosts the server (../site, bin/ from `dotnet build`) with mono-fastcgi-server4 behind nginx on
# 127.0.0.1:PORT (first argument, else 8014), with the RabbitMQ broker on this machine. Makes the
# server database (site/App_Data/BrineRioServer.db) from 003's schema when there is none. nginx asks
# for the users of htpasswd beside this script and hands the user on in X-Remote-User; the worker
# service and MetaService's "basic" endpoint take anonymous calls. Run files and logs, while it
# runs: /tmp/brinerio-server.PORT. Stop: stop.sh PORT.
set -e
PORT=${1:-8014}
HOST=$(cd "$(dirname "$0")" && pwd)
SITE=$(cd "$HOST/../site" && pwd)
ROOT=$(cd "$HOST/../.." && pwd)
D=${TMPDIR:-/tmp}/brinerio-server.$PORT
[ -f "$SITE/bin/BrineRio.dll" ] || { echo "build 014_BrineRio/BrineRio.csproj first" >&2; exit 1; }
"$ROOT/.ci/rabbitmq.sh" start
DB="$SITE/App_Data/BrineRioServer.db"
if [ ! -f "$DB" ]; then
  mkdir -p "$SITE/App_Data"
  # The broker's user and password ("user;password"), encrypted as 005's Encryption does with the
  # password Application_Start and the workers decrypt them with.
  KEYIV=$(openssl kdf -keylen 48 -kdfopt digest:SHA1 -kdfopt pass:server@talberen -kdfopt salt:server@talberen \
    -kdfopt iter:1000 PBKDF2 | tr -d :)
  CREDENTIALS=$(printf '%s' "guest;guest" | openssl enc -aes-256-cbc -K "$(echo "$KEYIV" | cut -c1-64)" \
    -iv "$(echo "$KEYIV" | cut -c65-96)" | base64 -w0)
  { cat "$ROOT/003_BrineRioDataAccess/src/Schema/ServerDDL.sqlite.sql"
    echo "INSERT INTO ManagerInfo (InfoKey, Value) VALUES ('QueueCredentials', '$CREDENTIALS');"; } | sqlite3 "$DB.new"
  mv "$DB.new" "$DB"
fi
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
      auth_basic "BrineRio"; auth_basic_user_file $HOST/htpasswd;
      fastcgi_pass unix:$D/run/app.sock; include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name; fastcgi_param PATH_INFO "";
      fastcgi_param HTTP_X_REMOTE_USER \$remote_user;
    }
    location ~ ^/(WorkerManagedService\.svc|metaservice\.svc/basic)\$ {
      fastcgi_pass unix:$D/run/app.sock; include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name; fastcgi_param PATH_INFO "";
      fastcgi_param HTTP_X_REMOTE_USER "";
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
# the first request compiles Global.asax and runs Application_Start
curl -s -m 120 -o /dev/null "http://127.0.0.1:$PORT/WorkerManagedService.svc?wsdl"
echo "BrineRio server at http://127.0.0.1:$PORT/"
