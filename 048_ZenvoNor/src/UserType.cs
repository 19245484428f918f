namespace ZenvoNor
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A type to identify the group that the username belongs to.
    /// </summary>
    [DataContract]
    public enum UserType {

        /// <summary>
        /// User.
        /// </summary>
        [EnumMember]
        User = 0,

        /// <summary>
        /// Group.
        /// </summary>
        [EnumMember]
        Group = 1,
        // Another version's spelling (008 Role): a person's account
        Human = User,
        // Another version's member (053 UserManagement): no type given, every account
        [EnumMember]
        NotSpecified = 2,
        // 053 server set: names of another version that the connector's operations read
        GROUP = Group,
        UserGroup = Group,
        Account = User,
        Web = User,
    }
}
