#!/usr/bin/env bash
# Prepares this machine for ac_pvm (build/ac_pvm/bin/Debug/ac_pvm.exe) under Mono:
# - the registry value its GetInstallPath reads (HKLM\Software\CALTETIX\ESMPRO/ARC, PathName), in
#   Mono's registry store, points at the build output (it holds data/ac_pvm.ini and, after the
#   first start, DATA/ac_pvm.exe.config; the code names the folder both DATA and data, one folder on
#   Windows, so DATA links to data here);
# - the .NET Framework 3.0 folder that IsDotNetFrameworkExist looks for under %SystemRoot%
#   (bin/Debug/windows, given as SystemRoot at the start);
# - stubs/Kernel32Profile compiled beside the exe (the INI file functions its IniFile calls).
# Start (SystemRoot an absolute path): MONO_IOMAP=all SystemRoot=$PWD/build/ac_pvm/bin/Debug/windows mono build/ac_pvm/bin/Debug/ac_pvm.exe
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
bin="$here/bin/Debug"
mkdir -p "$bin/data" "$bin/windows/Microsoft.NET/Framework/v3.0"
ln -sfn data "$bin/DATA"
store="${MONO_REGISTRY_PATH:-/etc/mono/registry}/LocalMachine/software/caltetix/esmpro/arc"
mkdir -p "$store"
cat > "$store/values.xml" <<VALUES
<values>
<value name="PathName"
type="string">$bin</value>
</values>
VALUES
gcc -shared -fPIC -o "$bin/libkernel32profile.so" "$here/../../stubs/Kernel32Profile/profile.c"
