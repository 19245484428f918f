/*
 * Download request message whose id and file name travel as WCF message headers.
 */
namespace ZenvoNor.FileTransfer
{
    using System.ServiceModel;
    

    [MessageContract]
    public class DownloadRequest
    {
        [MessageHeader]
        public string Id { get; set; }
        [MessageHeader]
        public string FileName { get; set; } 
    }
}
