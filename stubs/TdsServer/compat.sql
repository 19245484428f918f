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
-- The catalog that the CMDB's maintenance reads (007 MaintenanceDatabase: database name and sizes,
-- recovery model, index fragmentation; Utility.GetRecordCount: a table's rows), computed from
-- PostgreSQL's own. A database's data file is its directory, its log PostgreSQL's WAL; SQL Server's
-- tempdb is PostgreSQL's temporary file space (no log). The recovery model follows archive_mode
-- (WAL kept for archiving: FULL; else SIMPLE). Sizes and WAL need pg_monitor (setup.sh grants it).
CREATE EXTENSION IF NOT EXISTS pgstattuple;
CREATE EXTENSION IF NOT EXISTS pg_freespacemap;
-- A recovery model set with ALTER DATABASE … SET RECOVERY (Translator.cs) is kept here and read back in its place.
CREATE TABLE IF NOT EXISTS sys.recovery_model (name text PRIMARY KEY, model text NOT NULL);
GRANT SELECT, INSERT, UPDATE ON sys.recovery_model TO PUBLIC;
CREATE OR REPLACE VIEW sys.databases AS
  SELECT datname::text AS name, (d.oid::bigint % 32768)::smallint AS database_id,
         (CASE m.model WHEN 'FULL' THEN 1 WHEN 'BULK_LOGGED' THEN 2 ELSE 3 END)::"char" AS recovery_model,
         m.model AS recovery_model_desc
  FROM pg_database d LEFT JOIN sys.recovery_model r ON r.name = d.datname::text
  CROSS JOIN LATERAL (SELECT COALESCE(r.model, CASE current_setting('archive_mode') WHEN 'off' THEN 'SIMPLE' ELSE 'FULL' END) AS model) m
  WHERE datallowconn
  UNION ALL SELECT 'tempdb', 2::smallint, 3::"char", 'SIMPLE';
CREATE OR REPLACE FUNCTION db_id(text) RETURNS smallint LANGUAGE sql STABLE
  AS $$ SELECT database_id FROM sys.databases WHERE name = lower($1) $$;
CREATE OR REPLACE FUNCTION sys.wal_bytes() RETURNS bigint LANGUAGE sql STABLE
  AS $$ SELECT COALESCE(sum(size), 0)::bigint FROM pg_ls_waldir() $$;
CREATE OR REPLACE FUNCTION sys.tmp_bytes() RETURNS bigint LANGUAGE sql STABLE
  AS $$ SELECT COALESCE(sum(size), 0)::bigint FROM pg_ls_tmpdir() $$;
-- sp_helpfile, called as <database>.sys.sp_helpfile (Session.cs hands the database first).
CREATE OR REPLACE FUNCTION sys.sp_helpfile(db text, file text DEFAULT NULL)
  RETURNS TABLE (name text, fileid smallint, filename text, filegroup text, size text, maxsize text, growth text, usage text)
  LANGUAGE sql STABLE AS $$
  SELECT d.datname::text, 1::smallint, current_setting('data_directory') || '/base/' || d.oid, 'PRIMARY',
         (pg_database_size(d.oid) / 1024) || ' KB', 'Unlimited', '8 KB', 'data only'
  FROM pg_database d WHERE d.datname = lower(db)
  UNION ALL
  SELECT d.datname || '_log', 2::smallint, current_setting('data_directory') || '/pg_wal', NULL,
         (sys.wal_bytes() / 1024) || ' KB', 'Unlimited', (pg_size_bytes(current_setting('wal_segment_size')) / 1024) || ' KB', 'log only'
  FROM pg_database d WHERE d.datname = lower(db)
  UNION ALL
  SELECT 'tempdev', 1::smallint, current_setting('data_directory') || '/base/pgsql_tmp', 'PRIMARY',
         (sys.tmp_bytes() / 1024) || ' KB', 'Unlimited', '8 KB', 'data only'
  WHERE lower(db) = 'tempdb' $$;
-- DBCC SQLPERF(LOGSPACE): the WAL of each database, used as far as the last checkpoint's redo point needs.
CREATE OR REPLACE FUNCTION sys.sqlperf_logspace()
  RETURNS TABLE ("Database Name" text, "Log Size (MB)" real, "Log Space Used (%)" real, "Status" integer)
  LANGUAGE sql STABLE AS $$
  SELECT d.datname::text, (sys.wal_bytes() / 1048576.0)::real,
         (100.0 * (pg_current_wal_lsn() - (pg_control_checkpoint()).redo_lsn) / NULLIF(sys.wal_bytes(), 0))::real, 0
  FROM pg_database d WHERE d.datallowconn $$;
-- DBCC SHOWFILESTATS in a database: its data file in 64 KB extents; free space as the free space map holds it.
CREATE OR REPLACE FUNCTION sys.showfilestats(db text)
  RETURNS TABLE ("Fileid" integer, "FileGroup" integer, "TotalExtents" bigint, "UsedExtents" bigint, "Name" text, "FileName" text)
  LANGUAGE sql STABLE AS $$
  SELECT 1, 1, ceil(pg_database_size(d.oid) / 65536.0)::bigint,
         ceil((pg_database_size(d.oid) - CASE WHEN d.datname = current_database() THEN
           (SELECT COALESCE(sum(f.avail), 0) FROM pg_class c, LATERAL pg_freespace(c.oid) f WHERE c.relkind IN ('r', 'i', 't', 'm') AND c.relpersistence <> 't') ELSE 0 END) / 65536.0)::bigint,
         d.datname::text, current_setting('data_directory') || '/base/' || d.oid
  FROM pg_database d WHERE d.datname = lower(db)
  UNION ALL
  SELECT 1, 1, ceil(sys.tmp_bytes() / 65536.0)::bigint, ceil(sys.tmp_bytes() / 65536.0)::bigint,
         'tempdev', current_setting('data_directory') || '/base/pgsql_tmp'
  WHERE lower(db) = 'tempdb' $$;
-- The buffer pool's pages (Reserved pages: shared_buffers, in 8 KB pages). PostgreSQL keeps no count of
-- pages taken from it for other uses (Stolen pages), so that counter is not listed.
CREATE OR REPLACE VIEW sys.dm_os_performance_counters AS
  SELECT 'SQLServer:Buffer Manager'::text AS object_name, 'Reserved pages'::text AS counter_name, ''::text AS instance_name,
         (setting::bigint * pg_size_bytes(unit) / 8192)::bigint AS cntr_value, 65792 AS cntr_type
  FROM pg_settings WHERE name = 'shared_buffers';
-- A table's rows, counted (sysindexes.rows of its heap, indid 0).
CREATE OR REPLACE FUNCTION sys.row_count(regclass) RETURNS integer LANGUAGE plpgsql STABLE
  AS $$ DECLARE n integer; BEGIN EXECUTE format('SELECT count(*) FROM %s', $1) INTO n; RETURN n; END $$;
CREATE OR REPLACE VIEW sysindexes AS
  SELECT c.oid::bigint AS id, 0::smallint AS indid, c.relname::text AS name, sys.row_count(c.oid) AS rows
  FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace WHERE n.nspname = 'public' AND c.relkind = 'r';
-- sys.tables, sys.indexes, sys.partitions, sys.allocation_units (one IN_ROW_DATA unit a partition: a
-- table's heap or one of its indexes, each of one partition) and sys.dm_db_index_physical_stats (the leaf fragmentation of
-- each B-tree index of the current database, from pgstattuple).
CREATE OR REPLACE VIEW sys.tables AS
  SELECT c.oid::bigint AS object_id, c.relname::text AS name FROM pg_class c
  JOIN pg_namespace n ON n.oid = c.relnamespace WHERE n.nspname = 'public' AND c.relkind = 'r';
CREATE OR REPLACE VIEW sys.indexes AS
  SELECT i.indrelid::bigint AS object_id, c.relname::text AS name,
         (row_number() OVER (PARTITION BY i.indrelid ORDER BY i.indexrelid) + 1)::integer AS index_id
  FROM pg_index i JOIN pg_class c ON c.oid = i.indexrelid JOIN pg_namespace n ON n.oid = c.relnamespace WHERE n.nspname = 'public';
CREATE OR REPLACE VIEW sys.partitions AS
  SELECT t.object_id AS partition_id, t.object_id, 0 AS index_id, sys.row_count(t.object_id::oid)::bigint AS rows, 1 AS partition_number FROM sys.tables t
  UNION ALL
  SELECT i.indexrelid::bigint, i.indrelid::bigint, x.index_id, sys.row_count(i.indrelid)::bigint, 1 FROM pg_index i
  JOIN pg_class c ON c.oid = i.indexrelid JOIN sys.indexes x ON x.object_id = i.indrelid AND x.name = c.relname::text;
CREATE OR REPLACE VIEW sys.allocation_units AS
  SELECT p.partition_id AS container_id, 1::smallint AS type, 'IN_ROW_DATA'::text AS type_desc,
         pg_table_size(p.partition_id::oid) / 8192 AS total_pages, pg_table_size(p.partition_id::oid) / 8192 AS used_pages,
         CASE p.index_id WHEN 0 THEN pg_table_size(p.partition_id::oid) / 8192 ELSE 0 END AS data_pages
  FROM sys.partitions p;
DROP FUNCTION IF EXISTS sys.dm_db_index_physical_stats(smallint, bigint, integer, integer, text);
CREATE FUNCTION sys.dm_db_index_physical_stats(smallint, bigint, integer, integer, text)
  RETURNS TABLE (database_id smallint, object_id bigint, index_id integer, partition_number integer, index_type_desc text, avg_fragmentation_in_percent double precision, page_count bigint)
  LANGUAGE sql STABLE AS $$
  SELECT db_id(), x.object_id, x.index_id, 1, 'NONCLUSTERED INDEX', COALESCE(NULLIF(s.leaf_fragmentation, 'NaN'), 0), s.leaf_pages
  FROM sys.indexes x JOIN pg_class c ON c.relname::text = x.name JOIN pg_am a ON a.oid = c.relam AND a.amname = 'btree'
  JOIN pg_namespace n ON n.oid = c.relnamespace AND n.nspname = 'public', LATERAL pgstatindex(c.oid) s
  WHERE ($1 IS NULL OR $1 = db_id()) AND ($2 IS NULL OR x.object_id = $2) AND ($3 IS NULL OR x.index_id = $3) $$;
GRANT SELECT ON sys.databases, sys.dm_os_performance_counters, sysindexes, sys.tables, sys.indexes, sys.partitions, sys.allocation_units TO PUBLIC;
-- SUM keeps its argument's type, as in T-SQL (PostgreSQL's sum widens integer to bigint and bigint to
-- numeric); Translator.cs sends SUM( as tsql_sum(. A smallint argument is summed as integer, as in T-SQL.
CREATE OR REPLACE AGGREGATE tsql_sum(integer) (SFUNC = int4pl, STYPE = integer);
CREATE OR REPLACE AGGREGATE tsql_sum(bigint) (SFUNC = int8pl, STYPE = bigint);
CREATE OR REPLACE AGGREGATE tsql_sum(numeric) (SFUNC = numeric_add, STYPE = numeric);
CREATE OR REPLACE AGGREGATE tsql_sum(double precision) (SFUNC = float8pl, STYPE = double precision);
-- A timestamp column stands for SQL Server's datetime, which holds 1/300 s: a value is kept rounded
-- to it, so that one written as a literal or by GETDATE() equals what a reader gets back (the stand-in
-- sends datetime, 1/300 s) and hands on as a parameter, e.g. the adapters' LastUpdateDate conditions.
-- The 1/300 s are kept as whole microseconds rounded down, as a datetime parameter arrives (Tds.cs makes
-- 100 ns ticks of it, Npgsql cuts them to microseconds).
CREATE OR REPLACE FUNCTION sys.datetime_value(v timestamp) RETURNS timestamp LANGUAGE sql IMMUTABLE
  AS $$ SELECT date_trunc('second', v) + floor(round(extract(epoch FROM v - date_trunc('second', v)) * 300) * 1000000 / 300)
               * interval '1 microsecond' $$;
DO $$ DECLARE t record; BEGIN
  FOR t IN SELECT table_name, string_agg(format('NEW.%1$I := sys.datetime_value(NEW.%1$I);', column_name), ' ') AS sets
           FROM information_schema.columns WHERE table_schema = 'public' AND data_type = 'timestamp without time zone'
             AND table_name IN (SELECT table_name FROM information_schema.tables WHERE table_schema = 'public' AND table_type = 'BASE TABLE')
           GROUP BY table_name LOOP
    EXECUTE format('CREATE OR REPLACE FUNCTION sys.%I() RETURNS trigger LANGUAGE plpgsql AS $f$ BEGIN %s RETURN NEW; END $f$',
                   'datetime_' || t.table_name, t.sets);
    EXECUTE format('CREATE OR REPLACE TRIGGER datetime_values BEFORE INSERT OR UPDATE ON %I FOR EACH ROW EXECUTE FUNCTION sys.%I()',
                   t.table_name, 'datetime_' || t.table_name);
  END LOOP;
END $$;
-- POWER returns its first argument's type, as in T-SQL (PostgreSQL's power returns double precision, which
-- `Type & POWER(2, 9)` can't take); Translator.cs sends POWER( as tsql_power(.
CREATE OR REPLACE FUNCTION tsql_power(integer, numeric) RETURNS integer LANGUAGE sql IMMUTABLE AS $$ SELECT trunc(power($1::numeric, $2))::integer $$;
CREATE OR REPLACE FUNCTION tsql_power(bigint, numeric) RETURNS bigint LANGUAGE sql IMMUTABLE AS $$ SELECT trunc(power($1::numeric, $2))::bigint $$;
CREATE OR REPLACE FUNCTION tsql_power(numeric, numeric) RETURNS numeric LANGUAGE sql IMMUTABLE AS $$ SELECT power($1, $2) $$;
CREATE OR REPLACE FUNCTION tsql_power(double precision, double precision) RETURNS double precision LANGUAGE sql IMMUTABLE AS $$ SELECT power($1, $2) $$;
-- LIKE with T-SQL's patterns: % and _ as in PostgreSQL, [ ] a set of characters ([_], [%], [[] the
-- characters themselves, [^…] the others), every other character itself (a backslash too). Translator.cs
-- sends LIKE as ~~~ and NOT LIKE as !~~~, which match through the pattern made a regular expression.
CREATE OR REPLACE FUNCTION sys.like_regex(p text) RETURNS text LANGUAGE plpgsql IMMUTABLE STRICT AS $$
DECLARE r text := '^'; i integer := 1; c text; j integer;
BEGIN
  WHILE i <= length(p) LOOP
    c := substr(p, i, 1);
    j := CASE WHEN c = '[' THEN strpos(substr(p, i + 2), ']') ELSE 0 END;
    IF c = '%' THEN r := r || '.*';
    ELSIF c = '_' THEN r := r || '.';
    ELSIF j > 0 THEN r := r || '[' || replace(substr(p, i + 1, j), '\', '\\') || ']'; i := i + j + 1;
    ELSIF c ~ '[[:alnum:]]' THEN r := r || c;
    ELSE r := r || '\' || c;
    END IF;
    i := i + 1;
  END LOOP;
  RETURN r || '$';
END $$;
-- case-insensitive, as SQL Server's default collation compares
CREATE OR REPLACE FUNCTION sys.tsql_like(text, text) RETURNS boolean LANGUAGE sql IMMUTABLE AS $$ SELECT $1 ~* sys.like_regex($2) $$;
CREATE OR REPLACE FUNCTION sys.tsql_not_like(text, text) RETURNS boolean LANGUAGE sql IMMUTABLE AS $$ SELECT NOT ($1 ~* sys.like_regex($2)) $$;
DO $$ BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '~~~') THEN
    CREATE OPERATOR ~~~ (LEFTARG = text, RIGHTARG = text, FUNCTION = sys.tsql_like);
    CREATE OPERATOR !~~~ (LEFTARG = text, RIGHTARG = text, FUNCTION = sys.tsql_not_like);
  END IF;
END $$;
