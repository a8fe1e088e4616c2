#!/usr/bin/env bash
# STAND-IN SETUP: installs PostgreSQL with apt-get when it is missing, starts it, and creates the
# role and database that the tests' and the example's App.config name (galreno/galreno on
# localhost). Safe to run twice.
set -e
if ! command -v pg_lsclusters >/dev/null || [ -z "$(ls /usr/lib/postgresql 2>/dev/null)" ]; then
	apt-get update
	DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
fi
version=$(ls /usr/lib/postgresql | sort -n | tail -1)
pg_lsclusters -h | grep -q "^$version main" || pg_createcluster "$version" main
pg_lsclusters -h | grep -q "^$version main .* online" || pg_ctlcluster "$version" main start
psql_admin() { su postgres -c "psql -v ON_ERROR_STOP=1 -tAc \"$1\""; }
[ "$(psql_admin "SELECT 1 FROM pg_roles WHERE rolname='galreno'")" = 1 ] ||
	psql_admin "CREATE ROLE galreno LOGIN PASSWORD 'galreno'"
[ "$(psql_admin "SELECT 1 FROM pg_database WHERE datname='galreno'")" = 1 ] ||
	psql_admin "CREATE DATABASE galreno OWNER galreno"
