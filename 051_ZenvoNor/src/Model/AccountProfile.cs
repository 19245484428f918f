/*
 * Holds one account as a data contract model whose ElementId is the same field as Identifier.
 * ParentId, Name, Password, GroupNames, RoleType and Builtin record each new value through
 * ModelBase.AddDiff, so they can appear in GetUpdateString. PasswordIsPlainText, Source,
 * SourceName and Identifier are serialized but never recorded. IsAdmin is computed from RoleType
 * and Builtin and is not serialized.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class AccountProfile : ModelBase
    {
        /// <summary>
        /// Serialized only: this setter calls no AddDiff, so a change here never reaches the update
        /// string.
        /// </summary>
        private bool m_PasswordIsPlainText;
        [DataMember]
        public bool PasswordIsPlainText
        {
            get
            {
                return this.m_PasswordIsPlainText;
            }
            set
            {
                this.m_PasswordIsPlainText = value;
            }
        }
        private ProfileSource m_Source;
        [DataMember]
        public ProfileSource Source
        {
            get
            {
                return this.m_Source;
            }
            set
            {
                this.m_Source = value;
            }
        }
        private string m_SourceName;
        [DataMember]
        public string SourceName
        {
            get
            {
                return this.m_SourceName;
            }
            set
            {
                this.m_SourceName = value;
            }
        }
        /// <summary>
        /// True only when RoleType includes the Administrator flag and Builtin is true. For
        /// example, RoleType Administrator with Builtin false gives false, as does Builtin true
        /// without the flag.
        /// </summary>
        public bool IsAdmin
        {
            get
            {
                if ((this.m_RoleType & AccountRoleType.Administrator) == AccountRoleType.Administrator)
                {
                    return (this.m_Builtin) ? true : false;
                }
                return false;
            }
        }
        /// <summary>
        /// Reads and writes Identifier, so both names show one value, and setting either records no
        /// diff.
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            get
            {
                return this.Identifier;
            }
            set
            {
                this.Identifier = value;
            }
        }
        private Guid m_Identifier;
        [DataMember]
        public Guid Identifier
        {
            get
            {
                return this.m_Identifier;
            }
            set
            {
                this.m_Identifier = value;
            }
        }
        private Guid m_ParentId;
        [DataMember]
        public Guid ParentId
        {
            get
            {
                return this.m_ParentId;
            }
            set
            {
                this.m_ParentId = value;
                // Each tracked setter stores the value before recording it, and the type name
                // passed to AddDiff picks the formatting in GetSqlValue; here a Guid becomes a
                // quoted string.
                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("ParentId", "System.Guid", this.m_ParentId);
                }
            }
        }
        private string m_Name;
        [DataMember]
        public string Name
        {
            get
            {
                return this.m_Name;
            }
            set
            {
                this.m_Name = value;
                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("Name", "System.String", this.m_Name);
                }
            }
        }
        private string m_Password;
        [DataMember]
        public string Password
        {
            get
            {
                return this.m_Password;
            }
            set
            {
                this.m_Password = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Recorded like any column, but GetUpdateString leaves out every key
                    // containing "Password" unless it is called with updatePassword true.
                    this.AddDiff("Password", "System.String", this.m_Password);
                }
            }
        }
        private string m_GroupNames;
        [DataMember]
        public string GroupNames
        {
            get
            {
                return this.m_GroupNames;
            }
            set
            {
                this.m_GroupNames = value;
                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("GroupNames", "System.String", this.m_GroupNames);
                }
            }
        }
        private AccountRoleType m_RoleType;
        [DataMember]
        public AccountRoleType RoleType
        {
            get
            {
                return this.m_RoleType;
            }
            set
            {
                this.m_RoleType = value;
                if (!this.IgnoreDiffFlag)
                {
                    // "AccountRoleType" has no case in GetSqlValue, so the default branch writes
                    // the role as its integer value.
                    this.AddDiff("RoleType", "AccountRoleType", this.m_RoleType);
                }
            }
        }
        private bool m_Builtin;
        [DataMember]
        public bool Builtin
        {
            get
            {
                return this.m_Builtin;
            }
            set
            {
                this.m_Builtin = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Written as 1 or 0 in the update string.
                    this.AddDiff("Builtin", "System.Boolean", this.m_Builtin);
                }
            }
        }
    }
}
