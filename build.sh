#!/usr/bin/env bash
# Builds the whole suite into bin/Debug. `./build.sh test` also runs both test runners and ends
# with one line "N passed, N failed" summed over them.
set -uo pipefail
cd "$(dirname "$0")"
dotnet build Norvelin.sln -nologo -clp:ErrorsOnly || exit 1
[ "${1:-}" = test ] || exit 0

export MONO_IOMAP=all
passed=0; failed=0

out=$(dotnet test Tests.Norvelin.Formats.Msts/Tests.Norvelin.Formats.Msts.csproj --no-build -nologo 2>&1)
echo "$out"
p=$(echo "$out" | sed -n 's/.*Passed: *\([0-9]*\).*/\1/p' | tail -1)
f=$(echo "$out" | sed -n 's/.*Failed: *\([0-9]*\).*/\1/p' | tail -1)
[ -n "$p$f" ] || f=1
passed=$((passed + ${p:-0})); failed=$((failed + ${f:-0}))

# The runner starts from Tests/bin/Debug, so the tests' base directory is theirs, as bin/Debug is the programs'.
cp "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/* Tests/bin/Debug/
out=$(xvfb-run -a mono Tests/bin/Debug/xunit.console.exe Tests/bin/Debug/Tests.dll -noappdomain 2>&1)
echo "$out"
line=$(echo "$out" | grep -E 'Total: *[0-9]+' | tail -1)
t=$(echo "$line" | sed -n 's/.*Total: *\([0-9]*\).*/\1/p')
e=$(echo "$line" | sed -n 's/.*Errors: *\([0-9]*\).*/\1/p')
f=$(echo "$line" | sed -n 's/.*Failed: *\([0-9]*\).*/\1/p')
s=$(echo "$line" | sed -n 's/.*Skipped: *\([0-9]*\).*/\1/p')
if [ -z "$t" ]; then failed=$((failed + 1)); else
  passed=$((passed + t - ${f:-0} - ${s:-0})); failed=$((failed + ${f:-0} + ${e:-0})); fi

echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
