#!/usr/bin/env bash
# Builds every project of the tree and runs the tests under Mono; ends with 'N passed, N failed'.
set -euo pipefail
cd "$(dirname "$0")"
# a lock the caller holds (flock) is not handed on to the servers and build nodes started below
for fd in /proc/$$/fd/*; do fd=${fd##*/}; if [ "$fd" -gt 2 ] && [ "$fd" -lt 255 ]; then eval "exec $fd>&-"; fi; done
export MONO_IOMAP=all
dotnet build ZenvoNor.slnx -nologo -v q -clp:NoSummary
bash stubs/TdsServer/setup.sh   # PostgreSQL, the SQL Server stand-in and the CMDB registry values
# The tests sign in as the connector's initial account admin/admin, which 053's LogOn admits only while
# the CMDB holds no enabled administrator: administrators that earlier tries (or a runner stopped in a
# test) left in it are disabled before each runner.
admins_off() {
  echo 'UPDATE TBL_UserAccount SET Disabled = true WHERE Authority = :authority AND NOT Disabled' \
    | PGPASSWORD=pvm psql -q -h 127.0.0.1 -U pvm -d pvminf -v authority=1 >/dev/null
}
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
xml=$(mktemp)
# Once the runner has written its results it is given 20 s to exit, then stopped: a consumer thread of
# 042's ResourceEventListener can stay blocked in a read from the SQL Server stand-in after its test,
# and Mono's WCF listener loop has crashed the runner while it shut down.
results() { grep -q "</assemblies>" "$1" 2>/dev/null && ! grep -q ' total="0"' "$1"; }
run() {
  local out=$1; shift
  local try pid n rc
  for try in 1 2 3 4 5; do
    : > "$out"
    admins_off
    mono "$runner" tests/ZenvoNor.Tests/bin/Debug/ZenvoNor.Tests.dll -noshadow -parallel none -xml "$out" "$@" &
    pid=$! n=0 t=0
    while kill -0 $pid 2>/dev/null; do
      # Mono's WCF HTTP listener has spun a runner forever now and then: one that writes no results
      # within 900 s is stopped and run again (the main runner's tests take about 450 s)
      t=$((t + 1)); if [ $t -gt 900 ] && ! results "$out"; then kill -9 $pid 2>/dev/null; fi
      if results "$out"; then
        n=$((n + 1)); if [ $n -gt 20 ]; then kill -9 $pid 2>/dev/null; wait $pid 2>/dev/null; return 0; fi
      fi
      sleep 1
    done
    wait $pid; rc=$?
    # results written in full count even when Mono fails while shutting the runner down
    if results "$out"; then return 0; fi
    # a runner that Mono aborted, or that ran no test, before writing its results is run again (at
    # most four times); failed tests are results and are never run again
    echo "runner ended without results (exit $rc): run again"
  done
  return 1
}
set +e
if [ $# -eq 0 ]; then
  # The web connector's test classes open WCF HTTP hosts; sharing a runner with other tests (or with
  # each other), Mono's WCF listener loop has crashed the runner now and then, so each class runs in a
  # runner of its own. So do the web console's: under Mono a configuration read while HttpContext.Current
  # is set switches the whole process to the web configuration, and every later read (log4net's, WCF's)
  # then fails in the tests that follow.
  run "$xml" -nonamespace ZenvoNor.Tests.WebConnector -nonamespace ZenvoNor.Tests.WebConsole \
    -noclass ZenvoNor.Tests.ActionSequenceParts.SyncLDAPUserTests; rc=$?
  web=""
  for f in tests/ZenvoNor.Tests/WebConnector/*Tests.cs tests/ZenvoNor.Tests/WebConsole/*Tests.cs; do
    w=$(mktemp); web="$web $w"; ns=$(basename "$(dirname "$f")")
    run "$w" -class "ZenvoNor.Tests.$ns.$(basename "$f" .cs)" || rc=1
  done
  # The LDAP sync's test runs outside a test AppDomain: Mono's System.DirectoryServices leaves connection
  # threads behind, and in an AppDomain Mono has aborted the runner now and then while handing one's
  # exception across (an assertion in call_unhandled_exception_delegate); outside one it hasn't.
  w=$(mktemp); web="$web $w"
  run "$w" -class ZenvoNor.Tests.ActionSequenceParts.SyncLDAPUserTests -noappdomain || rc=1
else
  run "$xml" "$@"; rc=$?
fi
set -e
count() { local n=0 f v; for f in "$xml" ${web:-}; do v=$(grep -o "$1=\"[0-9]*\"" "$f" | head -1 | grep -o '[0-9]*' || echo 0); n=$((n + v)); done; echo $n; }
total=$(count total) failed=$(count failed) errors=$(count errors) skipped=$(count skipped)
rm -f "$xml" ${web:-}
passed=$((total - failed - skipped))
echo "$passed passed, $((failed + errors)) failed"
if [ "$rc" -ne 0 ] || [ "$total" -eq 0 ] || [ $((failed + errors)) -ne 0 ]; then exit 1; fi
