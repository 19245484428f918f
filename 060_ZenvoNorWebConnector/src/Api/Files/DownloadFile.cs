/*
 * Streams one file stored under a file id as an attachment. The id and path are required, the id
 * is checked, and the path must match an entry in the id's file list. The entry's full path is
 * then resolved on disk, and the response headers are set from the list entry before a read-only
 * file stream is wrapped and returned.
 */
using System.IO;
using System.Net;
using System.Linq;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Http;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Responses.v20130406;
using ZenvoNor.WebConnector.Models.Validator;

namespace ZenvoNor.WebConnector.Api.Files
{
    [SupportedVersion(ApiVersion.v20130406, ApiVersion.v20160708)]
    internal class DownloadFile : WebOperationBase<Stream>
    {
        public string FileId { get; set; }
        public string FilePath { get; set; }

        public DownloadFile(string fileId, string filePath)
        {
            FileId = fileId;
            FilePath = filePath;
        }

        internal override Stream InvokeImpl()
        {
            if (FileId.IsBlank())
            {
                throw new HttpBadRequestException("Missing fileid parameter.");
            }
            if (FilePath.IsBlank())
            {
                throw new HttpBadRequestException("Missing file parameter.");
            }
            Logger.Info("FileId = {0}", FileId);
            Logger.Info("FilePath = {0}", FilePath);

            IFileLogic fileLogic = LogicFactory.Get<IFileLogic>();
            fileLogic.ValidateFileId(FileId);

            FileList fileList = fileLogic.GetFileList(FileId);
            // The path is matched by exact string equality against the listed paths; if no entry
            // matches, a file-not-found error names both the id and the path.
            Models.Responses.v20130406.File file = fileList.Files.FirstOrDefault(e => e.Path == FilePath);
            if (file == null)
            {
                throw new HttpFileNotFoundException(FileId, FilePath);
            }

            // ファイル保存先フォルダのパスは外部に返さない。
            string outputPath = fileLogic.GetFullPath(FileId, file.Path);

            // レスポンスヘッダの設定
            OutgoingResponse.Headers[HttpResponseHeader.ContentType] = "application/octet-stream";
            // Content-Length comes from the listed size, not from the file on disk, and the same
            // size bounds the response stream below.
            OutgoingResponse.Headers[HttpResponseHeader.ContentLength] = file.Size.ToString();
            OutgoingResponse.Headers["Content-Disposition"] = string.Format("attachment; filename=\"{0}\"", file.Path);

            // The stream is opened here and handed to the response wrapper unclosed;
            // FileShare.Read lets other readers open the file at the same time.
            FileStream fs = new FileStream(outputPath, FileMode.Open, FileAccess.Read, FileShare.Read);
            return new HttpResponseStream(Logger, fs, file.Size);
        }
    }
}
