#!/usr/bin/env bash
# Builds every part into the install tree (dist/) and runs the tests under Mono with a display.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build TeldaRia.slnx -nologo -v:q
xvfb-run -a dotnet test tests/TeldaRia.Tests.csproj --no-build -nologo
