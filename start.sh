#!/usr/bin/env bash
# Builds everything and starts the app on the stand-ins (see README.md): Android is stubs/AndroidHost,
# which reads commands from this terminal. The tablet's external storage is the folder run/storage,
# with the sample settings stubs/config.txt.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build BusTickets.slnx -nologo -v q
mkdir -p run/storage/BusTickets
[ -f run/storage/BusTickets/config.txt ] || cp stubs/config.txt run/storage/BusTickets/config.txt
mono stubs/AndroidHost/bin/Debug/net48/AndroidHost.exe 002_BusTickets/bin/Debug/net48/BusTickets.dll run/storage
