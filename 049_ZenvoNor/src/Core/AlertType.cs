/*
 * Nine alert kinds exchanged as a data contract. Members have implicit values 0 to 8 in
 * declaration order, so inserting or reordering members changes their integers.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
namespace ZenvoNor.Core
{
  [DataContract(Name = "AlertType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Core")]
  public enum AlertType
  {
    [EnumMember] Unknown,
    [EnumMember] Other,
    [EnumMember] CommunicationAlert,
    [EnumMember] QualityOfServiceAlert,
    [EnumMember] ProcessingError,
    [EnumMember] DeviceAlert,
    [EnumMember] EnvironmentalAlert,
    [EnumMember] ModelChange,
    [EnumMember] SecurityAlert,
  }
}
