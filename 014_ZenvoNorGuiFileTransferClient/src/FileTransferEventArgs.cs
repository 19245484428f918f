/*
 * Event data carrying the transfer fragment and context that a callback event reports.
 */
using ZenvoNor.FileTransfer;
using System;

namespace ZenvoNor.Gui.FileTransferClient
{
    public class FileTransferEventArgs : EventArgs
    {
        public FileTransferFragment Fragment { get; set; }

        public FileTransferContext Context { get; set; }
    }
}
