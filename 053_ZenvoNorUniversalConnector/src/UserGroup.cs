/*
 * Serializable user group with a name, description and identifier, plus arrays of owned users,
 * roles and role settings. Each property reads and writes its field directly.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.UniversalConnector
{
    [DataContract]
    public class UserGroup
    {
        private string name;
        private string description;
        /// <summary>
        /// Identifier is Guid.Empty until set.
        /// </summary>
        private Guid identifier;
        /// <summary>
        /// The arrays start null, and the setters store the given array reference. A caller that
        /// keeps that array can still change its elements.
        /// </summary>
        private ZenvoNor.Model.UserAccount[] ownedUsers;
        private ZenvoNor.Model.Role[] ownedRoles;
        private RoleSetting[] ownedRoleSettings;

        [DataMember]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [DataMember]
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        [DataMember]
        public Guid Identifier
        {
            get { return identifier; }
            set { identifier = value; }
        }

        [DataMember]
        public ZenvoNor.Model.UserAccount[] OwnedUsers
        {
            get { return ownedUsers; }
            set { ownedUsers = value; }
        }

        [DataMember]
        public ZenvoNor.Model.Role[] OwnedRoles
        {
            get { return ownedRoles; }
            set { ownedRoles = value; }
        }

        [DataMember]
        public RoleSetting[] OwnedRoleSettings
        {
            get { return ownedRoleSettings; }
            set { ownedRoleSettings = value; }
        }
    }
}
