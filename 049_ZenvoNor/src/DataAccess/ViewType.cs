/*
 * Six view kinds as a data contract enum. MonitoringView is implicitly 0 and so the default, and
 * PortalView is 5.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
namespace ZenvoNor.DataAccess
{
  [DataContract(Name = "ViewType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.DataAccess")]
  public enum ViewType
  {
    [EnumMember] MonitoringView,
    [EnumMember] ResourceView,
    [EnumMember] GroupView,
    [EnumMember] VirtualView,
    [EnumMember] ControlView,
    [EnumMember] PortalView,
  }
}
