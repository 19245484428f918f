// Stand-in for XML-RPC.NET (CookComputing.XmlRpc), the wire library of the XenServer C# SDK: no
// registry serves it. It holds only the exception the callers catch and a small XML-RPC codec
// (strings, booleans, integers, doubles, dates, arrays and structs) that XenAPI.Proxy uses.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace CookComputing.XmlRpc
{
    /// <summary>An answer that is no well-formed XML-RPC response.</summary>
    public class XmlRpcException : ApplicationException
    {
        public XmlRpcException() { }
        public XmlRpcException(string message) : base(message) { }
        public XmlRpcException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>A fault the server answered instead of a value.</summary>
    public class XmlRpcFaultException : XmlRpcException
    {
        public XmlRpcFaultException(int faultCode, string faultString)
            : base(faultString)
        {
            FaultCode = faultCode;
            FaultString = faultString;
        }

        public int FaultCode { get; private set; }
        public string FaultString { get; private set; }
    }

    /// <summary>Posts one XML-RPC call over HTTP and decodes its answer.</summary>
    public class XmlRpcClientProtocol
    {
        public string Url { get; set; }
        public int Timeout { get; set; } = 100000;
        public IWebProxy Proxy { get; set; }

        public object Invoke(string method, params object[] args)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = "POST";
            request.ContentType = "text/xml";
            request.Timeout = Timeout;
            if (Proxy != null)
            {
                request.Proxy = Proxy;
            }
            byte[] body = Encoding.UTF8.GetBytes(Serialize(method, args));
            request.ContentLength = body.Length;
            using (Stream s = request.GetRequestStream())
            {
                s.Write(body, 0, body.Length);
            }
            using (WebResponse response = request.GetResponse())
            using (Stream s = response.GetResponseStream())
            {
                return Deserialize(s);
            }
        }

        internal static string Serialize(string method, object[] args)
        {
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings { OmitXmlDeclaration = false };
            using (XmlWriter w = XmlWriter.Create(sb, settings))
            {
                w.WriteStartElement("methodCall");
                w.WriteElementString("methodName", method);
                w.WriteStartElement("params");
                foreach (object a in args)
                {
                    w.WriteStartElement("param");
                    WriteValue(w, a);
                    w.WriteEndElement();
                }
                w.WriteEndElement();
                w.WriteEndElement();
            }
            return sb.ToString();
        }

        private static void WriteValue(XmlWriter w, object v)
        {
            w.WriteStartElement("value");
            if (v == null)
            {
                w.WriteElementString("string", "");
            }
            else if (v is string)
            {
                w.WriteElementString("string", (string)v);
            }
            else if (v is bool)
            {
                w.WriteElementString("boolean", (bool)v ? "1" : "0");
            }
            else if (v is int || v is short)
            {
                w.WriteElementString("i4", Convert.ToString(v, CultureInfo.InvariantCulture));
            }
            else if (v is long || v is double || v is float)
            {
                // XenServer sends 64-bit numbers as strings and reads them back the same way.
                w.WriteElementString(v is long ? "string" : "double", Convert.ToString(v, CultureInfo.InvariantCulture));
            }
            else if (v is DateTime)
            {
                w.WriteElementString("dateTime.iso8601", ((DateTime)v).ToString("yyyyMMdd'T'HH:mm:ss", CultureInfo.InvariantCulture));
            }
            else if (v is IDictionary)
            {
                w.WriteStartElement("struct");
                foreach (DictionaryEntry e in (IDictionary)v)
                {
                    w.WriteStartElement("member");
                    w.WriteElementString("name", Convert.ToString(e.Key, CultureInfo.InvariantCulture));
                    WriteValue(w, e.Value);
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
            else if (v is IEnumerable)
            {
                w.WriteStartElement("array");
                w.WriteStartElement("data");
                foreach (object o in (IEnumerable)v)
                {
                    WriteValue(w, o);
                }
                w.WriteEndElement();
                w.WriteEndElement();
            }
            else
            {
                w.WriteElementString("string", v.ToString());
            }
            w.WriteEndElement();
        }

        internal static object Deserialize(Stream s)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(s);
            }
            catch (XmlException e)
            {
                throw new XmlRpcException("response is not well-formed XML", e);
            }
            XmlNode fault = doc.SelectSingleNode("/methodResponse/fault/value");
            if (fault != null)
            {
                Hashtable f = ReadValue(fault) as Hashtable;
                int code = f != null && f["faultCode"] is int ? (int)f["faultCode"] : 0;
                throw new XmlRpcFaultException(code, f == null ? "" : Convert.ToString(f["faultString"]));
            }
            XmlNode value = doc.SelectSingleNode("/methodResponse/params/param/value");
            if (value == null)
            {
                throw new XmlRpcException("response has no value");
            }
            return ReadValue(value);
        }

        private static object ReadValue(XmlNode value)
        {
            XmlElement typed = null;
            foreach (XmlNode n in value.ChildNodes)
            {
                if (n is XmlElement)
                {
                    typed = (XmlElement)n;
                    break;
                }
            }
            if (typed == null)
            {
                return value.InnerText;
            }
            switch (typed.Name)
            {
                case "string":
                    return typed.InnerText;
                case "boolean":
                    return typed.InnerText.Trim() == "1";
                case "i4":
                case "int":
                    return int.Parse(typed.InnerText.Trim(), CultureInfo.InvariantCulture);
                case "double":
                    return double.Parse(typed.InnerText.Trim(), CultureInfo.InvariantCulture);
                case "dateTime.iso8601":
                    return DateTime.ParseExact(typed.InnerText.Trim().TrimEnd('Z'),
                        new[] { "yyyyMMdd'T'HH:mm:ss", "yyyy-MM-dd'T'HH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
                case "array":
                    ArrayList list = new ArrayList();
                    foreach (XmlNode v in typed.SelectNodes("data/value"))
                    {
                        list.Add(ReadValue(v));
                    }
                    return list.ToArray();
                case "struct":
                    Hashtable table = new Hashtable();
                    foreach (XmlNode m in typed.SelectNodes("member"))
                    {
                        table[m.SelectSingleNode("name").InnerText] = ReadValue(m.SelectSingleNode("value"));
                    }
                    return table;
                default:
                    throw new XmlRpcException("unknown XML-RPC type " + typed.Name);
            }
        }
    }
}
