#!/usr/bin/env bash
# KmsStandIn: a stand-in for the AWS KMS Decrypt call that 005's KeyManagement (provider Kms) makes, used for tests
# and tries (not part of the product). Point the AWS SDK at it with AWS_ENDPOINT_URL_KMS=http://127.0.0.1:PORT.
# usage: run.sh start | stop | status
#   start  builds it, starts it in the background, waits until the port accepts, writes $STANDIN_KMS_DATA/standin.pid
#   stop   stops the one started by start
# settings: STANDIN_KMS_PORT (15090), STANDIN_KMS_DATA (/tmp/kmsstandin: pid file and log); the program itself reads
#   STANDIN_KMS_MASTER_KEY, STANDIN_KMS_KEY_ID, STANDIN_KMS_ACCESS_KEY (see Program.cs)
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
export STANDIN_KMS_PORT="${STANDIN_KMS_PORT:-15090}" STANDIN_KMS_DATA="${STANDIN_KMS_DATA:-/tmp/kmsstandin}"
pidfile="$STANDIN_KMS_DATA/standin.pid"; log="$STANDIN_KMS_DATA/standin.log"
running() { [ -f "$pidfile" ] && kill -0 "$(cat "$pidfile")" 2>/dev/null; }
case "${1:-start}" in
  start)
    if running; then echo "KmsStandIn already running (pid $(cat "$pidfile"))"; exit 0; fi
    mkdir -p "$STANDIN_KMS_DATA"
    dotnet build "$here/KmsStandIn.csproj" -c Release -nologo -v q -o "$here/bin/out" >/dev/null
    nohup dotnet "$here/bin/out/KmsStandIn.dll" >"$log" 2>&1 &
    echo $! >"$pidfile"
    for _ in $(seq 1 150); do
      if (exec 3<>"/dev/tcp/127.0.0.1/$STANDIN_KMS_PORT") 2>/dev/null; then echo "KmsStandIn on http://127.0.0.1:$STANDIN_KMS_PORT/ (pid $(cat "$pidfile"), log $log)"; exit 0; fi
      running || { cat "$log" >&2; exit 1; }
      sleep 0.2
    done
    echo "KmsStandIn did not open port $STANDIN_KMS_PORT" >&2; cat "$log" >&2; exit 1 ;;
  stop)
    if running; then kill "$(cat "$pidfile")"; fi
    rm -f "$pidfile" ;;
  status)
    if running; then echo "running (pid $(cat "$pidfile"))"; else echo "stopped"; exit 1; fi ;;
  *) echo "usage: $0 start|stop|status" >&2; exit 2 ;;
esac
