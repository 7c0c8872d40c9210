#!/bin/sh
# Starts the site on 127.0.0.1:PORT (default 8080) behind nginx, or stops it:
#   ./site.sh start [PORT]    ./site.sh stop
cd "$(dirname "$0")"
SITE="$(pwd)"
case "$1" in
start)
    PORT="${2:-8080}"
    FASTCGI_PORT=$((PORT + 1))
    mkdir -p run
    sed -e "s#FASTCGI_PORT#$FASTCGI_PORT#; s#PORT#$PORT#; s#SITE#$SITE#" nginx.conf > run/nginx.conf
    fastcgi-mono-server4 /applications=/:. /socket=tcp:127.0.0.1:$FASTCGI_PORT > run/fastcgi.log 2>&1 &
    echo $! > run/fastcgi.pid
    nginx -p "$SITE" -c run/nginx.conf
    echo "Ads site on http://127.0.0.1:$PORT/"
    ;;
stop)
    [ -f run/nginx.pid ] && nginx -p "$SITE" -c run/nginx.conf -s stop
    [ -f run/fastcgi.pid ] && kill "$(cat run/fastcgi.pid)" && rm run/fastcgi.pid
    ;;
*)
    echo "usage: $0 start [PORT] | stop"
    exit 2
    ;;
esac
