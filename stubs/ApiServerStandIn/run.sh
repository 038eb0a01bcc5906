#!/usr/bin/env bash
# ApiServerStandIn: a stand-in for the API server and the push relay that 005 posts JSON to, used for tests and tries
# (not part of the product).
# usage: run.sh start | stop | status
#   start  builds it, starts it in the background, waits until the port accepts, writes $STANDIN_API_DATA/standin.pid
#   stop   stops the one started by start
# settings: STANDIN_API_PORT (15080), STANDIN_API_DATA (/tmp/apistandin: pid file and log); the program itself reads
#   STANDIN_API_BEARER, STANDIN_API_KEY_ID, STANDIN_API_KEY, STANDIN_API_RPID (see Program.cs)
set -euo pipefail
name=ApiServerStandIn; here="$(cd "$(dirname "$0")" && pwd)"
export STANDIN_API_PORT="${STANDIN_API_PORT:-15080}" STANDIN_API_DATA="${STANDIN_API_DATA:-/tmp/apistandin}"
port="$STANDIN_API_PORT"; data="$STANDIN_API_DATA"
. "$here/../Shared/run-standin.sh"
