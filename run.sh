#!/usr/bin/env bash
# Serves the site on 127.0.0.1:$PORT (fastcgi-mono-server4 behind nginx) until stopped; SITE names another copy.
set -e
cd "$(dirname "$0")"
SITE=${SITE:-$PWD/src/Production_TradeDesk_VS2019}
PORT=${PORT:-8080}
[ -f "$SITE/App_Data/IPOWEB.db" ] || sqlite3 "$SITE/App_Data/IPOWEB.db" < "$SITE/App_Data/IPOWEB.sql"
RUN=$(mktemp -d)
trap 'exit' INT TERM
trap 'rm -rf "$RUN"; kill $(jobs -p) 2>/dev/null' EXIT
cat > "$RUN/nginx.conf" <<CONF
daemon off; pid $RUN/nginx.pid; error_log $RUN/error.log;
events {}
http {
    access_log off; client_body_temp_path $RUN; fastcgi_temp_path $RUN;
    server {
        listen 127.0.0.1:$PORT;
        root $SITE;
        location / {
            fastcgi_pass 127.0.0.1:$((PORT + 1000));
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
fastcgi-mono-server4 --applications=/:"$SITE" --socket=tcp:127.0.0.1:$((PORT + 1000)) &
nginx -c "$RUN/nginx.conf" &
echo "http://127.0.0.1:$PORT/IPO/Templates/frmAllocationBook.aspx"
wait
