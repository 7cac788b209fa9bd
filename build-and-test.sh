#!/usr/bin/env bash
# Builds the solution and runs the xunit tests (net48, run under Mono by dotnet test).
set -euo pipefail
cd "$(dirname "$0")"

dotnet build SOLRANEX.sln
dotnet test tests/SOLRANEX.Tests/SOLRANEX.Tests.csproj
