#!/usr/bin/env bash
# Builds the installer, its tests and the stand-ins, then runs the tests under Mono and Xvfb on a Windows-like host of
# their own: a private Mono registry (with Windows' Uninstall key), the "C:\" drive, the program folder as "<bin>\",
# msiexec on PATH and, in the program folder, links to the setups the program extracts (see ../shared/DESIGN.md).
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
dotnet build "$root/tests/Tests.csproj" -nologo -v q
for project in SqlServer/SqlServerStandIn DashboardService/DashboardService; do
    dotnet build "$root/stubs/$project.csproj" -nologo -v q
done
bin="$root/tests/bin/Debug"
work=$(mktemp -d)
trap 'rm -rf "$work"' EXIT
export MONO_REGISTRY_PATH="$work/registry"
export LSA_RIGHTS_FILE="$work/lsa_rights.txt"
export TRACERX_LOG_FILE="$work/installer.log"
export PATH="$root/stubs/Setups:$PATH"
mkdir -p "$MONO_REGISTRY_PATH/LocalMachine/software/microsoft/windows/currentversion/uninstall" "$bin/C:\\"
ln -sfn "$bin" "$bin\\"
for setup in MelretroDashboard.msi "Melretro SQLsafe x64.exe" SQLsafeBackupService-x64Installer.exe; do
    ln -sfn "../$(basename "$bin")\\$setup" "$bin/$setup"
done
cd "$bin"
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: *//')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
timeout 900 xvfb-run -a mono "$runner" Tests.dll -noappdomain -parallel none "$@"
