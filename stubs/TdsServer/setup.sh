#!/usr/bin/env bash
# Stand-in for Microsoft SQL Server (the CMDB): installs and starts PostgreSQL (Debian's package),
# creates the database pvminf from 007_ZenvoNorConfigurationManagement/sql/pvminf.sql, starts the
# TDS stand-in (TdsServer.exe under Mono) on 127.0.0.1:1433 and writes the registry values that
# Cmdb.Default reads, so the CMDB points at this machine, the service's conf folder and the service's
# settings (below). Safe to run again.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
root="$(cd "$here/../.." && pwd)"
export DEBIAN_FRONTEND=noninteractive
if ! dpkg -s postgresql >/dev/null 2>&1; then
  apt-get update -qq
  apt-get install -y -qq postgresql >/dev/null
fi
ver=$(ls /usr/lib/postgresql | sort -n | tail -1)
pg_lsclusters -h | grep -q "^$ver main" || pg_createcluster "$ver" main >/dev/null
pg_ctlcluster "$ver" main status >/dev/null 2>&1 || pg_ctlcluster "$ver" main start
for i in $(seq 30); do su postgres -c "psql -qtc 'SELECT 1'" >/dev/null 2>&1 && break; sleep 1; done
user=pvm password=pvm
su postgres -c "psql -qtc \"SELECT 1 FROM pg_roles WHERE rolname='$user'\"" | grep -q 1 \
  || su postgres -c "psql -qc \"CREATE ROLE $user LOGIN PASSWORD '$password'\""
# The CMDB's login reads the server's state (file sizes, WAL, index statistics: compat.sql), as
# VIEW SERVER STATE lets it in SQL Server, and checkpoints (the log shrink of the CMDB maintenance).
su postgres -c "psql -qc 'GRANT pg_monitor, pg_checkpoint TO $user'"
# pvminf is made again whenever the schema file changes (its checksum is the database's comment).
schema="$root/007_ZenvoNorConfigurationManagement/sql/pvminf.sql"
sum=$(md5sum "$schema" | cut -d' ' -f1)
if [ "$(su postgres -c "psql -qtAc \"SELECT shobj_description(oid, 'pg_database') FROM pg_database WHERE datname='pvminf'\"")" != "$sum" ]; then
  su postgres -c "psql -qc 'DROP DATABASE IF EXISTS pvminf WITH (FORCE)'"
  su postgres -c "psql -qc 'CREATE DATABASE pvminf OWNER $user'"
  PGPASSWORD=$password psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U $user -d pvminf -f "$schema" >/dev/null
  su postgres -c "psql -qc \"COMMENT ON DATABASE pvminf IS '$sum'\""
fi
su postgres -c "psql -q -v ON_ERROR_STOP=1 -d pvminf -f '$here/compat.sql'" >/dev/null
exe="$here/bin/Debug/TdsServer.exe"
[ "$exe" -nt "$here/Program.cs" ] || dotnet build "$here/TdsServer.csproj" -nologo -v q -clp:NoSummary >/dev/null
# The stand-in that this script started is restarted when its build or the schema is newer.
if [ -f /tmp/TdsServer.pid ] && { [ "$exe" -nt /tmp/TdsServer.pid ] || [ "$schema" -nt /tmp/TdsServer.pid ]; } && kill "$(cat /tmp/TdsServer.pid)" 2>/dev/null; then
  for i in $(seq 20); do (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null || break; sleep 0.5; done
fi
if ! (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null; then
  # It keeps no descriptor of its caller open beyond stdin/out/err: one on the test lock (a script
  # run under flock /tmp/zn-test.lock that calls this) would hold that lock while the stand-in runs.
  (for fd in /proc/self/fd/*; do n=${fd##*/}; [ "$n" -gt 2 ] && eval "exec $n>&-"; done
   exec setsid nohup mono "$exe" --port 1433 --pg "Host=127.0.0.1;Port=5432" \
    --schema "$schema" </dev/null >/tmp/TdsServer.log 2>&1) &
  pid=$!
  for i in $(seq 30); do (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null && break; sleep 0.5; done
  # Only the stand-in that holds the port is recorded (one started beside another exits at once).
  if ss -Hltnp 'sport = :1433' | grep -q "pid=$pid,"; then echo $pid >/tmp/TdsServer.pid; fi
fi
# The service's conf folder (ConfPath) is its build output, where the build copies the files that
# it reads (040 reportdocument/, 050 smis/); reports without an output file go to reports/ there.
mono "$exe" --registry 127.0.0.1 SQLEXPRESS "$user" "$password" "$root/build/PvmService/bin/Debug"
# The service's settings (the product's installer writes them on Windows): the connector's
# EnumerateEnvironmentSettings (053; the console's main page, ssc's group, profile and charge commands)
# opens HKLM\SOFTWARE\CALTETIX\PVM\GUI (the time zone, its default when absent), \LOG (DLogLevel,
# DLogSize in bytes) and \base\Report (Mail, ESMAlert; 1 = on; SMTPServer, MailFrom, MailTo, which the
# console's alert mail settings replace) and fails when one is missing. The values are the debug log's own
# defaults (001 DebugLog: DLevel.DEBUG, 10 MB), the report mails off and no mail server or addresses. A value
# already there is kept. \AliveMonitor holds the in-band alive monitoring settings, which 053's
# GetRegularAliveMonitoringConfiguration reads (0 when absent) and the console's options save sends back to
# UpdateRegularAliveMonitoringConfiguration, which refuses a value outside its ranges: this tree's own values
# are each range's lower bound (intervals and the connect timeout in seconds, as the update writes them);
# the flags are absent (off).
store="${MONO_REGISTRY_PATH:-/etc/mono/registry}/LocalMachine/software/caltetix/pvm"
write() {
  local key="$store/$1" v name; shift
  mkdir -p "$key"
  [ -f "$key/values.xml" ] || echo "<values>
</values>" > "$key/values.xml"
  # each value that the key lacks is added (NAME=number, or NAME:=text for a string)
  for v in "$@"; do
    name=${v%%[:=]*}
    grep -q "name=\"$name\"" "$key/values.xml" && continue
    if [ "${v#*:=}" != "$v" ]; then v="<value name=\"$name\" type=\"string\">${v#*:=}</value>"
    else v="<value name=\"$name\" type=\"int\">${v#*=}</value>"; fi
    sed -i "s|</values>|$v\n</values>|" "$key/values.xml"
  done
}
write gui
write log DLogLevel=10 DLogSize=10485760
write base/report Mail=0 ESMAlert=0 SMTPServer:= MailFrom:= MailTo:=
write alivemonitor MonitorInterval=300 PingTimeout=1 PingRetry=0 PingSendInterval=1 MinThreads=1 MaxThreads=1 PortConnectRetry=0 PortConnectTimeout=180
