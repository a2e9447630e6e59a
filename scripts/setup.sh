#!/usr/bin/env bash
# Installs what a new Debian machine lacks for building, testing and serving the wine store.
set -euo pipefail
need=()
command -v mono >/dev/null 2>&1 && [ -f /usr/lib/mono/4.5/Mono.Data.Sqlite.dll ] || need+=(mono-complete)
command -v fastcgi-mono-server4 >/dev/null 2>&1 || need+=(mono-fastcgi-server4)
[ -x /usr/sbin/nginx ] || need+=(nginx-light)
command -v curl >/dev/null 2>&1 || need+=(curl)
if [ ${#need[@]} -gt 0 ]; then
  SUDO=""; [ "$(id -u)" -ne 0 ] && SUDO=sudo
  $SUDO apt-get update -qq
  DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y -qq "${need[@]}" >/dev/null
fi
