#!/usr/bin/env bash
# Brings up PostgreSQL, builds, and runs the service host with Mono (it applies the schema and prints each service's address).
set -euo pipefail
cd "$(dirname "$0")"

bash ./db-up.sh
dotnet build SOLRANEX.sln

# stand-ins in stubs/ start here

exec mono SOLRANEX.Host/bin/Debug/net48/SOLRANEX.Host.exe
