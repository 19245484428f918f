// Stand-in for Microsoft SQL Server: one TDS 7.4 client connection (pre-login, login, SQL batch,
// RPC, transaction manager requests), served by one PostgreSQL connection. With MARS the TDS stream
// after LOGIN7 travels in SMP (Session Multiplex Protocol) packets, one logical session per SID;
// each request's results are read in full before they are sent, so the sessions' requests take
// turns on the one PostgreSQL connection (and share its transaction, as MARS sessions share theirs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace TdsServer
{
    internal sealed class Session
    {
        private const byte DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10;
        private const ushort CmdSelect = 0xC1;
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static long nextTransaction;

        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly string pgBase;
        private NpgsqlConnection pg;
        private NpgsqlTransaction transaction;
        private byte[] transactionId = new byte[8];
        private int packetSize = 4096;
        private byte packetId;
        private bool marsAsked, mars;
        // the first packet of the message read last asked for a connection reset (status 0x08)
        private bool resetAsked;
        private ushort sid;
        private readonly Dictionary<ushort, MemoryStream> smpMessages = new Dictionary<ushort, MemoryStream>();
        private readonly Dictionary<ushort, uint[]> smpSequence = new Dictionary<ushort, uint[]>();

        public Session(TcpClient client, string pgBase)
        {
            this.client = client;
            this.stream = client.GetStream();
            this.pgBase = pgBase;
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    byte type;
                    byte status;
                    byte[] message = ReadMessage(out type, out status);
                    if (message == null)
                    {
                        break;
                    }
                    if (resetAsked && transaction != null)
                    {
                        // SqlClient reuses a pooled connection with a reset, which in SQL Server also
                        // rolls back the transaction its last user left open.
                        transaction.Rollback();
                        transaction.Dispose();
                        transaction = null;
                    }
                    TdsWriter w = new TdsWriter();
                    switch (type)
                    {
                        case 0x12: marsAsked = PreLogin(message, w); break;
                        case 0x10: if (!Login(message, w)) { Send(w); return; } Send(w); mars = marsAsked; continue;
                        case 0x01: Batch(message, w); break;
                        case 0x03: Rpc(message, w); break;
                        case 0x0E: TransactionRequest(message, w); break;
                        case 0x06: w.Done(0xFD, 0x20, 0, 0); break;
                        default: Error(w, 50000, "unsupported TDS message " + type); w.Done(0xFD, DoneError, 0, 0); break;
                    }
                    Send(w);
                }
            }
            catch (IOException)
            {
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
            finally
            {
                if (pg != null)
                {
                    pg.Dispose();
                }
                client.Close();
            }
        }

        #region packets
        private byte[] ReadMessage(out byte type, out byte status)
        {
            if (mars)
            {
                return ReadSmpMessage(out type, out status);
            }
            MemoryStream data = new MemoryStream();
            type = 0;
            status = 0;
            byte[] header = new byte[8];
            do
            {
                if (!ReadFully(header, 8))
                {
                    return null;
                }
                type = header[0];
                status = header[1];
                int length = (header[2] << 8) | header[3];
                byte[] body = new byte[length - 8];
                if (!ReadFully(body, body.Length))
                {
                    return null;
                }
                if (data.Length == 0) resetAsked = (status & 0x08) != 0;
                data.Write(body, 0, body.Length);
            }
            while ((status & 0x01) == 0);
            return data.ToArray();
        }

        private bool ReadFully(byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    return false;
                }
                read += n;
            }
            return true;
        }

        private void Send(TdsWriter w)
        {
            byte[] data = w.ToArray();
            int max = packetSize - 8;
            int offset = 0;
            do
            {
                int n = Math.Min(max, data.Length - offset);
                bool last = offset + n >= data.Length;
                byte[] packet = new byte[n + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                packet[6] = ++packetId;
                Buffer.BlockCopy(data, offset, packet, 8, n);
                if (mars)
                {
                    SendSmp(sid, 0x08, packet);
                }
                else
                {
                    stream.Write(packet, 0, packet.Length);
                }
                offset += n;
            }
            while (offset < data.Length);
            stream.Flush();
        }

        /// <summary>
        /// Reads SMP packets until one session's TDS message is complete: SYN opens a session (SID),
        /// FIN closes it, ACK (the client raising its window) needs no answer, DATA carries the
        /// session's TDS packets and is acknowledged at once with the window raised by four packets.
        /// </summary>
        private byte[] ReadSmpMessage(out byte type, out byte status)
        {
            byte[] header = new byte[16];
            while (true)
            {
                if (!ReadFully(header, 16) || header[0] != 0x53)
                {
                    type = status = 0;
                    return null;
                }
                byte flags = header[1];
                ushort id = BitConverter.ToUInt16(header, 2);
                byte[] body = new byte[BitConverter.ToUInt32(header, 4) - 16];
                if (!ReadFully(body, body.Length))
                {
                    type = status = 0;
                    return null;
                }
                if (flags == 0x01)
                {
                    smpMessages[id] = new MemoryStream();
                    smpSequence[id] = new uint[2];
                }
                else if (flags == 0x04)
                {
                    smpMessages.Remove(id);
                    smpSequence.Remove(id);
                }
                else if (flags == 0x08 && smpMessages.ContainsKey(id))
                {
                    smpSequence[id][0] = BitConverter.ToUInt32(header, 8);
                    SendSmp(id, 0x02, new byte[0]);
                    MemoryStream data = smpMessages[id];
                    for (int at = 0; at + 8 <= body.Length; at += (body[at + 2] << 8) | body[at + 3])
                    {
                        if (data.Length == 0) resetAsked = (body[at + 1] & 0x08) != 0;
                        data.Write(body, at + 8, ((body[at + 2] << 8) | body[at + 3]) - 8);
                        if ((body[at + 1] & 0x01) != 0)
                        {
                            type = body[at];
                            status = body[at + 1];
                            sid = id;
                            smpMessages[id] = new MemoryStream();
                            return data.ToArray();
                        }
                    }
                }
            }
        }

        private void SendSmp(ushort id, byte flags, byte[] payload)
        {
            uint[] sequence = smpSequence[id];
            byte[] packet = new byte[16 + payload.Length];
            packet[0] = 0x53;
            packet[1] = flags;
            Buffer.BlockCopy(BitConverter.GetBytes(id), 0, packet, 2, 2);
            Buffer.BlockCopy(BitConverter.GetBytes((uint)packet.Length), 0, packet, 4, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(flags == 0x08 ? ++sequence[1] : sequence[1]), 0, packet, 8, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(sequence[0] + 4), 0, packet, 12, 4);
            Buffer.BlockCopy(payload, 0, packet, 16, payload.Length);
            stream.Write(packet, 0, packet.Length);
        }
        #endregion

        #region login
        private bool PreLogin(byte[] m, TdsWriter w)
        {
            // MARS as the client asks it: then every packet after the login's answer is an SMP packet.
            bool mars = false;
            for (int at = 0; at < m.Length && m[at] != 0xFF; at += 5)
            {
                if (m[at] == 0x04)
                {
                    mars = m[(m[at + 1] << 8) | m[at + 2]] == 0x01;
                }
            }
            // VERSION, ENCRYPTION (not supported), INSTOPT (matches), THREADID, MARS.
            byte[][] values = { new byte[] { 11, 0, 0x08, 0x34, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0x00 }, new byte[0], new byte[] { (byte)(mars ? 0x01 : 0x00) } };
            int offset = values.Length * 5 + 1;
            for (int i = 0; i < values.Length; i++)
            {
                w.Byte((byte)i);
                w.UShortBE((ushort)offset);
                w.UShortBE((ushort)values[i].Length);
                offset += values[i].Length;
            }
            w.Byte(0xFF);
            foreach (byte[] v in values)
            {
                w.Bytes(v);
            }
            return mars;
        }

        private bool Login(byte[] m, TdsWriter w)
        {
            packetSize = Math.Max(512, Math.Min(32767, BitConverter.ToInt32(m, 8)));
            string user = LoginString(m, 40, false);
            string password = LoginString(m, 44, true);
            string database = LoginString(m, 68, false);
            if (database.Length == 0)
            {
                database = "postgres";
            }
            if ((m[25] & 0x80) != 0)
            {
                Error(w, 18452, "Login failed. Windows authentication is not available on this server; use a SQL login.");
                w.Done(0xFD, DoneError, 0, 0);
                return false;
            }
            try
            {
                NpgsqlConnectionStringBuilder b = new NpgsqlConnectionStringBuilder(pgBase);
                b.Username = user;
                b.Password = password;
                b.Database = database;
                b.Pooling = false;
                pg = new NpgsqlConnection(b.ConnectionString);
                pg.Open();
            }
            catch (Exception e)
            {
                pg = null;
                Error(w, 18456, string.Format("Login failed for user '{0}'. {1}", user, e.Message));
                w.Done(0xFD, DoneError, 0, 0);
                return false;
            }
            EnvChange(w, 1, database, "master");
            EnvChange(w, 2, "us_english", "");
            w.Byte(0xE3);
            w.UShort((ushort)(3 + Collation.Length));
            w.Byte(7);
            w.Byte((byte)Collation.Length);
            w.Bytes(Collation);
            w.Byte(0);
            EnvChange(w, 4, packetSize.ToString(), "4096");
            string program = "Microsoft SQL Server";
            w.Byte(0xAD);
            w.UShort((ushort)(1 + 4 + 1 + program.Length * 2 + 4));
            w.Byte(1);
            w.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            w.BVarChar(program);
            w.Bytes(new byte[] { 11, 0, 0x08, 0x34 });
            w.Done(0xFD, 0, 0, 0);
            return true;
        }

        private static string LoginString(byte[] m, int at, bool password)
        {
            int offset = BitConverter.ToUInt16(m, at);
            int length = BitConverter.ToUInt16(m, at + 2) * 2;
            byte[] b = new byte[length];
            Buffer.BlockCopy(m, offset, b, 0, length);
            if (password)
            {
                for (int i = 0; i < b.Length; i++)
                {
                    int x = b[i] ^ 0xA5;
                    b[i] = (byte)(((x << 4) | (x >> 4)) & 0xFF);
                }
            }
            return Encoding.Unicode.GetString(b);
        }

        private static void EnvChange(TdsWriter w, byte type, string newValue, string oldValue)
        {
            w.Byte(0xE3);
            w.UShort((ushort)(3 + (newValue.Length + oldValue.Length) * 2));
            w.Byte(type);
            w.BVarChar(newValue);
            w.BVarChar(oldValue);
        }
        #endregion

        #region requests
        private static int SkipHeaders(byte[] m)
        {
            return m.Length >= 4 ? BitConverter.ToInt32(m, 0) : 0;
        }

        private void Batch(byte[] m, TdsWriter w)
        {
            int start = SkipHeaders(m);
            string sql = Encoding.Unicode.GetString(m, start, m.Length - start);
            Execute(sql, new List<NpgsqlParameter>(), w, false);
        }

        private void Rpc(byte[] m, TdsWriter w)
        {
            TdsReader r = new TdsReader(m, SkipHeaders(m));
            while (r.Remaining > 0)
            {
                string proc;
                int nameLength = r.UShort();
                if (nameLength == 0xFFFF)
                {
                    int id = r.UShort();
                    proc = id == 10 ? "sp_executesql" : "proc#" + id;
                }
                else
                {
                    proc = r.Chars(nameLength);
                }
                r.UShort();
                List<KeyValuePair<string, object>> args = new List<KeyValuePair<string, object>>();
                while (r.Remaining > 0 && r.Peek() != 0x80 && r.Peek() != 0xFF)
                {
                    string name = r.Chars(r.Byte());
                    r.Byte();
                    args.Add(new KeyValuePair<string, object>(name, r.TypedValue()));
                }
                if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) && args.Count > 0)
                {
                    List<NpgsqlParameter> ps = new List<NpgsqlParameter>();
                    for (int i = 2; i < args.Count; i++)
                    {
                        ps.Add(Parameter(args[i].Key, args[i].Value));
                    }
                    Execute(Convert.ToString(args[0].Value), ps, w, true);
                }
                else if (Regex.IsMatch(proc, @"^(\w+\.)?sys\.sp_\w+$", RegexOptions.IgnoreCase))
                {
                    // A system procedure ([database.]sys.sp_x) is a function of compat.sql, handed the
                    // database it runs in and then the call's arguments.
                    string[] parts = proc.Split('.');
                    List<NpgsqlParameter> ps = new List<NpgsqlParameter> { Parameter("db", parts.Length == 3 ? parts[0] : pg.Database) };
                    string call = "SELECT * FROM sys." + parts[parts.Length - 1] + "(@db";
                    for (int i = 0; i < args.Count; i++)
                    {
                        ps.Add(Parameter("p" + i, args[i].Value));
                        call += ", @p" + i;
                    }
                    Execute(call + ")", ps, w, true);
                }
                else
                {
                    Error(w, 2812, string.Format("Could not find stored procedure '{0}'.", proc));
                    w.Done(0xFE, DoneError, 0, 0);
                }
                if (r.Remaining > 0)
                {
                    r.Byte();
                }
            }
        }

        private static NpgsqlParameter Parameter(string name, object value)
        {
            NpgsqlParameter p = new NpgsqlParameter(name.TrimStart('@'), value ?? DBNull.Value);
            if (value == null || value is string)
            {
                // Untyped, so PostgreSQL takes the type the statement needs, as SQL Server converts.
                p.NpgsqlDbType = NpgsqlDbType.Unknown;
            }
            return p;
        }

        private void TransactionRequest(byte[] m, TdsWriter w)
        {
            TdsReader r = new TdsReader(m, SkipHeaders(m));
            int request = r.UShort();
            try
            {
                if (request == 5)
                {
                    transaction = pg.BeginTransaction();
                    transactionId = BitConverter.GetBytes(System.Threading.Interlocked.Increment(ref nextTransaction));
                    w.Byte(0xE3); w.UShort(3 + 8); w.Byte(8); w.Byte(8); w.Bytes(transactionId); w.Byte(0);
                }
                else if (request == 7 || request == 8)
                {
                    if (transaction != null)
                    {
                        if (request == 7) { transaction.Commit(); } else { transaction.Rollback(); }
                        transaction.Dispose();
                        transaction = null;
                    }
                    w.Byte(0xE3); w.UShort(3 + 8); w.Byte((byte)(request == 7 ? 9 : 10)); w.Byte(0); w.Byte(8); w.Bytes(transactionId);
                }
                w.Done(0xFD, 0, 0, 0);
            }
            catch (PostgresException e)
            {
                Error(w, e);
                w.Done(0xFD, DoneError, 0, 0);
            }
        }
        #endregion

        #region execution
        private void Execute(string tsql, List<NpgsqlParameter> parameters, TdsWriter w, bool rpc)
        {
            byte done = rpc ? (byte)0xFF : (byte)0xFD;
            string sql = Translator.Translate(tsql);
            bool failed = false;
            if (sql.Trim().Length > 0)
            {
                if (transaction != null)
                {
                    new NpgsqlCommand("SAVEPOINT tds_stmt", pg, transaction).ExecuteNonQuery();
                }
                TdsWriter results = new TdsWriter();
                try
                {
                    using (NpgsqlCommand cmd = new NpgsqlCommand(sql, pg, transaction))
                    {
                        cmd.Parameters.AddRange(parameters.ToArray());
                        using (NpgsqlDataReader reader = cmd.ExecuteReader())
                        {
                            do
                            {
                                if (reader.FieldCount > 0)
                                {
                                    int rows = WriteResult(reader, results, tsql);
                                    results.Done(done, DoneMore | DoneCount, CmdSelect, rows);
                                }
                            }
                            while (reader.NextResult());
                            reader.Close();
                            if (reader.RecordsAffected >= 0)
                            {
                                results.Done(done, DoneMore | DoneCount, 0xC3, reader.RecordsAffected);
                            }
                        }
                    }
                    w.Bytes(results.ToArray());
                }
                catch (PostgresException e)
                {
                    failed = true;
                    Error(w, e);
                    if (transaction != null)
                    {
                        new NpgsqlCommand("ROLLBACK TO SAVEPOINT tds_stmt", pg, transaction).ExecuteNonQuery();
                    }
                }
                catch (Exception e) when (e is NpgsqlException || e is InvalidCastException || e is FormatException || e is NotSupportedException)
                {
                    failed = true;
                    Error(w, 50000, e.Message);
                }
            }
            if (rpc)
            {
                w.Byte(0x79);
                w.Int(failed ? -6 : 0);
                w.Done(0xFE, failed ? DoneError : (byte)0, 0, 0);
            }
            else
            {
                w.Done(0xFD, failed ? DoneError : (byte)0, 0, 0);
            }
        }

        private static int WriteResult(NpgsqlDataReader reader, TdsWriter w, string tsql)
        {
            int count = reader.FieldCount;
            List<object[]> rows = new List<object[]>();
            while (reader.Read())
            {
                object[] row = new object[count];
                reader.GetValues(row);
                rows.Add(row);
            }
            Type[] types = new Type[count];
            byte[] scales = new byte[count];
            w.Byte(0x81);
            w.UShort((ushort)count);
            for (int i = 0; i < count; i++)
            {
                types[i] = reader.GetFieldType(i);
                w.Int(0);
                w.UShort(0x0001);
                if (types[i] == typeof(decimal))
                {
                    foreach (object[] row in rows)
                    {
                        if (row[i] is decimal)
                        {
                            scales[i] = Math.Max(scales[i], (byte)((decimal.GetBits((decimal)row[i])[3] >> 16) & 0xFF));
                        }
                    }
                }
                w.TypeInfo(types[i], scales[i]);
                string name = reader.GetName(i);
                w.BVarChar(name == "?column?" ? "" : Translator.Name(name, tsql));
            }
            foreach (object[] row in rows)
            {
                w.Byte(0xD1);
                for (int i = 0; i < count; i++)
                {
                    w.Value(types[i], row[i], scales[i]);
                }
            }
            return rows.Count;
        }

        private static void Error(TdsWriter w, PostgresException e)
        {
            int number;
            switch (e.SqlState)
            {
                case "23505": number = 2627; break;
                case "23503": number = 547; break;
                case "23502": number = 515; break;
                case "40P01": number = 1205; break;
                case "42P01": number = 208; break;
                case "42703": number = 207; break;
                default: number = 50000; break;
            }
            Error(w, number, e.MessageText);
        }

        private static void Error(TdsWriter w, int number, string message)
        {
            Console.Error.WriteLine("error {0}: {1}", number, message);
            string server = "TdsServer";
            w.Byte(0xAA);
            w.UShort((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4));
            w.Int(number);
            w.Byte(1);
            w.Byte(16);
            w.UShort((ushort)message.Length);
            w.Bytes(Encoding.Unicode.GetBytes(message));
            w.BVarChar(server);
            w.BVarChar("");
            w.Int(1);
        }
        #endregion
    }
}
