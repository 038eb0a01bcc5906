#!/usr/bin/env bash
# Builds the solution and runs every test under Mono, with the stand-ins the tests need started
# for the run and stopped after it.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
export STANDIN_SQL_PORT="${STANDIN_SQL_PORT:-14330}" STANDIN_SQL_DATA="${STANDIN_SQL_DATA:-/tmp/sqlstandin}"
export STANDIN_API_PORT="${STANDIN_API_PORT:-15080}"
export STANDIN_KMS_PORT="${STANDIN_KMS_PORT:-15090}"
export STANDIN_LDAP_PORT="${STANDIN_LDAP_PORT:-3890}"
export APISERVER_STANDIN_URL="${APISERVER_STANDIN_URL:-http://127.0.0.1:$STANDIN_API_PORT/}"
trap 'stubs/SqlServerStandIn/run.sh stop; stubs/ApiServerStandIn/run.sh stop; stubs/SmtpStandIn/run.sh stop; stubs/KmsStandIn/run.sh stop; stubs/Slapd/run.sh stop; bash stubs/TwilioStandIn/run.sh --stop' EXIT
stubs/SqlServerStandIn/run.sh start
stubs/ApiServerStandIn/run.sh start
stubs/SmtpStandIn/run.sh start
stubs/KmsStandIn/run.sh start
stubs/Slapd/run.sh start tests/DalveVan.Tests/directory.ldif
stubs/SmtpStandIn/run.sh trust
bash stubs/TwilioStandIn/run.sh --system
stubs/SqlServerStandIn/run.sh trust
dotnet build Security.slnx -nologo -v q
log=$(mktemp)
status=0
# 004's WinForms tests need a display: Xvfb gives one. Test classes run one after another: Mono 6.8
# can abort when several threads of one test host load assemblies at once.
xvfb-run -a dotnet test Security.slnx --no-build -nologo -- xUnit.ParallelizeTestCollections=false 2>&1 | tee "$log" || status=$?
passed=$(grep -oE 'Passed: +[0-9]+' "$log" | awk '{s+=$2} END {print s+0}')
failed=$(grep -oE 'Failed: +[0-9]+' "$log" | awk '{s+=$2} END {print s+0}')
echo "$passed passed, $failed failed"
exit $status
