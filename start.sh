#!/bin/bash
# Starts PostgreSQL, creates the OM database and loads its schema where they are not there yet,
# then starts fastcgi-mono-server4 and nginx in front of it.
set -e
cd "$(dirname "$0")"
pg_ctlcluster 15 main status > /dev/null || pg_ctlcluster 15 main start
runuser -u postgres -- psql -tAc "SELECT 1 FROM pg_roles WHERE rolname = 'om'" | grep -q 1 \
    || runuser -u postgres -- psql -qc "CREATE ROLE om LOGIN PASSWORD 'om'"
runuser -u postgres -- psql -tAc "SELECT 1 FROM pg_database WHERE datname = 'om'" | grep -q 1 \
    || runuser -u postgres -- createdb -O om om
PGPASSWORD=om PGOPTIONS="-c client_min_messages=warning" psql -h 127.0.0.1 -U om -d om -q -f db/om.sql
if ! pgrep -f "fastcgi-mono-server4.*--socket=tcp:127.0.0.1:9000" > /dev/null; then
    nohup fastcgi-mono-server4 --applications=/:"$PWD" --socket=tcp:127.0.0.1:9000 > /tmp/contractinfo-fastcgi.log 2>&1 &
fi
for SECOND in $(seq 30); do
    (exec 3<> /dev/tcp/127.0.0.1/9000) 2> /dev/null && break
    sleep 1
done
if [ ! -s /tmp/contractinfo-nginx.pid ] || ! kill -0 "$(cat /tmp/contractinfo-nginx.pid)" 2> /dev/null; then
    nginx -p "$PWD/" -c nginx.conf
fi
echo "Sign in at http://127.0.0.1:8080/stubs/login.aspx?UserName=trader"
