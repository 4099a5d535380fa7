#!/usr/bin/env bash
# Builds the whole suite into build/ and runs the tests on a QVGA Xvfb display with the matchbox window manager.
set -eu
cd "$(dirname "$0")"
dotnet build ActiveMenu.sln -nologo -v q
display=:${TEST_DISPLAY:-91}
Xvfb "$display" -screen 0 240x320x24 -nolisten tcp >/dev/null 2>&1 &
xvfb=$!
trap 'kill $xvfb 2>/dev/null' EXIT
for i in $(seq 100); do [ -e "/tmp/.X11-unix/X${display#:}" ] && break; sleep 0.1; done
DISPLAY=$display matchbox-window-manager -use_titlebar no >/dev/null 2>&1 &
trap 'kill $! $xvfb 2>/dev/null' EXIT
DISPLAY=$display MONO_IOMAP=all timeout 900 mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  build/ActiveMenu.Tests.dll -noshadow -noappdomain "$@"
