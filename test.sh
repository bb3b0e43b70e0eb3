#!/usr/bin/env bash
# Builds the tests and runs them under Mono with xunit's console runner.
set -e
cd "$(dirname "$0")"
dotnet build tests/UID02125A.Tests.csproj -v q -nologo
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/UID02125A.Tests.dll "$@"
