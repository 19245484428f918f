/*
 * Upload request message: id, file name and byte size travel as WCF headers, with the file content
 * streamed as the body.
 */
namespace ZenvoNor.FileTransfer
{
    using System.IO;
    using System.ServiceModel;

    [MessageContract]
    public class UploadRequest
    {
        [MessageHeader]
        public string Id { get; set; }

        [MessageHeader]
        public string FileName { get; set; }

        [MessageHeader]
        public long Size { get; set; }

        [MessageBodyMember]
        public Stream File { get; set; }        
    }
}
