#!/usr/bin/env bash
# Starts MariaDB, creates dbtaxiservice from src/dbtaxiservice.sql when it is new, then starts the
# SQL Server stand-in (stubs/SqlServer) in the background and waits until 127.0.0.1:1433 answers.
set -e
cd "$(dirname "$0")/.."
if ! mysqladmin ping >/dev/null 2>&1; then
  service mariadb start
fi
if ! mysql -e 'use dbtaxiservice' 2>/dev/null; then
  mysql -e "create database dbtaxiservice character set utf8mb4;
    create user if not exists taxi@localhost identified by 'taxi';
    grant all on dbtaxiservice.* to taxi@localhost"
  mysql dbtaxiservice < src/dbtaxiservice.sql
fi
if ! (: </dev/tcp/127.0.0.1/1433) 2>/dev/null; then
  dotnet build stubs/SqlServer -nologo -v q
  nohup dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll \
    "Server=/run/mysqld/mysqld.sock;Protocol=Unix;User ID=taxi;Password=taxi;Database=dbtaxiservice" \
    >/tmp/SqlServer.log 2>&1 &
  for i in $(seq 30); do
    (: </dev/tcp/127.0.0.1/1433) 2>/dev/null && exit 0
    sleep 1
  done
  echo "the SQL Server stand-in did not start; see /tmp/SqlServer.log" >&2
  exit 1
fi
