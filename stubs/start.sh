#!/usr/bin/env bash
# Starts the stand-in server (stubs/Api) and the app on the stand-in phone (stubs/Host) together,
# with RENLEVEL_API_URL pointing the app at the server; the server stops when the app ends.
# Usage: stubs/start.sh [DATA_FOLDER]   (commands on standard input; RENLEVEL_API_PORT, default 5080)
set -e
cd "$(dirname "$0")/.."
PORT="${RENLEVEL_API_PORT:-5080}"
export RENLEVEL_API_URL="http://127.0.0.1:$PORT/"
export RENLEVEL_API_DEV_URL="${RENLEVEL_API_DEV_URL:-$RENLEVEL_API_URL}"
LOCK=""; command -v flock >/dev/null && LOCK="flock /tmp/build.lock"
build() { $LOCK dotnet build "$1" -nologo -v q > "/tmp/start-build.$$.log" 2>&1 || { grep -E "error" "/tmp/start-build.$$.log" >&2; exit 1; }; }
build stubs/Api/Api.Stubs.csproj
build stubs/Host/Host.csproj
if (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null; then echo "port $PORT is in use; set RENLEVEL_API_PORT" >&2; exit 1; fi
dotnet stubs/Api/bin/Debug/net10.0/Api.Stubs.dll --urls "http://127.0.0.1:$PORT" >&2 &
API=$!
trap 'kill $API 2>/dev/null' EXIT
for _ in $(seq 100); do (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null && break; sleep 0.2; done
dotnet stubs/Host/bin/Debug/net10.0/Renlevel.Mobile.Host.dll "$@"
