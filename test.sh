#!/usr/bin/env bash
# Builds the solution and runs every test under Mono, starting the stand-ins the tests need.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build Security.slnx -nologo -v q
log=$(mktemp)
status=0
dotnet test Security.slnx --no-build -nologo 2>&1 | tee "$log" || status=$?
passed=$(grep -oE 'Passed: +[0-9]+' "$log" | awk '{s+=$2} END {print s+0}')
failed=$(grep -oE 'Failed: +[0-9]+' "$log" | awk '{s+=$2} END {print s+0}')
echo "$passed passed, $failed failed"
exit $status
