namespace ZenvoNor.FileTransfer
{
    using System.IO;
    using System.Runtime.Serialization;

    /// <summary>
    /// File Transfer Fragment.
    /// This object is used to contain information of progress of file transfer.
    /// </summary>
    [DataContract]
    public class FileTransferFragment
    {
        /// <summary>
        /// Gets or sets a name of a file that is currently transferring.
        /// </summary>
        [DataMember]
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the percentage progress of wether the fragment schedule or the fragment sending.
        /// </summary>
        [DataMember]
        public int Progress { get; set; }

        /// <summary>
        /// Gets or sets a size in bytes of fragment.  
        /// </summary>
        [DataMember]
        public long Bytes { get; set; }

        /// <summary>
        /// Gets or sets a boolean value that idicate transfer of this fragment is completed.
        /// </summary>
        [DataMember]
        public bool IsCompleted { get; set; }

        /// <summary>
        /// Gets or sets an error message that accompanies the transfer of this fragment.
        /// </summary>
        [DataMember]
        public string ErrorMessage { get; set; }
    }
}
