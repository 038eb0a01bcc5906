#!/usr/bin/env bash
# KmsStandIn: a stand-in for the AWS KMS Decrypt call that 005's KeyManagement (provider Kms) makes, used for tests
# and tries (not part of the product). Point the AWS SDK at it with AWS_ENDPOINT_URL_KMS=http://127.0.0.1:PORT.
# usage: run.sh start | stop | status
#   start  builds it, starts it in the background, waits until the port accepts, writes $STANDIN_KMS_DATA/standin.pid
#   stop   stops the one started by start
# settings: STANDIN_KMS_PORT (15090), STANDIN_KMS_DATA (/tmp/kmsstandin: pid file and log); the program itself reads
#   STANDIN_KMS_MASTER_KEY, STANDIN_KMS_KEY_ID, STANDIN_KMS_ACCESS_KEY (see Program.cs)
set -euo pipefail
name=KmsStandIn; here="$(cd "$(dirname "$0")" && pwd)"
export STANDIN_KMS_PORT="${STANDIN_KMS_PORT:-15090}" STANDIN_KMS_DATA="${STANDIN_KMS_DATA:-/tmp/kmsstandin}"
port="$STANDIN_KMS_PORT"; data="$STANDIN_KMS_DATA"
. "$here/../Shared/run-standin.sh"
