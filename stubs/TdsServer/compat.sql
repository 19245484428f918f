-- Stand-in for Microsoft SQL Server: what T-SQL expressions need in PostgreSQL beyond the
-- translation done in Translator.cs. Applied by setup.sh (as the superuser) to pvminf.
-- '+' joins strings, as in T-SQL.
DO $$ BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '+' AND oprleft = 'text'::regtype AND oprright = 'text'::regtype) THEN
    CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);
  END IF;
END $$;
-- A bit column compares with 0 and 1, as in T-SQL.
UPDATE pg_cast SET castcontext = 'i' WHERE castsource = 'integer'::regtype AND casttarget = 'boolean'::regtype;
