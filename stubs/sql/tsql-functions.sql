-- Stand-in for SQL Server built-in functions that the program's given SQL calls, created on the
-- PostgreSQL stand-in server (loaded by setup-db.sh). Idempotent.

SET client_min_messages = warning;

-- The SQL Server schema that given SQL and some mappings name (web.TokenUsuario ...).
CREATE SCHEMA IF NOT EXISTS web;
CREATE OR REPLACE FUNCTION isnull(anycompatible, anycompatible) RETURNS anycompatible
    LANGUAGE sql IMMUTABLE AS $$ SELECT coalesce($1, $2) $$;

CREATE OR REPLACE FUNCTION iif(boolean, anycompatible, anycompatible) RETURNS anycompatible
    LANGUAGE sql IMMUTABLE AS $$ SELECT CASE WHEN $1 THEN $2 ELSE $3 END $$;

CREATE OR REPLACE FUNCTION getdate() RETURNS timestamp
    LANGUAGE sql STABLE AS $$ SELECT statement_timestamp()::timestamp $$;

-- 1 when the value reads as a number, else 0 (also for NULL).
CREATE OR REPLACE FUNCTION isnumeric(anyelement) RETURNS integer
    LANGUAGE sql IMMUTABLE AS $$
    SELECT CASE WHEN $1::text ~ '^\s*[-+]?([0-9]+\.?[0-9]*|\.[0-9]+)([eE][-+]?[0-9]+)?\s*$' THEN 1 ELSE 0 END $$;

-- Characters without the trailing blanks.
CREATE OR REPLACE FUNCTION len(text) RETURNS integer
    LANGUAGE sql IMMUTABLE AS $$ SELECT length(rtrim($1)) $$;

CREATE OR REPLACE FUNCTION db_name() RETURNS text
    LANGUAGE sql STABLE AS $$ SELECT current_database()::text $$;
