#!/usr/bin/env bash
# ApiServerStandIn: a stand-in for the API server and the push relay that 005 posts JSON to, used for tests and tries
# (not part of the product).
# usage: run.sh start | stop | status
#   start  builds it, starts it in the background, waits until the port accepts, writes $STANDIN_API_DATA/standin.pid
#   stop   stops the one started by start
# settings: STANDIN_API_PORT (15080), STANDIN_API_DATA (/tmp/apistandin: pid file and log); the program itself reads
#   STANDIN_API_BEARER, STANDIN_API_KEY_ID, STANDIN_API_KEY, STANDIN_API_RPID (see Program.cs)
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
export STANDIN_API_PORT="${STANDIN_API_PORT:-15080}" STANDIN_API_DATA="${STANDIN_API_DATA:-/tmp/apistandin}"
pidfile="$STANDIN_API_DATA/standin.pid"; log="$STANDIN_API_DATA/standin.log"
running() { [ -f "$pidfile" ] && kill -0 "$(cat "$pidfile")" 2>/dev/null; }
case "${1:-start}" in
  start)
    if running; then echo "ApiServerStandIn already running (pid $(cat "$pidfile"))"; exit 0; fi
    mkdir -p "$STANDIN_API_DATA"
    dotnet build "$here/ApiServerStandIn.csproj" -c Release -nologo -v q -o "$here/bin/out" >/dev/null
    nohup dotnet "$here/bin/out/ApiServerStandIn.dll" >"$log" 2>&1 &
    echo $! >"$pidfile"
    for _ in $(seq 1 150); do
      if (exec 3<>"/dev/tcp/127.0.0.1/$STANDIN_API_PORT") 2>/dev/null; then echo "ApiServerStandIn on http://127.0.0.1:$STANDIN_API_PORT/ (pid $(cat "$pidfile"), log $log)"; exit 0; fi
      running || { cat "$log" >&2; exit 1; }
      sleep 0.2
    done
    echo "ApiServerStandIn did not open port $STANDIN_API_PORT" >&2; cat "$log" >&2; exit 1 ;;
  stop)
    if running; then kill "$(cat "$pidfile")"; fi
    rm -f "$pidfile" ;;
  status)
    if running; then echo "running (pid $(cat "$pidfile"))"; else echo "stopped"; exit 1; fi ;;
  *) echo "usage: $0 start|stop|status" >&2; exit 2 ;;
esac
