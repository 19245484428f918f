/*
 * Two license modes as a data contract enum. SocketOrOS is 0 and the default, and OSOnly is 1.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
namespace ZenvoNor
{
  [DataContract(Name = "VmsLicenseMode", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
  public enum VmsLicenseMode
  {
    [EnumMember] SocketOrOS,
    [EnumMember] OSOnly,
  }
}
