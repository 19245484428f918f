// Stand-in for the XenServer C# SDK's Session, Proxy, Response, Failure, XenObject and XenRef
// (XenAPI.dll; no registry serves it). A session talks XML-RPC over HTTP to the pool master at
// its url, as the SDK does: with no XenServer there, each call fails with the WebException the
// SDK raises on no connection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using CookComputing.XmlRpc;

namespace XenAPI
{
    /// <summary>The answer of one call: Status "Success" with a Value, or "Failure" with an ErrorDescription.</summary>
    public class Response<T>
    {
        public string Status;
        public T Value;
        public string[] ErrorDescription;

        /// <summary>The value, or a Failure when the server refused the call.</summary>
        public T parse()
        {
            if (Status != "Success")
            {
                throw new Failure(ErrorDescription);
            }
            return Value;
        }
    }

    /// <summary>An error that the XenServer answered, its code first, then its parameters.</summary>
    public class Failure : Exception
    {
        private readonly List<string> errorDescription;

        public Failure(params string[] errorDescription)
            : this(new List<string>(errorDescription ?? new string[0]))
        {
        }

        public Failure(List<string> errorDescription)
            : base(errorDescription.Count == 0 ? "" : string.Join(" ", errorDescription.ToArray()))
        {
            this.errorDescription = errorDescription;
        }

        public List<string> ErrorDescription
        {
            get { return errorDescription; }
        }
    }

    /// <summary>The XML-RPC endpoint of a session.</summary>
    public class Proxy : XmlRpcClientProtocol
    {
        public Response<T> Call<T>(string method, params object[] args)
        {
            Hashtable answer = Invoke(method, args) as Hashtable;
            if (answer == null)
            {
                throw new XmlRpcException(method + ": answer is no struct");
            }
            Response<T> response = new Response<T>();
            response.Status = Convert.ToString(answer["Status"], CultureInfo.InvariantCulture);
            if (response.Status == "Success")
            {
                response.Value = (T)Marshalling.FromWire(answer["Value"], typeof(T));
            }
            else
            {
                response.ErrorDescription = (string[])Marshalling.FromWire(answer["ErrorDescription"], typeof(string[]));
            }
            return response;
        }

        public Response<string> session_slave_local_login_with_password(string username, string password)
        {
            return Call<string>("session.slave_local_login_with_password", username, password);
        }

        public Response<string> session_local_logout(string session)
        {
            return Call<string>("session.local_logout", session);
        }

        public Response<string> pool_emergency_transition_to_master(string session)
        {
            return Call<string>("pool.emergency_transition_to_master", session);
        }
    }

    public class Session
    {
        public const int STANDARD_TIMEOUT = 24 * 60 * 60 * 1000;

        private string _uuid;

        public Session(int timeout, string url)
        {
            proxy = new Proxy();
            proxy.Url = url;
            proxy.Timeout = timeout;
        }

        public Session(int timeout, string host, int port)
            : this(timeout, string.Format("{0}://{1}:{2}", port == 443 ? "https" : "http", host, port))
        {
        }

        public Session(string host, int port)
            : this(STANDARD_TIMEOUT, host, port)
        {
        }

        public Proxy proxy { get; private set; }

        /// <summary>The opaque reference of the logged-in session.</summary>
        public string uuid
        {
            get { return _uuid; }
        }

        public void login_with_password(string username, string password)
        {
            _uuid = proxy.Call<string>("session.login_with_password", username, password).parse();
        }

        public void logout()
        {
            if (_uuid == null)
            {
                return;
            }
            proxy.Call<string>("session.logout", _uuid).parse();
            _uuid = null;
        }

        /// <summary>Calls a method that takes the session reference first and answers a T.</summary>
        internal T Call<T>(string method, params object[] args)
        {
            object[] all = new object[args.Length + 1];
            all[0] = _uuid;
            for (int i = 0; i < args.Length; i++)
            {
                all[i + 1] = Marshalling.ToWire(args[i]);
            }
            return proxy.Call<T>(method, all).parse();
        }
    }

    /// <summary>A server object's record; its properties carry the wire names of its fields.</summary>
    public abstract class XenObject
    {
        /// <summary>The opaque reference the record was read under (empty for a new record).</summary>
        public string opaque_ref { get; set; }

        /// <summary>Fills the properties from a record struct as the server sends it.</summary>
        public void UpdateFrom(Hashtable record)
        {
            foreach (PropertyInfo p in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.CanWrite && record.ContainsKey(p.Name))
                {
                    p.SetValue(this, Marshalling.FromWire(record[p.Name], p.PropertyType), null);
                }
            }
        }

        /// <summary>The record as a struct to send (for create calls).</summary>
        public Hashtable ToHashtable()
        {
            Hashtable table = new Hashtable();
            foreach (PropertyInfo p in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.Name != "opaque_ref" && p.CanRead)
                {
                    table[p.Name] = Marshalling.ToWire(p.GetValue(this, null));
                }
            }
            return table;
        }

        internal static T Record<T>(Session session, string method, string reference) where T : XenObject
        {
            T record = session.Call<T>(method, reference);
            record.opaque_ref = reference;
            return record;
        }

        internal static Dictionary<XenRef<T>, T> AllRecords<T>(Session session, string method) where T : XenObject
        {
            Dictionary<XenRef<T>, T> records = session.Call<Dictionary<XenRef<T>, T>>(method);
            foreach (KeyValuePair<XenRef<T>, T> pair in records)
            {
                pair.Value.opaque_ref = pair.Key.opaque_ref;
            }
            return records;
        }
    }

    /// <summary>A typed opaque reference to a server object.</summary>
    public class XenRef<T> where T : XenObject
    {
        private readonly string opaqueRef;

        public XenRef(string opaqueRef)
        {
            this.opaqueRef = opaqueRef;
        }

        public string opaque_ref
        {
            get { return opaqueRef; }
        }

        public string ServerOpaqueRef
        {
            get { return opaqueRef; }
        }

        public static implicit operator string(XenRef<T> xenRef)
        {
            return xenRef == null ? null : xenRef.opaqueRef;
        }

        public override bool Equals(object obj)
        {
            XenRef<T> other = obj as XenRef<T>;
            return other != null && other.opaqueRef == opaqueRef;
        }

        public override int GetHashCode()
        {
            return opaqueRef == null ? 0 : opaqueRef.GetHashCode();
        }

        public override string ToString()
        {
            return opaqueRef;
        }
    }

    /// <summary>Turns plain XML-RPC values into the SDK's types and back.</summary>
    internal static class Marshalling
    {
        internal static object FromWire(object v, Type t)
        {
            if (v == null)
            {
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            }
            if (t == typeof(object) || t.IsInstanceOfType(v) && !(v is Hashtable) && !(v is object[]))
            {
                return v;
            }
            if (t == typeof(string))
            {
                return Convert.ToString(v, CultureInfo.InvariantCulture);
            }
            if (t == typeof(bool))
            {
                return v is bool ? (bool)v : bool.Parse(Convert.ToString(v, CultureInfo.InvariantCulture));
            }
            if (t == typeof(long) || t == typeof(int) || t == typeof(double))
            {
                return Convert.ChangeType(v is string ? double.Parse((string)v, CultureInfo.InvariantCulture) : v, t, CultureInfo.InvariantCulture);
            }
            if (t == typeof(DateTime))
            {
                return v is DateTime ? v : DateTime.Parse(Convert.ToString(v, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            }
            if (t.IsEnum)
            {
                string name = Convert.ToString(v, CultureInfo.InvariantCulture).Replace('-', '_');
                try
                {
                    return Enum.Parse(t, name, true);
                }
                catch (ArgumentException)
                {
                    return Enum.IsDefined(t, "unknown") ? Enum.Parse(t, "unknown") : Activator.CreateInstance(t);
                }
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(XenRef<>))
            {
                return Activator.CreateInstance(t, Convert.ToString(v, CultureInfo.InvariantCulture));
            }
            if (t.IsArray)
            {
                object[] items = (object[])v;
                Array a = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    a.SetValue(FromWire(items[i], t.GetElementType()), i);
                }
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object o in (object[])v)
                {
                    list.Add(FromWire(o, t.GetGenericArguments()[0]));
                }
                return list;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary dict = (IDictionary)Activator.CreateInstance(t);
                Type[] kv = t.GetGenericArguments();
                foreach (DictionaryEntry e in (Hashtable)v)
                {
                    dict[FromWire(e.Key, kv[0])] = FromWire(e.Value, kv[1]);
                }
                return dict;
            }
            if (typeof(XenObject).IsAssignableFrom(t))
            {
                XenObject record = (XenObject)Activator.CreateInstance(t);
                record.UpdateFrom((Hashtable)v);
                return record;
            }
            throw new XmlRpcException("cannot read a " + t.Name + " from " + v.GetType().Name);
        }

        internal static object ToWire(object v)
        {
            if (v == null || v is string || v is bool || v is int || v is double || v is DateTime)
            {
                return v;
            }
            if (v is long)
            {
                return ((long)v).ToString(CultureInfo.InvariantCulture);
            }
            if (v is Enum)
            {
                return v.ToString();
            }
            if (v is XenObject)
            {
                return ((XenObject)v).ToHashtable();
            }
            if (v is IDictionary)
            {
                Hashtable table = new Hashtable();
                foreach (DictionaryEntry e in (IDictionary)v)
                {
                    table[ToWire(e.Key)] = ToWire(e.Value);
                }
                return table;
            }
            if (v is IEnumerable)
            {
                ArrayList list = new ArrayList();
                foreach (object o in (IEnumerable)v)
                {
                    list.Add(ToWire(o));
                }
                return list.ToArray();
            }
            // XenRef<T> and the rest travel as their string form.
            return v.ToString();
        }
    }
}
