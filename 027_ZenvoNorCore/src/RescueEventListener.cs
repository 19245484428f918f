using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core.Rescue.Event;
using ZenvoNor.Core.Rescue.Setting;

// The rescue application's event link that 027 RescueEventCollector polls: its settings, its
// event triggers, the events it reports and the web API client that fetches them. Written from
// that collector, its only caller; the rescue application itself is a server that isn't here.

namespace ZenvoNor.Core.Rescue
{
    /// <summary>
    /// Settings of the link to the rescue application (general parameters of the CMDB), the time
    /// up to which its events were read, and the triggers that turn its events into events here.
    /// </summary>
    public class RescueEventListener
    {
        private static readonly RescueEventListener instance = new RescueEventListener();
        private static readonly DebugLog logger = new DebugLog(null, ProcID.CORE, "RescueEvent.log", null);
        private readonly ManualResetEvent ready = new ManualResetEvent(false);
        private readonly List<EventTrigger> triggers = new List<EventTrigger>();
        private DateTime latestUpdate = DateTime.UtcNow;

        public static RescueEventListener Instance { get { return instance; } }

        public static RescueLogger Logger { get { return new RescueLogger(logger); } }

        public string AccessPoint { get; private set; }
        public int Port { get; private set; }
        public string Username { get; private set; }
        public string Password { get; private set; }
        public string Schema { get; private set; }

        /// <summary>Set once the settings are read.</summary>
        public WaitHandle Ready { get { return ready; } }

        public DateTime LatestUpdate { get { return latestUpdate; } }

        /// <summary>
        /// Reads the link's settings (RescueAccessPoint, RescuePort, RescueUsername,
        /// RescuePassword, RescueSchema) and tells whether an access point and a user are set.
        /// </summary>
        public bool IsValidEnvironment()
        {
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.GeneralParameter dao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.GeneralParameter>();
                this.AccessPoint = Read(dao, "RescueAccessPoint", null);
                this.Username = Read(dao, "RescueUsername", null);
                this.Password = Read(dao, "RescuePassword", string.Empty);
                this.Schema = Read(dao, "RescueSchema", "https");
                this.Port = int.Parse(Read(dao, "RescuePort", this.Schema == "http" ? "80" : "443"), CultureInfo.InvariantCulture);
            }
            if (string.IsNullOrEmpty(this.AccessPoint) || string.IsNullOrEmpty(this.Username))
            {
                return false;
            }
            this.ready.Set();
            return true;
        }

        public void UpdateLatestDate(DateTime date)
        {
            this.latestUpdate = date;
        }

        /// <summary>The triggers of the rescue events that are handled here (none is set up here).</summary>
        public IEnumerable<EventTrigger> EnumerateEventTrigger()
        {
            lock (this.triggers)
            {
                return this.triggers.ToArray();
            }
        }

        private static string Read(ZenvoNor.ConfigurationManagement.Dao.GeneralParameter dao, string key, string defaultValue)
        {
            ZenvoNor.Model.GeneralParameter parameter = dao.Read(key);
            return parameter == null || string.IsNullOrEmpty(parameter.Value) ? defaultValue : parameter.Value;
        }
    }

    /// <summary>The rescue link's log (RescueEvent.log).</summary>
    public class RescueLogger
    {
        private readonly DebugLog log;

        internal RescueLogger(DebugLog log)
        {
            this.log = log;
        }

        public void Trace1(string format, object[] args, string method)
        {
            Put(DLevel.TRACE, method, args == null ? format : string.Format(CultureInfo.CurrentCulture, format, args));
        }

        public void Error(Exception e, string method)
        {
            Put(DLevel.ERROR, method, e.GetType().Name + ": " + e.Message);
        }

        private void Put(DLevel level, string method, string message)
        {
            try
            {
                this.log.PutDebugLog(method, level, true, message);
            }
            catch (PvmLogException)
            {
            }
        }
    }
}

namespace ZenvoNor.Core.Rescue.Setting
{
    /// <summary>One handler of a trigger.</summary>
    public class TriggerHandler
    {
        public TriggerActionType type { get; set; }
    }

    /// <summary>The trigger of a rescue event definition and its handlers.</summary>
    public class EventTrigger
    {
        public EventTrigger()
        {
            this.Handler = new List<TriggerHandler>();
        }

        public string Identifier { get; set; }
        public List<TriggerHandler> Handler { get; private set; }
    }
}

namespace ZenvoNor.Core.Rescue.Event
{
    /// <summary>The definition a rescue event belongs to.</summary>
    public class RescueEventDefinition
    {
        public string Identifier { get; set; }
        public bool Enable { get; set; }
    }

    /// <summary>An event of the rescue application; when it happens here it is sent as a resource event.</summary>
    public class RescueEvent : ResourceEvent
    {
        public string Id { get; set; }
        public string RelatedId { get; set; }
        public string Message { get; set; }
        public RescueEventDefinition Definition { get; set; }

        /// <summary>Sends the event to the resource event listeners.</summary>
        public void Happen()
        {
            this.SendEvent();
        }

        /// <summary>The events of a web API answer (a JSON array of events).</summary>
        public static RescueEvent[] ToRescueEvent(string json)
        {
            List<RescueEvent> events = new List<RescueEvent>();
            object[] items = new JavaScriptSerializer().DeserializeObject(json) as object[];
            if (items == null)
            {
                return events.ToArray();
            }
            foreach (object item in items)
            {
                Dictionary<string, object> values = item as Dictionary<string, object>;
                if (values == null)
                {
                    continue;
                }
                RescueEvent evt = new RescueEvent();
                evt.Id = Text(values, "id");
                evt.RelatedId = Text(values, "related_id");
                evt.Message = Text(values, "message");
                evt.Definition = new RescueEventDefinition();
                evt.Definition.Identifier = Text(values, "definition_id");
                evt.Definition.Enable = !"false".Equals(Text(values, "enable"), StringComparison.OrdinalIgnoreCase);
                events.Add(evt);
            }
            return events.ToArray();
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}({1}) {2}", this.Id, this.Definition == null ? null : this.Definition.Identifier, this.Message);
        }

        private static string Text(Dictionary<string, object> values, string key)
        {
            object value;
            return values.TryGetValue(key, out value) && value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
        }
    }
}

namespace ZenvoNor.Core.Rescue.WebApi
{
    /// <summary>An answer of the web API with a status other than success.</summary>
    public class HttpStatusException : Exception
    {
        public HttpStatusException(HttpStatusCode status, string message)
            : base(message)
        {
            this.Status = status;
        }

        public HttpStatusCode Status { get; private set; }
    }

    /// <summary>Client of the rescue application's web API: GET with basic authentication.</summary>
    public class RescueClient : IDisposable
    {
        private readonly string baseUri;
        private readonly string authorization;

        public RescueClient(string accessPoint, int port, string username, string password, string schema)
        {
            this.baseUri = string.Format(CultureInfo.InvariantCulture, "{0}://{1}:{2}", schema, accessPoint, port);
            this.authorization = "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(username + ":" + password));
        }

        public T Get<T>(string path, Dictionary<string, string> query, Func<string, T> convert)
        {
            StringBuilder uri = new StringBuilder(this.baseUri).Append(path);
            char separator = '?';
            foreach (KeyValuePair<string, string> pair in query)
            {
                uri.Append(separator).Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value ?? string.Empty));
                separator = '&';
            }
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri.ToString());
            request.Method = "GET";
            request.Accept = "application/json";
            request.Headers[HttpRequestHeader.Authorization] = this.authorization;
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8))
                {
                    return convert(reader.ReadToEnd());
                }
            }
            catch (WebException e)
            {
                HttpWebResponse response = e.Response as HttpWebResponse;
                if (response == null)
                {
                    throw;
                }
                throw new HttpStatusException(response.StatusCode, e.Message);
            }
        }

        public void Dispose()
        {
        }
    }
}
