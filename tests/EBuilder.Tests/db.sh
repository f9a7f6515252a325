#!/usr/bin/env bash
# 测试和网页运行时用的私有MariaDB（需要root）：start在127.0.0.1:3307启动（数据在out/db），建库ebtest、用户eb和表fruit；
# stop按pid停止。用法：bash tests/EBuilder.Tests/db.sh start|stop
set -euo pipefail
d=$(cd "$(dirname "$0")/../.." && pwd)/out/db
if [ "$1" = stop ]; then
    [ -f "$d/mysqld.pid" ] && kill "$(cat "$d/mysqld.pid")" && while [ -f "$d/mysqld.pid" ]; do sleep 0.2; done
    exit 0
fi
[ -f "$d/mysqld.pid" ] && exit 0
rm -rf "$d" && mkdir -p "$d"
mariadb-install-db --no-defaults --datadir="$d/data" --user=root --auth-root-authentication-method=normal >"$d/install.log"
mariadbd --no-defaults --datadir="$d/data" --socket="$d/mysqld.sock" --port=3307 --bind-address=127.0.0.1 \
    --pid-file="$d/mysqld.pid" --user=root --skip-name-resolve >"$d/mysqld.log" 2>&1 &
for i in $(seq 100); do [ -S "$d/mysqld.sock" ] && break; sleep 0.2; done
mariadb --no-defaults --socket="$d/mysqld.sock" -uroot --default-character-set=utf8mb4 <<'SQL'
create database ebtest character set utf8mb4;
create user 'eb'@'%' identified by 'eb6';
grant all on ebtest.* to 'eb'@'%';
create table ebtest.fruit (id int primary key, name varchar(20), price decimal(6,2));
insert into ebtest.fruit values (1, '苹果', 3.50), (2, '香蕉', 2.20), (3, '樱桃', 12.00);
SQL
