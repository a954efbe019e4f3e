#!/bin/bash
# Builds, then serves the app on http://127.0.0.1:$PORT/ (default 8080) until stopped;
# fastcgi-mono-server4 listens on $FASTCGI_PORT (default PORT + 1).
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-$((PORT + 1))}
dotnet build src/EqWebFormsDemo.csproj -nologo -v q
run=$(mktemp -d)
chmod 755 "$run"
sed "s|@ROOT@|$PWD/src|; s/@PORT@/$PORT/; s/@FASTCGI_PORT@/$FASTCGI_PORT/" nginx.conf > "$run/nginx.conf"
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:$FASTCGI_PORT &
fastcgi=$!
nginx -p "$run" -e stderr -c nginx.conf -g "daemon off; pid nginx.pid;" &
nginx=$!
trap 'kill $fastcgi $nginx 2>/dev/null; rm -rf "$run"' EXIT
trap 'exit 0' TERM INT
echo "Serving http://127.0.0.1:$PORT/QueryMainForm.aspx and /EqWebFormsDemo/WebService.asmx"
wait $nginx
