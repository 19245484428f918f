/*
 * Static helpers for the Hyper-V provider. They list datastore files and directories, filtering by
 * extension, by the hidden attribute and, for Hyper-V configuration files, by GUID-shaped names.
 * They also check host versions, turn captured command output into exceptions or VMService
 * records, poll for file existence and locks, and dispose pending cluster event objects on a
 * background thread. The only shared state is the pair of constants for the file-lock timeout, so
 * the methods can be called in any order. Several of them block the calling thread with
 * Thread.Sleep or a semaphore wait.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.HyperV;
namespace ZenvoNor.Provider.VM.HyperV
{
    class HyperVUtility
    {
        /// <summary>
        /// Lists files under directoryFullPath whose extension matches one of fileExtensions, given
        /// without the leading dot and in any case; for example "vhdx" matches ".VHDX". Returns
        /// null rather than an empty list when the directory does not exist, so callers have to
        /// tell the two apart.
        /// </summary>
        internal static List<DatastoreFile> GetDirectFiles(string directoryFullPath, string[] fileExtensions, SearchOption searchOption, bool IncludeHidden)
        {
            List<DatastoreFile> files = new List<DatastoreFile>();
            DirectoryInfo info = new DirectoryInfo(directoryFullPath);
            if (info.Exists == false)
            {
                return null;
            }

            IEnumerable<FileInfo> targetFiles = null;
            try
            {
                targetFiles = info.EnumerateFiles("*", searchOption);
            }
            catch (Exception ex)
            {
                // Errors raised by the enumeration call are rethrown as the provider's
                // OperationException, carrying only the original message.
                throw new ZenvoNor.Provider.OperationException(ex.Message);
            }

            if (targetFiles != null)
            {
                foreach (FileInfo file in targetFiles)
                {
                    if (IncludeHidden || (file.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
                    {
                        var tempextensions = new List<string>(fileExtensions);
                        if ((tempextensions).Exists(item => string.Format(".{0}", item).Equals(file.Extension, StringComparison.OrdinalIgnoreCase)))
                        {
                            // Hyper-V configuration and runtime-state files are kept only when the
                            // name without its extension is a GUID. A file named notes.xml is
                            // skipped, while a GUID-named .vmcx file is listed.
                            if (IsHyperVFileExtension(file.Extension))
                            {
                                if (IsGuidFileName(file.Name) == false)
                                    continue;
                            }

                            files.Add(Converter.ToDatastoreFile(file));
                        }
                    }
                }
            }

            return files;
        }

        /// <summary>
        /// Recognises .xml, .vmcx and .vmrs, with the dot and ignoring case, which matches the form
        /// FileInfo.Extension returns.
        /// </summary>
        internal static Boolean IsHyperVFileExtension(string fileExtension)
        {
            if (fileExtension.Equals(".xml", StringComparison.OrdinalIgnoreCase))
                return true;

            if (fileExtension.Equals(".vmcx", StringComparison.OrdinalIgnoreCase))
                return true;

            if (fileExtension.Equals(".vmrs", StringComparison.OrdinalIgnoreCase))
                return true;

            return false;
        }


        /// <summary>
        /// Follows the same contract as GetDirectFiles, but for directories: it returns null for a
        /// missing root, throws OperationException when the enumeration call fails, and drops
        /// hidden entries unless IsIncludeHidden is true.
        /// </summary>
        internal static List<DatastoreFile> GetDirectDirectories(string directoryFullPath, SearchOption searchOption, bool IsIncludeHidden)
        {
            List<DatastoreFile> directories = new List<DatastoreFile>();
            DirectoryInfo info = new DirectoryInfo(directoryFullPath);
            if (info.Exists == false)
            {
                return null;
            }

            IEnumerable<DirectoryInfo> targetDirectories = null;
            try
            {
                targetDirectories = info.EnumerateDirectories("*", searchOption);
            }
            catch (Exception ex)
            {
                throw new ZenvoNor.Provider.OperationException(ex.Message);
            }

            if (targetDirectories != null)
            {
                foreach (DirectoryInfo directory in targetDirectories)
                {
                    if (IsIncludeHidden || (directory.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
                    {
                        directories.Add(Converter.ToDatastoreFile(directory));
                    }
                }
            }

            return directories;
        }

        /// <summary>
        /// Accepts only names whose part before the last extension is exactly 8-4-4-4-12
        /// hexadecimal digits. Braces, spaces or extra characters make the match fail.
        /// </summary>
        internal static bool IsGuidFileName(string fileName)
        {
            string format = "^[\\da-f]{8}-([\\da-f]{4}-){3}[\\da-f]{12}$";

            string body = Path.GetFileNameWithoutExtension(fileName);

            return Regex.IsMatch(body, format, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// True for versions 6.2 and above; "6.3.9600" passes and "6.1.7601" fails. The string must
        /// parse as a Version, otherwise the constructor throws.
        /// </summary>
        internal static bool IsLastWindows2012(string version)
        {
            var left = new Version(version);
            var right = new Version(6, 2);
            return left.CompareTo(right) >= 0;
        }

        /// <summary>
        /// Same comparison against 10.0, so "10.0.14393" passes and "6.3.9600" fails.
        /// </summary>
        internal static bool IsLastWindows2016(string version)
        {
            var left = new Version(version);
            var right = new Version(10, 0);
            return left.CompareTo(right) >= 0;
        }

        /// <summary>
        /// Blocks for up to scope.SemaphoreTimeout. On success the caller holds one slot and has to
        /// release it. On timeout nothing is acquired and a TimeoutException is thrown.
        /// </summary>
        internal static void WaitForSemaphore(SemaphoreSlim semaphore, HyperVScope scope)
        {
            var timeout = scope.SemaphoreTimeout;
            if (!semaphore.Wait(timeout))
            {
                // セマフォの取得に失敗した場合は、例外をスロー
                Logger.Error.Log("Semaphore timeout.");
                throw new TimeoutException(Resources.MSG_SEMAPHORE_TIMEOUT);
            }
        }

        /// <summary>
        /// Treats a partition as usable only when it is present and has a non-blank Name.
        /// </summary>
        internal static bool CheckDiskPartition(DiskPartition disk)
        {
            if (disk == null || string.IsNullOrWhiteSpace(disk.Name))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// クラスタに対してクリア対象のイベント待ちクエリを
        /// クリアするための処理を行うスレッドを起動する
        /// </summary>
        internal static void ClearWaitingEventsFromCluster(string masterNode)
        {
            // The work runs on a background thread so the caller is not blocked and the thread
            // does not keep the process alive. A failure to start is only logged as a warning and
            // not rethrown.
            Thread th = null;
            try
            {
                th = new Thread(ClearWaitingEvents);
                th.IsBackground = true;
                th.Start(masterNode);
                Logger.Trace.Log("Started clearing events thread. Cluster:{0}, Thread state:{1}", masterNode, th.ThreadState);
            }
            catch (Exception e)
            {
                Logger.Warning.Log("Clearing events thread didn't start for Cluster({0}). cause:{1}", masterNode, e.ToString());
            }
        }

        /// <summary>
        /// クラスタに対してクリア対象のイベント待ちクエリを
        /// クリアするための処理
        /// </summary>
        private static void ClearWaitingEvents(object masterNode)
        {
            // Every exception is caught and logged here, because an unhandled exception on this
            // thread would end the process.
            try
            {
                List<System.Management.ManagementBaseObject> events = HyperVEventManager.GetDisposeEventsByManager((string)masterNode);

                if (events == null || events.Count == 0)
                {
                    return;
                }

                Logger.Debug.Log("{0} event objects will be disposed.", events.Count);

                foreach (var ev in events)
                {
                    // If one Dispose call throws, the loop stops there and the exception is logged
                    // at debug level.
                    ev.Dispose();
                }

                Logger.Debug.Log("Event objects disposing is complete.");
            }
            catch (Exception e)
            {
                Logger.Debug.Log("Exception is occured when cleared event. Exception:{0}", e.ToString());
            }
        }

        /// <summary>
        /// A relative path is first resolved against the current directory. Any result starting
        /// with two backslashes, which is the UNC form, is treated as SMB.
        /// </summary>
        internal static bool IsSMB(string path)
        {
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith("\\\\");
        }

        /// <summary>
        ///  Networkオブジェクトから送信用のTrafficShapingPolicyモデルを取得
        /// </summary>
        internal static TrafficShapingPolicy GetOutTrafficShapingPolicy(NetworkProfile net)
        {
            if (net != null)
            {
                if (net.TrafficShapingPolicies != null)
                {
                    foreach (var tsp in net.TrafficShapingPolicies)
                    {
                        if (TrafficShapingType.Out.Equals(tsp.Type))
                        {
                            return tsp;
                        }
                    }
                }
                else
                {
                    Logger.Debug.Log("The NetworkProfile's TrafficShapingPolicies collection is null.");
                }
            }
            else
            {
                Logger.Debug.Log("The NetworkProfile is null.");
            }

            // 帯域幅制限のないNetworkProfileが渡された場合はnullを返却
            Logger.Debug.Log("The out TrafficShapingPolicy is not set.");
            return null;
        }

        /// <summary>
        /// ファイル名がGUIDフォーマットかチェックする
        /// 拡張子が無い場合もチェック可能に変更
        /// </summary>
        internal static bool CheckFileNameGuid(string fileName)
        {
            // 拡張子除去
            string nameWk = GetFileNameNoExtension(fileName) ?? fileName;
            // GUIDチェック
            string pattern = @"(\d|\D){8}(-(\d|\D){4}){3}-(\d|\D){12}";
            // (\d|\D) matches any character and the pattern is not anchored, so any name that
            // contains 8, 4, 4, 4 and 12 characters joined by hyphens passes. For example,
            // "abcdefgh-ijkl-mnop-qrst-uvwxyz123456" passes.
            if (nameWk != null && Regex.Match(nameWk, pattern).Success)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ファイル名（FileInfo.Nameから取得する想定)から拡張子を除いた名前を取得
        /// ファイル名に"."が含まれない場合はnullを返す。
        /// </summary>
        internal static string GetFileNameNoExtension(string fileName)
        {
            var nameArr = fileName.Split(new string[] { "." },
                                              StringSplitOptions.RemoveEmptyEntries);
            if (nameArr.Length > 1)
            {
                nameArr[nameArr.Length - 1] = "";
                return string.Join("", nameArr);
            }
            return null;
        }

        /// <summary>
        /// StdErr配列チェック用のメソッド.
        /// StdErrに何か返ってきた場合は例外を送出する.
        /// </summary>
        internal static void AnalyzeStdErr(string[] stdErr)
        {
            // Blank lines are ignored and the remaining lines are joined with a trailing space
            // each, so output made only of empty strings does not throw.
            if (stdErr.Length > 0)
            {
                List<string> items = stdErr.Where(s => !s.Equals("")).ToList();
                string message = "";
                foreach (string item in items)
                {
                    // 不要な改行を削除
                    message += item + " ";
                }
                if (!string.IsNullOrEmpty(message))
                {
                    throw new ZenvoNor.Provider.OperationException(message);
                }
            }
        }

        /// <summary>
        /// サービス情報取得用データを解析する
        /// </summary>
        internal static VMService AnalyzeServiceStdOutput(string[] stdOutput, int cols, HyperVVM vm, OsServiceSetting ser)
        {
            List<string> items = stdOutput.Where(s => !s.Equals("")).ToList();

            var service = new VMService();

            VMService target = null;

            for (int index = 0; index < items.Count; index++)
            {
                var item = items[index];

                // Only the text between the first and second '=' is used as the value.
                // Unrecognised keys are ignored but still count toward the cols lines of a record.
                var eqPos = item.Split('=');

                switch (eqPos[0])
                {
                    case "DisplayName":
                        service.DisplayName = eqPos[1];
                        break;
                    case "Name":
                        service.Name = eqPos[1];
                        break;
                    case "StartMode":
                        service.StartMode = eqPos[1];
                        break;
                    case "State":
                        service.State = eqPos[1];
                        break;
                    case "DelayedAutoStart":
                        // Convert.ToBoolean accepts only "True" or "False" text, ignoring case,
                        // and throws FormatException for anything else.
                        service.DelayedAutoStart = Convert.ToBoolean(eqPos[1]);
                        break;
                    default:
                        break;
                }

                // Trailing lines that do not complete a full group of cols are never added or
                // returned.
                if ((index + 1) % cols == 0)
                {
                    if (ser == null)
                    {
                        vm.ServicesList.Add(service);
                        service = new VMService();
                    }
                    else if (ser.Name.Equals(service.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        target = service;
                    }
                    service = new VMService();
                }
            }

            Logger.Debug.Log("VM:{0} IP:{1} Services Count:{2}", vm.ElementName, vm.PriorityIP, vm.ServicesList.Count);

            return target;
        }


        /// <summary>
        /// Registry value name and default, in seconds, for how long IsFileInUse keeps retrying.
        /// </summary>
        static readonly String KEY_WAIT_FILE_TIMEOUT = "WaitFileTimeout";
        static readonly int defaultWaitFileTimeout = 90;

        /// <summary>
        /// Sleeps one second before the first check, then checks up to five more times one second
        /// apart. A call therefore blocks the thread for at least one and at most about six
        /// seconds.
        /// </summary>
        internal static Boolean IsFileExists(String path)
        {
            Thread.Sleep(1000);
            var result = System.IO.File.Exists(path);
            if (!result)
            {
                for (int i = 1; i < 6; i++)
                {
                    Thread.Sleep(1000);
                    result = System.IO.File.Exists(path);
                    if (result)
                        break;
                }
            }
            Logger.Debug.Log("File isExists: {0}", result);
            return result;
        }

        internal static Boolean IsFileInUse(String path)
        {
            // Starts as true, so a file that does not appear within IsFileExists' wait is reported
            // as in use.
            Boolean result = true;
            System.IO.FileStream fs = null;
            DateTime dt = DateTime.Now;
            //ファイルの存在を確認
            if (IsFileExists(path))
            {
                // The timeout is read from the registry again on every pass and defaults to 90
                // seconds. With a 3-second pause after each failed open, that allows roughly 30
                // attempts at the default.
                while (DateTime.Now.Subtract(dt).TotalSeconds < HyperVScope.GetIntFromRegistry(KEY_WAIT_FILE_TIMEOUT, defaultWaitFileTimeout))
                {
                    try
                    {
                        // A successful read-only open, closed at once in finally, is taken to mean
                        // no other process holds the file. Any IOException counts as still in use.
                        fs = System.IO.File.Open(path,System.IO.FileMode.Open,System.IO.FileAccess.Read);
                        result = false;
                        break;
                    }
                    catch (System.IO.IOException)
                    {
                        result = true;
                        Thread.Sleep(3000);
                    }
                    finally
                    {
                        if (fs != null)
                            fs.Close();
                    }
                }
            }
            Logger.Debug.Log("File is InUse: {0}", result);
            return result;
        }
    }
}
