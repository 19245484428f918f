/*
 * Bit-flag set of restriction errors exchanged as a data contract. Each error owns one bit, so
 * several can be combined in one value.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
namespace ZenvoNor.OptimalPlacement
{
  [DataContract(Name = "RestrictionErrorType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.OptimalPlacement")]
  [Flags]
  public enum RestrictionErrorType
  {
    [EnumMember] None = 0,
    [EnumMember] InvalidType = 1,
    [EnumMember] ConflictType = 2,
    [EnumMember] ConflictPinAndEq = 4,
    [EnumMember] ConflictPriority = 8,
    [EnumMember] Loop = 16, // 0x00000010
    [EnumMember] SourceGroupIsNotFound = 32, // 0x00000020
    [EnumMember] TargetGroupIsNotFound = 64, // 0x00000040
    [EnumMember] ConflictRelation = 128, // 0x00000080
    /// <summary>
    /// Combined values serialize as a space-separated list of member names. For example,
    /// ConflictType | Loop is 2 + 16 = 18.
    /// </summary>
    [EnumMember] LegacyRestriction = 256, // 0x00000100
  }
}
