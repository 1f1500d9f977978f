# Stand-in for the Windows host the installer runs on (sourced by stubs/run.sh and tests/run-tests.sh; not product code).
# windows-host.sh STATE_DIR PROGRAM_DIR: HKLM in STATE_DIR/registry with Windows' Uninstall key, account rights in
# STATE_DIR/lsa_rights.txt, msiexec on PATH, the "C:\" drive in the program folder, the program folder as "<bin>\",
# and, in the program folder, links to the setups the program extracts at start (see README.md).
export MONO_REGISTRY_PATH="$1/registry"
export LSA_RIGHTS_FILE="$1/lsa_rights.txt"
export PATH="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)/Setups:$PATH"
mkdir -p "$MONO_REGISTRY_PATH/LocalMachine/software/microsoft/windows/currentversion/uninstall" "$2/C:\\"
ln -sfn "$2" "$2\\"
for setup in MelretroDashboard.msi "Melretro SQLsafe x64.exe" SQLsafeBackupService-x64Installer.exe; do
    ln -sfn "../$(basename "$2")\\$setup" "$2/$setup"
done
