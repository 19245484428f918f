/*
 * Nine VLAN kinds as a data contract enum, with implicit values in declaration order.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
namespace ZenvoNor
{
  [DataContract(Name = "VlanType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
  public enum VlanType
  {
    [EnumMember] Unknown,
    [EnumMember] Port,
    [EnumMember] MacAddress,
    [EnumMember] Protocol,
    [EnumMember] IpSubnet,
    /// <summary>
    /// None is 5, not 0, so the default value of this type is Unknown rather than None.
    /// </summary>
    [EnumMember] None,
    [EnumMember] Vlan,
    [EnumMember] Trunk,
    [EnumMember] Private,
  }
}
