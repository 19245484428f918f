/*
 * Manages per-ID working directories under the temp working directory taken from settings, where
 * each ID is a GUID string naming one subdirectory. CreateFileIdDirectory makes a new one,
 * ValidateFileId checks an ID's format and that its directory exists, and GetFileList flattens the
 * tree into an ordered list of files and directories with relative paths. DeleteFile walks that
 * list in reverse and then deletes recursively. GetFullPath maps a client path into the ID
 * directory and refuses results outside it. Every path passes through GetFileIdPath and
 * MapBackSlashToSlash, so prefix checks and relative paths all use forward slashes.
 */
using System;
using System.IO;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Responses.v20130406;
using File = System.IO.File;

namespace ZenvoNor.WebConnector.Logics
{
    public class FileLogic : LogicBase, IFileLogic
    {
        public DirectoryContents GetDirectoryContents(string fileId)
        {
            // MakeRelativePath cuts baseDir plus one separator off each enumerated path, so it
            // relies on those paths starting with baseDir exactly as passed in.
            var baseDir = GetFileIdPath(fileId);
            // Only files are listed here, at every depth; unlike GetFileList, directories get no
            // entries of their own.
            var contents =
                new DirectoryContents
                {
                    BaseFullPath = baseDir,
                    RelativeFilePathList =
                        Directory.EnumerateFiles(baseDir, "*", SearchOption.AllDirectories)
                            .Select(file => MakeRelativePath(baseDir, file))
                            .ToArray()
                };
            return contents;
        }

        public string CreateFileIdDirectory(out string fileId)
        {
            // Guid.ToString() gives the 36-character hyphenated form, which ValidateFileId later
            // parses back.
            fileId = Guid.NewGuid().ToString();
            var fileIdPath = GetFileIdPath(fileId);
            // CreateDirectory also creates the temp working directory if needed and does not fail
            // if the path already exists.
            Directory.CreateDirectory(fileIdPath);
            return fileIdPath;
        }

        public void DeleteFile(string fileId)
        {
            var fileIdPath = GetFileIdPath(fileId);
            Exception exceptionToThrow = null;

            // 子ファイル/ディレクトリを先に削除する
            // GetFileList で収集したファイルリストをつかって逆順で処理をする
            foreach (var file in GetFileList(fileId).Files.AsEnumerable().Reverse())
            {
                // GetFileList puts each directory before its contents, so reversing it removes
                // files and subdirectories before their parent. For example, [a.txt, d, d/b.txt,
                // d/e, d/e/c.txt] is handled as d/e/c.txt, d/e, d/b.txt, d, a.txt. A missing ID
                // directory makes GetFileList throw HttpFileIdNotFoundException before anything is
                // deleted.
                var path = Path.Combine(fileIdPath, file.Path).MapBackSlashToSlash();
                Logger.Info("Delete {0}: {1} ({2} bytes)", file.Type, path, file.Size);
                try
                {
                    // GetFileList only emits "file" or "directory", so every other entry is
                    // treated as a directory.
                    if (file.Type == "file")
                    {
                        File.Delete(path);
                    }
                    else
                    {
                        // The delete is non-recursive and fails on a non-empty directory; that
                        // error is recorded and the recursive delete below clears what is left.
                        Directory.Delete(path);
                    }
                }
                catch (DirectoryNotFoundException e)
                {
                    // Entries that are already gone are logged but not counted as failures.
                    Logger.Exception(e, "Directory not found. Ignored: {0}", path);
                }
                catch (Exception e)
                {
                    Logger.Exception(e, "Failed to delete {0}: {1}", file.Type, path);
                    // Only the first failure is kept; later ones are just logged, so every entry
                    // is still attempted.
                    if (exceptionToThrow == null)
                    {
                        exceptionToThrow = e;
                    }
                }
            }

            // ディレクトリが取得できなかったケースや、Directory.Delete() が途中で失敗してるケースもあるので、
            // 最後にディレクトリをまるごと削除するやつを実行して、つぶしてしまう。
            try
            {
                Logger.Info("Delete directory recursively: {0}", fileIdPath);
                // Passing true removes whatever the loop left behind, including the ID directory
                // itself.
                Directory.Delete(fileIdPath, true);
            }
            catch (DirectoryNotFoundException e)
            {
                Logger.Exception(e, "Directory not found. Ignored: {0}", fileIdPath);
            }
            catch (Exception e)
            {
                Logger.Exception(e, "Failed to delete directory recursively: {0}", fileIdPath);
                if (exceptionToThrow == null)
                {
                    exceptionToThrow = e;
                }
            }

            // エラーが有ったら中断する
            if (exceptionToThrow != null)
            {
                // Raised only after the recursive delete has also been tried, so a single failed
                // entry does not stop the cleanup.
                throw exceptionToThrow;
            }
        }

        public void ValidateFileId(string fileId)
        {
            // fileId がGUIDじゃなかったらアウトー
            try
            {
                // The Guid constructor throws on null or malformed text; both cases end up as
                // HttpInvalidFileIdException.
                var guid = new Guid(fileId);
            }
            catch (Exception)
            {
                throw new HttpInvalidFileIdException(fileId);
            }

            // 存在してなかったらアウトー
            var fileIdPath = GetFileIdPath(fileId);
            // A plain file with the ID's name counts as an invalid ID, not a missing one.
            if (File.Exists(fileIdPath))
            {
                Logger.Error("File ID directory not found, but found file: path={0}", fileIdPath);
                throw new HttpInvalidFileIdException(fileId);
            }

            if (!Directory.Exists(fileIdPath))
            {
                Logger.Error("File ID directory not found: path={0}", fileIdPath);
                throw new HttpFileIdNotFoundException(fileId);
            }
        }

        public FileList GetFileList(string fileId)
        {
            var fileIdPath = GetFileIdPath(fileId);
            var files = new Files();
            try
            {
                // Root files come first, then each directory in sorted order followed by its own
                // files. All paths are relative to fileIdPath.
                CollectFiles(files, fileIdPath, fileIdPath);
                // Sorting full paths puts a parent such as "x/d" before "x/d/e", which is the
                // order DeleteFile depends on.
                foreach (var dir in Directory.EnumerateDirectories(fileIdPath, "*", SearchOption.AllDirectories).OrderBy(e => e))
                {
                    files.Add(new Models.Responses.v20130406.File
                    {
                        Type = "directory",
                        Path = MakeRelativePath(fileIdPath, dir),
                        Size = 0
                    });
                    // CollectFiles reads one level only, so each file is listed once, under its
                    // own directory.
                    CollectFiles(files, dir, fileIdPath);
                }
            }
            catch (DirectoryNotFoundException e)
            {
                Logger.Exception(e, "Failed to walk File ID directory.");

                // ディレクトリたちは検証済なのでここで例外つかまった場合は Directory not found なはず
                throw new HttpFileIdNotFoundException(fileId);
            }
            return new FileList
            {
                FileID = fileId,
                Files = files
            };
        }

        internal void CollectFiles(Files r, string dir, string baseDir)
        {
            // Size is the file length in bytes, and files within one directory are sorted by full
            // path.
            foreach (var fileInfo in new DirectoryInfo(dir).EnumerateFiles("*", SearchOption.TopDirectoryOnly).OrderBy(e => e.FullName))
            {
                r.Add(new Models.Responses.v20130406.File
                {
                    Type = "file",
                    Path = MakeRelativePath(baseDir, fileInfo.FullName),
                    Size = fileInfo.Length
                });
            }
        }

        public string GetFullPath(string fileId, string file)
        {
            var fileIdPath = GetFileIdPath(fileId);
            // GetFullPath resolves ".." segments. With fileIdPath "/w/id", file "../x" becomes
            // "/w/x" and fails the check below, and an empty file gives "/w/id" itself, which also
            // fails.
            var fullPath = Path.GetFullPath(Path.Combine(fileIdPath, file)).MapBackSlashToSlash();

            // The trailing "/" stops a sibling such as "/w/id2/x" from matching the prefix
            // "/w/id".
            if (!fullPath.StartsWith(fileIdPath + "/"))
            {
                Logger.Warn("FullPath: {0}", fullPath);
                Logger.Warn("BaseDir: {0}", fileIdPath);
                throw new HttpInvalidFilePathException(fileId, file, "directory traversal");
            }

            return fullPath;
        }

        internal string GetFileIdPath(string fileId)
        {
            // The setting logic is looked up on every call rather than cached.
            var settingLogic = LogicFactory.Get<ISettingLogic>();
            return Path.Combine(settingLogic.GetTempWorkingDir(), fileId).MapBackSlashToSlash();
        }

        internal string MakeRelativePath(string parentDir, string file)
        {
            // The file path must begin with parentDir plus one separator, for example parentDir
            // "/w/id" and file "/w/id/d/a.txt" give "d/a.txt".
            return file.Substring(parentDir.Length + 1).MapBackSlashToSlash();
        }
    }
}
