/*
 * Download reply message: file name, size and transfer settings travel as WCF headers, and the
 * file content as the body.
 */
namespace ZenvoNor.FileTransfer
{
    using System.IO;
    using System.ServiceModel;
    using ZenvoNor.FileTransfer;

    [MessageContract]
    public class DownloadResponse
    {
        [MessageHeader]
        public string FileName { get; set; }
        [MessageHeader]
        public long Size { get; set; }
        [MessageHeader]
        public int BufferSize { get; set; }        
        [MessageHeader]
        public long LowerBoundSize { get; set; }
        [MessageHeader]
        public int PollingTimeCheckFreeSpace { get; set; }
        /// <summary>
        /// Sole body member, so the file can be streamed; all other data stays in headers.
        /// </summary>
        [MessageBodyMember]
        public Stream File { get; set; }        
    }
}
