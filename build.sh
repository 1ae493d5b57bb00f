#!/bin/sh
# Builds the program and runs its tests, or starts it:   ./build.sh test   |   ./build.sh start
# Installs the Debian packages it needs (Mono, libgdiplus, Xvfb, a CJK font) when they are missing.
set -e
cd "$(dirname "$0")"
missing=""
for p in mono-complete libgdiplus xvfb xauth fonts-wqy-microhei; do
    dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
    sudo=""; [ "$(id -u)" = 0 ] || sudo=sudo
    $sudo apt-get update
    DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y $missing
fi
case "$1" in
    test)
        dotnet build tests/Tests.csproj
        xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/Tests.dll -noappdomain
        ;;
    start)
        dotnet build src/LanroVel.csproj
        cd src/bin/Debug/net48
        MONO_TRACE_LISTENER=Console.Error exec mono LanroVel.exe
        ;;
    *)
        echo "usage: $0 test|start" >&2
        exit 2
        ;;
esac
