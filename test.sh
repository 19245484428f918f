#!/usr/bin/env bash
# Builds every project of the tree and runs the tests under Mono; ends with 'N passed, N failed'.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build ZenvoNor.slnx -nologo -v q -clp:NoSummary
bash stubs/TdsServer/setup.sh   # PostgreSQL, the SQL Server stand-in and the CMDB registry values
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
out=$(mktemp)
set +e
mono "$runner" tests/ZenvoNor.Tests/bin/Debug/ZenvoNor.Tests.dll -noshadow -parallel none -xml "$out.xml" "$@" | tee "$out"
rc=${PIPESTATUS[0]}
set -e
total=$(grep -o 'total="[0-9]*"' "$out.xml" | head -1 | grep -o '[0-9]*' || echo 0)
failed=$(grep -o 'failed="[0-9]*"' "$out.xml" | head -1 | grep -o '[0-9]*' || echo 0)
errors=$(grep -o 'errors="[0-9]*"' "$out.xml" | head -1 | grep -o '[0-9]*' || echo 0)
skipped=$(grep -o 'skipped="[0-9]*"' "$out.xml" | head -1 | grep -o '[0-9]*' || echo 0)
passed=$((total - failed - skipped))
echo "$passed passed, $((failed + errors)) failed"
if [ "$rc" -ne 0 ] || [ "$total" -eq 0 ]; then exit 1; fi
