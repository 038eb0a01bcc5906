#!/usr/bin/env bash
# Builds and starts TwilioStandIn (a stand-in for Twilio's REST API, for tests and tries; not part of the product) in the
# background, with its pid file and log in its data folder, and waits for its ports.
#   bash stubs/TwilioStandIn/run.sh           start: HTTP on TWILIO_STANDIN_PORT (18470), HTTPS on TWILIO_STANDIN_TLS_PORT (443)
#   bash stubs/TwilioStandIn/run.sh --system  start, then (as root) trust its certificate for api.twilio.com in the system
#                                             store and Mono's (cert-sync), and add "127.0.0.1 api.twilio.com" to /etc/hosts,
#                                             so the official Twilio SDK and 002's default ApiBaseUrl reach the stand-in
#   bash stubs/TwilioStandIn/run.sh --stop    stop it and take its /etc/hosts line out again
# Other settings (TWILIO_STANDIN_ACCOUNTS, TWILIO_STANDIN_DATA) are read by the program itself; see Program.cs.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
export TWILIO_STANDIN_PORT="${TWILIO_STANDIN_PORT:-18470}" TWILIO_STANDIN_TLS_PORT="${TWILIO_STANDIN_TLS_PORT:-443}"
export TWILIO_STANDIN_DATA="${TWILIO_STANDIN_DATA:-/tmp/twiliostandin}"
pidfile="$TWILIO_STANDIN_DATA/twiliostandin.pid"
mark="# TwilioStandIn"

stop() {
  if [ -f "$pidfile" ] && kill -0 "$(cat "$pidfile")" 2>/dev/null; then kill "$(cat "$pidfile")"; fi
  rm -f "$pidfile"
}

wait_port() {
  for _ in $(seq 1 60); do
    (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0
    sleep 0.5
  done
  echo "TwilioStandIn did not open port $1; see $TWILIO_STANDIN_DATA/twiliostandin.log" >&2
  exit 1
}

if [ "${1:-}" = "--stop" ]; then
  stop
  if grep -q "$mark\$" /etc/hosts; then grep -v "$mark\$" /etc/hosts > /tmp/hosts.twiliostandin; cat /tmp/hosts.twiliostandin > /etc/hosts; fi
  exit 0
fi

stop
mkdir -p "$TWILIO_STANDIN_DATA"
dotnet build "$here/TwilioStandIn.csproj" -nologo -v q >/dev/null
nohup dotnet "$here/bin/Debug/net10.0/TwilioStandIn.dll" >"$TWILIO_STANDIN_DATA/twiliostandin.log" 2>&1 &
echo $! > "$pidfile"
wait_port "$TWILIO_STANDIN_PORT"
[ "$TWILIO_STANDIN_TLS_PORT" = 0 ] || wait_port "$TWILIO_STANDIN_TLS_PORT"

if [ "${1:-}" = "--system" ]; then
  # Trust step: the stand-in's self-made certificate into the system store, then into Mono's (cert-sync).
  cp "$TWILIO_STANDIN_DATA/twilio-standin.crt" /usr/local/share/ca-certificates/twilio-standin.crt
  update-ca-certificates >/dev/null 2>&1
  cert-sync /etc/ssl/certs/ca-certificates.crt >/dev/null
  grep -q "$mark\$" /etc/hosts || echo "127.0.0.1 api.twilio.com $mark" >> /etc/hosts
fi
echo "TwilioStandIn running (pid $(cat "$pidfile")) on http://127.0.0.1:$TWILIO_STANDIN_PORT"
