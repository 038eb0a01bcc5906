#!/usr/bin/env bash
# SqlServerStandIn: a stand-in for SQL Server used for tests and tries (not part of the product).
# usage: run.sh start | stop | status | trust
#   start  builds it, starts it in the background, waits until the port accepts, writes $STANDIN_SQL_DATA/standin.pid
#   stop   stops the one started by start
#   trust  makes the system (update-ca-certificates) and Mono (cert-sync) trust its certificate (run after start;
#          as root; otherwise only the user's Mono store is updated)
# settings: STANDIN_SQL_PORT (14330), STANDIN_SQL_DATA (/tmp/sqlstandin), STANDIN_SQL_LOGIN (sa), STANDIN_SQL_PASSWORD (StandIn#Pass1)
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
export STANDIN_SQL_PORT="${STANDIN_SQL_PORT:-14330}" STANDIN_SQL_DATA="${STANDIN_SQL_DATA:-/tmp/sqlstandin}"
pidfile="$STANDIN_SQL_DATA/standin.pid"; log="$STANDIN_SQL_DATA/standin.log"; crt="$STANDIN_SQL_DATA/standin.crt"
running() { [ -f "$pidfile" ] && kill -0 "$(cat "$pidfile")" 2>/dev/null; }
case "${1:-start}" in
  start)
    if running; then echo "SqlServerStandIn already running (pid $(cat "$pidfile"))"; exit 0; fi
    mkdir -p "$STANDIN_SQL_DATA"
    dotnet build "$here/SqlServerStandIn.csproj" -c Release -nologo -v q -o "$here/bin/out" >/dev/null
    nohup dotnet "$here/bin/out/SqlServerStandIn.dll" >"$log" 2>&1 &
    echo $! >"$pidfile"
    for _ in $(seq 1 150); do
      if (exec 3<>"/dev/tcp/127.0.0.1/$STANDIN_SQL_PORT") 2>/dev/null; then echo "SqlServerStandIn on 127.0.0.1:$STANDIN_SQL_PORT (pid $(cat "$pidfile"), log $log)"; exit 0; fi
      running || { cat "$log" >&2; exit 1; }
      sleep 0.2
    done
    echo "SqlServerStandIn did not open port $STANDIN_SQL_PORT" >&2; cat "$log" >&2; exit 1 ;;
  stop)
    if running; then kill "$(cat "$pidfile")"; fi
    rm -f "$pidfile" ;;
  status)
    if running; then echo "running (pid $(cat "$pidfile"))"; else echo "stopped"; exit 1; fi ;;
  trust)
    [ -f "$crt" ] || { echo "no $crt: start it first" >&2; exit 1; }
    if [ "$(id -u)" = 0 ]; then
      cp "$crt" /usr/local/share/ca-certificates/sqlserverstandin.crt
      update-ca-certificates >/dev/null
      if command -v cert-sync >/dev/null; then cert-sync --quiet /etc/ssl/certs/ca-certificates.crt; fi
    else
      cert-sync --quiet --user "$crt"
    fi ;;
  *) echo "usage: $0 start|stop|status|trust" >&2; exit 2 ;;
esac
