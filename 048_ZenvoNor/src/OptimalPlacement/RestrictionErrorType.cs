namespace ZenvoNor.OptimalPlacement
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// Error type identification in the settings screen
	/// </summary>
	[DataContract]
	[Flags]
	public enum RestrictionErrorType {

		/// <summary>
		/// No error
		/// </summary>
		[EnumMember]
		None = 0x0000,

		/// <summary>
		/// Invalid restriction type
		/// </summary>
		[EnumMember]
		InvalidType = 0x0001,

		/// <summary>
		/// Prohibit and order conflict
		/// </summary>
		[EnumMember]
		ConflictType = 0x0002,

		/// <summary>
		/// Require anti-co-location for logical servers whose first-level grouping details to be either configured with Require pinning or a Default pinning-mode group
		/// </summary>
		[EnumMember]
		ConflictPinAndEq = 0x0004,

		/// <summary>
		/// Overlap priority settings for restrictions with the same settings details and the same source/target settings group relationship
		/// </summary>
		[EnumMember]
		ConflictPriority = 0x0008,

		/// <summary>
		/// Loop of connections between restriction Relation settings group / Affinity setting group (Groups related by restrictions)
		/// </summary>
		[EnumMember]
		Loop = 0x0010,

		/// <summary>
		/// There is no target logical server for the source setting group.
		/// </summary>
		[EnumMember]
		SourceGroupIsNotFound = 0x0020,

		/// <summary>
		/// There is no target logical server for the target setting group.
		/// </summary>
		[EnumMember]
		TargetGroupIsNotFound = 0x0040,

		/// <summary>
		/// Relation conflict
		/// </summary>
		[EnumMember]
		ConflictRelation = 0x0080,

		/// <summary>
		/// Legacy restrictions setting
		/// </summary>
		[EnumMember]
		LegacyRestriction = 0x0100,
	}
}
