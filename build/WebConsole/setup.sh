#!/usr/bin/env bash
# Writes, in Mono's registry store, the service's settings that the console's main page reads
# (the product's installer writes them on Windows): the connector's EnumerateEnvironmentSettings
# (053, Default.aspx's auto-refresh settings) opens HKLM\SOFTWARE\CALTETIX\PVM\GUI (the time zone,
# its default when absent), \LOG (DLogLevel, DLogSize in bytes) and \base\Report (Mail, ESMAlert;
# 1 = on) and fails when one is missing. The values are the debug log's own defaults (001 DebugLog:
# DLevel.DEBUG, 10 MB) and the report mails off. A value already there is kept. Run once, as root,
# before starting PvmService.
set -euo pipefail
store="${MONO_REGISTRY_PATH:-/etc/mono/registry}/LocalMachine/software/caltetix/pvm"
write() {
  local key="$store/$1"; shift
  mkdir -p "$key"
  [ -f "$key/values.xml" ] && return 0
  { echo "<values>"; for v in "$@"; do echo "<value name=\"${v%%=*}\""; echo "type=\"int\">${v#*=}</value>"; done; echo "</values>"; } > "$key/values.xml"
}
write gui
write log DLogLevel=10 DLogSize=10485760
write base/report Mail=0 ESMAlert=0
