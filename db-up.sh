#!/usr/bin/env bash
# Starts PostgreSQL on 127.0.0.1:5432 and makes the role and database solranex (password solranex) where missing.
set -euo pipefail

as_postgres() { if [ "$(id -u)" -eq 0 ]; then su postgres -c "cd / && $1"; else sudo -u postgres sh -c "cd / && $1"; fi; }

PGVER=$(pg_lsclusters -h | awk 'NR==1 {print $1}')
as_postgres "pg_ctlcluster $PGVER main status" >/dev/null 2>&1 || as_postgres "pg_ctlcluster $PGVER main start"
as_postgres "psql -v ON_ERROR_STOP=1 -q" <<'SQL'
DO $$ BEGIN
  IF NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'solranex') THEN
    CREATE ROLE solranex LOGIN PASSWORD 'solranex';
  END IF;
END $$;
SELECT 'CREATE DATABASE solranex OWNER solranex'
WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = 'solranex')\gexec
SQL
