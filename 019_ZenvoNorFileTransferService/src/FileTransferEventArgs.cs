/*
 * Event payload pairing a transfer context with a fragment, which state-change events leave null.
 */
namespace ZenvoNor.FileTransferService
{
    using System;
    using ZenvoNor.FileTransfer;

    public class FileTransferEventArgs: EventArgs
    {
        public FileTransferFragment Fragment { get; set; }
        public FileTransferContext Context { get; set; }
    }
}
