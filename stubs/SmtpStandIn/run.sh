#!/usr/bin/env bash
# SmtpStandIn: a stand-in for the SMTP server that 005 sends mail through, used for tests and tries (not part of the product).
# usage: run.sh start | stop | status | trust
#   start  builds it, starts it in the background, waits until the port accepts, writes $STANDIN_SMTP_DATA/standin.pid
#   stop   stops the one started by start
#   trust  makes the system (update-ca-certificates) and Mono (cert-sync) trust its certificate, for EnableSsl (STARTTLS)
#          (run after start; as root; otherwise only the user's Mono store is updated)
# settings: STANDIN_SMTP_PORT (2525), STANDIN_SMTP_DATA (/tmp/smtpstandin: mail/NNNNNN.eml, pid file, log, certificate),
#   STANDIN_SMTP_USER (standin), STANDIN_SMTP_PASSWORD (StandIn#Mail1)
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
export STANDIN_SMTP_PORT="${STANDIN_SMTP_PORT:-2525}" STANDIN_SMTP_DATA="${STANDIN_SMTP_DATA:-/tmp/smtpstandin}"
pidfile="$STANDIN_SMTP_DATA/standin.pid"; log="$STANDIN_SMTP_DATA/standin.log"; crt="$STANDIN_SMTP_DATA/standin.crt"
running() { [ -f "$pidfile" ] && kill -0 "$(cat "$pidfile")" 2>/dev/null; }
case "${1:-start}" in
  start)
    if running; then echo "SmtpStandIn already running (pid $(cat "$pidfile"))"; exit 0; fi
    mkdir -p "$STANDIN_SMTP_DATA"
    # Mono's SmtpClient starts TLS 1.0 (EnableSsl), which OpenSSL's default security level turns down: level 0 for this process.
    printf 'openssl_conf = init\n[init]\nssl_conf = ssl\n[ssl]\nsystem_default = tls\n[tls]\nCipherString = DEFAULT:@SECLEVEL=0\n' >"$STANDIN_SMTP_DATA/openssl.cnf"
    dotnet build "$here/SmtpStandIn.csproj" -c Release -nologo -v q -o "$here/bin/out" >/dev/null
    OPENSSL_CONF="$STANDIN_SMTP_DATA/openssl.cnf" nohup dotnet "$here/bin/out/SmtpStandIn.dll" >"$log" 2>&1 &
    echo $! >"$pidfile"
    for _ in $(seq 1 150); do
      if (exec 3<>"/dev/tcp/127.0.0.1/$STANDIN_SMTP_PORT") 2>/dev/null; then echo "SmtpStandIn on 127.0.0.1:$STANDIN_SMTP_PORT (pid $(cat "$pidfile"), mail in $STANDIN_SMTP_DATA/mail, log $log)"; exit 0; fi
      running || { cat "$log" >&2; exit 1; }
      sleep 0.2
    done
    echo "SmtpStandIn did not open port $STANDIN_SMTP_PORT" >&2; cat "$log" >&2; exit 1 ;;
  stop)
    if running; then kill "$(cat "$pidfile")"; fi
    rm -f "$pidfile" ;;
  status)
    if running; then echo "running (pid $(cat "$pidfile"))"; else echo "stopped"; exit 1; fi ;;
  trust)
    [ -f "$crt" ] || { echo "no $crt: start it first" >&2; exit 1; }
    if [ "$(id -u)" = 0 ]; then
      cp "$crt" /usr/local/share/ca-certificates/smtpstandin.crt
      update-ca-certificates >/dev/null
      if command -v cert-sync >/dev/null; then cert-sync --quiet /etc/ssl/certs/ca-certificates.crt; fi
    else
      cert-sync --quiet --user "$crt"
    fi ;;
  *) echo "usage: $0 start|stop|status|trust" >&2; exit 2 ;;
esac
