#!/usr/bin/env bash
# ./run.sh：安裝所需套件、啟動 MariaDB、建置並以 nginx + fastcgi-mono-server4 提供頁面，直到中止
# ./run.sh test：同上，再執行 tests/ 的測試，最後停止自己啟動的服務
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9000}
export HQ_URL=http://127.0.0.1:$PORT/
if ! command -v fastcgi-mono-server4 nginx mariadbd mcs >/dev/null; then
    apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-devel mono-fastcgi-server4 nginx-light mariadb-server
fi
mariadb-admin ping >/dev/null 2>&1 || service mariadb start
mariadb < db/NEWPMS.sql
dotnet build src -nologo -v q
cat > /tmp/hq_nginx.conf <<CONF
pid /tmp/hq_nginx.pid;
error_log /tmp/hq_nginx_error.log;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:$PORT;
        root $PWD/src;
        location / {
            index HQ_LineNotify2.aspx;
            fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
fastcgi-mono-server4 /applications=/:$PWD/src/ /socket=tcp:127.0.0.1:$FASTCGI_PORT > /tmp/hq_fastcgi.log 2>&1 &
FASTCGI_PID=$!
nginx -c /tmp/hq_nginx.conf
trap 'nginx -c /tmp/hq_nginx.conf -s stop; kill $FASTCGI_PID 2>/dev/null || true' EXIT
for i in $(seq 120); do
    curl -sfL -b '' -o /dev/null "${HQ_URL}Login.ashx?id=admin&name=admin" && break
    sleep 1
done
echo "serving ${HQ_URL}Login.ashx?id=admin&name=admin"
if [ "$1" = test ]; then
    dotnet test tests
else
    wait $FASTCGI_PID
fi
