#!/usr/bin/env bash
# Builds everything and starts the app on the stand-ins (see README.md): the web service and REST API
# (stubs/BusTicketsServer, port 8090, data in run/server), the cash register (stubs/CasaMarcat, port
# 8091, settings run/casa.txt, printout run/casa.log; "echo z >> run/casa-z.txt" runs its Z report) and
# Android (stubs/AndroidHost), which reads commands from this terminal. "./start.sh no-register" leaves the
# register out. The tablet's external storage is the folder run/storage, with the
# sample settings stubs/config.txt; run/ also gets copies of the sample pass cards.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build BusTickets.slnx -nologo -v q
mkdir -p run/storage/BusTickets
[ -f run/storage/BusTickets/config.txt ] || cp stubs/config.txt run/storage/BusTickets/config.txt
[ -d run/server ] || cp -r stubs/BusTicketsServer/data run/server
cp -n stubs/cards/*.mfd stubs/CasaMarcat/casa.txt run/
touch run/casa-z.txt
mono stubs/BusTicketsServer/bin/Debug/net48/BusTicketsServer.exe 8090 run/server > run/server.log 2>&1 &
if [ "${1:-}" != no-register ]; then
	tail -n 0 -F run/casa-z.txt 2>/dev/null | mono stubs/CasaMarcat/bin/Debug/net48/CasaMarcat.exe 8091 run/casa.txt > run/casa.log 2>&1 &
fi
trap 'pkill -P $$ 2>/dev/null' EXIT
mono stubs/AndroidHost/bin/Debug/net48/AndroidHost.exe BusTickets/bin/Debug/net48/BusTickets.dll run/storage
