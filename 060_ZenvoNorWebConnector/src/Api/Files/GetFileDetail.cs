/*
 * Returns the file list stored under one file id, after rejecting a blank id with 400 and checking
 * that the id exists. DownloadFile and UploadFile read the same list.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Responses.v20130406;
using ZenvoNor.WebConnector.Models.Validator;

namespace ZenvoNor.WebConnector.Api.Files
{
    [SupportedVersion(ApiVersion.v20130406, ApiVersion.v20160708)]
    internal class GetFileDetail : WebOperationBase<FileList>
    {
        public string FileId { get; set; }
        public GetFileDetail(string fileId)
        {
            FileId = fileId;
        }
        internal override FileList InvokeImpl()
        {
            if (FileId.IsBlank())
            {
                throw new HttpBadRequestException("Missing fileid parameter.");
            }
            Logger.Info("FileId = {0}", FileId);

            IFileLogic fileLogic = LogicFactory.Get<IFileLogic>();
            fileLogic.ValidateFileId(FileId);

            return fileLogic.GetFileList(FileId);
        }
    }
}
