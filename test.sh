#!/usr/bin/env bash
# Builds the solution and runs every test. Azurite, the storage stand-in, runs on 127.0.0.1 meanwhile;
# the tests start the API server stand-in themselves.
set -euo pipefail
cd "$(dirname "$0")"
[ -x node_modules/.bin/azurite-blob ] || npm install --no-audit --no-fund
mkdir -p .azurite
node_modules/.bin/azurite-blob --silent --skipApiVersionCheck --blobHost 127.0.0.1 --blobPort 10000 --location .azurite &
azurite=$!
# Azurite closes its port on the first signal and ends on the second.
trap 'kill $azurite 2>/dev/null || true; sleep 1; kill $azurite 2>/dev/null || true' EXIT
dotnet test BravoVia.sln
