/*
 * Serves one file of a transfer to the client as a stream. Invoke checks the request in order: a
 * non-blank name, a known ticket, an existing working folder, the name listed in the transfer's
 * file list, and the file present on disk. Each failure logs at Trace1 and throws, and
 * OperationContractMethod turns that exception into a fault. On success it opens the file,
 * registers the stream with the transfer info, and hooks the completion event so the stream is
 * removed once that file is reported done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZenvoNor.FileTransferService;
using ZenvoNor.FileTransfer;

namespace ZenvoNor.FileTransferConnector
{
    internal sealed class DownloadFile : OperationContractBase<DownloadResponse>
    {
        /// <summary>
        /// parameter
        /// </summary>
        private DownloadRequest Request { get; set; }

        /// <summary>
        /// specified tikect by request
        /// </summary>
        private string Ticket { get { return Request.Id; } }

        /// <summary>
        /// specified FileName by request
        /// </summary>
        private string FileName { get { return Request.FileName; } }

        public DownloadFile(DownloadRequest request)
        {
            this.Request = request;
        }

        public sealed override DownloadResponse Invoke()
        {
            // When FileName is null
            if (string.IsNullOrWhiteSpace(FileName))
            {
                Logger.Out.Trace1("Ticket[{0}] : {1}", Ticket, "request.FileName");
                throw new ArgumentException("request.FileName");
            }

            // FileTransfer must exist
            FileTransferInfo info = null;
            if (!FileTransferInfo.Find(Ticket, out info))
            {
                Logger.Out.Trace1("Ticket[{0}] : {1}", Ticket, "request.Id");
                throw new ArgumentException("request.Id");
            }

            // Working directory must exist
            if (!Directory.Exists(info.FolderFullPath))
            {
                Logger.Out.Trace1("Ticket[{0}] : {1}", Ticket, info.FolderFullPath);
                throw new DirectoryNotFoundException(info.FolderFullPath);
            }

            // {FileName} must refer to the file to download
            if (!Array.Exists(info.Context.DirectoryContents.RelativeFilePathList, FileName.Equals))
            {
                // Reached when the name is not an exact, case-sensitive match for any entry of
                // RelativeFilePathList; for example, "a.txt" does not match an entry "A.txt".
                Logger.Out.Trace1("Ticket[{0}] : {1}", Ticket, FileName);
                throw new ArgumentException(FileName);
            }

            // {FileName} must exist
            string filePath = Path.Combine(info.FolderFullPath, FileName);
            if (!File.Exists(filePath))
            {
                Logger.Out.Trace1("Ticket[{0}] : {1}", Ticket, FileName);
                throw new FileNotFoundException(FileName);
            }

            // open
            var stream = File.OpenRead(filePath);
            // The stream is not closed here. It travels in the response and is registered with
            // info, and the handler below later asks info to remove it.
            info.Add(stream);
            Logger.Out.Trace1("Ticket[{0}] : {1}({2} Bytes)", Ticket, "Downloading", stream.Length);
            info.OnTransferCompleted += (object o, FileTransferEventArgs e) =>
            {
                // The completed fragment's name is matched case-insensitively, unlike the exact
                // list check above, and fragments for other files of the same transfer leave this
                // stream registered.
                if (string.Compare(e.Fragment.FileName, FileName, true) == 0)
                {
                    Logger.Out.Trace1("Ticket[{0}] : {1}({2} Bytes)", Ticket, "Downloaded", e.Fragment.Bytes);
                    info.Remove(stream);
                }
            };

            // Registry values are read at this point, and LowerBoundSize is multiplied by 1048576
            // (1024 × 1024), so the default 100 becomes 104857600.
            return new DownloadResponse
            {
                BufferSize = Registry.BUFFER_SIZE,
                File = stream,
                FileName = FileName,
                LowerBoundSize = Registry.LOWER_BOUND_SIZE * 1048576L,
                PollingTimeCheckFreeSpace = Registry.POLLING_TIME_CHECK_FREE_SPACE,
                Size = stream.Length,
            };
        }
    }
}
