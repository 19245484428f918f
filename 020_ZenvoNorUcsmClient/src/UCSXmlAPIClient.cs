/*
 * Sends an XML query to a UCS Manager URL as an HTTP POST and returns the root element of the
 * parsed reply. The constructor loads ucsm.xml from the directory in the registry value ConfPath.
 * It sets the timeout and proxy choice that xmlRequest then uses. Connection failures surface as
 * UcsmConnectException, and replies that cannot be parsed as UcsmInvalidResponseException.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Xml;
using Microsoft.Win32;

namespace ZenvoNor.UcsmClient
{
    public class UCSXmlAPIClient
    {
        public enum SerchType
        {
            ByName = 0,
            ByvUUID,
            BypUUID,
            PnDn,
            SpDn,
            None
        };

        /// <summary>
        /// Holds milliseconds. The ucsm.xml values are in seconds and are multiplied by 1000, so a
        /// SESSION_TIMEOUT of 30 becomes 30000.
        /// </summary>
        internal int SESSION_TIMEOUT;
        internal int RETRYCOUNT;
        internal int POLLING_INTERVAL;
        internal bool useDefaultProxy;
        public string ConfigFilePath { get; set; }

        private static Assembly myAssembly = null;

        public UCSXmlAPIClient()
        {
            XmlDocument xmlDoc = new XmlDocument();
            // Any failure is logged and swallowed, and fields not yet read stay at 0 or false. For
            // example, a bad RETRYNUMBER leaves SESSION_TIMEOUT set, but RETRYCOUNT,
            // POLLING_INTERVAL and useDefaultProxy stay unset.
            try
            {
                using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\CALTETIX\\PVM"))
                {
                    // A missing value gives "", so ucsm.xml is then looked up relative to the
                    // working directory.
                    ConfigFilePath = regkey.GetValue("ConfPath", "").ToString();
                }

                myAssembly = Assembly.GetExecutingAssembly();

                xmlDoc.Load(Path.Combine(ConfigFilePath, "ucsm.xml"));

                SESSION_TIMEOUT = int.Parse(xmlDoc.SelectSingleNode("/ucsm/properties/SESSION_TIMEOUT").CreateNavigator().InnerXml) * 1000;
                RETRYCOUNT = int.Parse(xmlDoc.SelectSingleNode("/ucsm/properties/RETRYNUMBER").CreateNavigator().InnerXml);
                POLLING_INTERVAL = int.Parse(xmlDoc.SelectSingleNode("/ucsm/properties/POLLING_INTERVAL").CreateNavigator().InnerXml) * 1000;
                // Boolean.Parse accepts only "true" or "false" in any letter case, with
                // surrounding whitespace allowed.
                useDefaultProxy = Boolean.Parse(xmlDoc.SelectSingleNode("/ucsm/properties/USEDEFAULTPROXY").CreateNavigator().InnerXml);

            }
            catch (Exception e)
            {
                Logging.Write(Logging.Loglevel.Error, String.Format("Cannot open ucsm.xml or read parameters.: Exception: {0}", e.Message));
            }
        }

        public XmlNode xmlRequest(string query, string ucsmURL)
        {
            Stream st = null;
            Stream streamOut = null;
            HttpWebRequest req = null;
            XmlNode rootNode = null;
            WebResponse response = null;
            Logging.Write(Logging.Loglevel.Info, "xmlRequest()");

            try
            {
                req = (HttpWebRequest)HttpWebRequest.Create(ucsmURL);
            }
            catch (Exception e)
            {
                Logging.Write(Logging.Loglevel.Error, "Could not create HTTP session to UCS Manager");
                throw new UcsmConnectException("Can't create connection to UCS Manager", e);
            }
            // Setting Proxy to null sends the request directly, bypassing the system proxy.
            if (!useDefaultProxy)
            {
                req.Proxy = null;
            }

            req.Method = "POST";
            req.Timeout = SESSION_TIMEOUT;
            req.ContentType = "application/x-www-form-urlencoded";
            // ContentLength counts the UTF-8 bytes that the StreamWriter writes, so non-ASCII
            // characters in the query are covered by the declared length.
            req.ContentLength = System.Text.Encoding.UTF8.GetByteCount(query);

            try
            {
                streamOut = req.GetRequestStream();
            }
            catch (Exception e)
            {
                Logging.Write(Logging.Loglevel.Error, "Can't send query to UCS Manager");
                throw new UcsmConnectException("Can't send query to UCS Manager", e);
            }
            StreamWriter sw = new StreamWriter(streamOut);
            sw.Write(query);
            // Closing the writer flushes the body and closes the request stream. The bytes written
            // must match ContentLength before GetResponse is called.
            sw.Close();

            try
            {
                // HTTP error status codes also throw here, so they surface as UcsmConnectException
                // too.
                response = req.GetResponse();
            }
            catch (Exception e)
            {
                throw new UcsmConnectException("Can't get response to UCS Manager", e);
            }
            using(st = response.GetResponseStream())
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(st);
                    rootNode = xmlDoc.DocumentElement;
                    Logging.Write(Logging.Loglevel.Debug, string.Format("Recieve XML :{0}", xmlDoc.OuterXml));
                }
                catch (Exception e)
                {
                    Logging.Write(Logging.Loglevel.Error, string.Format("Cannot convert to xml style Exception:{0}", e.ToString()));
                    st.Close();
                    throw new UcsmInvalidResponseException("Cannot convert to xml style", e);
                }
            }
            st.Close();

            return rootNode;
        }

    }
}
