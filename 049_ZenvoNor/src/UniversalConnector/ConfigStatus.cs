/*
 * Four configuration states as a data contract enum. Implicit values run from Unknown at 0 to
 * Established at 3, and Unknown is the default.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
namespace ZenvoNor.UniversalConnector
{
  [DataContract(Name = "ConfigStatus", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
  public enum ConfigStatus
  {
    [EnumMember] Unknown,
    [EnumMember] Indispensable,
    [EnumMember] Unestablished,
    [EnumMember] Established,
  }
}
