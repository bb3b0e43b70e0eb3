#!/usr/bin/env bash
# Builds the site, creates its database from src/schema.sql when it is missing, and serves the
# screen on http://127.0.0.1:${PORT:-8080}/ through fastcgi-mono-server4 behind nginx.
set -e
cd "$(dirname "$0")"
root=$PWD/site port=${PORT:-8080} fcgi=${FCGI_PORT:-9000}
dotnet build src/UID02125A.csproj -v q -nologo
mkdir -p site/App_Data
[ -f site/App_Data/UID02125A.db ] || sqlite3 site/App_Data/UID02125A.db < src/schema.sql
cat > /tmp/uid02125a-nginx.conf <<CONF
daemon off; pid /tmp/uid02125a-nginx.pid; error_log stderr;
events {}
http {
  access_log off;
  server {
    listen 127.0.0.1:$port; root $root;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$fcgi;
    }
  }
}
CONF
fastcgi-mono-server4 /applications=/:"$root" /socket=tcp:127.0.0.1:$fcgi &
trap 'kill $!' EXIT
nginx -c /tmp/uid02125a-nginx.conf
