#!/usr/bin/env bash
# Starts the stand-in back office when it is not running, points the app at it and runs the example host
# (the tablet app as text; commands on standard input).
set -euo pipefail
cd "$(dirname "$0")"
bash stubs/server/server.sh start >&2
export TORDAFEN_SERVERCONFIGURL=${TORDAFEN_SERVERCONFIGURL:-http://127.0.0.1:8080/appdata/settings.dat}
dotnet build example -nologo -v q -clp:ErrorsOnly >&2
exec dotnet run --no-build --project example
