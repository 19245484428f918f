#!/usr/bin/env bash
# Builds every project of the tree and runs the tests under Mono; ends with 'N passed, N failed'.
set -euo pipefail
cd "$(dirname "$0")"
# a lock the caller holds (flock) is not handed on to the servers and build nodes started below
for fd in /proc/$$/fd/*; do fd=${fd##*/}; if [ "$fd" -gt 2 ] && [ "$fd" -lt 255 ]; then eval "exec $fd>&-"; fi; done
export MONO_IOMAP=all
dotnet build ZenvoNor.slnx -nologo -v q -clp:NoSummary
bash stubs/TdsServer/setup.sh   # PostgreSQL, the SQL Server stand-in and the CMDB registry values
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
xml=$(mktemp)
set +e
mono "$runner" tests/ZenvoNor.Tests/bin/Debug/ZenvoNor.Tests.dll -noshadow -parallel none -xml "$xml" "$@"
rc=$?
set -e
count() { grep -o "$1=\"[0-9]*\"" "$xml" | head -1 | grep -o '[0-9]*' || echo 0; }
total=$(count total) failed=$(count failed) errors=$(count errors) skipped=$(count skipped)
rm -f "$xml"
passed=$((total - failed - skipped))
echo "$passed passed, $((failed + errors)) failed"
if [ "$rc" -ne 0 ] || [ "$total" -eq 0 ]; then exit 1; fi
