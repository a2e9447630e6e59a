#!/usr/bin/env bash
# Stops the nginx and FastCGI server that scripts/start.sh started (pids in .run/).
set -uo pipefail
run="$(cd "$(dirname "$0")/.." && pwd)/.run"
stop() { # pid file, word its command line must hold
  local pid; pid="$(cat "$1" 2>/dev/null)" || return 0
  if [ -n "$pid" ] && grep -qa "$2" "/proc/$pid/cmdline" 2>/dev/null; then
    kill "$pid" 2>/dev/null
    for _ in $(seq 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.2; done
    kill -9 "$pid" 2>/dev/null
  fi
  rm -f "$1"
}
stop "$run/nginx.pid" nginx
stop "$run/fastcgi.pid" fastcgi-mono-server4
true
