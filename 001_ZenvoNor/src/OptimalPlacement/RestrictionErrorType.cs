namespace ZenvoNor.OptimalPlacement
{
    [System.Runtime.Serialization.DataContractAttribute(Name = "RestrictionErrorType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.OptimalPlacement")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.FlagsAttribute()]
    public enum RestrictionErrorType
    {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidType = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConflictType = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConflictPinAndEq = 4,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConflictPriority = 8,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Loop = 16,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SourceGroupIsNotFound = 32,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TargetGroupIsNotFound = 64,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConflictRelation = 128,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LegacyRestriction = 256,
    }
}
