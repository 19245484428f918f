/*
 * Joins a Machine with the server group and owner group it belongs to, along with its address,
 * hostname, IP address, keyword and an optional creation date, for transfer as a data contract.
 * ElementId reads and writes the wrapped Machine's Identifier, so the detail and its machine share
 * one id. Unlike the account model, these setters record no diffs.
 */
#region using

using System;
using System.Runtime.Serialization;
using System.Net;

#endregion


namespace ZenvoNor.Model
{
    [DataContract]
    public class MachineDetail : ModelBase
    {
        #region member
        private String m_Address;
        private String m_HostName;
        private IPAddress m_IpAddress;
        private Guid m_ServerGroupId;
        private String m_ServerGroupName;
        private String m_Keyword;
        private Guid m_OwnerGroupId;
        private String m_OwnerGroupName;
        /// <summary>
        /// Nullable, so a detail can carry no creation date at all.
        /// </summary>
        private DateTime? m_CreateDate;
        #endregion

        #region property

        [DataMember]
        public String Address
        {
            get { return m_Address; }
            set { m_Address = value; }
        }

        [DataMember]
        public String HostName
        {
            get { return m_HostName; }
            set { m_HostName = value; }
        }

        [DataMember]
        public IPAddress IpAddress
        {
            get { return m_IpAddress; }
            set { m_IpAddress = value; }
        }

        [DataMember]
        public Guid ServerGroupId
        {
            get { return m_ServerGroupId; }
            set { m_ServerGroupId = value; }
        }

        [DataMember]
        public String ServerGroupName
        {
            get { return m_ServerGroupName; }
            set { m_ServerGroupName = value; }
        }

        [DataMember]
        public String Keyword
        {
            get { return m_Keyword; }
            set { m_Keyword = value; }
        }

        [DataMember]
        public Guid OwnerGroupId
        {
            get { return m_OwnerGroupId; }
            set { m_OwnerGroupId = value; }
        }

        [DataMember]
        public String OwnerGroupName
        {
            get { return m_OwnerGroupName; }
            set { m_OwnerGroupName = value; }
        }

        [DataMember]
        public Machine Machine
        {
            get 
            {
                // The getter never returns null. A null assigned through the setter, or one left
                // by deserialization (the data contract serializer skips field initializers), is
                // replaced by a new Machine on the next read.
                if (m_Machine == null)
                {
                    m_Machine = new Machine();
                }
                return m_Machine; 
            }
            set { m_Machine = value; }
        }

        [DataMember]
        public override Guid ElementId
        {
            // Because this goes through the Machine getter, reading or setting ElementId when the
            // machine is null first creates an empty Machine.
            get { return this.Machine.Identifier; }
            set { this.Machine.Identifier = value; }
        }

        [DataMember]
        public DateTime? CreateDate
        {
            get { return m_CreateDate; }
            set { m_CreateDate = value; }
        }

        [DataMember]
        public ServerGroupSubType ServerGroupSubType { get; set; }

        [DataMember]
        public ServerGroupSubType OwnerGroupSubType { get; set; }
        #endregion

        #region member
        /// <summary>
        /// This initializer gives a normally constructed detail a Machine from the start.
        /// </summary>
        private Machine m_Machine = new Machine();
        #endregion

    }
}
