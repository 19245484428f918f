using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// One operating system name the product knows: its display name, its code (what a custom
    /// profile's OperatingSystemNameCode holds) and its type. The service hands these out
    /// (EnumerateOsNameInformation) and the action sequences pass them on.
    /// </summary>
    [DataContract(Name = "OsNameInformation", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public class OsNameInformation
    {
        [DataMember]
        public string OsName { get; set; }

        [DataMember]
        public int OsNameCode { get; set; }

        [DataMember]
        public OperatingSystemType OsType { get; set; }
    }
}
