#!/usr/bin/env bash
# Starts the installer on a stand-in Windows machine (test scaffolding): builds it and the
# stand-ins (incrementally); keeps the machine's state (Mono registry, account rights, SQL Server data, the Dashboard's products)
# in MACHINE_DIR (default <repo>/.machine); starts the Dashboard REST stand-in (DASHBOARD_PORT, DASHBOARD_USER,
# DASHBOARD_PASSWORD) and the SQL Server stand-in (SQLSERVER_PORT); runs the program from its folder on the stand-in
# Windows host (stubs/windows-host.sh); stops the stand-ins when it exits.
# Arguments go to the program (-novalidation, -dashboardCollectionPort N, ...). Without DISPLAY it runs under xvfb-run.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
bin="$root/bin/Debug"
machine=$(mkdir -p "${MACHINE_DIR:-$root/.machine}" && cd "${MACHINE_DIR:-$root/.machine}" && pwd)
for project in SQLSafeCWFInstaller stubs/SqlServer/SqlServerStandIn stubs/DashboardService/DashboardService; do
    dotnet build "$root/$project.csproj" -nologo -v q >/dev/null
done

source "$root/stubs/windows-host.sh" "$machine" "$bin"

pids=()
trap '[ ${#pids[@]} -eq 0 ] || kill "${pids[@]}" 2>/dev/null || true' EXIT
# start NAME LOG COMMAND...: runs a stand-in in the background and tells where it listens.
start() {
    local name=$1 log="$machine/$2.log"
    shift 2
    "$@" >"$log" 2>&1 &
    pids+=($!)
    for _ in $(seq 100); do
        grep -q listening "$log" || ! kill -0 "${pids[-1]}" 2>/dev/null && break
        sleep 0.1
    done
    echo "$name: $(grep -m1 listening "$log" || echo "did not start, see $log")"
}
start "Dashboard REST stand-in (${DASHBOARD_USER:=MELRETRO\\admin} / ${DASHBOARD_PASSWORD:=Dashb0ard!})" dashboard mono \
    "$root/stubs/DashboardService/bin/Debug/DashboardService.exe" "${DASHBOARD_PORT:-9292}" "$DASHBOARD_USER" "$DASHBOARD_PASSWORD" 4.6.0.9 \
    "$machine/dashboard-products.json"
[ -f "$machine/sqlserver-data.txt" ] || cp "$root/stubs/SqlServer/sample-data.txt" "$machine/sqlserver-data.txt"
start "SQL Server stand-in (logins in $machine/sqlserver-data.txt)" sqlserver mono "$root/stubs/SqlServer/bin/Debug/SqlServerStandIn.exe" "${SQLSERVER_PORT:-14330}" "$machine/sqlserver-data.txt"

cd "$bin"
if [ -z "${DISPLAY:-}" ]; then
    xvfb-run -a mono SQLSafeCWFInstaller.exe "$@"
else
    mono SQLSafeCWFInstaller.exe "$@"
fi
