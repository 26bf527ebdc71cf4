#!/bin/bash
# Starts (start DIR) or stops (stop DIR) the database servers that the provider tests use:
# MariaDB on 127.0.0.1:13306 and PostgreSQL on 127.0.0.1:15432, each with a private data folder in DIR.
set -e
D=$2
PGBIN=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
as_pg() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
case $1 in
start)
    mkdir -p "$D/my" "$D/pg"; chmod 755 "$D"
    [ "$(id -u)" = 0 ] && chown postgres "$D/pg" && MYUSER=--user=root
    mariadb-install-db --no-defaults --datadir="$D/my" $MYUSER --auth-root-authentication-method=normal >"$D/my.log" 2>&1
    mariadbd --no-defaults --datadir="$D/my" $MYUSER --port=13306 --bind-address=127.0.0.1 \
        --socket="$D/my.sock" --pid-file="$D/my.pid" --skip-log-bin >>"$D/my.log" 2>&1 &
    as_pg "$PGBIN/initdb" -D "$D/pg" -U postgres --auth=trust >"$D/pg.log" 2>&1
    as_pg "$PGBIN/pg_ctl" -D "$D/pg" -l "$D/pg/server.log" -w \
        -o "-p 15432 -k $D/pg -c listen_addresses=127.0.0.1" start >>"$D/pg.log"
    for i in $(seq 60); do [ -S "$D/my.sock" ] && break; sleep 1; done
    mariadb -S "$D/my.sock" -uroot -e "CREATE DATABASE autotest; CREATE USER 'autotest'@'127.0.0.1' IDENTIFIED BY 'autotest'; GRANT ALL ON autotest.* TO 'autotest'@'127.0.0.1';"
    "$PGBIN/createdb" -h 127.0.0.1 -p 15432 -U postgres autotest
    ;;
stop)
    [ -f "$D/my.pid" ] && kill "$(cat "$D/my.pid")" || true
    as_pg "$PGBIN/pg_ctl" -D "$D/pg" -m fast stop >/dev/null 2>&1 || true
    ;;
esac
