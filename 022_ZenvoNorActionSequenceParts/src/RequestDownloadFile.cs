/*
 * Registers a download request as a sequence part. It takes a transfer ticket and a
 * DirectoryContents listing, builds transfer info that points at a temporary working directory
 * derived from the ticket, stores it through the base class repository, and then creates that
 * directory.
 */
using System.IO;
using System.Security.Permissions;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// ダウンロードリクエストの作成する処理。
    /// </summary>
    
    [Accessible]
    public class RequestDownloadFile : FileTransferBase
    {
        /// <summary>
        /// ファイルの一覧
        /// </summary>
        public const string CONTENTS = "contents";

        /// <summary>
        /// Reads the parameter with as, so a value of another type shows up as null and is caught
        /// by validation.
        /// </summary>
        DirectoryContents contents { get { return PartsParams[CONTENTS] as DirectoryContents; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RequestDownloadFile()
        {
            // Declares the ticket and contents keys with the types expected for them.
            ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, System.Type>(TICKET, typeof(string)));
            ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, System.Type>(CONTENTS, typeof(DirectoryContents)));
            
            PartsDescription = Resource.RequestDownloadFile_PartsDescription;
            PartsParamsDescription.Add(TICKET, new ParamsDescription(Resource.RequestDownloadFile_Param_Ticket, ParamsDescription.UseageKind.Option));
            PartsParamsDescription.Add(CONTENTS, new ParamsDescription(Resource.RequestDownloadFile_Param_Contents));
        }

        /// <summary>
        /// 処理
        /// </summary>
        public override void Invoke()
        {
            ValidateParameter();

            string workingDir = GetTempWorkingDir(ticket);

            // Copies only the base path and the relative path list into a new DirectoryContents
            // before handing it on.
            DirectoryContents dirContents = new DirectoryContents()
            {
                BaseFullPath = contents.BaseFullPath,
                RelativeFilePathList = contents.RelativeFilePathList
            };

            CreateTransferInfo(dirContents, workingDir);
            AddTransferInfoToRepository(Resource.RequestDownloadFile_Param_Ticket);

            // The directory is created after the transfer info is registered; CreateDirectory does
            // nothing if it already exists.
            Directory.CreateDirectory(workingDir);
        }


        /// <summary>
        /// パラメータの検証
        /// </summary>
        private void ValidateParameter()
        {
            CheckParameterIsNotNull(ticket, Resource.Part_FileTransferTicket);
            CheckParameterIsNotNull(contents, Resource.Part_Contents);
        }
    }

}
