#!/bin/bash
# Builds the site and serves it at http://127.0.0.1:8080/ until Ctrl+C or SIGTERM.
set -e
cd "$(dirname "$0")"
dotnet build ASPRenderingService -nologo -v q
trap 'kill $(jobs -p) 2>/dev/null' EXIT
trap exit INT TERM
# Windows Forms under Mono needs a display, even for a form that is never shown.
Xvfb :71 -nolisten tcp &
DISPLAY=:71 fastcgi-mono-server4 /applications=/:ASPRenderingService /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD/" -c nginx.conf &
wait
