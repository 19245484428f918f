/*
 * Four traffic handling choices as a data contract enum. None is 0 and the default, and Reject is
 * 3.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
namespace ZenvoNor
{
  [DataContract(Name = "TrafficHandlingType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
  public enum TrafficHandlingType
  {
    [EnumMember] None,
    [EnumMember] Accept,
    [EnumMember] Drop,
    [EnumMember] Reject,
  }
}
