// Stand-in for Microsoft SQL Server: turns the T-SQL that the CMDB sends into PostgreSQL's SQL,
// as far as that SQL needs, and gives result columns back the spelling the T-SQL used.
using System;
using System.Collections.Concurrent;
using System.Text;
using System.Text.RegularExpressions;

namespace TdsServer
{
    internal static class Translator
    {
        private static readonly ConcurrentDictionary<string, string> names = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.Multiline;

        /// <summary>Remembers the spelling of a name of the schema (PostgreSQL folds it to lower case).</summary>
        public static void AddName(string name)
        {
            if (name.ToLowerInvariant() != name)
            {
                names.TryAdd(name, name);
            }
        }

        /// <summary>The spelling of a result column: as in the statement, else as in the schema.</summary>
        public static string Name(string name, string tsql)
        {
            Match m = Regex.Match(Regex.Replace(tsql, @"'(?:[^']|'')*'", "''"), @"(?<![\w@])" + Regex.Escape(name) + @"(?!\w)", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                return m.Value;
            }
            string known;
            return names.TryGetValue(name, out known) ? known : name;
        }

        public static string Translate(string tsql)
        {
            string maintenance = Maintenance(tsql);
            if (maintenance != null)
            {
                return maintenance;
            }
            StringBuilder output = new StringBuilder();
            // String literals are kept as they are; the rest is translated piece by piece.
            int last = 0;
            foreach (Match lit in Regex.Matches(tsql, @"N?'(?:[^']|'')*'"))
            {
                output.Append(Code(tsql.Substring(last, lit.Index - last)));
                output.Append(lit.Value.StartsWith("N") ? lit.Value.Substring(1) : lit.Value);
                last = lit.Index + lit.Length;
            }
            output.Append(Code(tsql.Substring(last)));
            string sql = output.ToString();
            sql = Recursive(sql);

            // SELECT TOP n ... becomes SELECT ... LIMIT n at the end of the statement.
            Match top = Regex.Match(sql, @"\bSELECT(\s+DISTINCT)?\s+TOP\s*\(?\s*(\d+|@\w+)\s*\)?", I);
            if (top.Success)
            {
                sql = sql.Remove(top.Index, top.Length).Insert(top.Index, "SELECT" + top.Groups[1].Value + " ");
                sql = sql.TrimEnd(' ', '\r', '\n', '\t', ';') + " LIMIT " + top.Groups[2].Value;
            }
            // OUTPUT Inserted.x, ... becomes RETURNING x, ... at the end of the statement.
            Match output2 = Regex.Match(sql, @"\bOUTPUT\s+((?:INSERTED|DELETED)\.\w+(?:\s*,\s*(?:INSERTED|DELETED)\.\w+)*)", I);
            if (output2.Success)
            {
                string columns = Regex.Replace(output2.Groups[1].Value, @"(?:INSERTED|DELETED)\.", "", I);
                sql = sql.Remove(output2.Index, output2.Length);
                sql = sql.TrimEnd(' ', '\r', '\n', '\t', ';') + " RETURNING " + columns;
            }
            return sql;
        }

        /// <summary>
        /// A statement's WITH list whose CTEs name themselves in their own body (T-SQL's recursive CTE)
        /// becomes PostgreSQL's WITH RECURSIVE; a WITH list without such a CTE stays as it is.
        /// T-SQL takes several anchor members, then several recursive members, all joined by UNION ALL;
        /// PostgreSQL takes one recursive term after the anchors, naming the CTE once: several recursive
        /// members become that term as a subquery whose own WITH of the same name reads the CTE once
        /// (each member still reads the rows of the step before, as in SQL Server).
        /// </summary>
        private static string Recursive(string sql)
        {
            Match with = Regex.Match(sql, @"(?:^|;)\s*(WITH)\s+(?!RECURSIVE\b)", I);
            if (!with.Success)
            {
                return sql;
            }
            bool recursive = false;
            int at = with.Index + with.Length;
            Regex cte = new Regex(@"\G\s*,?\s*(\w+)\s*(?:\([^()]*\)\s*)?AS\s*\(", RegexOptions.IgnoreCase);
            Regex union = new Regex(@"\G\bUNION\s+ALL\b", RegexOptions.IgnoreCase);
            for (Match m = cte.Match(sql, at); m.Success; m = cte.Match(sql, at))
            {
                int depth = 1, end = m.Index + m.Length;
                for (; end < sql.Length && depth > 0; end++)
                {
                    depth += sql[end] == '(' ? 1 : sql[end] == ')' ? -1 : 0;
                }
                string body = sql.Substring(m.Index + m.Length, end - m.Index - m.Length);
                Match self = Regex.Match(body, @"(?<![\w""@.])" + Regex.Escape(m.Groups[1].Value) + @"(?![\w""])", RegexOptions.IgnoreCase);
                if (self.Success)
                {
                    recursive = true;
                    // The first recursive member begins after the last UNION ALL of the body's own level before it.
                    int cut = -1;
                    bool more = false;
                    depth = 0;
                    for (int i = 0; i < body.Length; i++)
                    {
                        depth += body[i] == '(' ? 1 : body[i] == ')' ? -1 : 0;
                        Match u = depth == 0 ? union.Match(body, i) : Match.Empty;
                        cut = u.Success && i < self.Index ? i + u.Length : cut;
                        more |= u.Success && i > self.Index;
                    }
                    if (cut > 0 && more)
                    {
                        string name = m.Groups[1].Value, open = " SELECT * FROM (WITH " + name + " AS (SELECT * FROM " + name + ")", close = ") AS recursive_members";
                        sql = sql.Insert(end - 1, close).Insert(m.Index + m.Length + cut, open);
                        end += open.Length + close.Length;
                    }
                }
                at = end;
            }
            return recursive ? sql.Insert(with.Groups[1].Index + with.Groups[1].Length, " RECURSIVE") : sql;
        }

        /// <summary>
        /// The CMDB maintenance's statements (007 MaintenanceDatabase), each done by one statement of PostgreSQL's:
        /// a data file's shrink reclaims the tables' free space (VACUUM), the log's lets the WAL be recycled
        /// (CHECKPOINT), an index rebuild is REINDEX, and the recovery model set is kept in sys.recovery_model
        /// (compat.sql), which sys.databases reads; null for any other statement.
        /// </summary>
        private static string Maintenance(string tsql)
        {
            Match m = Regex.Match(tsql, @"^\s*DBCC\s+SHRINKFILE\s*\(\s*'((?:[^']|'')*)'\s*,\s*\w+\s*\)\s*;?\s*$", I);
            if (m.Success)
            {
                return m.Groups[1].Value.EndsWith("_log", StringComparison.OrdinalIgnoreCase) ? "CHECKPOINT" : "VACUUM";
            }
            m = Regex.Match(tsql, @"^\s*EXEC\s+sp_MSforeachtable\s+@command1\s*=\s*'ALTER\s+INDEX\s+(ALL|\[((?:[^\]]|\]\])*)\])\s+ON\s+.*\s+REBUILD'\s*;?\s*$", I | RegexOptions.Singleline);
            if (m.Success)
            {
                return m.Groups[2].Success
                    ? "REINDEX INDEX \"" + m.Groups[2].Value.Replace("]]", "]").Replace("''", "'").Replace("\"", "\"\"") + "\""
                    : "REINDEX SCHEMA public";
            }
            m = Regex.Match(tsql, @"^\s*ALTER\s+DATABASE\s+(\w+)\s+SET\s+RECOVERY\s+(FULL|BULK_LOGGED|SIMPLE)\s*;?\s*$", I);
            if (m.Success)
            {
                return "INSERT INTO sys.recovery_model (name, model) VALUES ('" + m.Groups[1].Value.ToLowerInvariant() + "', '" + m.Groups[2].Value.ToUpperInvariant()
                    + "') ON CONFLICT (name) DO UPDATE SET model = EXCLUDED.model";
            }
            return null;
        }

        private static string Code(string s)
        {
            // Session settings that PostgreSQL has no use for.
            s = Regex.Replace(s, @"^\s*SET\s+(NOCOUNT|FMTONLY|NO_BROWSETABLE|ANSI_\w+|ARITHABORT|QUOTED_IDENTIFIER|TEXTSIZE|LOCK_TIMEOUT|DATEFORMAT|DATEFIRST|CONCAT_NULL_YIELDS_NULL|NUMERIC_ROUNDABORT|XACT_ABORT|IMPLICIT_TRANSACTIONS|DEADLOCK_PRIORITY|LANGUAGE|TRANSACTION\s+ISOLATION\s+LEVEL)\b[^;\r\n]*;?", "", I);
            s = Regex.Replace(s, @"\bWITH\s*\(\s*(NOLOCK|READPAST|UPDLOCK|ROWLOCK|HOLDLOCK|TABLOCKX?|XLOCK|PAGLOCK|NOWAIT|READUNCOMMITTED|READCOMMITTED)(\s*,\s*\w+)*\s*\)|\(\s*NOLOCK\s*\)", "", I);
            s = Regex.Replace(s, @"\[dbo\]\.|\bdbo\.", "", I);
            s = Regex.Replace(s, @"\[([^\]]+)\]", m => Regex.IsMatch(m.Groups[1].Value, @"^\w+$") && !Reserved(m.Groups[1].Value) ? m.Groups[1].Value : "\"" + m.Groups[1].Value.ToLowerInvariant() + "\"");
            // A database's name before sys. (pvminf.sys.databases) is the connection's own database.
            s = Regex.Replace(s, @"\b\w+\.(sys\.)", "$1", I);
            // DBCC reports that the maintenance reads are functions of compat.sql; USE before one names its database.
            s = Regex.Replace(s, @"\bDBCC\s+SQLPERF\s*\(\s*LOGSPACE\s*\)", "SELECT * FROM sys.sqlperf_logspace()", I);
            s = Regex.Replace(s, @"\bUSE\s+(\w+)\s+DBCC\s+SHOWFILESTATS\s+USE\s+\w+", "SELECT * FROM sys.showfilestats('$1')", I);
            // OFFSET n ROWS (T-SQL's paging, PostgreSQL's too) stays a keyword; elsewhere the words are names.
            s = Regex.Replace(s, @"(?<![\w""@.])(LIMIT|OFFSET(?!\s+(?:@\w+|\d+)\s+ROWS?\b)|ANALY[SZ]E|ARRAY|BOTH|LEADING|TRAILING|PLACING|LATERAL|RETURNING|VARIADIC|WINDOW|ONLY|DO)(?![\w""])", m => "\"" + m.Value.ToLowerInvariant() + "\"", I);
            s = Regex.Replace(s, @"\bCOLLATE\s+\w+", "", I);
            s = Regex.Replace(s, @"\b0x([0-9A-Fa-f]{32})\b", m => "'" + new Guid(Hex(m.Groups[1].Value)).ToString() + "'::uuid");
            s = Regex.Replace(s, @"\b0x([0-9A-Fa-f]*)\b", "'\\x$1'::bytea");
            s = Regex.Replace(s, @"\bISNULL\s*\(", "COALESCE(", I);
            s = Regex.Replace(s, @"\bGETDATE\s*\(\s*\)", "LOCALTIMESTAMP", I);
            s = Regex.Replace(s, @"\bGETUTCDATE\s*\(\s*\)", "(NOW() AT TIME ZONE 'UTC')", I);
            s = Regex.Replace(s, @"\bNEWID\s*\(\s*\)", "gen_random_uuid()", I);
            s = Regex.Replace(s, @"\bSCOPE_IDENTITY\s*\(\s*\)|@@IDENTITY\b", "lastval()", I);
            s = Regex.Replace(s, @"\bCOUNT\s*\(([^()]*)\)", "CAST(COUNT($1) AS integer)", I);
            s = Regex.Replace(s, @"\bSUM\s*\(", "tsql_sum(", I);
            s = Regex.Replace(s, @"\bPOWER\s*\(", "tsql_power(", I);
            // LIKE takes T-SQL's patterns, whose [ ] sets (the CMDB's escapes [_], [%], [[]) PostgreSQL's LIKE lacks: compat.sql's operators.
            s = Regex.Replace(s, @"(?<![\w""@.])(NOT\s+)?LIKE(?![\w""])", m => m.Groups[1].Success ? "!~~~" : "~~~", I);
            s = Regex.Replace(s, @"\bCONVERT\s*\(\s*n?(var)?char\s*(\(\s*\w+\s*\))?\s*,", "text(", I);
            s = Regex.Replace(s, @"\bAS\s+(n?varchar|n?char)\s*\(\s*max\s*\)", "AS text", I);
            s = Regex.Replace(s, @"\bAS\s+n(varchar|char)\b", "AS $1", I);
            s = Regex.Replace(s, @"\bAS\s+datetime\b", "AS timestamp", I);
            s = Regex.Replace(s, @"\bAS\s+uniqueidentifier\b", "AS uuid", I);
            s = Regex.Replace(s, @"\bAS\s+bit\b", "AS boolean", I);
            s = Regex.Replace(s, @"\bAS\s+tinyint\b", "AS smallint", I);
            return s;
        }

        private static byte[] Hex(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return bytes;
        }

        private static readonly string[] reserved = {
            "all", "analyse", "analyze", "and", "any", "array", "as", "asc", "asymmetric", "both", "case", "cast", "check",
            "collate", "column", "constraint", "create", "current_date", "current_role", "current_time", "current_timestamp",
            "current_user", "default", "deferrable", "desc", "distinct", "do", "else", "end", "except", "false", "fetch", "for",
            "foreign", "from", "grant", "group", "having", "in", "initially", "intersect", "into", "lateral", "leading", "limit",
            "localtime", "localtimestamp", "not", "null", "offset", "on", "only", "or", "order", "placing", "primary",
            "references", "returning", "select", "session_user", "some", "symmetric", "table", "then", "to", "trailing", "true",
            "union", "unique", "user", "using", "variadic", "when", "where", "window", "with" };

        public static bool Reserved(string name)
        {
            return Array.IndexOf(reserved, name.ToLowerInvariant()) >= 0;
        }
    }
}
