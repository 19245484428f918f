/*
 * ServerGroup subclass that adds a FullPath string to the serialized data.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.UniversalConnector
{
    [DataContract]
    public class ServerGroupDetail : ZenvoNor.Model.ServerGroup
    {
        [DataMember]
        public string FullPath { get; set; }
    }
}
