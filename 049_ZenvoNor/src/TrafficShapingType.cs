/*
 * Two-bit flag set for traffic shaping. In | Out gives 3 with both bits set, and None is 0.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
namespace ZenvoNor
{
  [DataContract(Name = "TrafficShapingType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
  [Flags]
  public enum TrafficShapingType
  {
    [EnumMember] None = 0,
    [EnumMember] In = 1,
    [EnumMember] Out = 2,
  }
}
