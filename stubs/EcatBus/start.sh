#!/bin/bash
# Starts FwLoader against the EtherCAT bus stand-in: both run in a network namespace of their own
# whose only adapter is lo, so no frame leaves on a real network. The stand-in answers as the
# sample bus (sample/bus.xml) and writes each burned firmware into OUTPUT_FOLDER; FwLoader starts
# in sample/, whose repos file names the sample catalogue, on the caller's DISPLAY.
# Needs root and the Debian packages that .ci/run installs.
# Usage: stubs/EcatBus/start.sh [OUTPUT_FOLDER]   (default /tmp/fwloader-burned)
set -euo pipefail
root="$(cd "$(dirname "$0")/../.." && pwd)"
sample="$root/stubs/EcatBus/sample"
output="$(realpath -m "${1:-/tmp/fwloader-burned}")"
ns="fwloader$$"
bus=""

dotnet build "$root/FwLoader.slnx" -nologo -v q >/dev/null
ip netns add "$ns"
trap 'kill "$bus" 2>/dev/null || true; ip netns del "$ns"' EXIT
ip netns exec "$ns" ip link set lo up
ip netns exec "$ns" mono "$root/stubs/EcatBus/bin/Debug/net48/EcatBus.exe" lo "$sample/bus.xml" "$output" &
bus=$!
cd "$sample"
ip netns exec "$ns" mono "$root/FwLoader/bin/Debug/net48/FwLoader.exe"
