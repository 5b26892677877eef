#!/usr/bin/env bash
# Builds the program and its tests, runs the tests under Mono (on Xvfb when there is no display)
# and ends with the line "N passed, N failed"; exits non-zero when a test fails.
set -eu
cd "$(dirname "$0")"
dotnet build -nologo -v q KmSendConfig.Tests.csproj
if [ -z "${DISPLAY:-}" ]; then
	export DISPLAY=:97
	Xvfb "$DISPLAY" -screen 0 1024x768x24 >/dev/null 2>&1 &
	trap "kill $!" EXIT
	sleep 1
fi
runner="$(dotnet nuget locals global-packages --list | sed 's/^[^:]*: *//')/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
status=0
mono "$runner" bin/Debug/net48/KmSendConfig.Tests.dll -noshadow -xml bin/results.xml || status=$?
python3 - <<'PY'
import xml.etree.ElementTree as ET
a = ET.parse("bin/results.xml").getroot().find("assembly")
print(f"{a.get('passed')} passed, {int(a.get('failed')) + int(a.get('errors', 0))} failed")
PY
exit $status
