#!/usr/bin/env bash
# Starts the game server stand-in and the Player (the host) pointed at it through the HTTP proxy setting.
set -e
cd "$(dirname "$0")/.."
dotnet build Game.slnx -v q -nologo >/dev/null
PORT=${PORT:-8080}
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$PORT" >/dev/null 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
http_proxy=http://127.0.0.1:$PORT HTTP_PROXY=http://127.0.0.1:$PORT dotnet stubs/Player/bin/Debug/net10.0/Player.dll
