#!/usr/bin/env bash
# SqlServerStandIn: a stand-in for SQL Server used for tests and tries (not part of the product).
# usage: run.sh start | stop | status | trust
#   start  builds it, starts it in the background, waits until the port accepts, writes $STANDIN_SQL_DATA/standin.pid
#   stop   stops the one started by start
#   trust  makes the system (update-ca-certificates) and Mono (cert-sync) trust its certificate (run after start;
#          as root; otherwise only the user's Mono store is updated)
# settings: STANDIN_SQL_PORT (14330), STANDIN_SQL_DATA (/tmp/sqlstandin), STANDIN_SQL_LOGIN (sa), STANDIN_SQL_PASSWORD (StandIn#Pass1)
set -euo pipefail
name=SqlServerStandIn; here="$(cd "$(dirname "$0")" && pwd)"
export STANDIN_SQL_PORT="${STANDIN_SQL_PORT:-14330}" STANDIN_SQL_DATA="${STANDIN_SQL_DATA:-/tmp/sqlstandin}"
port="$STANDIN_SQL_PORT"; data="$STANDIN_SQL_DATA"
. "$here/../Shared/run-standin.sh"
