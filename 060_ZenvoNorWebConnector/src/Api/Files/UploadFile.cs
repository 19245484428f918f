/*
 * Stores the request body as one file under a file id and returns that id's file list. InvokeImpl
 * requires a path, creates a new id when none is given, resolves the target path and requires a
 * Content-Length header. The free-space check runs before any directory is created, so an upload
 * that is too large leaves nothing behind. Missing parent directories are then created and
 * recorded, and SaveToFile copies the body; if copying fails, it hands that record to
 * CleanupInProcessFile so the partly written file and the new directories can be removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Http;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Responses.v20130406;
using ZenvoNor.WebConnector.Models.Validator;
using ZenvoNor.WebConnector.Utils;

namespace ZenvoNor.WebConnector.Api.Files
{
    [SupportedVersion(ApiVersion.v20130406, ApiVersion.v20160708)]
    internal class UploadFile : WebOperationBase<FileList>
    {
        public string FileId { get; set; }
        public string FilePath { get; set; }
        public Stream Request { get; set; }

        public UploadFile(string fileId, string filePath, Stream req)
        {
            FileId = fileId;
            FilePath = filePath;
            Request = req;
        }

        internal override FileList InvokeImpl()
        {
            if (FilePath.IsBlank())
            {
                throw new HttpBadRequestException("Missing file parameter.");
            }

            IFileLogic fileLogic = LogicFactory.Get<IFileLogic>();

            // FileId が指定されていない場合には新規に生成する。
            string newFileId = null;
            // A new id gets a fresh directory, and it is then validated just like an id that was
            // given.
            if (FileId.IsBlank())
            {
                fileLogic.CreateFileIdDirectory(out newFileId);
                FileId = newFileId;
            }
            Logger.Info("FileId = {0}{1}", FileId, (newFileId == null) ? "" : " (new)");
            Logger.Info("FilePath = {0}", FilePath);

            // FileId の存在確認
            fileLogic.ValidateFileId(FileId);

            // ファイル保存先フォルダのパスは外部に返さない。
            string outputPath = fileLogic.GetFullPath(FileId, FilePath);

            // ファイルサイズの計算
            long? contentLength = WcfUtils.GetContentLength();
            // Without a length, neither the free-space check nor the bounded request stream can
            // work, so the request is refused before anything is written.
            if (!contentLength.HasValue)
            {
                throw new HttpLengthRequiredException("missing Content-Length header");
            }

            // free space の確認
            EnsureFreeSpace(contentLength.Value, outputPath);

            // 親フォルダが存在しなければ作る
            IEnumerable<string> createdDirs = CreateParentDirectoryIfNeed(outputPath);

            // request を受けとって出力
            SaveToFile(Request, contentLength.Value, outputPath, createdDirs);

            return fileLogic.GetFileList(FileId);
        }

        /// <summary>
        /// Throws when the drive's free space plus the size of any file about to be overwritten is
        /// below the upload size. For example, 100 bytes free, an existing 50-byte file and a
        /// 120-byte upload give 150 &gt;= 120, so the check passes; with no existing file, 100 &lt;
        /// 120 fails. If drive info can't be obtained for the path root, the check is skipped and
        /// the upload goes ahead.
        /// </summary>
        internal void EnsureFreeSpace(long contentLength, string outputPath)
        {
            long length = 0;
            if (System.IO.File.Exists(outputPath))
            {
                // 更新時は既存ファイル分だけ使用容量が減る
                length = new System.IO.FileInfo(outputPath).Length;
                Logger.Info("Overwrite file: {0} ({1:#,0} bytes)", outputPath, length);
            }
            else
            {
                Logger.Info("Create new file: {0}", outputPath);
            }

            string driveRoot = Path.GetPathRoot(outputPath); // "C:\"
            DriveInfo drive = null;
            try
            {
                drive = new System.IO.DriveInfo(driveRoot);
            }
            catch (Exception ex)
            {
                Logger.Exception(ex, "Failed to get drive info: {0}. Ignored.", driveRoot);
                return;
            }

            // この時点では上書き分を足しておくのみ
            if (length == 0)
            {
                Logger.Info("Free space: {0:#,0} bytes, Content length {1:#,0} bytes",
                    drive.AvailableFreeSpace, contentLength);
            }
            else
            {
                Logger.Info("Free space: {0:#,0} + {1:#,0} = {2:#,0} bytes, Content length {3:#,0} bytes",
                    drive.AvailableFreeSpace, length, drive.AvailableFreeSpace + length, contentLength);
            }
            // The existing file's length is added because FileMode.Create in SaveToFile replaces
            // that file and frees its bytes.
            if (drive.AvailableFreeSpace + length < contentLength)
            {
                throw new HttpInternalServerErrorException("Insufficient Storage");
            }
        }

        /// <summary>
        /// Walks up recursively from the target path to the first existing ancestor and creates the
        /// missing directories from the top down, appending each one to r in creation order. For
        /// example, for a\b\c\f.txt with only a existing, it creates a\b and then a\b\c and returns
        /// [a\b, a\b\c]. An ancestor that is a file, or a directory that can't be created, fails
        /// the request as an invalid file path.
        /// </summary>
        internal IEnumerable<string> CreateParentDirectoryIfNeed(
            string outputPath, List<string> r = null)
        {
            if (r == null)
            {
                r = new List<string>();
            }

            string parent = Path.GetDirectoryName(outputPath);
            if (Directory.Exists(parent))
            {
                // 親ディレクトリあったので何もせず終了
                return r;
            }
            else if (System.IO.File.Exists(parent))
            {
                // 親ディレクトリがファイルだった
                Logger.Error("Parent directory is file: path={0} (parent dir={1})",
                    outputPath, parent);
                throw new HttpInvalidFilePathException(FileId, FilePath, "parent directory is file");
            }

            // 親ディレクトリをまず作る
            CreateParentDirectoryIfNeed(parent, r);

            Logger.Info("Create directory: {0}", parent);
            try
            {
                // This runs only after the recursive call has created every missing ancestor, so
                // each call here makes one level and r keeps parents before children.
                Directory.CreateDirectory(parent);
                // A directory is recorded only after it is created successfully, so cleanup never
                // deletes a directory this request did not make.
                r.Add(parent);
            }
            catch (Exception ex)
            {
                Logger.Exception(ex, "Failed to create parent directory: {0}", parent);
                throw new HttpInvalidFilePathException(FileId, FilePath, null);
            }
            return r;
        }

        /// <summary>
        /// Copies the request body to the target in chunks, through a request stream bounded by the
        /// declared length, and stops when a read returns zero or less. FileMode.Create truncates
        /// an existing file. On any failure the error is logged, cleanup runs, and the same
        /// exception is rethrown with its original stack.
        /// </summary>
        internal void SaveToFile(Stream req, long contentLength,
             string outputPath, IEnumerable<string> createdDirs)
        {
            bool opened = false;
            try
            {
                using (FileStream os = new FileStream(
                    outputPath, FileMode.Create, FileAccess.Write, FileShare.Write))
                {
                    Stream rs = new HttpRequestStream(Logger, req, contentLength);
                    // This is set only after the target is opened and the request stream is
                    // wrapped; cleanup uses it to tell a file this call truncated or created from
                    // one it never touched.
                    opened = true;

                    // Each read takes up to 64 * 1024 - 1 = 65,535 bytes.
                    int bufSize = 64 * 1024 - 1;
                    byte[] buf = new byte[bufSize];
                    while (true)
                    {
                        int sz = rs.Read(buf, 0, buf.Length);
                        if (sz <= 0)
                        {
                            break;
                        }
                        os.Write(buf, 0, sz);
                    }
                    os.Flush();
                }
                return;
            }
            catch (Exception ex)
            {
                Logger.Exception(ex, "Failed to save request stream to file: {0}", outputPath);

                // ファイルを書き込み中に書き込みに失敗した場合のクリーンアップ
                CleanupInProcessFile(outputPath, createdDirs, opened);
                throw;
            }
        }

        /// <summary>
        /// Undoes a failed upload as far as it can. When the target exists but was never opened, it
        /// returns at once and leaves the file, the directories and the id untouched. Otherwise an
        /// opened target is deleted, even one that existed before, because opening it truncated it,
        /// and the created directories are removed deepest first. Errors in either step are logged
        /// and swallowed, so the upload error is the one that gets rethrown.
        /// </summary>
        internal void CleanupInProcessFile(string outputPath,
            IEnumerable<string> createdDirs, bool opened)
        {
            // ファイルを書き込み中に書き込みに失敗した場合
            // ファイルが作成されていたら削除する
            // ファイルを作成したら削除する
            // ディレクトリを作成したら削除する (at reverse order)
            try
            {
                // ファイルが存在していてかつ、opened=true の場合のみ削除する
                // 失敗したときにファイルが存在していても、今回のリクエストで
                // 作ったものでなければ削除してはならない
                if (System.IO.File.Exists(outputPath))
                {
                    if (!opened)
                    {
                        return;
                    }
                    Logger.Info("Delete file in process of creation: {0}", outputPath);
                    System.IO.File.Delete(outputPath);
                }

                // Reverse order removes children before parents. Directory.Delete without
                // recursion fails on a non-empty directory, and that failure ends the loop through
                // the catch.
                foreach (string dir in createdDirs.Reverse())
                {
                    Logger.Info("Delete directory in process of creation: {0}", dir);
                    Directory.Delete(dir);
                }
            }
            catch (Exception ex)
            {
                Logger.Exception(ex, "Failed to delete in process file/directory: {0}", outputPath);
            }

            // Web API で空のディレクトリを指定することがあるので
            // create していたらそのディレクトリは消しておく
            // (他の API から見えると微妙なので)
            try
            {
                IFileLogic fileLogic = LogicFactory.Get<IFileLogic>();
                // This also runs when the first step failed. If the id now lists no files, the
                // whole id is removed, including an id this request created.
                if (fileLogic.GetFileList(FileId).Files.IsEmpty())
                {
                    fileLogic.DeleteFile(FileId);
                }
            }
            catch (Exception ex)
            {
                Logger.Exception(ex, "Failed to delete empty directories: {0}", outputPath);
            }
        }
    }
}
