/*
 * Bit-flag set of teaming modes as a data contract, with one bit per mode from Aft at 1 up to Dla
 * at 64.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
namespace ZenvoNor
{
  [DataContract(Name = "TeamingType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
  [Flags]
  public enum TeamingType
  {
    [EnumMember] None = 0,
    /// <summary>
    /// Unknown shares 0 with None, so an empty set matches either name.
    /// </summary>
    [EnumMember] Unknown = 0,
    [EnumMember] Aft = 1,
    [EnumMember] Alb = 2,
    [EnumMember] Rlb = 4,
    [EnumMember] Sft = 8,
    [EnumMember] Slb = 16, // 0x00000010
    [EnumMember] Sla = 32, // 0x00000020
    [EnumMember] Dla = 64, // 0x00000040
  }
}
