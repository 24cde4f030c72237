#!/usr/bin/env bash
# Starts the server stand-in and the program together: ./run.sh [SCRIPT] (commands from SCRIPT, else typed).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Game.sln -v q -nologo >/dev/null
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll stubs/GameServer/bin/Debug/net10.0/server.json >/dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/8080) 2>/dev/null; do sleep 0.2; done
if [ $# -gt 0 ]; then
    dotnet host/bin/Debug/net10.0/Host.dll < "$1"
else
    dotnet host/bin/Debug/net10.0/Host.dll
fi
