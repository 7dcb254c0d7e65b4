#!/usr/bin/env bash
# Starts the example host: the module on the Sitefinity stand-in, run by Mono's FastCGI server behind nginx,
# and the GatherContent API stand-in that the module talks to. Ctrl-C stops them.
# Ports: SITE_PORT (the site, default 8080), FASTCGI_PORT (default 9000), GATHERCONTENT_PORT (default 8090).
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
root="$(cd "$here/../.." && pwd)"
run="$here/.run"
out="bin${BUILD_SLOT:+-$BUILD_SLOT}/Debug/net48"
site_port="${SITE_PORT:-8080}"
fastcgi_port="${FASTCGI_PORT:-9000}"
gc_port="${GATHERCONTENT_PORT:-8090}"

if ! command -v mono >/dev/null || ! command -v fastcgi-mono-server4 >/dev/null || ! command -v nginx >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete mono-fastcgi-server4 nginx-light
fi

cd "$root"
dotnet build -nologo -v q src/GatherContentConnector.csproj
dotnet build -nologo -v q stubs/GatherContentApi/GatherContentApi.csproj
mkdir -p "$here/bin" "$run"
cp "src/$out"/*.dll "src/$out"/*.pdb "$here/bin/"

pids=()
stop() { trap - EXIT INT TERM; [ ${#pids[@]} -eq 0 ] || kill "${pids[@]}" 2>/dev/null || true; wait || true; }
trap stop EXIT
trap 'exit 130' INT TERM

mono "stubs/GatherContentApi/$out/GatherContentApi.exe" "$gc_port" >"$run/gathercontent.log" 2>&1 &
pids+=($!)

GATHERCONTENT_URL="http://127.0.0.1:$gc_port" fastcgi-mono-server4 /applications=/:"$here"/ \
    /socket=tcp:127.0.0.1:"$fastcgi_port" /logfile="$run/fastcgi.log" >"$run/fastcgi.out" 2>&1 &
pids+=($!)

cat >"$run/nginx.conf" <<EOF
daemon off;
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
$([ "$(id -u)" = 0 ] && echo "user root;")
events { worker_connections 64; }
http {
    access_log $run/nginx-access.log;
    client_body_temp_path $run/body;
    fastcgi_temp_path $run/fastcgi;
    proxy_temp_path $run/proxy;
    scgi_temp_path $run/scgi;
    uwsgi_temp_path $run/uwsgi;
    server {
        listen 127.0.0.1:$site_port;
        root $here;
        index Default.aspx;
        location / {
            fastcgi_pass 127.0.0.1:$fastcgi_port;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
EOF
nginx -c "$run/nginx.conf" -e "$run/nginx-error.log" &
pids+=($!)

echo "GatherContent stand-in: http://127.0.0.1:$gc_port/"
echo "Connector for GatherContent (Sitefinity backend page): http://127.0.0.1:$site_port/"
echo "Logs in $run. Ctrl-C stops."
wait -n
echo "A process stopped; see the logs in $run." >&2
exit 1
