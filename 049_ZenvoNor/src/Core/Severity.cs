/*
 * Twelve severity levels sent as a data contract and serialized by name, with implicit values 0 to
 * 11 in declaration order.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
namespace ZenvoNor.Core
{
  [DataContract(Name = "Severity", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Core")]
  public enum Severity
  {
    /// <summary>
    /// Unknown is 0 and therefore the default of the type.
    /// </summary>
    [EnumMember] Unknown,
    [EnumMember] Other,
    [EnumMember] Information,
    [EnumMember] DegradedOrWarning,
    [EnumMember] Minor,
    [EnumMember] Major,
    [EnumMember] Critical,
    [EnumMember] FatalOrNonRecoverable,
    [EnumMember] Success,
    [EnumMember] Error,
    [EnumMember] SecurityIssue,
    [EnumMember] ServiceUnavailable,
  }
}
