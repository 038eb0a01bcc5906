#!/usr/bin/env bash
# Debian's slapd (OpenLDAP) as the directory for 005's LDAP login, for tests and tries (not part of the product): a
# directory dc=mfa,dc=test made fresh on each start, listening on ldap://127.0.0.1:PORT (no TLS; set Ldap.UseTls 0).
# usage: run.sh start [entries.ldif] | stop
#   start  writes $STANDIN_LDAP_DATA/slapd.conf, loads entries.ldif (the base entry dc=mfa,dc=test and what lies
#          under it) with slapadd, starts slapd and waits until the port accepts
# settings: STANDIN_LDAP_PORT (3890), STANDIN_LDAP_DATA (/tmp/ldapstandin: config, database, pid file)
set -euo pipefail
port="${STANDIN_LDAP_PORT:-3890}"; data="${STANDIN_LDAP_DATA:-/tmp/ldapstandin}"
case "${1:-start}" in
  start)
    "$0" stop
    rm -rf "$data/db"; mkdir -p "$data/db"
    cat >"$data/slapd.conf" <<CONF
include /etc/ldap/schema/core.schema
include /etc/ldap/schema/cosine.schema
include /etc/ldap/schema/inetorgperson.schema
pidfile $data/slapd.pid
modulepath /usr/lib/ldap
moduleload back_mdb
database mdb
suffix "dc=mfa,dc=test"
rootdn "cn=admin,dc=mfa,dc=test"
directory $data/db
CONF
    if [ -n "${2:-}" ]; then slapadd -q -f "$data/slapd.conf" -l "$2"; fi
    slapd -f "$data/slapd.conf" -h "ldap://127.0.0.1:$port/"
    for _ in $(seq 1 50); do
      if (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then echo "slapd on 127.0.0.1:$port (data $data)"; exit 0; fi
      sleep 0.2
    done
    echo "slapd did not open port $port" >&2; exit 1 ;;
  stop)
    if [ -f "$data/slapd.pid" ]; then pid=$(cat "$data/slapd.pid"); kill "$pid" 2>/dev/null || true
      while kill -0 "$pid" 2>/dev/null; do sleep 0.1; done; rm -f "$data/slapd.pid"; fi ;;
  *) echo "usage: $0 start [entries.ldif] | stop" >&2; exit 2 ;;
esac
