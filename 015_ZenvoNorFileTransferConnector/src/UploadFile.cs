/*
 * Receives one uploaded file for a transfer and writes it into the transfer's working folder.
 * Invoke validates, in turn, the name, the ticket, the folder, the file list and the resolved
 * path, throwing exceptions that OperationContractMethod turns into faults. It then copies the
 * request stream to disk through a StreamUtility, whose events Utility.SetupStreamUtility ties to
 * the transfer's progress reports, free-space checks and cancel flag. The response gives the byte
 * count that was actually copied.
 */
using System;
using System.IO;
using ZenvoNor.FileTransferService;
using ZenvoNor.FileTransfer;

namespace ZenvoNor.FileTransferConnector
{
    internal sealed class UploadFile : OperationContractBase<UploadResponse>
    {
        /// <summary>
        /// parameter
        /// </summary>
        private UploadRequest Request { get; set; }

        /// <summary>
        /// specified Ticket by request
        /// </summary>
        private string Ticket { get { return Request.Id; } }

        /// <summary>
        /// specified FileName by request
        /// </summary>
        private string FileName { get { return Request.FileName; } }

        /// <summary>
        /// specified Size by request
        /// </summary>
        private long Size { get { return Request.Size; } }

        public UploadFile(UploadRequest request)
        {
            this.Request = request;
        }

        public sealed override UploadResponse Invoke()
        {
            // When FileName is null
            if (string.IsNullOrWhiteSpace(FileName))
            {
                Logger.Out.Trace1("Ticket[{0}] : {1}", Ticket, "FileName");
                throw new ArgumentException("FileName");
            }

            // FileTransfer must exist
            FileTransferInfo info = null;
            if (!FileTransferInfo.Find(Ticket, out info))
            {
                Logger.Out.Trace1("Ticket[{0}] : {1}", Ticket, "Ticket");
                throw new ArgumentException("Ticket");
            }

            // Working directory must exist
            if (!Directory.Exists(info.FolderFullPath))
            {
                Logger.Out.Trace1("Ticket[{0}] : {1}", Ticket, info.FolderFullPath);
                throw new DirectoryNotFoundException(info.FolderFullPath);
            }

            // Validate against the list only if it has a list
            if (info.Context.DirectoryContents.RelativeFilePathList != null)
            {
                // {FileName} must be included in the file list
                if (!Array.Exists(info.Context.DirectoryContents.RelativeFilePathList, FileName.Equals))
                {
                    // Reached only when a file list exists and the name matches none of its
                    // entries exactly and case-sensitively; a null list skips this check.
                    Logger.Out.Trace1("Ticket[{0}] : {1}", Ticket, FileName);
                    throw new ArgumentException(FileName);
                }
            }

            // {FileName} must stay inside the working directory
            string folderPath = Path.GetFullPath(info.FolderFullPath);
            // GetFullPath resolves "..", "." and rooted names before the containment check; for
            // example, folder C:\work with FileName "..\x.txt" becomes C:\x.txt and is rejected.
            string filePath = Path.GetFullPath(Path.Combine(folderPath, FileName));
            if (!IsInsideFolder(folderPath, filePath))
            {
                Logger.Out.Trace1("Ticket[{0}] : {1}", Ticket, FileName);
                throw new ArgumentException(FileName);
            }

            // Create a file stream
            long length = 0;

            // File.Create overwrites an existing file of the same name. If the copy throws, the
            // using block still closes the file and the exception travels on to
            // OperationContractMethod.
            using (var fStream = File.Create(filePath))
            {
                Logger.Out.Trace1("Ticket[{0}] : {1}({2} Bytes)", Ticket, "Uploading", Size);

                // operate
                var utility = new StreamUtility(Request.File, Request.Size, Registry.POLLING_TIME_CHECK_FREE_SPACE);
                Utility.SetupStreamUtility(utility, Request, info, Registry.LOWER_BOUND_SIZE * 1048576L);
                // length comes from CopyByteTo, not from Request.Size, and it is the value the
                // response reports.
                length = utility.CopyByteTo(fStream, Registry.BUFFER_SIZE);

                Logger.Out.Trace1("Ticket[{0}] : {1}({2} Bytes)", Ticket, "Uploaded", length);
            }

            return new UploadResponse()
            {
                Size = length
            };
        }

        private static bool IsInsideFolder(string folderPath, string filePath)
        {
            // Appending the separator stops a sibling such as C:\work2\a.txt from passing as
            // inside C:\work. The folder itself, for example FileName ".", resolves to C:\work
            // without the separator and fails too. The comparison ignores case.
            string root = folderPath.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? folderPath
                : folderPath + Path.DirectorySeparatorChar;
            return filePath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
