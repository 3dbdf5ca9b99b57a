#!/usr/bin/env bash
# Starts the stand-in back office (sshd + HTTP on 127.0.0.1), builds, and runs the tests.
set -euo pipefail
cd "$(dirname "$0")"
bash stubs/server/server.sh start
dotnet test tests/TORDAFEN.Tests/TORDAFEN.Tests.csproj
