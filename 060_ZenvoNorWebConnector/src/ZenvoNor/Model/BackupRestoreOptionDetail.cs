using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ãã¯ã¢ãããªã¹ãã¢ä¸æã®ã­ã«ã§ããã¯ã¢ãã¼ã¸ã®ã·ããªãªæ¯åºæå ±
    /// ã·ããªãªããªã·ã¼åæãæ¯åºãªãå ´åã«ã¯ScenarioPointï¼null
    /// targetIdããªãå ´åã«ã¯ãNullGuidãã»ãã
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThrough]
    [DataContract(Name = "BackupRestoreOptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class BackupRestoreOptionDetail : ModelBase
    {
        private string BackupDescriptionField;
        private Guid BackupImageIdField;
        private Guid IdentifierField;
        private ZenvoNor.ScenarioPoint ScenarioPointField;
        private Guid SoftWareIdField;
        private Guid TargetIdField;
        private ScenarioImageCollection backupImageField;

        [DataMember]
        public string BackupDescription
        {
            get { return BackupDescriptionField; }
            set { BackupDescriptionField = value; }
        }

        [DataMember]
        public Guid BackupImageId
        {
            get { return BackupImageIdField; }
            set { BackupImageIdField = value; }
        }

        [DataMember]
        public Guid Identifier
        {
            get { return IdentifierField; }
            set { IdentifierField = value; }
        }

        [DataMember]
        public ZenvoNor.ScenarioPoint ScenarioPoint
        {
            get { return ScenarioPointField; }
            set { ScenarioPointField = value; }
        }

        [DataMember]
        public Guid SoftWareId
        {
            get { return SoftWareIdField; }
            set { SoftWareIdField = value; }
        }

        [DataMember]
        public Guid TargetId
        {
            get { return TargetIdField; }
            set { TargetIdField = value; }
        }

        [DataMember]
        public ScenarioImageCollection backupImage
        {
            get { return backupImageField; }
            set { backupImageField = value; }
        }

        public BackupRestoreOptionDetail()
        {
        }
    }
}
