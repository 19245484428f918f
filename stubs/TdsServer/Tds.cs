// Stand-in for Microsoft SQL Server: reading RPC parameter values and writing TDS tokens.
using System;
using System.IO;
using System.Text;

namespace TdsServer
{
    internal sealed class TdsReader
    {
        private readonly byte[] b;
        private int p;

        public TdsReader(byte[] data, int start)
        {
            b = data;
            p = start;
        }

        public int Remaining { get { return b.Length - p; } }
        public byte Peek() { return b[p]; }
        public byte Byte() { return b[p++]; }
        public int UShort() { int v = BitConverter.ToUInt16(b, p); p += 2; return v; }
        public int Int() { int v = BitConverter.ToInt32(b, p); p += 4; return v; }
        public byte[] Bytes(int n) { byte[] v = new byte[n]; Buffer.BlockCopy(b, p, v, 0, n); p += n; return v; }
        public string Chars(int n) { string s = Encoding.Unicode.GetString(b, p, n * 2); p += n * 2; return s; }

        /// <summary>Reads TYPE_INFO and the value of one RPC parameter; null for NULL.</summary>
        public object TypedValue()
        {
            byte type = Byte();
            switch (type)
            {
                case 0x1F: return null;
                case 0x30: return Fixed(type, 1);
                case 0x32: return Fixed(type, 1);
                case 0x34: return Fixed(type, 2);
                case 0x38: return Fixed(type, 4);
                case 0x7F: return Fixed(type, 8);
                case 0x3B: return Fixed(type, 4);
                case 0x3E: return Fixed(type, 8);
                case 0x3A: return Fixed(type, 4);
                case 0x3D: return Fixed(type, 8);
                case 0x3C: return Fixed(type, 8);
                case 0x7A: return Fixed(type, 4);
                case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F:
                    {
                        Byte();
                        int len = Byte();
                        return len == 0 ? null : Fixed(type, len);
                    }
                case 0x6A: case 0x6C:
                    {
                        Byte();
                        Byte();
                        byte scale = Byte();
                        int len = Byte();
                        return len == 0 ? null : Decimal(Bytes(len), scale);
                    }
                case 0x28:
                    {
                        int len = Byte();
                        return len == 0 ? null : Date(Bytes(3), 0);
                    }
                case 0x29: case 0x2A: case 0x2B:
                    {
                        byte scale = Byte();
                        int len = Byte();
                        return len == 0 ? null : Time(type, Bytes(len), scale);
                    }
                case 0xA5: case 0xAD: case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                    {
                        int max = UShort();
                        if (type != 0xA5 && type != 0xAD)
                        {
                            Bytes(5);
                        }
                        byte[] data;
                        if (max == 0xFFFF)
                        {
                            data = Plp();
                        }
                        else
                        {
                            int len = UShort();
                            data = len == 0xFFFF ? null : Bytes(len);
                        }
                        return Text(type, data);
                    }
                case 0x22: case 0x23: case 0x63:
                    {
                        Int();
                        if (type != 0x22)
                        {
                            Bytes(5);
                        }
                        int len = Int();
                        return Text(type, len < 0 ? null : Bytes(len));
                    }
                case 0xF1:
                    {
                        Byte();
                        object xml = Text(0xE7, Plp());
                        return xml == null ? null : ((string)xml).TrimStart('\uFEFF');
                    }
                case 0x62:
                    {
                        Int();
                        int len = Int();
                        if (len == 0)
                        {
                            return null;
                        }
                        byte baseType = Byte();
                        int props = Byte();
                        byte[] prop = Bytes(props);
                        byte[] data = Bytes(len - 2 - props);
                        switch (baseType)
                        {
                            case 0xA5: case 0xAD: case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                                return Text(baseType, data);
                            case 0x6A: case 0x6C:
                                return Decimal(data, prop[1]);
                            case 0x28:
                                return Date(data, 0);
                            case 0x29: case 0x2A: case 0x2B:
                                return Time(baseType, data, prop[0]);
                            default:
                                return Fixed(baseType, data.Length, data);
                        }
                    }
                default:
                    throw new NotSupportedException("TDS type 0x" + type.ToString("X2") + " in an RPC parameter");
            }
        }

        private byte[] Plp()
        {
            long total = BitConverter.ToInt64(b, p);
            p += 8;
            if (total == -1)
            {
                return null;
            }
            MemoryStream ms = new MemoryStream();
            while (true)
            {
                int chunk = Int();
                if (chunk == 0)
                {
                    return ms.ToArray();
                }
                ms.Write(b, p, chunk);
                p += chunk;
            }
        }

        private object Fixed(byte type, int len)
        {
            return Fixed(type, len, Bytes(len));
        }

        private static object Fixed(byte type, int len, byte[] d)
        {
            switch (type)
            {
                case 0x24:
                    return new Guid(d);
                case 0x32: case 0x68:
                    return d[0] != 0;
                case 0x3B: case 0x3E: case 0x6D:
                    return len == 4 ? (object)BitConverter.ToSingle(d, 0) : BitConverter.ToDouble(d, 0);
                case 0x3C: case 0x7A: case 0x6E:
                    return len == 4 ? BitConverter.ToInt32(d, 0) / 10000m
                        : ((long)BitConverter.ToInt32(d, 0) << 32 | BitConverter.ToUInt32(d, 4)) / 10000m;
                case 0x3A: case 0x3D: case 0x6F:
                    if (len == 4)
                    {
                        return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(d, 0)).AddMinutes(BitConverter.ToUInt16(d, 2));
                    }
                    return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(d, 0)).AddTicks((long)Math.Round(BitConverter.ToUInt32(d, 4) * (10000000.0 / 300)));
                default:
                    switch (len)
                    {
                        case 1: return (short)d[0];
                        case 2: return BitConverter.ToInt16(d, 0);
                        case 4: return BitConverter.ToInt32(d, 0);
                        default: return BitConverter.ToInt64(d, 0);
                    }
            }
        }

        private static object Decimal(byte[] d, byte scale)
        {
            int[] parts = new int[3];
            for (int i = 1; i < d.Length && i < 13; i++)
            {
                parts[(i - 1) / 4] |= d[i] << (8 * ((i - 1) % 4));
            }
            return new decimal(parts[0], parts[1], parts[2], d[0] == 0, scale);
        }

        private static DateTime Date(byte[] d, int at)
        {
            return new DateTime(1, 1, 1).AddDays(d[at] | d[at + 1] << 8 | d[at + 2] << 16);
        }

        private static object Time(byte type, byte[] d, byte scale)
        {
            int timeLength = type == 0x29 ? d.Length : (type == 0x2A ? d.Length - 3 : d.Length - 5);
            long units = 0;
            for (int i = timeLength - 1; i >= 0; i--)
            {
                units = units << 8 | d[i];
            }
            long ticks = units * (long)Math.Pow(10, 7 - scale);
            if (type == 0x29)
            {
                return TimeSpan.FromTicks(ticks);
            }
            DateTime value = Date(d, timeLength).AddTicks(ticks);
            if (type == 0x2B)
            {
                return new DateTimeOffset(value, TimeSpan.Zero).ToOffset(TimeSpan.FromMinutes(BitConverter.ToInt16(d, timeLength + 3)));
            }
            return value;
        }

        private static object Text(byte type, byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            switch (type)
            {
                case 0xE7: case 0xEF: case 0x63: return Encoding.Unicode.GetString(data);
                case 0xA7: case 0xAF: case 0x23: return Encoding.GetEncoding(28591).GetString(data);
                default: return data;
            }
        }
    }

    internal sealed class TdsWriter
    {
        private readonly MemoryStream ms = new MemoryStream();

        public byte[] ToArray() { return ms.ToArray(); }
        public void Byte(byte v) { ms.WriteByte(v); }
        public void Bytes(byte[] v) { ms.Write(v, 0, v.Length); }
        public void UShort(int v) { Bytes(BitConverter.GetBytes((ushort)v)); }
        public void UShortBE(ushort v) { Byte((byte)(v >> 8)); Byte((byte)v); }
        public void Int(int v) { Bytes(BitConverter.GetBytes(v)); }
        public void Long(long v) { Bytes(BitConverter.GetBytes(v)); }
        public void BVarChar(string s) { Byte((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

        public void Done(byte token, byte status, ushort command, long rows)
        {
            Byte(token);
            UShort(status);
            UShort(command);
            Long(rows);
        }

        private static int Size(Type t)
        {
            if (t == typeof(bool) || t == typeof(byte) || t == typeof(char)) return 1;
            if (t == typeof(short)) return 2;
            if (t == typeof(int) || t == typeof(float)) return 4;
            return 8;
        }

        /// <summary>TYPE_INFO of a result column for the CLR type that PostgreSQL returns (its one-byte "char" is tinyint).</summary>
        public void TypeInfo(Type t, byte scale)
        {
            if (t == typeof(bool)) { Byte(0x68); Byte(1); }
            else if (t == typeof(byte) || t == typeof(char) || t == typeof(short) || t == typeof(int) || t == typeof(long)) { Byte(0x26); Byte((byte)Size(t)); }
            else if (t == typeof(float) || t == typeof(double)) { Byte(0x6D); Byte((byte)Size(t)); }
            else if (t == typeof(decimal)) { Byte(0x6A); Byte(17); Byte(38); Byte(scale); }
            else if (t == typeof(DateTime) || t == typeof(DateTimeOffset)) { Byte(0x6F); Byte(8); }
            else if (t == typeof(Guid)) { Byte(0x24); Byte(16); }
            else if (t == typeof(byte[])) { Byte(0xA5); UShort(0xFFFF); }
            else { Byte(0xE7); UShort(0xFFFF); Bytes(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); }
        }

        public void Value(Type t, object v, byte scale)
        {
            bool isNull = v == null || v is DBNull;
            if (t == typeof(byte[]) || !(t == typeof(bool) || t == typeof(byte) || t == typeof(char) || t == typeof(short) || t == typeof(int) || t == typeof(long)
                || t == typeof(float) || t == typeof(double) || t == typeof(decimal) || t == typeof(DateTime) || t == typeof(DateTimeOffset) || t == typeof(Guid)))
            {
                if (isNull)
                {
                    Long(-1);
                    return;
                }
                byte[] data = v as byte[] ?? Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
                Long(data.Length);
                if (data.Length > 0)
                {
                    Int(data.Length);
                    Bytes(data);
                }
                Int(0);
                return;
            }
            if (isNull)
            {
                Byte(0);
                return;
            }
            if (t == typeof(bool)) { Byte(1); Byte((byte)((bool)v ? 1 : 0)); }
            else if (t == typeof(byte) || t == typeof(char) || t == typeof(short) || t == typeof(int) || t == typeof(long))
            {
                int size = Size(t);
                Byte((byte)size);
                byte[] all = BitConverter.GetBytes(Convert.ToInt64(v));
                ms.Write(all, 0, size);
            }
            else if (t == typeof(float)) { Byte(4); Bytes(BitConverter.GetBytes((float)v)); }
            else if (t == typeof(double)) { Byte(8); Bytes(BitConverter.GetBytes((double)v)); }
            else if (t == typeof(decimal))
            {
                decimal d = Math.Round((decimal)v, scale);
                decimal whole = decimal.Truncate(Math.Abs(d) * (decimal)Math.Pow(10, scale));
                int[] bits = decimal.GetBits(whole);
                Byte(17);
                Byte((byte)(d < 0 ? 0 : 1));
                Int(bits[0]); Int(bits[1]); Int(bits[2]); Int(0);
            }
            else if (t == typeof(DateTime) || t == typeof(DateTimeOffset))
            {
                DateTime dt = v is DateTimeOffset ? ((DateTimeOffset)v).LocalDateTime : (DateTime)v;
                DateTime origin = new DateTime(1900, 1, 1);
                int days = (int)Math.Floor((dt - origin).TotalDays);
                TimeSpan rest = dt - origin.AddDays(days);
                Byte(8);
                Int(days);
                Int((int)Math.Round(rest.Ticks / (10000000.0 / 300)));
            }
            else if (t == typeof(Guid)) { Byte(16); Bytes(((Guid)v).ToByteArray()); }
        }
    }
}
