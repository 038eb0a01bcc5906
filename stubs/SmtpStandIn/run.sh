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
name=SmtpStandIn; here="$(cd "$(dirname "$0")" && pwd)"
export STANDIN_SMTP_PORT="${STANDIN_SMTP_PORT:-2525}" STANDIN_SMTP_DATA="${STANDIN_SMTP_DATA:-/tmp/smtpstandin}"
port="$STANDIN_SMTP_PORT"; data="$STANDIN_SMTP_DATA"
# Mono's SmtpClient starts TLS 1.0 (EnableSsl), which OpenSSL's default security level turns down: level 0 for this process.
launch_env() {
  printf 'openssl_conf = init\n[init]\nssl_conf = ssl\n[ssl]\nsystem_default = tls\n[tls]\nCipherString = DEFAULT:@SECLEVEL=0\n' >"$data/openssl.cnf"
  echo "OPENSSL_CONF=$data/openssl.cnf"
}
. "$here/../Shared/run-standin.sh"
