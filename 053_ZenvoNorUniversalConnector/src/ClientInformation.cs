/*
 * Serializable record of a calling client's machine name, application path, session ID and IP
 * address, all plain strings with no validation.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.UniversalConnector
{
    [DataContract]
    public class ClientInformation
    {
        [DataMember]
        public string MachineName { get; set; }

        [DataMember]
        public string ApplicationPath { get; set; }

        [DataMember]
        public string SessionID { get; set; }

        [DataMember]
        public string ClientIPAddress { get; set; }
    }
}
