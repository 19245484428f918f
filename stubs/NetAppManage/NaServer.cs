// Stand-in for the NetApp Manage ONTAP SDK (namespace NetApp.Manage), which no package registry serves.
// NaServer posts one ONTAPI request (<netapp version=..><api .../></netapp>) over HTTP(S) with basic
// authentication to the filer's XML servlet and returns the <results> element of its answer.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace NetApp.Manage
{
    public class NaServer
    {
        public enum AUTH_STYLE { LOGIN_PASSWORD, HOSTS_EQUIV, CERTIFICATE }

        public enum TRANSPORT_TYPE { HTTP, HTTPS }

        private const string SERVLET = "/servlets/netapp.servlets.admin.XMLrequest_filer";

        private readonly string server;
        private readonly int majorVersion;
        private readonly int minorVersion;
        private string user;
        private string password;
        private TRANSPORT_TYPE transportType = TRANSPORT_TYPE.HTTP;
        private int port = 80;

        public NaServer(string server, int majorVersion, int minorVersion)
        {
            this.server = server;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            TimeOut = 60000;
        }

        public AUTH_STYLE Style { get; set; }

        /// <summary>Request timeout in milliseconds.</summary>
        public int TimeOut { get; set; }

        /// <summary>Setting the transport also sets its default port (80 or 443).</summary>
        public TRANSPORT_TYPE TransportType {
            get { return transportType; }
            set { transportType = value; port = value == TRANSPORT_TYPE.HTTPS ? 443 : 80; }
        }

        public int Port { get { return port; } set { port = value; } }

        public void SetAdminUser(string user, string password)
        {
            this.user = user;
            this.password = password;
        }

        /// <summary>Sends the element as one ONTAPI call and returns the answer's results element.</summary>
        public NaElement InvokeElem(NaElement request)
        {
            StringBuilder sb = new StringBuilder();
            using (XmlWriter w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true })) {
                w.WriteStartElement("netapp", "http://www.netapp.com/filer/admin");
                w.WriteAttributeString("version", majorVersion + "." + minorVersion);
                request.Write(w);
                w.WriteEndElement();
            }
            string body = "<?xml version='1.0' encoding='utf-8' ?>\n<!DOCTYPE netapp SYSTEM 'file:/etc/netapp_filer.dtd'>\n" + sb;

            string scheme = transportType == TRANSPORT_TYPE.HTTPS ? "https" : "http";
            HttpWebRequest http = (HttpWebRequest)WebRequest.Create(scheme + "://" + server + ":" + port + SERVLET);
            http.Method = "POST";
            http.ContentType = "text/xml; charset=\"UTF-8\"";
            http.Timeout = TimeOut;
            if (Style == AUTH_STYLE.LOGIN_PASSWORD && user != null) {
                http.Headers[HttpRequestHeader.Authorization] = "Basic " +
                    Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + (password ?? "")));
            }

            string answer;
            try {
                byte[] data = Encoding.UTF8.GetBytes(body);
                http.ContentLength = data.Length;
                using (Stream s = http.GetRequestStream()) s.Write(data, 0, data.Length);
                using (HttpWebResponse resp = (HttpWebResponse)http.GetResponse())
                using (StreamReader r = new StreamReader(resp.GetResponseStream(), Encoding.UTF8)) {
                    answer = r.ReadToEnd();
                }
            } catch (WebException ex) {
                HttpWebResponse resp = ex.Response as HttpWebResponse;
                if (resp != null && resp.StatusCode == HttpStatusCode.Unauthorized) {
                    throw new NaAuthException("Authorization failed", ex);
                }
                throw new NaConnectionException(ex.Message, ex);
            }

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try {
                doc.LoadXml(answer);
            } catch (XmlException ex) {
                throw new NaException("Unparsable answer: " + ex.Message, ex);
            }
            XmlElement results = null;
            foreach (XmlNode n in doc.DocumentElement.ChildNodes) {
                if (n is XmlElement && n.LocalName == "results") { results = (XmlElement)n; break; }
            }
            if (results == null) throw new NaException("No results in the answer");
            NaElement ret = NaElement.FromXml(results);
            if (ret.GetAttr("status") == "failed") {
                int errno;
                int.TryParse(ret.GetAttr("errno"), out errno);
                throw new NaApiFailedException(ret.GetAttr("reason"), errno);
            }
            return ret;
        }
    }
}
