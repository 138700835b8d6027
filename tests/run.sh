#!/usr/bin/env bash
# Builds everything and runs every test (forms need a display: xvfb-run gives one).
set -eu
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
dotnet build Enterprise.slnx
xvfb-run -a dotnet test Enterprise.slnx --no-build
