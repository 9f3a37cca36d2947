#!/usr/bin/env bash
# Starts the program: the API server stand-in and Azurite (storage) on 127.0.0.1, then the host stand-in,
# which runs the real App and shows each page as text. Type `help` for its commands, `quit` to leave.
set -euo pipefail
cd "$(dirname "$0")"
[ -x node_modules/.bin/azurite-blob ] || npm install --no-audit --no-fund >/dev/null
dotnet build stubs/ApiServer -v q -nologo >/dev/null
dotnet build stubs/BravoVia.Host -v q -nologo >/dev/null
mkdir -p .azurite
node_modules/.bin/azurite-blob --silent --skipApiVersionCheck --blobHost 127.0.0.1 --blobPort 10000 --location .azurite >/dev/null &
azurite=$!
dotnet stubs/ApiServer/bin/Debug/net10.0/BravoVia.ApiServer.dll --urls http://127.0.0.1:5080 >/dev/null &
api=$!
# Azurite closes its port on the first signal and ends on the second.
trap 'kill $azurite $api 2>/dev/null || true; sleep 1; kill $azurite 2>/dev/null || true' EXIT
until curl -sf http://127.0.0.1:5080/api/v3/conexion/ >/dev/null; do sleep 0.3; done
BRAVOVIA_API_URL=http://127.0.0.1:5080 dotnet stubs/BravoVia.Host/bin/Debug/net10.0/BravoVia.Host.dll
