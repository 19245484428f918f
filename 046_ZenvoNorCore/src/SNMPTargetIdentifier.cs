using System;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Represent the SNMP Target Identifier
    /// </summary>
    internal class SNMPTargetIdentifier : ITargetIdentifier
    {
        private string logMessage = "";
        /// <summary>
        /// Guid.Empty stands in until a target is resolved; only Guid has a setter afterwards.
        /// </summary>
        private Guid guid = Guid.Empty;
        private Guid uuid = Guid.Empty;

        public SNMPTargetIdentifier()
        {
        }

        /// <summary>
        /// The Uuid is fixed at construction and cannot be changed later.
        /// </summary>
        public SNMPTargetIdentifier(string logMessage, Guid guid, Guid uuid)
        {
            this.logMessage = logMessage;
            this.guid = guid;
            this.uuid = uuid;
        }

        /// <summary>
        /// Constructor with Identifier to be log.
        /// </summary>
        /// <param name="logMessage">Indentifier to be log</param>
        public SNMPTargetIdentifier(string logMessage)
        {
            this.logMessage = logMessage;
        }

        /// <summary>
        /// Identifier to be log
        /// </summary>
        public string LogMessage
        {
            get { return logMessage; }
        }

        /// <summary>
        /// Target GUID
        /// </summary>
        public Guid Guid
        {
            set { guid = value; }
            get { return guid; }
        }

        /// <summary>
        /// Target UUID
        /// </summary>
        public Guid Uuid
        {
            get { return uuid; }
        }
    }
}
