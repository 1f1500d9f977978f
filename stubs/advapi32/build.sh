#!/usr/bin/env bash
# Builds the advapi32 stand-in (test scaffolding): build.sh OUTDIR  ->  OUTDIR/libadvapi32.so
set -euo pipefail
[ $# -eq 1 ] || { echo "usage: $0 OUTDIR" >&2; exit 2; }
here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
mkdir -p "$1"
gcc -shared -fPIC -O2 -o "$1/libadvapi32.so" "$here/advapi32.c"
