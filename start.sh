#!/usr/bin/env bash
# Starts the program: builds it if needed, starts the stand-in servers of this machine, and runs
# the platform (001) under Mono, inside Xvfb when there is no display.
set -euo pipefail
cd "$(dirname "$0")"
[ -f dist/TeldaRia.Core.Platform.exe ] || dotnet build TeldaRia.slnx -nologo -v:q
export MONO_IOMAP=all
pids=()
trap 'kill "${pids[@]}" 2>/dev/null || true' EXIT
for server in stubs/node-service/node-service.js stubs/platform-server/server.js; do
  [ -f "$server" ] && { node "$server" & pids+=($!); }
done
# Usage records (011) go by FTP to Config/userdatasvrinf.xml: Debian's pyftpdlib serves them.
mkdir -p dist/StatFtp
/usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p 2122 -w -d "$PWD/dist/StatFtp" -u statuploader -P '<FTP_PASSWORD>' >/dev/null 2>&1 &
pids+=($!)
cd dist
if [ -n "${DISPLAY:-}" ]; then
  mono TeldaRia.Core.Platform.exe "$@"
else
  xvfb-run -a -s "-screen 0 1280x800x24" mono TeldaRia.Core.Platform.exe "$@"
fi
