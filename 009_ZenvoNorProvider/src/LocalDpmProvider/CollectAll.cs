/*
 * Synchronises the configuration database with two local folders: batch scripts in the script
 * folder and deploy files in the deploy folder. Worker runs Collect and then CollectFile, and each
 * opens its own transaction in the shared session field. Each pass lists the folder, loads the
 * matching scenarios and reserves them for the local provider. Only if every reservation succeeds
 * does it first flag or remove scenarios whose file is gone, and then revive or add scenarios for
 * the files it found. File modification times are kept as whole seconds since the Unix epoch and
 * turned back into image creation times, and the helper methods depend on session being open while
 * they run.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider.DpmProvider;
using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.Provider.LocalDpmProvider
{
    using Encoding = System.Text.Encoding;
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using Resources = ZenvoNor.Provider.DpmProvider.Resources;
    /// <summary>
    /// Collection operation run on a worker thread through OperationBase; the base is built with
    /// null and true, whose meaning lies in OperationBase.
    /// </summary>
    public class CollectAll : OperationBase, ICollectAll
    {
        private const int maxPathLength = 256;
        private const long maxFileSize = 10485760;
        /// <summary>
        /// Transaction of the pass in progress. Collect and CollectFile each assign it in their
        /// using statement, and every DAO lookup in the helpers goes through it, so the helpers
        /// only work while one of those blocks is open.
        /// </summary>
        private Transaction session;
        /// <summary>
        /// Ticks per second (a DateTime tick is 100 ns), used to turn stored second counts back
        /// into DateTime ticks; for example 90 seconds become 900,000,000 ticks.
        /// </summary>
        private int DateBase = 10000000;                                        //ラベル時間調整用係数。

        /// <summary>
        /// Constructer
        /// </summary>
        public CollectAll()
            : base(null, true)
        {
        }

        /// <summary>
        /// The worker thread starting point.
        /// </summary>
        protected override void Worker()
        {
            string className = Utility.GetClassName();
            try
            {
                DpmProviderLog.Begin(DpmProviderLog.FunctionType.COLLECT, className);
                // Script collection runs before deploy-file collection; an exception in Collect
                // skips CollectFile and the End log entry.
                Collect();
                CollectFile();
                DpmProviderLog.End(DpmProviderLog.FunctionType.COLLECT, className);
            }
            catch (System.Threading.ThreadAbortException e)
            {
                // A thread abort counts as cancellation: the operation is reported complete with
                // true and null, the user is told it was cancelled, and the exception is only
                // logged here.
                OperationCompleted(true, null);
                NotifyMessage(Resources.PVM_DPM_OPERATION_CANCELED);
                DpmProviderLog.Exception(DpmProviderLog.FunctionType.COLLECT, e, className);
            }
            catch (Exception e)
            {
                // Any other failure is logged and rethrown with its stack trace kept, so the
                // caller still sees it.
                DpmProviderLog.Exception(DpmProviderLog.FunctionType.COLLECT, e, className);
                throw;
            }
        }

        /// <summary>
        /// Script pass: lists the .bat files, loads the candidate scenarios and applies the
        /// differences inside one transaction, which is committed only when no exception escapes.
        /// Commit also runs after UpdateLocalScriptFiles returns early, and in that case no
        /// scenario changes were made through the session.
        /// </summary>
        internal void Collect()
        {
            List<localScriptData> localScriptNames;
            List<Scenario> scenarios;

            // Assigning the field inside using makes the transaction visible to the helpers and
            // disposes it when the block ends, whether or not it was committed.
            using (session = Cmdb.Default.GetTransaction())
            {
                localScriptNames = GetLocalScriptFileNames(DpmProviderSetting.ScriptFolder);
                scenarios = GetScenarios();
                UpdateLocalScriptFiles(localScriptNames, scenarios);
                session.Commit();
            }
        }

        /// <summary>
        /// Reserves every scenario under the local provider's name before touching any of them. If
        /// a single reservation fails, the method returns without changes: with three scenarios and
        /// the second already held, nothing is deleted or created.
        /// </summary>
        private void UpdateLocalScriptFiles(List<localScriptData> localScriptNames, List<Scenario> scenarios)
        {
            Reservation reservation = new Reservation(MappedFileMode.Partial);
            try
            {
                foreach (Scenario scenario in scenarios)
                {
                    Model.Reservation target = new Model.Reservation(scenario.Identifier, LocalProvider.ProviderName);
                    if (reservation.TryCreate(target) == false)
                    {
                        return;
                    }
                }
                // Scenarios without a file are flagged or removed first, and CreateScriptFiles
                // then handles every file. Both methods use the same name rule, so a scenario
                // removed here never has a file for CreateScriptFiles to match.
                DeleteScriptFiles(localScriptNames, scenarios);
                CreateScriptFiles(localScriptNames, scenarios);
            }
            finally
            {
                // Runs after an early return or an exception as well, asking to delete every
                // reservation under the provider name and then disposing the Reservation object.
                reservation.DeleteAll(LocalProvider.ProviderName);
                reservation.Dispose();
            }
        }

        /// <summary>
        /// Create Local-Script.
        /// </summary>
        private void CreateScriptFiles(List<localScriptData> localScriptNames, List<Scenario> scenarios)
        {
            Utility.GetMethodName();
            DpmProviderLog.Begin(DpmProviderLog.FunctionType.COLLECT, "CreateScriptFiles");

            ConfigurationManagement.Dao.Scenario daoScenario = session.GetDao<ConfigurationManagement.Dao.Scenario>();
            ConfigurationManagement.Dao.ScenarioImage daoScenarioImage = session.GetDao<ConfigurationManagement.Dao.ScenarioImage>();

            // Each file is paired with the scenario whose ManagedName, up to the first '/', equals
            // the file name without extension. "backup.bat" matches both "backup" and
            // "backup/<localhost>"; when several scenarios qualify, Find returns the first.
            foreach (localScriptData data in localScriptNames)
            {
                Scenario scenario = scenarios.Find(delegate(Scenario scn)
                                                { return Path.GetFileNameWithoutExtension(data.filename) == scn.ManagedName.Split('/')[0]; });

                if (scenario != null)
                {
                    // A file that exists again clears a DeletePending flag set by an earlier pass,
                    // leaving the other sub-status bits intact.
                    if ((scenario.ManagedSubStatus & ZenvoNor.ManagedSubStatus.DeletePending) != 0)
                    {
                        scenario.ManagedSubStatus = scenario.ManagedSubStatus & (~ZenvoNor.ManagedSubStatus.DeletePending);
                        DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, string.Format("Scenario({0}) ManagedSubStatus.DeletePending Off", scenario.Name ?? "null"), "CreateScriptFiles");
                        daoScenario.Update(scenario);
                    }

                    #region Add property and design to old data.
                    // Scenarios of the older Script type become Generic, Standalone and without
                    // policy, and each of their images is rewritten with the file's stem,
                    // modification time, owning scenario and generation 1. When several images
                    // exist, ScenarioImageId ends up pointing at the last one enumerated. Because
                    // TargetScope is set to Standalone here, the TargetScope check below does
                    // nothing for the same scenario.
                    if (scenario.Type == ZenvoNor.ScenarioType.Script)
                    {
                        DpmProviderLog.Information(DpmProviderLog.FunctionType.COLLECT,
                            "find old script:" + scenario.ManagedName, "CreateScriptFiles");
                        scenario.Type = ScenarioType.Generic;
                        scenario.TargetScope = TargetScope.Standalone;
                        scenario.ScenarioPolicy = ScenarioPolicy.None;
                        foreach (var key in daoScenarioImage.Enumerate(scenario))
                        {
                            scenario.ScenarioImageId = key.Identifier;
                            key.Name = Path.GetFileNameWithoutExtension(data.filename);
                            // The stored seconds are turned into ticks and added to the epoch: a
                            // date of 60 gives the epoch plus one minute. The resulting DateTime
                            // has unspecified kind.
                            key.CreateTime = new DateTime((long)data.date * DateBase + new DateTime(1970, 1, 1, 0, 0, 0).Ticks);
                            key.ScenarioId = scenario.Identifier;
                            key.GenerationNumber = 1;
                            daoScenarioImage.Update(key);
                        }
                        daoScenario.Update(scenario);
                    }
                    // Scenarios still at TargetScope None get the same defaults and image rewrite,
                    // but keep their Type.
                    if (scenario.TargetScope == TargetScope.None)
                    {
                        DpmProviderLog.Information(DpmProviderLog.FunctionType.COLLECT,
                            "TargetScope is unknown:" + scenario.ManagedName, "CreateScriptFiles");
                        scenario.TargetScope = TargetScope.Standalone;
                        scenario.ScenarioPolicy = ScenarioPolicy.None;
                        foreach (var key in daoScenarioImage.Enumerate(scenario))
                        {
                            scenario.ScenarioImageId = key.Identifier;
                            key.Name = Path.GetFileNameWithoutExtension(data.filename);
                            key.CreateTime = new DateTime((long)data.date * DateBase + new DateTime(1970, 1, 1, 0, 0, 0).Ticks);
                            key.ScenarioId = scenario.Identifier;
                            key.GenerationNumber = 1;
                            daoScenarioImage.Update(key);
                        }
                        daoScenario.Update(scenario);
                        DpmProviderLog.Information(DpmProviderLog.FunctionType.COLLECT,
                            "update script:" + scenario.ManagedName, "CreateScriptFiles");
                    }
                    #endregion

                }
                else
                {
                    // No scenario matched, so a new managed Generic scenario is added. ManagedName
                    // is the bare stem ("backup"), while Name carries the "/<localhost>" suffix
                    // built in GetLocalScriptFileNames.
                    Scenario newScenario = new Scenario();
                    newScenario.ManagedName = Path.GetFileNameWithoutExtension(data.filename);
                    newScenario.Name = data.name;
                    newScenario.Type = ScenarioType.Generic;
                    newScenario.TargetScope = TargetScope.Standalone;
                    newScenario.ScenarioPolicy = ScenarioPolicy.None;
                    newScenario.ManagedStatus = ManagedStatus.Managed;
                    newScenario.ManagedSubStatus = ZenvoNor.ManagedSubStatus.Managed;
                    //取得したスクリプトの作成時刻を反映する。
                    daoScenario.Create(newScenario);

                    // The image needs newScenario.Identifier, which is read after Create, and the
                    // scenario is then updated with the image's Identifier, so these steps must
                    // stay in this order.
                    ScenarioImage newScenarioImage = new ScenarioImage();
                    newScenarioImage.ScenarioId = newScenario.Identifier;
                    newScenarioImage.CreateTime = new DateTime((long)data.date * DateBase + new DateTime(1970, 1, 1, 0, 0, 0).Ticks);
                    newScenarioImage.Name = Path.GetFileNameWithoutExtension(data.filename);
                    newScenarioImage.GenerationNumber = 1;
                    daoScenarioImage.Create(newScenarioImage);

                    newScenario.ScenarioImageId = newScenarioImage.Identifier;
                    daoScenario.Update(newScenario);
                    DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, "add script:" + newScenario.ManagedName, "CreateScriptFiles");
                }
            }
            DpmProviderLog.End(DpmProviderLog.FunctionType.COLLECT, "CreateScriptFiles");
        }

        /// <summary>
        /// Delete Local-Script.
        /// </summary>
        private void DeleteScriptFiles(List<localScriptData> localScriptNames, List<Scenario> scenarios)
        {
            Utility.GetMethodName();
            // Every loaded scenario is looked up among the files by the same stem rule as
            // CreateScriptFiles; only scenarios with no file are touched.
            foreach (Scenario scenario in scenarios)
            {
                localScriptData localScript = localScriptNames.Find(delegate(localScriptData dt)
                { return Path.GetFileNameWithoutExtension(dt.filename) == scenario.ManagedName.Split('/')[0]; });

                if (localScript == null)
                {
                    ConfigurationManagement.Dao.Scenario daoScenario = session.GetDao<ConfigurationManagement.Dao.Scenario>();
                    // A scenario the DAO reports as managed is not deleted but flagged
                    // DeletePending. The flag is set only once, so later passes issue no repeated
                    // updates, and CreateScriptFiles clears it if the file returns.
                    if (daoScenario.IsManaged(scenario))
                    {
                        if ((scenario.ManagedSubStatus & ZenvoNor.ManagedSubStatus.DeletePending) == 0)
                        {
                            scenario.ManagedSubStatus = scenario.ManagedSubStatus | ZenvoNor.ManagedSubStatus.DeletePending;
                            DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, string.Format("Scenario({0}) ManagedSubStatus.DeletePending On", scenario.Name ?? "null"), "DeleteScriptFiles");
                            daoScenario.Update(scenario);
                        }
                    }
                    else
                    {
                        // Unmanaged scenarios are removed outright, their images first and then
                        // the scenario itself.
                        ConfigurationManagement.Dao.ScenarioImage daoScenarioImage = session.GetDao<ConfigurationManagement.Dao.ScenarioImage>();
                        foreach (ScenarioImage scenarioImage in daoScenarioImage.Enumerate(scenario))
                        {
                            daoScenarioImage.Delete(scenarioImage);
                        }
                        daoScenario.Delete(scenario);
                    }
                }
            }
        }

        /// <summary>
        /// Get Scenarios from DB.
        /// </summary>
        private List<Scenario> GetScenarios()
        {
            List<Scenario> results = new List<Scenario>();

            ConfigurationManagement.Dao.Scenario daoScenario = session.GetDao<ConfigurationManagement.Dao.Scenario>();
            foreach (Scenario scenario in daoScenario.Enumerate())
            {
                // Candidates are Generic scenarios plus any whose ManagedName ends in
                // "<localhost>". Any candidate without a matching .bat file is flagged or deleted
                // by DeleteScriptFiles.
                if (scenario.Type == ZenvoNor.ScenarioType.Generic || scenario.ManagedName.EndsWith("<localhost>"))
                {
                    results.Add(scenario);
                }
            }
            return results;
        }

        /// <summary>
        /// Get local-script names
        /// </summary>
        private List<localScriptData> GetLocalScriptFileNames(string localScriptPath)
        {
            DateTime baseTime = new DateTime(1970, 1, 1, 0, 0, 0);
            // ToLocalTime treats the unspecified-kind epoch as UTC and shifts it to local time, so
            // it can be subtracted from the local LastWriteTime to give seconds since the epoch.
            TimeSpan baseTimeSpan = new TimeSpan(baseTime.ToLocalTime().Ticks);
            List<localScriptData> names = new List<localScriptData>();

            // Only the top level of the folder is listed; subfolders are not searched.
            foreach (string fullname in Directory.GetFiles(localScriptPath)) 
            {
                // The extension is compared in lower case, so "RUN.BAT" is taken as well.
                if (Path.GetExtension(fullname).ToLower() != ".bat")
                {
                    continue;                                           //取得対象は拡張子 .BAT のみ。
                }
                FileInfo fileInfo = new FileInfo(fullname);
                localScriptData data = new localScriptData();
                data.name = Path.GetFileNameWithoutExtension(fullname) + "/<localhost>"; //拡張子(BAT)を除いたファイル名をシナリオ名とする。
                // Keeps the extension; the matching code strips it again to get the stem.
                data.filename = fileInfo.Name;
                // The int cast drops fractions: a file written 90.7 seconds after the epoch is
                // stored as 90.
                data.date = (int)(new TimeSpan(fileInfo.LastWriteTime.Ticks).Subtract(baseTimeSpan).TotalSeconds);
                names.Add(data);
            }
            return names;
        }

        /// <summary>
        /// Deploy-file pass, following the same steps as Collect with the deploy folder,
        /// deploy-file scenarios and UpdateLocalFiles, under a new transaction.
        /// </summary>
        internal void CollectFile()
        {
            string localFilePath = DpmProviderSetting.DeployFileFolder;
            var l = Utility.IsAvailableCollectDirectory(localFilePath) ? Directory.GetFiles(localFilePath) : new string[0];
            if (l == null)
            {
                DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, string.Format("Directory.GetFiles({0}) returns null.", localFilePath), "CollectFile");
            }

            List<localFileData> localFiles;
            List<Scenario> scenarios;

            // session now holds this second transaction; the one from Collect was disposed when
            // its using block ended.
            using (session = Cmdb.Default.GetTransaction())
            {
                localFiles = GetLocalFiles(localFilePath);
                scenarios = GetDeployFileScenarios();
                UpdateLocalFiles(localFiles, scenarios);
                session.Commit();
            }
        }

        /// <summary>
        /// Same pattern as UpdateLocalScriptFiles: every deploy-file scenario must be reserved, or
        /// the pass returns with no change, and the provider's reservations are released in
        /// finally.
        /// </summary>
        private void UpdateLocalFiles(List<localFileData> localFiles, List<Scenario> scenarios)
        {
            Reservation reservation = new Reservation(MappedFileMode.Partial);
            try
            {
                foreach (Scenario scenario in scenarios)
                {
                    Model.Reservation target = new Model.Reservation(scenario.Identifier, LocalProvider.ProviderName);
                    if (reservation.TryCreate(target) == false)
                    {
                        return;
                    }
                }
                DeleteLocalFiles(localFiles, scenarios);
                CreateLocalFiles(localFiles, scenarios);
            }
            finally
            {
                reservation.DeleteAll(LocalProvider.ProviderName);
                reservation.Dispose();
            }
        }

        /// <summary>
        /// Create DeployFile.
        /// </summary>
        private void CreateLocalFiles(List<localFileData> localFiles, List<Scenario> scenarios)
        {
            DpmProviderLog.Begin(DpmProviderLog.FunctionType.COLLECT, "CreateLocalFiles");
            ConfigurationManagement.Dao.Scenario daoScenario = session.GetDao<ConfigurationManagement.Dao.Scenario>();
            ConfigurationManagement.Dao.ScenarioImage daoScenarioImage = session.GetDao<ConfigurationManagement.Dao.ScenarioImage>();

            foreach (localFileData data in localFiles)
            {
                // Deploy files match on both bare file name and full path, so one name in two
                // subfolders gives two scenarios, and the path string must be equal exactly.
                Scenario scenario = scenarios.Find(delegate(Scenario scn)
                                                { return ((data.filename == scn.ManagedName) && (data.path == scn.Path)); });

                if (scenario != null)
                {
                    if ((scenario.ManagedSubStatus & ZenvoNor.ManagedSubStatus.DeletePending) != 0)
                    {
                        scenario.ManagedSubStatus = scenario.ManagedSubStatus & (~ZenvoNor.ManagedSubStatus.DeletePending);
                        DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, string.Format("Scenario({0}) ManagedSubStatus.DeletePending Off", scenario.Name ?? "null"), "CreateLocalFiles");
                        daoScenario.Update(scenario);
                    }
                }
                else
                {
                    Scenario newScenario = new Scenario();
                    newScenario.ManagedName = data.filename;
                    // A file directly in the deploy folder is named by its file name alone. A file
                    // one level down gets subfolder and name joined, e.g. pkgA and a.txt give
                    // pkgA\a.txt on Windows.
                    if (data.subfolder == "")
                    {
                        newScenario.Name = data.filename;
                    }
                    else
                    {
                        newScenario.Name = Path.Combine(data.subfolder, data.filename);
                    }
                    // Path keeps the full file path used for matching, and Location keeps only the
                    // subfolder name.
                    newScenario.Path = data.path;
                    newScenario.Location = data.subfolder;
                    newScenario.Type = ScenarioType.DeployFile;
                    newScenario.ManagedStatus = ManagedStatus.Managed;
                    newScenario.ManagedSubStatus = ZenvoNor.ManagedSubStatus.Managed;
                    daoScenario.Create(newScenario);

                    // As with scripts, the image needs the new scenario's Identifier, and the
                    // scenario is then updated with the image's Identifier; the image Path is left
                    // empty.
                    ScenarioImage newScenarioImage = new ScenarioImage();
                    newScenarioImage.ScenarioId = newScenario.Identifier;
                    newScenarioImage.CreateTime = new DateTime((long)data.date * DateBase + new DateTime(1970, 1, 1, 0, 0, 0).Ticks);
                    newScenarioImage.Name = data.filename;
                    newScenarioImage.GenerationNumber = 1;
                    newScenarioImage.Path = string.Empty;
                    daoScenarioImage.Create(newScenarioImage);

                    newScenario.ScenarioImageId = newScenarioImage.Identifier;
                    daoScenario.Update(newScenario);
                    DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, "add file:" + newScenario.ManagedName, "CreateLocalFiles");
                    DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, "Name:" + newScenario.Name, "CreateLocalFiles");
                    DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, "Path:" + newScenario.Path, "CreateLocalFiles");
                    DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, "Location:" + newScenario.Location, "CreateLocalFiles");
                }
            }
            DpmProviderLog.End(DpmProviderLog.FunctionType.COLLECT, "CreateLocalFiles");
        }


        /// <summary>
        /// Delete DeployFile.
        /// </summary>
        private void DeleteLocalFiles(List<localFileData> localFiles, List<Scenario> scenarios)
        {
            // A scenario with no file at the same name and full path is flagged DeletePending if
            // managed, or deleted together with its images otherwise, as in DeleteScriptFiles.
            foreach (Scenario scenario in scenarios)
            {
                localFileData localFile = localFiles.Find(delegate(localFileData dt)
                { return ((dt.filename == scenario.ManagedName) && (dt.path == scenario.Path)); });
                if (localFile == null)
                {
                    ConfigurationManagement.Dao.Scenario daoScenario = session.GetDao<ConfigurationManagement.Dao.Scenario>();

                    if (daoScenario.IsManaged(scenario))
                    {
                        if ((scenario.ManagedSubStatus & ZenvoNor.ManagedSubStatus.DeletePending) == 0)
                        {
                            scenario.ManagedSubStatus = scenario.ManagedSubStatus | ZenvoNor.ManagedSubStatus.DeletePending;
                            DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, string.Format("Scenario({0}) ManagedSubStatus.DeletePending On", scenario.Name ?? "null"), "DeleteLocalFiles");
                            daoScenario.Update(scenario);
                        }
                    }
                    else
                    {
                        ConfigurationManagement.Dao.ScenarioImage daoScenarioImage = session.GetDao<ConfigurationManagement.Dao.ScenarioImage>();
                        foreach (ScenarioImage scenarioImage in daoScenarioImage.Enumerate(scenario))
                        {
                            daoScenarioImage.Delete(scenarioImage);
                        }
                        daoScenario.Delete(scenario);
                    }
                }
            }
        }

        /// <summary>
        /// Get Deployfile Scenarios from DB.
        /// </summary>
        private List<Scenario> GetDeployFileScenarios()
        {
            List<Scenario> results = new List<Scenario>();

            ConfigurationManagement.Dao.Scenario daoScenario = session.GetDao<ConfigurationManagement.Dao.Scenario>();

            foreach (Scenario scenario in daoScenario.Enumerate())
            {
                // Only DeployFile scenarios take part in this pass.
                if (scenario.Type == ScenarioType.DeployFile)
                {
                    results.Add(scenario);
                }
            }
            return results;
        }

        /// <summary>
        /// Get local file names
        /// </summary>
        private List<localFileData> GetLocalFiles(string localFilePath)
        {
            Utility.GetMethodName();

            DateTime baseTime = new DateTime(1970, 1, 1, 0, 0, 0);
            TimeSpan baseTimeSpan = new TimeSpan(baseTime.ToLocalTime().Ticks);
            List<localFileData> names = new List<localFileData>();

            DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, 
                string.Format("Path={0}", localFilePath), "GetLocalFiles");

            // An unusable deploy folder yields an empty list. If the reservations then succeed,
            // every deploy-file scenario is flagged or deleted, because none has a file.
            if ( !Utility.IsAvailableCollectDirectory(localFilePath) )
            {
                return names;
            }

            // 展開上位コード配下のファイルを検索
            foreach (string name in Directory.GetFiles(localFilePath))
            {
                // Directory.GetFiles already returns paths prefixed with the folder; when that
                // folder is absolute the name is rooted, and Path.Combine returns it unchanged.
                string fullname = Path.Combine(localFilePath, name);
                DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT,
                    string.Format("found file={0}, path={1}", name, fullname), "GetLocalFiles");

                Encoding.UTF8.GetBytes(fullname);

                // Only files accepted by IsAvailableDeployFile are recorded; the others appear
                // only in the trace above.
                if (Utility.IsAvailableDeployFile(fullname))
                {
                    localFileData data = new localFileData();
                    data.filename = Path.GetFileName(name);
                    data.subfolder = "";
                    data.path = fullname;
                    FileInfo fileInfo = new FileInfo(fullname);
                    data.date = (int)(new TimeSpan(fileInfo.LastWriteTime.Ticks).Subtract(baseTimeSpan).TotalSeconds);
                    names.Add(data);
                    DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT,
                        string.Format("FileName={0}, Subfolder={1}, Path={2}", data.filename, data.subfolder, data.path), "GetLocalFiles");
                }
            }

            // 展開上位コード配下の1階層DIRを検索
            foreach (string subdir in Directory.GetDirectories(localFilePath))
            {
                // Only one level of subfolders is scanned, each only if it passes the same
                // availability check as the root; deeper folders are ignored.
                if (Utility.IsAvailableCollectDirectory(subdir))
                {

                    // 1階層DIR配下のファイルを検索
                    foreach (string name in Directory.GetFiles(subdir))
                    {
                        string fullname = Path.Combine(subdir, name);

                        Encoding.UTF8.GetBytes(fullname);
                        DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT,
                            string.Format("found file={0}, path={1}", name, fullname), "GetLocalFiles");

                        if (Utility.IsAvailableDeployFile(fullname))
                        {
                            localFileData data = new localFileData();
                            data.filename = Path.GetFileName(name);
                            // The subfolder name is the last segment of its path, split on either
                            // separator: "deploy\pkgA" gives "pkgA".
                            string[] paths = subdir.Split('\\', '/');
                            data.subfolder = paths[paths.Length - 1];
                            data.path = fullname;
                            FileInfo fileInfo = new FileInfo(fullname);
                            data.date = (int)(new TimeSpan(fileInfo.LastWriteTime.Ticks).Subtract(baseTimeSpan).TotalSeconds);
                            names.Add(data);
                            DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT,
                                string.Format("FileName={0}, Subfolder={1}, Path={2}", data.filename, data.subfolder, data.path), "GetLocalFiles");
                        }
                    }
                }
            }

            DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT,
                string.Format("List count={0}", names.Count), "GetLocalFiles");

            return names;
        }

        // DP回収対象ファイル・フォルダ情報
        private class localScriptData
        {
            /// <summary>
            /// Scenario display name: the file stem followed by "/&lt;localhost&gt;".
            /// </summary>
            internal string name;
            /// <summary>
            /// File name with extension and without folder; its stem is the matching key.
            /// </summary>
            internal string filename;
            /// <summary>
            /// Last write time as whole seconds since the Unix epoch, converted back with DateBase.
            /// </summary>
            internal int date;
        }

        // 展開対象ファイル・フォルダ情報
        private class localFileData
        {
            /// <summary>
            /// Bare file name, compared with the scenario's ManagedName.
            /// </summary>
            internal string filename;
            /// <summary>
            /// Name of the first-level subfolder, or empty for a file directly in the deploy
            /// folder.
            /// </summary>
            internal string subfolder;
            /// <summary>
            /// Full file path, compared with the scenario's Path.
            /// </summary>
            internal string path;
            /// <summary>
            /// Last write time as whole seconds since the Unix epoch, as in localScriptData.
            /// </summary>
            internal int date;
        }

    }
}
