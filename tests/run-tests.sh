#!/usr/bin/env bash
# Builds the installer and its tests, then runs the tests under Mono and Xvfb on a Windows-like host of their own:
# a private Mono registry, the "C:\" drive and the program folder as "<bin>\" (see ../shared/DESIGN.md).
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
dotnet build "$root/tests/Tests.csproj" -nologo -v q
bin="$root/tests/bin/Debug"
work=$(mktemp -d)
trap 'rm -rf "$work"' EXIT
export MONO_REGISTRY_PATH="$work/registry"
export LSA_RIGHTS_FILE="$work/lsa_rights.txt"
export TRACERX_LOG_FILE="$work/installer.log"
export PATH="$root/stubs/Setups:$PATH"
ln -sfn "$bin" "$bin\\"
cd "$bin"
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
timeout 900 xvfb-run -a mono "$runner" Tests.dll -noappdomain -parallel none "$@"
