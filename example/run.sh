#!/usr/bin/env bash
# Serves the example site on 127.0.0.1:$PORT (8080 by default) until stopped:
# fastcgi-mono-server4 runs the pages, nginx answers the browser.
set -eu
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9000}
if ! command -v fastcgi-mono-server4 >/dev/null || ! command -v nginx >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete mono-fastcgi-server4 nginx-light
fi
for project in ../PortalCurriculo.Util*/*.csproj; do
    dotnet build "$project" -o bin
done

work=$(mktemp -d)
cat > "$work/nginx.conf" <<CONF
daemon off;
pid $work/nginx.pid;
error_log $work/error.log;
events {}
http {
    access_log off;
    client_body_temp_path $work/body;
    fastcgi_temp_path $work/fastcgi;
    server {
        listen 127.0.0.1:$PORT;
        root $PWD;
        location / {
            index Default.aspx;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
        }
    }
}
CONF
fastcgi-mono-server4 /applications=/:"$PWD" /socket=tcp:127.0.0.1:"$FASTCGI_PORT" &
trap 'kill $! 2>/dev/null; rm -rf "$work"' EXIT
echo "Serving http://127.0.0.1:$PORT/Default.aspx"
nginx -c "$work/nginx.conf"
