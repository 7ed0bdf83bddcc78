#!/usr/bin/env bash
# Runs tests/*.cs over HTTP against a fresh copy of the site and its database on its own ports, in a "-" date-separator culture.
set -e
cd "$(dirname "$0")"
WORK=$(mktemp -d)
cp -r src/Production_TradeDesk_VS2019 "$WORK/site"
rm -f "$WORK/site/App_Data/IPOWEB.db" "$WORK/site/App_Data/ErrorLog.txt"
PORT=18080
SITE="$WORK/site" PORT=$PORT LANG=en_IN.UTF-8 ./run.sh > "$WORK/run.log" 2>&1 &
SERVER=$!
trap 'kill $SERVER; wait; rm -rf "$WORK"' EXIT
mcs -out:"$WORK/tests.exe" -r:System.Net.Http tests/*.cs
for i in $(seq 60); do curl -sf -o /dev/null "http://127.0.0.1:$PORT/stubs/SignIn.aspx" && break; sleep 1; done
mono "$WORK/tests.exe" "http://127.0.0.1:$PORT"
