-- Stands in for SQL Server's T-SQL: the built-in functions, operators and views that the program's given SQL uses,
-- created on the PostgreSQL stand-in server (loaded by setup-db.sh) beside the driver's rewrites
-- (stubs/sql/TSqlDriver). Idempotent.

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

-- @@SERVERNAME (the driver writes it "@@servername"()): the server's cluster name, as an instance name.
CREATE OR REPLACE FUNCTION "@@servername"() RETURNS text
    LANGUAGE sql STABLE AS $$ SELECT coalesce(nullif(current_setting('cluster_name'), ''), 'postgresql') $$;

-- ISNULL's second value takes the first one's type, as SQL Server converts it: a blank text for a number is 0.
CREATE OR REPLACE FUNCTION isnull(integer, text) RETURNS integer
    LANGUAGE sql IMMUTABLE AS $$ SELECT coalesce($1, CASE WHEN trim($2) = '' THEN 0 ELSE $2::integer END) $$;

-- SQL Server's datetime minus a number of days (GETDATE() - 2), and plus (:dataFinal + 1, the next day's midnight).
CREATE OR REPLACE FUNCTION tsql_datetime_minus_days(timestamp, integer) RETURNS timestamp
    LANGUAGE sql IMMUTABLE AS $$ SELECT $1 - $2 * interval '1 day' $$;
CREATE OR REPLACE FUNCTION tsql_datetime_plus_days(timestamp, integer) RETURNS timestamp
    LANGUAGE sql IMMUTABLE AS $$ SELECT $1 + $2 * interval '1 day' $$;

-- A bit compared with a number (ATUALIZ = 1): true is 1, false is 0.
CREATE OR REPLACE FUNCTION tsql_bit_eq(boolean, integer) RETURNS boolean
    LANGUAGE sql IMMUTABLE AS $$ SELECT $1 = ($2 <> 0) $$;
CREATE OR REPLACE FUNCTION tsql_bit_ne(boolean, integer) RETURNS boolean
    LANGUAGE sql IMMUTABLE AS $$ SELECT $1 <> ($2 <> 0) $$;

-- Text compared with a number (RTIPO = 1075, CHAVEPRIMARIA = NUMORD): SQL Server compares the text's number, a blank
-- text as 0 (COALESCE(NF.SITLOTE, 0) = 0 with SITLOTE ''); a text that is no number matches nothing.
CREATE OR REPLACE FUNCTION tsql_text_eq(text, numeric) RETURNS boolean
    LANGUAGE sql IMMUTABLE AS $$
    SELECT CASE WHEN trim($1) = '' THEN $2 = 0 WHEN isnumeric($1) = 1 THEN trim($1)::numeric = $2 END $$;
CREATE OR REPLACE FUNCTION tsql_text_ne(text, numeric) RETURNS boolean
    LANGUAGE sql IMMUTABLE AS $$ SELECT NOT tsql_text_eq($1, $2) $$;
CREATE OR REPLACE FUNCTION tsql_eq_text(numeric, text) RETURNS boolean
    LANGUAGE sql IMMUTABLE AS $$ SELECT tsql_text_eq($2, $1) $$;
CREATE OR REPLACE FUNCTION tsql_ne_text(numeric, text) RETURNS boolean
    LANGUAGE sql IMMUTABLE AS $$ SELECT NOT tsql_text_eq($2, $1) $$;

-- datetime minus datetime is a datetime in SQL Server, and CAST(PAGAMENTO-VENCIMENTO AS INT) its days; PostgreSQL's
-- difference is an interval: cast to integer here as its days, rounded as SQL Server rounds a datetime to int. A cast
-- belongs to no schema and only a superuser may make one, so setup-db.sh runs this file once more as the superuser.
CREATE OR REPLACE FUNCTION tsql_interval_days(interval) RETURNS integer
    LANGUAGE sql IMMUTABLE AS $$ SELECT round(extract(epoch FROM $1) / 86400)::integer $$;
DO $$
BEGIN
    IF (SELECT rolsuper FROM pg_roles WHERE rolname = current_user)
       AND NOT EXISTS (SELECT 1 FROM pg_cast WHERE castsource = 'interval'::regtype AND casttarget = 'integer'::regtype) THEN
        CREATE CAST (interval AS integer) WITH FUNCTION tsql_interval_days(interval);
    END IF;
END $$;

-- A bit written to a number column (NFENTRACAD.ATUALIZ, a number for the given SQL that reads it as a decimal):
-- SQL Server converts it, 1 or 0; here an assignment cast, made by the superuser as the one above.
CREATE OR REPLACE FUNCTION tsql_bit_numeric(boolean) RETURNS numeric
    LANGUAGE sql IMMUTABLE AS $$ SELECT CASE WHEN $1 THEN 1 ELSE 0 END::numeric $$;
DO $$
BEGIN
    IF (SELECT rolsuper FROM pg_roles WHERE rolname = current_user)
       AND NOT EXISTS (SELECT 1 FROM pg_cast WHERE castsource = 'boolean'::regtype AND casttarget = 'numeric'::regtype) THEN
        CREATE CAST (boolean AS numeric) WITH FUNCTION tsql_bit_numeric(boolean) AS ASSIGNMENT;
    END IF;
END $$;

-- The operators over those, and + joining strings. The text side is declared text and the number side numeric,
-- so that any string type meets any number type, and a literal such as 'A' still compares as text.
DO $$
BEGIN
    BEGIN
        CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);
    EXCEPTION WHEN duplicate_function THEN NULL;
    END;
    BEGIN
        CREATE OPERATOR - (LEFTARG = timestamp, RIGHTARG = integer, FUNCTION = tsql_datetime_minus_days);
    EXCEPTION WHEN duplicate_function THEN NULL;
    END;
    BEGIN
        CREATE OPERATOR + (LEFTARG = timestamp, RIGHTARG = integer, FUNCTION = tsql_datetime_plus_days);
    EXCEPTION WHEN duplicate_function THEN NULL;
    END;
    BEGIN
        CREATE OPERATOR = (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = tsql_bit_eq, NEGATOR = <>);
        CREATE OPERATOR <> (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = tsql_bit_ne, NEGATOR = =);
    EXCEPTION WHEN duplicate_function THEN NULL;
    END;
    BEGIN
        CREATE OPERATOR = (LEFTARG = text, RIGHTARG = numeric, FUNCTION = tsql_text_eq, COMMUTATOR = =, NEGATOR = <>);
        CREATE OPERATOR <> (LEFTARG = text, RIGHTARG = numeric, FUNCTION = tsql_text_ne, COMMUTATOR = <>, NEGATOR = =);
        CREATE OPERATOR = (LEFTARG = numeric, RIGHTARG = text, FUNCTION = tsql_eq_text, COMMUTATOR = =, NEGATOR = <>);
        CREATE OPERATOR <> (LEFTARG = numeric, RIGHTARG = text, FUNCTION = tsql_ne_text, COMMUTATOR = <>, NEGATOR = =);
    EXCEPTION WHEN duplicate_function THEN NULL;
    END;
END $$;

-- A number written to a bit column (UPDATE ITNFSAICAD SET ATUAITEM = :atualizaEstoque with an int parameter): SQL
-- Server converts it, 0 false and any other true. PostgreSQL's own cast from integer to boolean does the same but
-- only when written out; the superuser lets it apply to an assignment too.
DO $$
BEGIN
    IF (SELECT rolsuper FROM pg_roles WHERE rolname = current_user) THEN
        UPDATE pg_cast SET castcontext = 'a'
        WHERE castsource = 'integer'::regtype AND casttarget = 'boolean'::regtype AND castcontext = 'e';
    END IF;
END $$;

-- Text compared as SQL Server's default collation compares it: case and trailing blanks ignored by = and <>, case and
-- the matched text's trailing blanks by LIKE. The operators take the columns' varchar against varchar, a literal and
-- text (a parameter, a string expression), pairs that PostgreSQL has no operator of its own for, so they are chosen.
DO $$
DECLARE tipos text[];
BEGIN
    FOREACH tipos SLICE 1 IN ARRAY ARRAY[['varchar', 'varchar'], ['varchar', 'text'], ['text', 'varchar']] LOOP
        EXECUTE format('CREATE OR REPLACE FUNCTION tsql_ci_eq(%s, %s) RETURNS boolean LANGUAGE sql IMMUTABLE AS
            $f$ SELECT upper(rtrim($1)) = upper(rtrim($2)) $f$', tipos[1], tipos[2]);
        EXECUTE format('CREATE OR REPLACE FUNCTION tsql_ci_ne(%s, %s) RETURNS boolean LANGUAGE sql IMMUTABLE AS
            $f$ SELECT upper(rtrim($1)) <> upper(rtrim($2)) $f$', tipos[1], tipos[2]);
        EXECUTE format('CREATE OR REPLACE FUNCTION tsql_ci_like(%s, %s) RETURNS boolean LANGUAGE sql IMMUTABLE AS
            $f$ SELECT rtrim($1) ILIKE $2 $f$', tipos[1], tipos[2]);
        EXECUTE format('CREATE OR REPLACE FUNCTION tsql_ci_not_like(%s, %s) RETURNS boolean LANGUAGE sql IMMUTABLE AS
            $f$ SELECT rtrim($1) NOT ILIKE $2 $f$', tipos[1], tipos[2]);
        BEGIN
            EXECUTE format('CREATE OPERATOR = (LEFTARG = %s, RIGHTARG = %s, FUNCTION = tsql_ci_eq, COMMUTATOR = =, NEGATOR = <>)', tipos[1], tipos[2]);
            EXECUTE format('CREATE OPERATOR <> (LEFTARG = %s, RIGHTARG = %s, FUNCTION = tsql_ci_ne, COMMUTATOR = <>, NEGATOR = =)', tipos[1], tipos[2]);
            EXECUTE format('CREATE OPERATOR ~~ (LEFTARG = %s, RIGHTARG = %s, FUNCTION = tsql_ci_like, NEGATOR = !~~)', tipos[1], tipos[2]);
            EXECUTE format('CREATE OPERATOR !~~ (LEFTARG = %s, RIGHTARG = %s, FUNCTION = tsql_ci_not_like, NEGATOR = ~~)', tipos[1], tipos[2]);
        EXCEPTION WHEN duplicate_function THEN NULL;
        END;
    END LOOP;
END $$;

-- SQL Server's catalog of sequences (SYS.SEQUENCES), with the names in capitals as the program writes them.
CREATE SCHEMA IF NOT EXISTS sys;
CREATE OR REPLACE VIEW sys.sequences AS
    SELECT upper(sequencename)::varchar AS name FROM pg_sequences WHERE schemaname = ANY (current_schemas(false));
