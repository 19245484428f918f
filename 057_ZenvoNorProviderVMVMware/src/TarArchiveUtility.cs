/*
 * Creates and extracts tar archives with SharpZipLib and reports which entries were handled. Each
 * public method checks its paths first. A private overload then opens the streams and hooks
 * ProgressMessageEvent, so that every reported entry adds its bare file name to a result list,
 * returned as an array. Archives are written flat, with entries named by file name alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ICSharpCode.SharpZipLib.Tar;

/// <summary>
/// SharpZipLibを使用したtarアーカイブ作成/解凍処理
/// </summary>
namespace ZenvoNor.Provider.VM.VMware
{
    class TarArchiveUtility
    {
        /// <summary>
        /// tarアーカイブファイルを解凍する
        /// </summary>
        /// <param name="tarArchiveFilePath">解凍対象のtarアーカイブフルパス</param>
        /// <param name="extractFolderPath">解凍したファイルを配置するフルパス</param>
        /// <exception cref="System.IO.FileNotFoundException">入力アーカイブが存在しない場合の例外</exception>
        /// <exception cref="System.IO.DirectoryNotFoundException">解凍先フォルダが存在しない場合の例外</exception>
        /// <returns>解凍したファイルパスの配列リスト</returns>
        public static string[] Extract(string tarArchiveFilePath, string extractFolderPath)
        {
            // Both checks throw before any stream is opened, so a missing archive or folder leaves
            // nothing written.
            if (!File.Exists(tarArchiveFilePath))
            {
                throw new System.IO.FileNotFoundException(tarArchiveFilePath);
            }

            if (!Directory.Exists(extractFolderPath))
            {
                throw new System.IO.DirectoryNotFoundException(extractFolderPath);
            }

            List<string> resultFileName = new List<string>();

            // Results hold file names only, with directories stripped, so entries from different
            // folders can yield the same name twice.
            Extract(tarArchiveFilePath, extractFolderPath, resultFileName);

            return resultFileName.ToArray();
        }


        /// <summary>
        /// 入力ファイル群をtar形式にアーカイブする
        /// </summary>
        /// <param name="targetFilePaths">アーカイブするファイルの配列</param>
        /// <param name="archiveFilePath">出力先アーカイブのフルパス</param>
        /// <exception cref="System.IO.FileNotFoundException">アーカイブ対象が存在しない場合の例外</exception>
        /// <exception cref="System.ArgumentException">出力先アーカイブが既に存在する場合の例外</exception>
        /// <returns>アーカイブしたファイル名の配列</returns>
        public static string[] Archive(string [] targetFilePaths, string archiveFilePath)
        {
            if (targetFilePaths == null)
            {
                // A null input returns null rather than an empty array and creates no archive. An
                // empty array passes the checks and produces an empty archive with an empty
                // result.
                return null;
            }

            //アーカイブ対象が存在しない場合は例外
            foreach (string filepath in targetFilePaths)
            {
                // Every input is checked before the archive is created, so one missing file means
                // no output at all.
                if (!File.Exists(filepath))
                {
                    throw new System.IO.FileNotFoundException(filepath);
                }
            }

            //出力先ファイルが存在する場合は例外
            if (File.Exists(archiveFilePath))
            {
                // Refusing an existing path keeps File.Create below from overwriting it.
                throw new System.ArgumentException(archiveFilePath);
            }

            List<string> resultFileName = new List<string>();

            Archive(targetFilePaths, archiveFilePath, resultFileName);

            return resultFileName.ToArray();
        }

        /// <summary>
        /// アーカイブファイルを解凍する
        /// </summary>
        /// <param name="tarArchiveFilePath">解凍対象のtarアーカイブフルパス</param>
        /// <param name="extractFolderPath">解凍したファイルを配置するフォルダ</param>
        /// <param name="resultFileName">出力結果</param>
        private static void Extract(string tarArchiveFilePath, string extractFolderPath, List<string> resultFileName)
        {
            // The nested using blocks dispose both the archive and the stream even if extraction
            // throws.
            using (FileStream fs = File.OpenRead(tarArchiveFilePath))
            using (TarArchive tarArchive = TarArchive.CreateInputTarArchive(fs))
            {
                //解凍処理中にイベント発行可能なので、展開したファイルのリストを通知する
                tarArchive.ProgressMessageEvent += delegate(TarArchive archive, TarEntry entry, string message)
                {
                    // Entries with null or blank names are skipped; for example, an entry named
                    // logs/a.vmx is recorded as a.vmx.
                    if (entry != null && !String.IsNullOrWhiteSpace(entry.Name))
                    {
                        string filename = Path.GetFileName(entry.Name);
                        resultFileName.Add(filename);
                    }
                };

                // Each entry is written under extractFolderPath.
                tarArchive.ExtractContents(extractFolderPath);
            }
        }

        /// <summary>
        /// tarアーカイブ処理
        /// </summary>
        /// <param name="targetFilePaths">アーカイブするファイルの配列</param>
        /// <param name="archiveFilePath">出力先アーカイブのフルパス</param>
        /// <param name="resultFileName">出力結果</param>
        private static void Archive(string [] targetFilePaths, string archiveFilePath, List<string> resultFileName)
        {
            // RootPath is the archive's own folder, written with forward slashes.
            string rootPath = Path.GetDirectoryName(archiveFilePath).Replace(System.IO.Path.DirectorySeparatorChar, '/');
            using (FileStream fsOutput = File.Create(archiveFilePath))
            using (TarArchive tarArchive = TarArchive.CreateOutputTarArchive(fsOutput))
            {
                tarArchive.RootPath = rootPath;

                //アーカイブ処理中にイベント発行可能なので、アーカイブされたリストを通知する
                tarArchive.ProgressMessageEvent += delegate(TarArchive archive, TarEntry entry, string message)
                {
                    if (entry != null && !String.IsNullOrWhiteSpace(entry.Name))
                    {
                        string filename = Path.GetFileName(entry.Name);
                        resultFileName.Add(filename);
                    }
                };

                foreach (string filepath in targetFilePaths)
                {
                    TarEntry tarEntry = TarEntry.CreateEntryFromFile(filepath);
                    // The entry name is overwritten with the bare file name. For example,
                    // C:\work\a.vmx is stored as a.vmx, and two inputs with the same file name
                    // give duplicate entries.
                    tarEntry.Name = Path.GetFileName(filepath);
                    // The true argument lets WriteEntry recurse into the entry.
                    tarArchive.WriteEntry(tarEntry, true);
                }
            }
        }
    }
}
