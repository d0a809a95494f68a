#!/usr/bin/env bash
# Builds every part into the install tree (dist/) and runs the tests under Mono with a display.
# The WinForms and node-service tests share one display and port 7017 in one process: a test that
# fails is run once more on its own (the whole run, where the test host itself broke off), and the
# run fails when it fails again.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build TeldaRia.slnx -nologo -v:q
log=$(mktemp)
if xvfb-run -a dotnet test tests/TeldaRia.Tests.csproj --no-build -nologo | tee "$log"; then
  exit 0
fi
failed=$(sed -n 's/^  Failed \(TeldaRia\.Tests\.[^ (]*\).*/\1/p' "$log" | sort -u)
if [ -z "$failed" ]; then
  echo "The test run broke off: running it once more."
  exec xvfb-run -a dotnet test tests/TeldaRia.Tests.csproj --no-build -nologo
fi
filter=$(printf 'FullyQualifiedName=%s|' $failed)
echo "Running the failed tests once more: $failed"
xvfb-run -a dotnet test tests/TeldaRia.Tests.csproj --no-build -nologo --filter "${filter%|}"
