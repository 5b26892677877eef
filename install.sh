#!/usr/bin/env bash
# Installs the Debian packages that the build, the run and the tests need (as root, Debian 12):
# Mono with WinForms, System.Data and SQLite, Xvfb with a system tray (trayer) and a font for the
# Chinese text, gcc and libcrypto's headers for the native stand-ins in stubs/.
# The .NET SDK (dotnet) is expected on the machine already.
set -eu
packages="mono-runtime mono-devel libmono-system-windows-forms4.0-cil libmono-system-data4.0-cil
	libmono-sqlite4.0-cil libsqlite3-0 xvfb trayer xdotool fonts-droid-fallback gcc libc6-dev libssl-dev"
if ! dpkg -s $packages >/dev/null 2>&1; then
	export DEBIAN_FRONTEND=noninteractive
	apt-get update -q
	apt-get install -y -q --no-install-recommends $packages
fi
