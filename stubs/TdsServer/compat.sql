-- Stand-in for Microsoft SQL Server: what T-SQL expressions need in PostgreSQL beyond the
-- translation done in Translator.cs. Applied by setup.sh (as the superuser) to pvminf.
-- '+' joins strings, as in T-SQL.
SET client_min_messages = warning;
DO $$ BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '+' AND oprleft = 'text'::regtype AND oprright = 'text'::regtype) THEN
    CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);
  END IF;
END $$;
-- A bit column compares with 0 and 1, as in T-SQL.
UPDATE pg_cast SET castcontext = 'i' WHERE castsource = 'integer'::regtype AND casttarget = 'boolean'::regtype;
-- The parts of SQL Server's catalog that the CMDB reads: its sessions (SqlSessionWatcher) and
-- whether a table exists (the database version).
CREATE SCHEMA IF NOT EXISTS sys;
CREATE OR REPLACE FUNCTION db_id() RETURNS smallint LANGUAGE sql STABLE
  AS $$ SELECT (oid::bigint % 32768)::smallint FROM pg_database WHERE datname = current_database() $$;
CREATE OR REPLACE VIEW sys.sysprocesses AS
  SELECT (pid % 32768)::smallint AS spid, (datid::bigint % 32768)::smallint AS dbid,
         CASE state WHEN 'active' THEN 'runnable' WHEN 'idle' THEN 'sleeping'
                    WHEN 'idle in transaction' THEN 'sleeping' ELSE 'suspended' END AS status,
         (CASE WHEN xact_start IS NULL THEN 0 ELSE 1 END)::smallint AS open_tran,
         backend_start::timestamp AS login_time, state_change::timestamp AS last_batch,
         COALESCE(client_hostname, host(client_addr), '') AS hostname, application_name AS program_name,
         usename::text AS loginame, upper(split_part(ltrim(query), ' ', 1)) AS cmd
  FROM pg_stat_activity WHERE datid IS NOT NULL;
CREATE OR REPLACE VIEW sysobjects AS
  SELECT c.oid::bigint AS id, c.relname::text AS name FROM pg_class c
  JOIN pg_namespace n ON n.oid = c.relnamespace WHERE n.nspname = 'public';
CREATE OR REPLACE FUNCTION object_id(text) RETURNS bigint LANGUAGE sql STABLE
  AS $$ SELECT to_regclass(lower($1))::oid::bigint $$;
GRANT USAGE ON SCHEMA sys TO PUBLIC;
GRANT SELECT ON sys.sysprocesses, sysobjects TO PUBLIC;
-- SERVERPROPERTY, for the product edition that the maintenance job logs.
CREATE OR REPLACE FUNCTION serverproperty(text) RETURNS text LANGUAGE sql STABLE
  AS $$ SELECT CASE lower($1) WHEN 'edition' THEN 'PostgreSQL (SQL Server stand-in)' WHEN 'productlevel' THEN 'RTM'
                              WHEN 'productversion' THEN current_setting('server_version') END $$;
