#!/bin/bash
# Starts the site on this machine: the stand-in application server (stubs/NETAllServers), then
# fastcgi-mono-server4 serving src/, then nginx on 127.0.0.1:$PORT. "./start.sh stop" stops them.
# Settings: PORT (8080), FCGI_PORT (9000), REMOTING_PORT (8086).
set -e
ROOT=$(cd "$(dirname "$0")" && pwd)
RUN=$ROOT/run
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9000}
REMOTING_PORT=${REMOTING_PORT:-8086}

stop() {
  for name in nginx fastcgi server; do
    if [ -f "$RUN/$name.pid" ]; then
      kill "$(cat "$RUN/$name.pid")" 2>/dev/null || true
      rm -f "$RUN/$name.pid"
    fi
  done
}

if [ "$1" = "stop" ]; then stop; exit 0; fi
stop
mkdir -p "$RUN"
dotnet build "$ROOT/src/dalbenor.csproj" -nologo -v q > "$RUN/build.log" || { cat "$RUN/build.log"; exit 1; }
sed -i "s|tcp://127.0.0.1:[0-9]*|tcp://127.0.0.1:$REMOTING_PORT|" "$ROOT/src/bin/NETAllServers.exe.config"
sed -e "s|@USER@|$(id -un) $(id -gn)|; s|@PORT@|$PORT|; s|@FCGI_PORT@|$FCGI_PORT|; s|@WEBROOT@|$ROOT/src|; s|@RUNDIR@|$RUN|g" "$ROOT/nginx.conf" > "$RUN/nginx.conf"

mono "$ROOT/stubs/NETAllServers/bin/NETAllServers.exe" "$REMOTING_PORT" "$ROOT/stubs/data" > "$RUN/server.log" 2>&1 &
echo $! > "$RUN/server.pid"
MONO_IOMAP=all fastcgi-mono-server4 /applications=/:"$ROOT/src" /socket=tcp:127.0.0.1:"$FCGI_PORT" > "$RUN/fastcgi.log" 2>&1 &
echo $! > "$RUN/fastcgi.pid"
nginx -p "$RUN" -c "$RUN/nginx.conf" > "$RUN/nginx.log" 2>&1 &
echo $! > "$RUN/nginx.pid"

for i in $(seq 1 120); do
  if curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$PORT/ctwc.aspx" | grep -q 200; then
    echo "Crew Web: http://127.0.0.1:$PORT/ctwc.aspx"
    exit 0
  fi
  sleep 1
done
echo "the site did not answer; see $RUN/*.log" >&2
exit 1
