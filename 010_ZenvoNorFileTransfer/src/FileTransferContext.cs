namespace ZenvoNor.FileTransfer
{
    using System.IO;
    using System.Runtime.Serialization;
    using Model;

    /// <summary>
    /// File Transfer Context contains information of the file and directory that need to be transferred.
    /// </summary>
    [DataContract]
    public class FileTransferContext
    {
        /// <summary>
        /// Gets or sets an identifier of File Transfer Context. This identifier is used to find the correct context that file transfer
        /// fragmnet following in EtFileTransfer.ReportTransferStarted(FileTransferFragment fragment, FileTransferContext context)
        /// functions to send making information the progress or the result of transferring.
        /// </summary>
        [DataMember]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets an identifier of a job that will related to file transfer, corresponding with the job List.xml file for
        /// making GoldenImage.
        /// </summary>
        [DataMember]
        public string JobId { get; set; }

        /// <summary>
        /// Gets or sets the files and directories and directory that need to be transferred.
        /// </summary>
        [DataMember]
        public DirectoryContents DirectoryContents { get; set; }

        /// <summary>
        /// Gets or sets a number of size in bytes that will be transferred.
        /// So when the file transfer done this number will reach the total transfer size.
        /// </summary>
        [DataMember]
        public long TotalTransferSize { get; set; }

        /// <summary>
        /// Gets or sets the total capacity of current drive in bytes.
        /// </summary>
        [DataMember]
        public long TotalDriveSize  { get; set; }

        /// <summary>
        /// Gets or sets a number of size in bytes that available on current drive.
        /// </summary>
        [DataMember]
        public long AvailableDriveFreeSpace { get; set; }

        /// <summary>
        /// Gets or sets the type of file transfer mode. EtTransferMode.REPLACE =1: Replace file mode. EtTransferMode.APPEND = 2: Append file mode
        /// </summary>
        [DataMember]
        public int TransferMode { get; set; }
    }
}
