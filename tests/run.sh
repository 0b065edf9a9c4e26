#!/bin/bash
# Builds the solution and runs the xunit tests under Mono inside Xvfb; ends with "N passed, N failed".
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build MVDgl.sln -c Release -nologo -v q
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
export MONO_IOMAP=all
set +e
timeout 1800 xvfb-run -a mono "$runner" tests/MVDgl.Tests/bin/Release/net48/MVDgl.Tests.dll -noshadow -parallel none | tee /tmp/mvdgl-tests.log
set -e
total=$(grep -o 'Total: [0-9]*' /tmp/mvdgl-tests.log | tail -1 | grep -o '[0-9]*')
failed=$(grep -o 'Failed: [0-9]*' /tmp/mvdgl-tests.log | tail -1 | grep -o '[0-9]*')
errors=$(grep -o 'Errors: [0-9]*' /tmp/mvdgl-tests.log | tail -1 | grep -o '[0-9]*')
skipped=$(grep -o 'Skipped: [0-9]*' /tmp/mvdgl-tests.log | tail -1 | grep -o '[0-9]*')
failed=$(( ${failed:-1} + ${errors:-0} ))
echo "$(( ${total:-0} - failed - ${skipped:-0} )) passed, $failed failed"
[ "$failed" -eq 0 ] && [ "${total:-0}" -gt 0 ]
