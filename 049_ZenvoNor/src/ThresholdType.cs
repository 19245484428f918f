/*
 * Four threshold kinds as a data contract enum with implicit values 0 to 3. LowerWarning is 0 and
 * the default.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
namespace ZenvoNor
{
  [DataContract(Name = "ThresholdType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
  public enum ThresholdType
  {
    [EnumMember] LowerWarning,
    [EnumMember] LowerError,
    [EnumMember] UpperWarning,
    [EnumMember] UpperError,
  }
}
