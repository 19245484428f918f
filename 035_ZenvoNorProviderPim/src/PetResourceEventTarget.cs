/*
 * A plain mutable holder implementing ITargetIdentifier for a PET event target: a log message, two
 * Guids named Guid and Uuid, and an IP address kept as a string. Each property only reads and
 * writes its backing field, with no checks.
 */
using System;
using ZenvoNor.Core;

namespace ZenvoNor.Provider.Pim
{
    public class PetResourceEventTarget : ITargetIdentifier
    {
        private string logMessage;
        private Guid guid;
        private Guid uuid;
        private string ipAddress;

        public string LogMessage
        {
            get { return this.logMessage; }
            set { this.logMessage = value; }
        }

        public Guid Guid
        {
            get { return this.guid; }
            set { this.guid = value; }
        }

        public Guid Uuid
        {
            get { return this.uuid; }
            set { this.uuid = value; }
        }

        public string IpAddress
        {
            get { return this.ipAddress; }
            set { this.ipAddress = value; }
        }
    }
}
