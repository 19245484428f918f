namespace ZenvoNor.FileTransfer
{
    using System.ServiceModel;

    /// <summary>
    /// upload response message class.
    /// </summary>
    [MessageContract]
    public class UploadResponse
    {
        /// <summary>
        /// Gets or sets the upload file size .
        /// </summary>
        [MessageHeader]
        public long Size { get; set; }
    }
}
