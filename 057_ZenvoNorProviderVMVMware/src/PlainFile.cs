/*
 * Wraps a uniquely named temporary file that exists from construction until disposal. The
 * constructor creates the file through Path.GetTempFileName, readers and writers are opened on
 * that path on demand, and Dispose deletes it. Callers own the returned streams and should close
 * them before disposing, because an open handle can make the delete fail, and that failure is only
 * logged.
 */
using System;
using System.IO;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// 一時ファイルの作成・削除
    /// </summary>
    class PlainFile
        : IDisposable
    {
        /// <summary>
        /// ファイルパス
        /// </summary>
        internal readonly string FilePath;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal PlainFile()
        {
            FilePath = Path.GetTempFileName();
        }

        /// <summary>
        /// ファイルサイズ
        /// </summary>
        internal long Size
        {
            get
            {
                // A new FileInfo is read on each call, so the size reflects whatever has been
                // written and flushed so far.
                FileInfo fileInfo = new FileInfo(FilePath);
                return fileInfo.Length;
            }
        }

        internal StreamReader Read(string encoding = "UTF-8")
        {
            return new StreamReader(FilePath);
        }

        internal StreamWriter Write(string encoding = "UTF-8", string newLine = null)
        {
            if (newLine == null)
            {
                newLine = Environment.NewLine;
            }
            // With append false, any earlier content is truncated, so each call starts the file
            // from empty.
            return new StreamWriter(FilePath, append: false) { NewLine = newLine };
        }

        /// <summary>
        /// ファイルを削除
        /// </summary>
        public void Dispose()
        {
            try
            {
                File.Delete(FilePath);
            }
            catch (Exception e)
            {
                // A failure to delete is logged and swallowed, so disposal does not throw.
                Logger.Out.Trace1(e.Message);
            }
        }
    }
}
