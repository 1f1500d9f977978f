#!/usr/bin/env bash
# Builds the installer, its tests and the stand-ins, then runs the tests under Mono and Xvfb on a stand-in Windows
# host of their own (stubs/windows-host.sh).
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
dotnet build "$root/tests/Tests.csproj" -nologo -v q
for project in SqlServer/SqlServerStandIn DashboardService/DashboardService; do
    dotnet build "$root/stubs/$project.csproj" -nologo -v q
done
bin="$root/tests/bin/Debug"
work=$(mktemp -d)
trap 'rm -rf "$work"' EXIT
export TRACERX_LOG_FILE="$work/installer.log"
source "$root/stubs/windows-host.sh" "$work" "$bin"
cd "$bin"
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: *//')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
timeout 900 xvfb-run -a mono "$runner" Tests.dll -noappdomain -parallel none "$@"
