#!/usr/bin/env bash
# Builds the add-in, the Outlook stand-in host and the tests, then runs the tests under Mono with the
# registry and ApplicationData in a fresh folder, so every run starts as a new user's first run.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build tests/Security.Tests -v q -nologo
fresh=$(mktemp -d)
export DOTNET_CLI_HOME="$HOME" NUGET_PACKAGES="${NUGET_PACKAGES:-$HOME/.nuget/packages}"
export HOME="$fresh" MONO_REGISTRY_PATH="$fresh/registry" http_proxy=http://127.0.0.1:8089
xvfb-run -a dotnet test tests/Security.Tests --no-build -nologo "$@"
