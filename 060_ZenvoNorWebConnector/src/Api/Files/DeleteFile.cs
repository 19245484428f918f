/*
 * Deletes everything stored under a file id and answers 204 No Content whether the id existed or
 * not, so repeating the call does no harm. Only a blank id is rejected with 400.
 */
using System.Net;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Validator;

namespace ZenvoNor.WebConnector.Api.Files
{
    [SupportedVersion(ApiVersion.v20120304, ApiVersion.v20160708)]
    internal class DeleteFile : WebOperationBase<object>
    {
        public string FileId { get; set; }

        public DeleteFile(string fileId)
        {
            FileId = fileId;
        }

        internal override object InvokeImpl()
        {
            if (FileId.IsBlank())
            {
                throw new HttpBadRequestException("Missing fileid parameter.");
            }
            Logger.Info("FileId = {0}", FileId);

            // ファイルが存在しなければ削除処理はスキップする
            try
            {
                // A not-found from either the id check or the delete lands in the catch below; any
                // other failure still propagates to the caller.
                IFileLogic fileLogic = LogicFactory.Get<IFileLogic>();
                fileLogic.ValidateFileId(FileId);

                fileLogic.DeleteFile(FileId);
            }
            catch (HttpFileIdNotFoundException)
            {
                // 何もしない
                // 204 を返す
            }
            HttpStatusCode = HttpStatusCode.NoContent;   // delete file は成功しても NoContent を返す仕様
            return null;
        }
    }
}
