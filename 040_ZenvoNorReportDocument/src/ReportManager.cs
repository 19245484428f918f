using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Microsoft.Win32;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Provider;

namespace ZenvoNor.ReportDocument
{
    /// <summary>
    /// レポートファイルを作成するクラスです。
    /// </summary>
    public class ReportManager
    {
        #region 定数

        private const string baseRegistryPath = @"SOFTWARE\CALTETIX\PVM";  // PVM root registry path.
        private const string keyConfDirPath = "ConfPath";      // Setting directory path.
        private const string keyInstallDirPath = "InstallDir";     // Installation directory path.

        /// <summary>
        /// PVM インストールディレクトリのデフォルト値です。
        /// </summary>
        private const string defaultInstallDirPath = @"C:\Program Files (x86)\CALTETIX\PVM";

        /// <summary>
        /// PVM 設定ディレクトリのデフォルト値です。
        /// </summary>
        private const string defaultConfDirPath = @"C:\Program Files (x86)\CALTETIX\PVM\conf";

        private const string registryPath = @"SOFTWARE\CALTETIX\PVM\ReportDocument"; // Report document registry path.
        private const string keyDefinitionDir = "DefinitionDir"; // Report definition file directory.
        private const string keyOutputDir = "OutputDir";         // Report file output directory.

        /// <summary>
        /// レポート定義ファイルのディレクトリ名です。
        /// </summary>
        private const string defaultDefinitionDir = "reportdocument";

        /// <summary>
        /// レポートファイルの出力ディレクトリ名です。
        /// </summary>
        private const string defaultOutputDir = "ReportDocument";

        /// <summary>
        /// レポートファイル名のフォーマットです。
        /// </summary>
        private const string outputFilenameFormat = "{0}_{1:D4}{2:D2}{3:D2}_{4:D2}{5:D2}{6:D2}.xlsx";

        #endregion

        #region フィールド

        private TableKey tkey;
        private ColumnKey ckey;
        private PerfIndicators pis;
        private SysmonConnector sysmon;

        private CultureInfo defaultCulture = CultureInfo.GetCultureInfo("en");

        private TableKey TableKey
        {
            get
            {
                if (tkey == null)
                {
                    tkey = new TableKey();
                }
                return tkey;
            }
        }

        private ColumnKey ColumnKey
        {
            get
            {
                if (ckey == null)
                {
                    ckey = new ColumnKey();
                }
                return ckey;
            }
        }

        private PerfIndicators PerfIndicators
        {
            get
            {
                if (pis == null)
                {
                    pis = new PerfIndicators(TableKey, ColumnKey);
                }
                return pis;
            }
        }

        private SysmonConnector Sysmon
        {
            get
            {
                if (sysmon == null)
                {
                    sysmon = new SysmonConnector();
                    // Subscribed once, because the connector is created lazily a single time. Its
                    // messages end up in the same list as everything else.
                    sysmon.OnMessageNotified += (s, e) => AddMessage(e.Message);
                }
                return sysmon;
            }
        }

        /// <summary>
        /// メッセージを追加し、ロガーに Trace を出力します。
        /// </summary>
        private void AddMessage(string messageFormat, params object[] args)
        {
            // messageFormat is always run through string.Format, so any braces in it must be valid
            // format items.
            var msg = string.Format(messageFormat, args);
            messages.Add(msg);
            Logger.Trace(msg);
        }

        /// <summary>
        /// メッセージのコレクションを取得します。
        /// </summary>
        private List<string> GetMessages()
        {
            // Returns a copy so that later calls clearing the list do not change what the caller
            // received.
            return new List<string>(messages);
        }

        /// <summary>
        /// メッセージのコレクションを改行で連結した文字列を取得します。
        /// </summary>
        private string GetMessageString()
        {
            return string.Join("\n", messages);
        }

        /// <summary>
        /// メッセージをクリアします。
        /// </summary>
        private void InitMessages()
        {
            messages.Clear();
        }

        #endregion

        #region パブリック メソッド

        /// <summary>
        /// 指定したサーバグループに対するレポートファイルを作成します。
        /// 結果やエラーの詳細を示す文字列のコレクションが戻り値になります。
        /// </summary>
        /// <param name="targetGroup">対象とするサーバグループ。</param>
        /// <param name="definitionFile">レポート定義ファイルの ID、もしくはファイルパス。</param>
        /// <param name="outputFile">レポートファイルを保存するファイルパス。</param>
        /// <param name="perfStart">性能情報の取得期間の開始日時。</param>
        /// <param name="perfPeriod">性能情報の取得期間。</param>
        /// <param name="perfInterval">性能情報の取得間隔。</param>
        /// <returns>結果やエラーの詳細を示す文字列のコレクション。</returns>
        public List<string> CreateReportFile(
                    Model.ServerGroup targetGroup,
                    string definitionFile, string outputFile,
                    DateTime perfStart, TimeSpan perfPeriod, TimeSpan perfInterval)
        {
            if (targetGroup == null)
            {
                throw new ArgumentNullException("targetGroup");
            }

            #region Local Function

            var reportType = GetReportType(targetGroup);
            var targetName = targetGroup.Name;
            Action<ReportSourceData> retrieveData = (ReportSourceData srcData) =>
                {
                    srcData.RetrieveData(targetGroup);
                };

            #endregion

            return CreateReportFile(definitionFile, outputFile, perfStart, perfPeriod, perfInterval, reportType, targetName, retrieveData);
        }

        /// <summary>
        /// 指定したサーバに対するレポートファイルを作成します。
        /// 結果やエラーの詳細を示す文字列のコレクションが戻り値になります。
        /// </summary>
        /// <param name="targetMachine">対象とするサーバ。</param>
        /// <param name="definitionFile">レポート定義ファイルの ID、もしくはファイルパス。</param>
        /// <param name="outputFile">レポートファイルを保存するファイルパス。</param>
        /// <param name="perfStart">性能情報の取得期間の開始日時。</param>
        /// <param name="perfPeriod">性能情報の取得期間。</param>
        /// <param name="perfInterval">性能情報の取得間隔。</param>
        /// <returns>結果やエラーの詳細を示す文字列のコレクション。</returns>
        public List<string> CreateReportFile(
                    Model.Machine targetMachine,
                    string definitionFile, string outputFile,
                    DateTime perfStart, TimeSpan perfPeriod, TimeSpan perfInterval)
        {
            if (targetMachine == null)
            {
                throw new ArgumentNullException("targetMachine");
            }

            #region Local Function

            var reportType = GetReportType(targetMachine);
            var targetName = targetMachine.Name;
            Action<ReportSourceData> retrieveData = (ReportSourceData srcData) =>
                {
                    srcData.RetrieveData(targetMachine);
                };

            #endregion

            return CreateReportFile(definitionFile, outputFile, perfStart, perfPeriod, perfInterval, reportType, targetName, retrieveData);
        }

        #endregion

        #region プライベート メソッド

        private List<string> CreateReportFile(
                                string definitionFile, string outputFile,
                                DateTime perfStart, TimeSpan perfPeriod, TimeSpan perfInterval,
                                ReportType reportType, string targetName, Action<ReportSourceData> retrieveData)
        {
            Logger.Verbose("create: target={0}", targetName);

            string createdFile = null;
            try
            {
                // Messages live on the instance and are reset at the start of each call. Calls on
                // the same instance must not overlap.
                InitMessages();

                // All times in the report derive from this single UTC instant, so the file name,
                // the summary and the uptimes agree with each other.
                var createTime = DateTime.UtcNow;

                #region 期間と間隔

                var startTime = perfStart;
                var period = perfPeriod;

                // Period defaults. With no start and no period, the report covers the 7 days
                // before the creation time. With a start but no period, it runs from the start up
                // to the creation time. With both set, both are used unchanged.
                if (startTime == default(DateTime))
                {
                    if (period == default(TimeSpan))
                    {
                        period = new TimeSpan(7, 0, 0, 0);
                    }
                    // Example: created at 12:00 UTC with no inputs, the start becomes 12:00 UTC
                    // seven days earlier.
                    startTime = createTime - period;
                }
                else
                {
                    if (period == default(TimeSpan))
                    {
                        // A start time later than the creation time gives a negative period here;
                        // it is not rejected.
                        period = createTime - startTime;
                    }
                }

                var interval = perfInterval;
                // A zero interval means the default of 15 minutes between performance samples.
                if (interval == default(TimeSpan))
                {
                    interval = new TimeSpan(0, 15, 0);
                }

                #endregion

                #region 定義ファイル

                var definitionDirPath = GetDefinitionDirectoryPath();

                ReportDefinition reportDef;
                // An empty definition argument selects by target type and culture from the whole
                // directory. Otherwise the argument is tried as a file path first and then as an
                // Id.
                if (string.IsNullOrEmpty(definitionFile))
                {
                    reportDef = GetReportDefinition(definitionDirPath, reportType);
                }
                else
                {
                    reportDef = GetReportDefinition(definitionDirPath, definitionFile, reportType);
                }
                // Details of why no definition was found are already in the collected messages.
                // GetExceptionMessage puts them in front of this exception's text.
                if (reportDef == null)
                {
                    throw new ReportDocumentException(string.Empty);
                }
                if (string.IsNullOrEmpty(reportDef.Template))
                {
                    throw new ReportDocumentException(string.Format(Resource.NotSpecifiedTemplateFile, definitionFile));
                }

                var templateFilePath = GetFilePath(definitionDirPath, reportDef.Template);
                if (!File.Exists(templateFilePath))
                {
                    throw new ReportDocumentException(string.Format(Resource.NotFoundTemplateFile, templateFilePath));
                }

                // Registers the indicator mappings before the workbook is opened, because
                // UpdateWorkbook looks them up through PerfIndicators.
                RegisterPerfIndicators(reportDef);

                #endregion

                #region ファイルのコピー

                var outputDirPath = GetOutputDirectoryPath();

                // A relative output name is placed under the output directory. A rooted path is
                // used as given.
                var outputFilePath = string.IsNullOrEmpty(outputFile) ?
                                        Path.Combine(outputDirPath, GetOutputFileName(targetName, createTime)) :
                                        GetFilePath(outputDirPath, outputFile);
                // Overwrite is false, so an existing output file makes the copy throw and is left
                // untouched.
                File.Copy(templateFilePath, outputFilePath, false);
                // Set only after a successful copy so that the catch block deletes only a file
                // this call created.
                createdFile = outputFilePath;

                #endregion

                // Data retrieval happens inside the using block so that the document is disposed
                // even when retrieval or filling throws.
                using (var doc = new XlsxDocument(outputFilePath, reportDef))
                {
                    var srcData = ReportSourceData.New(reportType, createTime, startTime, period, interval);
                    retrieveData(srcData);

                    UpdateWorkbook(doc, srcData);
                }

                AddMessage(Resource.CreatedReportFile, outputFilePath);
                return GetMessages();
            }
            catch (Exception e)
            {
                Logger.Error(e);

                if (createdFile != null)
                {
                    // Removes a half-written report after any failure, so a failed run leaves no
                    // output file behind.
                    File.Delete(createdFile);
                }
                // Every failure is rewrapped so that callers see the collected messages together
                // with the original error text.
                throw new ReportDocumentException(GetExceptionMessage(e));
            }
            finally
            {
                Logger.Verbose("create: done");
            }
        }

        #region 必要な性能情報

        /// <summary>
        /// レポート作成に必要な性能情報をレポート定義ファイルから取得します。
        /// </summary>
        /// <param name="definitionFile">レポート定義ファイルの ID、もしくはファイルパス。</param>
        /// <param name="type">対象のサーバ（サーバグループ）種別。</param>
        /// <returns>ZenvoNor.Model パッケージで定義される性能情報 ID のコレクション。</returns>
        public HashSet<string> GetRequiredPerformanceIndicators(string definitionFile, ServerGroupType type)
        {
            // Holds the temporary copy currently in use so that the finally block can delete it if
            // an exception interrupts the loop.
            string tempFile = null;
            try
            {
                InitMessages();

                #region 定義ファイル

                var definitionDirPath = GetDefinitionDirectoryPath();

                var reportDefs = GetReportDefinitions(definitionDirPath, definitionFile);
                // A null or empty result means no definition could be read. The reason is already
                // in the messages.
                if (reportDefs == null || reportDefs.Count <= 0)
                {
                    throw new ReportDocumentException(string.Empty);
                }

                var indicators = new HashSet<string>();
                foreach (var reportDef in reportDefs)
                {
                    if (string.IsNullOrEmpty(reportDef.Template))
                    {
                        throw new ReportDocumentException(string.Format(Resource.NotSpecifiedTemplateFile, reportDef.Name));
                    }

                    var templateFilePath = GetFilePath(definitionDirPath, reportDef.Template);
                    if (!File.Exists(templateFilePath))
                    {
                        throw new ReportDocumentException(string.Format(Resource.NotFoundTemplateFile, templateFilePath));
                    }

                    RegisterPerfIndicators(reportDef);

                    #endregion

                    #region ファイルのコピー

                    // Each definition gets its own temporary copy of its template, so opening the
                    // workbook never touches the template itself.
                    tempFile = Path.GetTempFileName();
                    File.Copy(templateFilePath, tempFile, true);

                    #endregion

                    using (var doc = new XlsxDocument(tempFile, reportDef))
                    {
                        // Indicators from every definition are merged. Target types other than
                        // VMServer, VM and PM add nothing.
                        indicators.UnionWith(
                            type == ServerGroupType.VMServer ? GetRequiredPerfIndicatorsVMServer(doc) :
                            type == ServerGroupType.VM ? GetRequiredPerfIndicatorsVM(doc) :
                            type == ServerGroupType.PM ? GetRequiredPerfIndicatorsPM(doc) :
                            new HashSet<string>());
                    }

                    // Deleted here and reset to null so the finally block does not try to delete
                    // it a second time.
                    File.Delete(tempFile);
                    tempFile = null;
                }

                return indicators;
            }
            catch (Exception e)
            {
                Logger.Error(e);
                throw new ReportDocumentException(GetExceptionMessage(e));
            }
            finally
            {
                if (tempFile != null)
                {
                    File.Delete(tempFile);
                }
            }
        }

        #endregion

        /// <summary>
        /// Joins the collected messages and the exception text with a newline, and omits whichever
        /// of the two is empty.
        /// </summary>
        private string GetExceptionMessage(Exception e)
        {
            var msgs = GetMessageString();
            if (!string.IsNullOrEmpty(msgs))
            {
                if (!string.IsNullOrEmpty(e.Message))
                {
                    return string.Format("{0}\n{1}", msgs, e.Message);
                }
                return msgs;
            }
            else
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Maps a group to a report type. Machine-level group types always give Unknown. A
        /// top-level category uses its own subtype. A nested category uses the subtype of its top
        /// group. Any other group is classified by its first child alone.
        /// </summary>
        private ReportType GetReportType(Model.ServerGroup group)
        {
            switch (group.Type)
            {
                case ServerGroupType.Unknown:
                case ServerGroupType.PM:
                case ServerGroupType.VM:
                case ServerGroupType.VMServer:
                    return ReportType.Unknown;
            }

            if (group.Type == ServerGroupType.Category && group.ParentGroupId == Guid.Empty)
            {
                if (group.SubType == ServerGroupSubType.VMGroup)
                {
                    return ReportType.VMGroup;
                }
                return ReportType.Category;
            }

            using (var session = Cmdb.Default.GetTransaction())
            {
                var dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                if (group.Type == ServerGroupType.Category)
                {
                    // A nested category whose top group cannot be read gives Unknown, which then
                    // matches no definition.
                    var topGroup = dao.ReadTop(group);
                    if (topGroup == null)
                    {
                        return ReportType.Unknown;
                    }
                    return topGroup.SubType == ServerGroupSubType.VMGroup ? ReportType.VMGroup : ReportType.Category;
                }

                // Returns on the first child, so the type of that one child decides the report
                // type for the whole group. A group with no children falls through to Unknown.
                foreach (var child in dao.Enumerate(group))
                {
                    return child.Type == ServerGroupType.VMServer ? ReportType.VMServerGroup :
                           child.Type == ServerGroupType.VM ? ReportType.VMGroup :
                           child.Type == ServerGroupType.PM ? ReportType.PMGroup :
                           ReportType.Unknown;
                }
            }
            return ReportType.Unknown;
        }

        private ReportType GetReportType(Model.Machine machine)
        {
            // A machine counts as VMServer before VM. Anything that is neither is reported as PM.
            var md = MachineData.New(machine, null);
            if (md.IsVMServer)
            {
                return ReportType.VMServer;
            }
            if (md.IsVM)
            {
                return ReportType.VM;
            }
            return ReportType.PM;
        }

        #region レポート定義

        /// <summary>
        /// レポート定義ファイルを読み込みます。
        /// </summary>
        /// <param name="definitionDirPath">レポート定義ファイルのあるディレクトリパス。</param>
        /// <param name="type">対象のサーバ（サーバグループ）種別。</param>
        /// <returns>レポート定義ファイルの内容。</returns>
        private ReportDefinition GetReportDefinition(string definitionDirPath, ReportType type)
        {
            var rdmatches = new List<ReportDefinition>();
            foreach (var rd in GetReportDefinitions(definitionDirPath))
            {
                if (MatchReportType(rd, type))
                {
                    rdmatches.Add(rd);
                }
            }

            var rd1 = GetReportDefinitionByCulture(rdmatches);
            if (rd1 == null)
            {
                AddMessage(Resource.NotFoundAvailableDefinitionFiles, definitionDirPath);
            }

            return rd1;
        }

        /// <summary>
        /// 指定したファイルもしくは ID のレポート定義ファイルを読み込みます。
        /// </summary>
        /// <param name="definitionDirPath">定義ディレクトリパス。</param>
        /// <param name="definitionFile">ファイルパス、もしくは ID。</param>
        /// <param name="type">対象のサーバグループ種別。</param>
        /// <returns>レポート定義ファイルの内容。</returns>
        private ReportDefinition GetReportDefinition(string definitionDirPath, string definitionFile, ReportType type)
        {
            var rdFile = GetFilePath(definitionDirPath, definitionFile);
            if (!File.Exists(rdFile))
            {
                // A definition argument that is not an existing file is treated as an Id and
                // looked up in the definition directory.
                return GetReportDefinitionById(definitionDirPath, definitionFile, type);
            }

            return GetReportDefinitionByFilePath(rdFile, type);
        }

        /// <summary>
        /// 指定したファイルのレポート定義ファイルを読み込みます。。
        /// </summary>
        /// <param name="filePath">定義ファイルのファイルパス。</param>
        /// <param name="type">対象のサーバグループ種別。</param>
        /// <returns>レポート定義ファイルの内容。</returns>
        private ReportDefinition GetReportDefinitionByFilePath(string filePath, ReportType type)
        {
            var rd = ReadReportDefinition(new XmlSerializer(typeof(ReportDefinition)), filePath);
            if (rd == null)
            {
                return null;
            }

            // A type mismatch rejects the definition even when it was named explicitly by path.
            if (!MatchReportType(rd, type))
            {
                AddMessage(Resource.NotMatchDefinitionFileType, filePath, rd.Type);
                return null;
            }

            // A culture mismatch only adds a warning. A definition named by file is still used in
            // whatever language it has.
            if (!MatchCulture(rd))
            {
                AddMessage(Resource.NotMatchDefinitionFileCulture, filePath, rd.Culture);
            }

            return rd;      // Return the unique file.
        }

        /// <summary>
        /// 指定した ID のレポート定義ファイルを読み込みます。。
        /// </summary>
        /// <param name="definitionDirPath">定義ディレクトリパス。</param>
        /// <param name="id">ファイルパス、もしくは ID。</param>
        /// <param name="type">対象のサーバグループ種別。</param>
        /// <returns>レポート定義ファイルの内容。</returns>
        private ReportDefinition GetReportDefinitionById(string definitionDirPath, string id, ReportType type)
        {
            var matches = new List<ReportDefinition>();
            ReportDefinition typeMismatch = null;

            foreach (var rd in GetReportDefinitions(definitionDirPath))
            {
                if (rd.Id != id)
                {
                    continue;
                }
                if (!MatchReportType(rd, type))
                {
                    typeMismatch = rd;
                    continue;
                }
                matches.Add(rd);
            }

            // Definitions whose Id matches but whose type does not are ignored whenever at least
            // one definition matches both Id and type.
            if (matches.Count > 0)
            {
                var rd1 = GetReportDefinitionByCulture(matches);
                if (rd1 != null)
                {
                    return rd1;
                }
                // With no culture match, the first matching definition in sorted order is used and
                // a warning is added.
                AddMessage(Resource.NotMatchDefinitionFileCulture, matches[0].Name, matches[0].Culture);
                return matches[0];
            }
            // Only the last type-mismatched definition seen is reported, and only when nothing
            // matched both Id and type.
            if (typeMismatch != null)
            {
                AddMessage(Resource.NotMatchDefinitionFileType, typeMismatch.Name, typeMismatch.Type);
                return null;
            }

            AddMessage(Resource.NotFoundDefinitionFile, id);
            return null;
        }

        /// <summary>
        /// 指定したファイルのレポート定義ファイルを読み込みます。
        /// </summary>
        /// <param name="definitionDirPath">定義ディレクトリパス。</param>
        /// <param name="definitionFile">ファイルパス、もしくは ID。</param>
        /// <returns>レポート定義ファイルの内容。</returns>
        private List<ReportDefinition> GetReportDefinitions(string definitionDirPath, string definitionFile)
        {
            // An empty argument returns every readable definition in the directory, with no
            // filtering by type.
            if (string.IsNullOrEmpty(definitionFile))
            {
                var defs = GetReportDefinitions(definitionDirPath);
                if (defs.Count <= 0)
                {
                    AddMessage(Resource.NotFoundDefinitionFile, string.Empty);
                }
                return defs;
            }

            var rdFile = GetFilePath(definitionDirPath, definitionFile);
            if (File.Exists(rdFile))
            {
                return GetReportDefinitionsByFilePath(rdFile);
            }

            return GetReportDefinitionsById(definitionDirPath, definitionFile);
        }

        /// <summary>
        /// 指定したファイルのレポート定義ファイルを読み込みます。。
        /// </summary>
        /// <param name="filePath">定義ファイルのファイルパス。</param>
        /// <returns>レポート定義ファイルの内容。</returns>
        private List<ReportDefinition> GetReportDefinitionsByFilePath(string filePath)
        {
            var defs = new List<ReportDefinition>();

            var rd = ReadReportDefinition(new XmlSerializer(typeof(ReportDefinition)), filePath);
            if (rd != null)
            {
                defs.Add(rd);   // Return the unique file.
            }

            return defs;
        }

        /// <summary>
        /// 指定した ID のレポート定義ファイルを読み込みます。。
        /// </summary>
        /// <param name="definitionDirPath">定義ディレクトリパス。</param>
        /// <param name="id">ファイルパス、もしくは ID。</param>
        /// <returns>レポート定義ファイルの内容。</returns>
        private List<ReportDefinition> GetReportDefinitionsById(string definitionDirPath, string id)
        {
            var defs = new List<ReportDefinition>();
            foreach (var rd in GetReportDefinitions(definitionDirPath))
            {
                if (rd.Id == id)
                {
                    defs.Add(rd);
                }
            }
            if (defs.Count <= 0)
            {
                AddMessage(Resource.NotFoundDefinitionFile, id);
            }
            return defs;
        }

        /// <summary>
        /// レポート定義ファイルを読み込みます。
        /// </summary>
        /// <param name="definitionDirPath">レポート定義ファイルのあるディレクトリパス。</param>
        /// <returns>レポート定義ファイルの内容のコレクション。</returns>
        private List<ReportDefinition> GetReportDefinitions(string definitionDirPath)
        {
            var serializer = new XmlSerializer(typeof(ReportDefinition));
            var defs = new List<ReportDefinition>();

            foreach (var file in Directory.GetFiles(definitionDirPath))
            {
                // Only files ending in ".xml" are read, and the suffix check is case-sensitive. A
                // file that fails to load is logged as a message and skipped, not thrown.
                if (!file.EndsWith(".xml"))
                {
                    continue;
                }

                var rd = ReadReportDefinition(serializer, file);
                if (rd != null)
                {
                    defs.Add(rd);
                }
            }

            // Sorting is skipped for zero or one definition because the order cannot change.
            if (defs.Count <= 1)
            {
                return defs;
            }

            // Sorts definitions with empty Ids after all non-empty ones and the rest by
            // culture-aware string comparison. This order decides which definition wins when
            // several share a culture.
            defs.Sort((x, y) =>
                {
                    return string.IsNullOrEmpty(x.Id) ? string.IsNullOrEmpty(y.Id) ? 0 : 1 :
                           string.IsNullOrEmpty(y.Id) ? -1 : string.Compare(x.Id, y.Id);
                });

            return defs;
        }

        /// <summary>
        /// レポート定義ファイルの対象レポート種別が指定した種別に対応しているかどうかを確認します。
        /// </summary>
        /// <param name="rd">レポート定義ファイル。</param>
        /// <param name="type">対象とするレポートの種別。</param>
        /// <returns>レポート定義が対象に対応している場合に true。</returns>
        private bool MatchReportType(ReportDefinition rd, ReportType type)
        {
            if (type == ReportType.Unknown)
            {
                return false;
            }
            if (string.IsNullOrEmpty(rd.Type))
            {
                return false;
            }
            ReportType rdType;
            if (!Enum.TryParse(rd.Type, true, out rdType))
            {
                return false;
            }
            // Example: a definition whose Type parses to VMGroup|Category serves both a VMGroup
            // and a Category request, but a definition typed only Category does not serve VMGroup.
            return (type & rdType) == type;
        }

        /// <summary>
        /// レポート定義ファイルの言語が現在の言語で対象とする言語かどうかを確認します。
        /// </summary>
        /// <param name="rd">レポート定義ファイル。</param>
        /// <returns>レポート定義の言語が対象とする言語の場合に true。</returns>
        private bool MatchCulture(ReportDefinition rd)
        {
            // Walks from the current culture up its parent chain and stops before the invariant
            // culture, so ja-JP tries ja-JP and then ja. If none of those match, only the fixed
            // "en" culture counts as a match.
            for (var c = CultureInfo.CurrentCulture; !c.Equals(CultureInfo.InvariantCulture); c = c.Parent)
            {
                if (c.Equals(rd.CultureInfo))
                {
                    return true;
                }
            }

            return defaultCulture.Equals(rd.CultureInfo);
        }

        /// <summary>
        /// レポート定義ファイルのリストから使用すべきものを選択します。
        /// </summary>
        /// <param name="definitions">対象とするレポート定義ファイルのリスト。</param>
        /// <returns>レポート定義ファイル。</returns>
        private ReportDefinition GetReportDefinitionByCulture(List<ReportDefinition> definitions)
        {
            if (definitions.Count <= 0)
            {
                return null;
            }

            // Culture specificity wins over list order. Every definition is tried against ja-JP
            // before any is tried against ja. Within one culture the first definition in the
            // sorted list wins.
            for (var c = CultureInfo.CurrentCulture; !c.Equals(CultureInfo.InvariantCulture); c = c.Parent)
            {
                foreach (var rd in definitions)
                {
                    if (c.Equals(rd.CultureInfo))
                    {
                        return rd;
                    }
                }
            }

            // Fallback to the "en" definition when no culture in the current chain matched.
            // Returns null when neither matched, which callers report as no usable definition.
            foreach (var rd in definitions)
            {
                if (defaultCulture.Equals(rd.CultureInfo))
                {
                    return rd;
                }
            }

            return null;
        }

        /// <summary>
        /// レポート定義ファイルを読み込みます。
        /// </summary>
        /// <param name="serializer">XmlSerializer。</param>
        /// <param name="path">レポート定義ファイルパス。</param>
        /// <returns>レポート定義ファイルの内容。</returns>
        private ReportDefinition ReadReportDefinition(XmlSerializer serializer, string path)
        {
            try
            {
                using (var sr = new StreamReader(path, new UTF8Encoding(false)))
                {
                    var rd = (ReportDefinition)serializer.Deserialize(sr);
                    // Name is overwritten with the file path so that later messages can point at
                    // the file the definition came from.
                    rd.Name = path;

                    Logger.Verbose("def: path={0}, id={1}, type={2}, culture={3}", path, rd.Id, rd.Type, rd.Culture);
                    return rd;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
                AddMessage(Resource.FailedToReadDefinitionFile, path, e.Message);
            }
            return null;
        }

        /// <summary>
        /// ファイルパスを取得します。
        /// </summary>
        /// <param name="baseDirPath">ベースディレクトリパス。</param>
        /// <param name="file">ファイル名もしくはパス。</param>
        /// <returns>ファイルパス。</returns>
        private string GetFilePath(string baseDirPath, string file)
        {
            // Rooted paths are returned unchanged. Relative ones are resolved against the given
            // directory, not the working directory.
            if (!Path.IsPathRooted(file))
            {
                return Path.Combine(baseDirPath, file);
            }
            return file;
        }
        #endregion

        #region ファイルやレジストリの参照

        /// <summary>
        /// レポート定義ファイルのディレクトリパスを取得します。
        /// </summary>
        /// <returns>レポート定義ファイルのディレクトリパス。</returns>
        private string GetDefinitionDirectoryPath()
        {
            // The registry value may be relative, in which case it is resolved under the
            // configuration directory. The output directory is resolved under the install
            // directory instead.
            var dir = GetRegistryValue(registryPath, keyDefinitionDir, defaultDefinitionDir);
            if (!Path.IsPathRooted(dir))
            {
                return Path.Combine(GetConfDirectoryPath(), dir);
            }
            return dir;
        }

        /// <summary>
        /// レポートファイルの出力ディレクトリパスを取得します。
        /// </summary>
        /// <returns>レポートファイルの出力ディレクトリパス。</returns>
        private string GetOutputDirectoryPath()
        {
            var dir = GetRegistryValue(registryPath, keyOutputDir, defaultOutputDir);
            if (!Path.IsPathRooted(dir))
            {
                return Path.Combine(GetInstallDirectoryPath(), dir);
            }
            return dir;
        }

        /// <summary>
        /// レポートファイルのファイル名を取得します。
        /// </summary>
        /// <param name="targetName">対象の名前。</param>
        /// <param name="createTime">レポートファイルを作成した日時。</param>
        private string GetOutputFileName(string targetName, DateTime createTime)
        {
            // The name uses local time while everything else is kept in UTC. The format gives a
            // name like name_yyyyMMdd_HHmmss.xlsx.
            var time = createTime.ToLocalTime();
            return string.Format(outputFilenameFormat, targetName, time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
        }

        /// <summary>
        /// インストールディレクトリパスを取得します。
        /// </summary>
        private string GetInstallDirectoryPath()
        {
            return GetRegistryValue(baseRegistryPath, keyInstallDirPath, defaultInstallDirPath);
        }

        /// <summary>
        /// 設定ディレクトリパスを取得します。
        /// </summary>
        private string GetConfDirectoryPath()
        {
            return GetRegistryValue(baseRegistryPath, keyConfDirPath, defaultConfDirPath);
        }

        /// <summary>
        /// レジストリ値を取得します。
        /// </summary>
        /// <typeparam name="T">戻り値の型。</typeparam>
        /// <param name="path">レジストリパス。</param>
        /// <param name="key">レジストリキーの名前。</param>
        /// <param name="defaultValue">既定値。</param>
        private T GetRegistryValue<T>(string path, string key, T defaultValue)
        {
            try
            {
                // A missing key returns null, so the GetValue call throws and the catch returns
                // the default. A value of the wrong type fails the cast and falls back the same
                // way.
                using (var regKey = Registry.LocalMachine.OpenSubKey(path))
                {
                    return (T)regKey.GetValue(key, defaultValue);
                }
            }
            catch
            {
            }
            return defaultValue;
        }
        #endregion

        #region レポートの補完と更新

        #region テーブル キーと性能情報 ID の対応

        /// <summary>
        /// レポート定義ファイルから情報を取得して、テーブル キーと性能情報 ID などを対応付けます。
        /// </summary>
        private void RegisterPerfIndicators(ReportDefinition rd)
        {
            foreach (var td in rd.Tables)
            {
                // List tables map each of their columns to an indicator. All other tables register
                // one indicator for the whole table.
                if (td.Key == TableKey.VMServerList ||
                    td.Key == TableKey.VMList ||
                    td.Key == TableKey.PMList)
                {
                    RegisterPerfIndicators(td.Columns);
                }
                else
                {
                    RegisterPerfIndicators(td, rd);
                }
            }
        }

        /// <summary>
        /// レポート定義ファイルから列定義を取得して、列キーと性能情報 ID などを対応付けます。
        /// </summary>
        /// <param name="cds">列定義。</param>
        private void RegisterPerfIndicators(ColumnDefinition[] cds)
        {
            if (cds == null)
            {
                return;
            }
            if (cds.Length <= 0)
            {
                return;
            }

            foreach (var cd in cds)
            {
                // A column is registered only when it has both an indicator and a calculation
                // method that parses to something other than None.
                if (string.IsNullOrEmpty(cd.PerfIndicator) || string.IsNullOrEmpty(cd.PerfCalculation))
                {
                    continue;
                }
                var calMethod = CalculationMethod.None;
                if (!Enum.TryParse(cd.PerfCalculation, true, out calMethod))
                {
                    continue;
                }
                if (calMethod == CalculationMethod.None)
                {
                    continue;
                }

                var uc = UnitConversion.None;
                if (!string.IsNullOrEmpty(cd.PerfUnitConversion))
                {
                    // A failed parse leaves uc at the enum's default value and the column is still
                    // registered.
                    Enum.TryParse(cd.PerfUnitConversion, true, out uc);
                }

                PerfIndicators.Add(cd.Key, cd.PerfIndicator, calMethod, uc);
            }
        }

        /// <summary>
        /// レポート定義ファイルからテーブル定義を取得して、テーブル キーと性能情報 ID などを対応付けます。
        /// </summary>
        /// <param name="td">テーブル定義。</param>
        /// <param name="rd">レポート定義ファイル。</param>
        private void RegisterPerfIndicators(TableDefinition td, ReportDefinition rd)
        {
            if (string.IsNullOrEmpty(td.PerfIndicator))
            {
                return;
            }

            var tgtType = TargetType.None;
            // A missing or unparsable target type selects no table set, so the table is not
            // registered at all.
            Enum.TryParse(td.PerfTargetType, true, out tgtType);

            var tables =
                tgtType == TargetType.PM ? PMPerformanceTables :
                tgtType == TargetType.VM ? VMPerformanceTables :
                tgtType == TargetType.VMServer ? VMServerPerformanceTables :
                null;
            if (tables == null)
            {
                return;
            }

            var pUnitConversion = UnitConversion.None;
            if (!string.IsNullOrEmpty(td.PerfUnitConversion))
            {
                Enum.TryParse(td.PerfUnitConversion, true, out pUnitConversion);
            }
            PerfIndicators.Add(td.Key, td.PerfIndicator, pUnitConversion);

            // Writes into the shared, lazily built table dictionary. This adds the table, or
            // replaces its summary key with the one the definition declares, or with null if none
            // is declared. The change persists on this instance for later reports.
            tables[td.Key] = GetPerfSummaryTableKey(rd, td.Key);
        }

        /// <summary>
        /// レポート定義ファイルから性能情報テーブルのサマリテーブルのテーブルキーを取得します。
        /// </summary>
        /// <param name="rd">レポート定義ファイル。</param>
        /// <param name="perfTableKey">性能情報テーブルのテーブルキー。</param>
        /// <returns>性能情報テーブルのサマリテーブルのテーブルキー。</returns>
        private string GetPerfSummaryTableKey(ReportDefinition rd, string perfTableKey)
        {
            foreach (var td in rd.Tables)
            {
                // The summary table is the definition table whose PerfSummary names this
                // performance table. The first one in definition order wins.
                if (!string.IsNullOrEmpty(td.PerfSummary) && td.PerfSummary == perfTableKey)
                {
                    return td.Key;
                }
            }
            return null;
        }

        #endregion

        /// <summary>
        /// レポートを更新します。
        /// </summary>
        /// <param name="doc">Excel ファイルを操作するクラスのインスタンス。</param>
        /// <param name="srcData">レポートを作成するための情報。</param>
        private void UpdateWorkbook(XlsxDocument doc, ReportSourceData srcData)
        {
            // The required indicator sets are computed first so that only the data the template
            // actually uses is fetched from the monitor.
            var vms_piset = GetRequiredPerfIndicatorsVMServer(doc);
            var vm_piset = GetRequiredPerfIndicatorsVM(doc);
            var pm_piset = GetRequiredPerfIndicatorsPM(doc);
            var rp_piset = GetRequiredPerfIndicatorsResourcePool(doc);
            var lun_piset = GetRequiredPerfIndicatorsLun(doc);

            Sysmon.RetrievePerformanceData(srcData.VMServers, vms_piset, srcData.StartTime, srcData.Period, srcData.Interval);
            Sysmon.RetrievePerformanceData(srcData.VMs, vm_piset, srcData.StartTime, srcData.Period, srcData.Interval);
            Sysmon.RetrievePerformanceData(srcData.PMs, pm_piset, srcData.StartTime, srcData.Period, srcData.Interval);
            Sysmon.RetrievePerformanceData(srcData.ResourcePools, rp_piset, srcData.StartTime, srcData.Period, srcData.Interval);
            Sysmon.RetrievePerformanceData(srcData.Storages.Values, lun_piset, srcData.StartTime, srcData.Period, srcData.Interval);

            // Must run before the resource pool step, because the actually-consumed values are
            // summed from the QuickStats that this call fills in.
            RetrieveMachineSummary(srcData.VMServers);
            // Must come before the resource pool summary tables are built, because they read the
            // Used values set here.
            RetrieveResourcePoolActuallyConsumed(srcData);

            doc.InsertToTable(TableKey.ReportSummary, NewTableDataReportSummary(srcData));
            doc.InsertToTable(TableKey.VMServerList, NewTableDataMachineList(srcData.VMServers, srcData.CreateTime));
            doc.InsertToTable(TableKey.VMList, NewTableDataMachineList(srcData.VMs, srcData.CreateTime));
            doc.InsertToTable(TableKey.PMList, NewTableDataMachineList(srcData.PMs, srcData.CreateTime));
            doc.InsertToTable(TableKey.StorageList, NewTableDataStorageList(srcData));
            doc.InsertToTable(TableKey.ResourcePoolSummary, NewTableDataResourcePoolSummary(srcData));
            doc.InsertToTable(TableKey.SubResourcePoolSummary, NewTableDataSubResourcePoolSummary(srcData));
            doc.InsertToTable(TableKey.ResourcePoolVMCreatableCount, NewTableDataResourcePoolVMCreatableCount(srcData));
            doc.InsertToTable(TableKey.SubResourcePoolVMCreatableCount, NewTableDataSubResourcePoolVMCreatableCount(srcData));

            foreach (var pair in NewTableDataHistory(srcData))
            {
                doc.InsertToTable(pair.Key, pair.Value);
            }

            // Performance tables are filled only after the list and history tables have been
            // inserted.
            if (srcData.VMServers.Count > 0)
            {
                foreach (var pair in VMServerPerformanceTables)
                {
                    UpdateTablePerformance<MachineData>(doc, srcData.VMServers, vms_piset, pair.Key, pair.Value);
                }
            }
            if (srcData.VMs.Count > 0)
            {
                foreach (var pair in VMPerformanceTables)
                {
                    UpdateTablePerformance<MachineData>(doc, srcData.VMs, vm_piset, pair.Key, pair.Value);
                }
            }
            if (srcData.PMs.Count > 0)
            {
                foreach (var pair in PMPerformanceTables)
                {
                    UpdateTablePerformance<MachineData>(doc, srcData.PMs, pm_piset, pair.Key, pair.Value);
                }
            }
            if (srcData.ResourcePools != null && srcData.ResourcePools.Count > 0)
            {
                foreach (var pair in ResourcePoolPerformanceTables)
                {
                    UpdateTablePerformance<ResourcePoolData>(doc, srcData.ResourcePools, rp_piset, pair.Key, pair.Value);
                }
                foreach (var pair in SingleResourcePoolPerformanceTables)
                {
                    // Single-pool tables always use the first pool only.
                    doc.InsertToTable(pair.Key, NewTableDataSingleResourcePoolPerformance(srcData.ResourcePools[0], pair.Key));
                }
            }
            if (srcData.Storages.Count > 0)
            {
                foreach (var pair in LunPerformanceTables)
                {
                    UpdateTablePerformance<StorageData>(doc, srcData.Storages.Values, lun_piset, pair.Key, pair.Value);
                }
            }

            // Runs last so that it handles only the tables that no earlier insert filled.
            doc.FillRestTables();
        }

        /// <summary>
        /// 性能情報テーブルの値を更新します。
        /// </summary>
        /// <typeparam name="T">対象とする性能情報の型。</typeparam>
        /// <param name="doc">Excel ファイルを操作するクラスのインスタンス。</param>
        /// <param name="srcData">表示する情報。</param>
        /// <param name="perfIndicators">動的文書に必要な性能情報 ID セット。</param>
        /// <param name="tableKey">性能情報テーブルのテーブル キー。</param>
        /// <param name="summaryKey">性能情報テーブルに対応するサマリテーブルのテーブル キー。</param>
        private void UpdateTablePerformance<T>(XlsxDocument doc, ICollection<T> srcData, HashSet<string> perfIndicators, string tableKey, string summaryKey)
                    where T : ISysmonTargetData
        {
            // Validation: Is the performance indicator of the table necessary?

            var pds = PerfIndicators.GetTablePerfDataSetting(tableKey);
            // Tables with no registered indicator, or whose indicator the template does not need,
            // are skipped entirely, including their summary table.
            if (pds == null)
            {
                return;
            }
            if (!perfIndicators.Contains(pds.Indicator))
            {
                return;
            }

            var tableData = NewTableDataPerformance(srcData, tableKey, pds);

            // Performance table

            XlsxTable table = doc.GetTable(tableKey);
            if (table != null)
            {
                var header = new List<string>();
                // Only targets that actually have performance data get a column, so a machine with
                // no samples adds no empty column.
                foreach (var smstd in srcData)
                {
                    if (smstd.Performance != null && smstd.Performance.Count > 0)
                    {
                        header.Add(smstd.Name);
                    }
                }
                // Sorting by name keeps the column order stable between reports regardless of the
                // order in which targets were enumerated.
                header.Sort(string.Compare);    // 性能情報の列を名称順に並べる。

                var exists = new HashSet<string>(table.Property.Columns.Keys);
                // DateTime is left out of the set of existing columns handed to AddColumns.
                exists.Remove(ColumnKey.DateTime);

                table.AddColumns(header, exists);
                table.InsertData(tableData);
            }
            // The data is cached even when the template lacks this table, so that tables defined
            // on top of it can still be filled.
            doc.AddTableDataCache(tableKey, tableData);

            // Performance summary table

            if (summaryKey == null)
            {
                return;
            }

            // The summary is built from the same rows as the detail table, so both always cover
            // the same samples.
            tableData = NewTableDataPerformanceSummary(tableData);

            table = doc.GetTable(summaryKey);
            if (table != null)
            {
                table.InsertData(tableData);
            }
            doc.AddTableDataCache(summaryKey, tableData);
        }

        #region テーブル キーとサマリテーブル テーブル キーの対応

        /// <summary>
        /// VMServer テーブルの性能情報テーブルのテーブルキーを保持するディクショナリです。
        /// Key に性能情報テーブルのテーブルキー、Value にそのサマリテーブルのテーブルキー。
        /// </summary>
        private Dictionary<string, string> vmsPerfTables;

        /// <summary>
        /// VMServer テーブルの性能情報テーブルのテーブルキーを保持するディクショナリです。
        /// Key に性能情報テーブルのテーブルキー、Value にそのサマリテーブルのテーブルキー。
        /// </summary>
        private Dictionary<string, string> VMServerPerformanceTables
        {
            get
            {
                if (vmsPerfTables != null)
                {
                    return vmsPerfTables;
                }
                vmsPerfTables = GetVMServerPerformanceTables();
                return vmsPerfTables;
            }
        }

        /// <summary>
        /// VMServer テーブルの性能情報テーブルのテーブルキーを保持するディクショナリを生成して戻します。
        /// </summary>
        /// <returns>仮想サーバの性能情報テーブルのハッシュテーブル。</returns>
        private Dictionary<string, string> GetVMServerPerformanceTables()
        {
            var dic = new Dictionary<string, string>();

            dic[TableKey.VMServerCpuUsageMHz] = TableKey.VMServerCpuUsageMHzSummary;
            dic[TableKey.VMServerCpuUsagePercent] = TableKey.VMServerCpuUsagePercentSummary;
            dic[TableKey.VMServerCpuSystemUsagePercent] = TableKey.VMServerCpuSystemUsagePercentSummary;
            dic[TableKey.VMServerCpuUserUsagePercent] = TableKey.VMServerCpuUserUsagePercentSummary;
            dic[TableKey.VMServerMemoryUsageMB] = TableKey.VMServerMemoryUsageMBSummary;
            dic[TableKey.VMServerMemoryUsagePercent] = TableKey.VMServerMemoryUsagePercentSummary;
            dic[TableKey.VMServerNetworkTransferMBps] = TableKey.VMServerNetworkTransferMBpsSummary;
            dic[TableKey.VMServerNetworkReceptionMBps] = TableKey.VMServerNetworkReceptionMBpsSummary;
            dic[TableKey.VMServerNetworkTransmissionMBps] = TableKey.VMServerNetworkTransmissionMBpsSummary;
            dic[TableKey.VMServerDiskTransferMBps] = TableKey.VMServerDiskTransferMBpsSummary;
            dic[TableKey.VMServerDiskIOPS] = TableKey.VMServerDiskIOPSSummary;
            dic[TableKey.VMServerDiskReadMBps] = TableKey.VMServerDiskReadMBpsSummary;
            dic[TableKey.VMServerDiskWriteMBps] = TableKey.VMServerDiskWriteMBpsSummary;
            dic[TableKey.VMServerDiskReadIOPS] = TableKey.VMServerDiskReadIOPSSummary;
            dic[TableKey.VMServerDiskWriteIOPS] = TableKey.VMServerDiskWriteIOPSSummary;
            dic[TableKey.VMServerDiskUsageGB] = TableKey.VMServerDiskUsageGBSummary;
            dic[TableKey.VMServerDiskUsagePercent] = TableKey.VMServerDiskUsagePercentSummary;
            dic[TableKey.VMServerCurrentPowerW] = TableKey.VMServerCurrentPowerWSummary;

            return dic;
        }

        /// <summary>
        /// VM テーブルの性能情報テーブルのテーブルキーを保持するディクショナリです。
        /// Key に性能情報テーブルのテーブルキー、Value にそのサマリテーブルのテーブルキー。
        /// </summary>
        private Dictionary<string, string> vmPerfTables;

        /// <summary>
        /// VM テーブルの性能情報テーブルのテーブルキーを保持するディクショナリです。
        /// Key に性能情報テーブルのテーブルキー、Value にそのサマリテーブルのテーブルキー。
        /// </summary>
        private Dictionary<string, string> VMPerformanceTables
        {
            get
            {
                if (vmPerfTables != null)
                {
                    return vmPerfTables;
                }
                vmPerfTables = GetVMPerformanceTables();
                return vmPerfTables;
            }
        }

        /// <summary>
        /// VM テーブルの性能情報テーブルのテーブルキーを保持するディクショナリを生成して戻します。
        /// </summary>
        /// <returns>仮想マシンの性能情報テーブルのハッシュテーブル。</returns>
        private Dictionary<string, string> GetVMPerformanceTables()
        {
            var dic = new Dictionary<string, string>();

            dic[TableKey.VMCpuUsageMHz] = TableKey.VMCpuUsageMHzSummary;
            dic[TableKey.VMCpuUsagePercent] = TableKey.VMCpuUsagePercentSummary;
            dic[TableKey.VMCpuSystemUsagePercent] = TableKey.VMCpuSystemUsagePercentSummary;
            dic[TableKey.VMCpuUserUsagePercent] = TableKey.VMCpuUserUsagePercentSummary;
            dic[TableKey.VMGuestCpuUsageMHz] = TableKey.VMGuestCpuUsageMHzSummary;
            dic[TableKey.VMGuestCpuUsagePercent] = TableKey.VMGuestCpuUsagePercentSummary;
            dic[TableKey.VMHostCpuUsageMHz] = TableKey.VMHostCpuUsageMHzSummary;
            dic[TableKey.VMHostCpuUsagePercent] = TableKey.VMHostCpuUsagePercentSummary;
            dic[TableKey.VMMemoryUsageMB] = TableKey.VMMemoryUsageMBSummary;
            dic[TableKey.VMMemoryUsagePercent] = TableKey.VMMemoryUsagePercentSummary;
            dic[TableKey.VMGuestMemoryUsageMB] = TableKey.VMGuestMemoryUsageMBSummary;
            dic[TableKey.VMGuestMemoryUsagePercent] = TableKey.VMGuestMemoryUsagePercentSummary;
            dic[TableKey.VMHostMemoryUsageMB] = TableKey.VMHostMemoryUsageMBSummary;
            dic[TableKey.VMHostMemoryUsagePercent] = TableKey.VMHostMemoryUsagePercentSummary;
            dic[TableKey.VMNetworkTransferMBps] = TableKey.VMNetworkTransferMBpsSummary;
            dic[TableKey.VMNetworkReceptionMBps] = TableKey.VMNetworkReceptionMBpsSummary;
            dic[TableKey.VMNetworkTransmissionMBps] = TableKey.VMNetworkTransmissionMBpsSummary;
            dic[TableKey.VMGuestNetworkTransferMBps] = TableKey.VMGuestNetworkTransferMBpsSummary;
            dic[TableKey.VMDiskTransferMBps] = TableKey.VMDiskTransferMBpsSummary;
            dic[TableKey.VMDiskIOPS] = TableKey.VMDiskIOPSSummary;
            dic[TableKey.VMDiskReadMBps] = TableKey.VMDiskReadMBpsSummary;
            dic[TableKey.VMDiskWriteMBps] = TableKey.VMDiskWriteMBpsSummary;
            dic[TableKey.VMDiskReadIOPS] = TableKey.VMDiskReadIOPSSummary;
            dic[TableKey.VMDiskWriteIOPS] = TableKey.VMDiskWriteIOPSSummary;
            dic[TableKey.VMDiskUsageGB] = TableKey.VMDiskUsageGBSummary;
            dic[TableKey.VMDiskUsagePercent] = TableKey.VMDiskUsagePercentSummary;
            dic[TableKey.VMGuestDiskTransferMBps] = TableKey.VMGuestDiskTransferMBpsSummary;
            dic[TableKey.VMGuestDiskIOPS] = TableKey.VMGuestDiskIOPSSummary;
            dic[TableKey.VMGuestDiskReadMBps] = TableKey.VMGuestDiskReadMBpsSummary;
            dic[TableKey.VMGuestDiskWriteMBps] = TableKey.VMGuestDiskWriteMBpsSummary;
            dic[TableKey.VMGuestDiskReadIOPS] = TableKey.VMGuestDiskReadIOPSSummary;
            dic[TableKey.VMGuestDiskWriteIOPS] = TableKey.VMGuestDiskWriteIOPSSummary;
            dic[TableKey.VMGuestDiskUsageGB] = TableKey.VMGuestDiskUsageGBSummary;
            dic[TableKey.VMGuestDiskUsagePercent] = TableKey.VMGuestDiskUsagePercentSummary;

            return dic;
        }

        /// <summary>
        /// PM テーブルの性能情報テーブルのテーブルキーを保持するディクショナリです。
        /// Key に性能情報テーブルのテーブルキー、Value にそのサマリテーブルのテーブルキー。
        /// </summary>
        private Dictionary<string, string> pmPerfTables;

        /// <summary>
        /// PM テーブルの性能情報テーブルのテーブルキーを保持するディクショナリです。
        /// Key に性能情報テーブルのテーブルキー、Value にそのサマリテーブルのテーブルキー。
        /// </summary>
        private Dictionary<string, string> PMPerformanceTables
        {
            get
            {
                if (pmPerfTables != null)
                {
                    return pmPerfTables;
                }
                pmPerfTables = GetPMPerformanceTables();
                return pmPerfTables;
            }
        }

        /// <summary>
        /// PM テーブルの性能情報テーブルのテーブルキーを保持するディクショナリを生成して戻します。
        /// </summary>
        /// <returns>物理マシンの性能情報テーブルのハッシュテーブル。</returns>
        private Dictionary<string, string> GetPMPerformanceTables()
        {
            var dic = new Dictionary<string, string>();

            dic[TableKey.PMCpuUsageMHz] = TableKey.PMCpuUsageMHzSummary;
            dic[TableKey.PMCpuUsagePercent] = TableKey.PMCpuUsagePercentSummary;
            dic[TableKey.PMCpuSystemUsagePercent] = TableKey.PMCpuSystemUsagePercentSummary;
            dic[TableKey.PMCpuUserUsagePercent] = TableKey.PMCpuUserUsagePercentSummary;
            dic[TableKey.PMMemoryUsageMB] = TableKey.PMMemoryUsageMBSummary;
            dic[TableKey.PMMemoryUsagePercent] = TableKey.PMMemoryUsagePercentSummary;
            dic[TableKey.PMNetworkTransferMBps] = TableKey.PMNetworkTransferMBpsSummary;
            dic[TableKey.PMNetworkReceptionMBps] = TableKey.PMNetworkReceptionMBpsSummary;
            dic[TableKey.PMNetworkTransmissionMBps] = TableKey.PMNetworkTransmissionMBpsSummary;
            dic[TableKey.PMDiskTransferMBps] = TableKey.PMDiskTransferMBpsSummary;
            dic[TableKey.PMDiskIOPS] = TableKey.PMDiskIOPSSummary;
            dic[TableKey.PMDiskReadMBps] = TableKey.PMDiskReadMBpsSummary;
            dic[TableKey.PMDiskWriteMBps] = TableKey.PMDiskWriteMBpsSummary;
            dic[TableKey.PMDiskReadIOPS] = TableKey.PMDiskReadIOPSSummary;
            dic[TableKey.PMDiskWriteIOPS] = TableKey.PMDiskWriteIOPSSummary;
            dic[TableKey.PMDiskUsageGB] = TableKey.PMDiskUsageGBSummary;
            dic[TableKey.PMDiskUsagePercent] = TableKey.PMDiskUsagePercentSummary;
            dic[TableKey.PMCurrentPowerW] = TableKey.PMCurrentPowerWSummary;

            return dic;
        }

        /// <summary>
        /// 各リソースプールの性能情報テーブルのテーブルキーを保持するディクショナリです。
        /// Key に性能情報テーブルのテーブルキー、Value にそのサマリテーブルのテーブルキー。
        /// </summary>
        private Dictionary<string, string> rpPerfTables;

        /// <summary>
        /// 各リソースプールの性能情報テーブルのテーブルキーを保持するディクショナリです。
        /// Key に性能情報テーブルのテーブルキー、Value にそのサマリテーブルのテーブルキー。
        /// </summary>
        private Dictionary<string, string> ResourcePoolPerformanceTables
        {
            get
            {
                if (rpPerfTables != null)
                {
                    return rpPerfTables;
                }
                rpPerfTables = GetResourcePoolPerformanceTables();
                return rpPerfTables;
            }
        }

        /// <summary>
        /// 各リソースプールの性能情報テーブルのテーブルキーを保持するディクショナリを生成して戻します。
        /// </summary>
        /// <returns>リソースプールごとの性能情報テーブルのハッシュテーブル。</returns>
        /// <remarks><see cref="ResourceType"/>とは異なる順序である事に注意</remarks>
        private Dictionary<string, string> GetResourcePoolPerformanceTables()
        {
            var dic = new Dictionary<string, string>();

            // Resource pool tables have no summary table, hence the null values.
            dic[TableKey.ResourcePoolVMCapacity] = null;
            dic[TableKey.ResourcePoolVMReserved] = null;
            dic[TableKey.ResourcePoolVMReservedPercent] = null;
            dic[TableKey.ResourcePoolVMConsumed] = null;
            dic[TableKey.ResourcePoolVMConsumedPercent] = null;
            dic[TableKey.ResourcePoolVMActuallyConsumed] = null;
            dic[TableKey.ResourcePoolVMActuallyConsumedPercent] = null;
            dic[TableKey.ResourcePoolVMNotConsumed] = null;
            dic[TableKey.ResourcePoolVMNotConsumedPercent] = null;

            dic[TableKey.ResourcePoolCpuCapacity] = null;
            dic[TableKey.ResourcePoolCpuReserved] = null;
            dic[TableKey.ResourcePoolCpuReservedPercent] = null;
            dic[TableKey.ResourcePoolCpuConsumed] = null;
            dic[TableKey.ResourcePoolCpuConsumedPercent] = null;
            dic[TableKey.ResourcePoolCpuActuallyConsumed] = null;
            dic[TableKey.ResourcePoolCpuActuallyConsumedPercent] = null;
            dic[TableKey.ResourcePoolCpuNotConsumed] = null;
            dic[TableKey.ResourcePoolCpuNotConsumedPercent] = null;

            dic[TableKey.ResourcePoolVcpuCapacity] = null;
            dic[TableKey.ResourcePoolVcpuReserved] = null;
            dic[TableKey.ResourcePoolVcpuReservedPercent] = null;
            dic[TableKey.ResourcePoolVcpuConsumed] = null;
            dic[TableKey.ResourcePoolVcpuConsumedPercent] = null;
            dic[TableKey.ResourcePoolVcpuActuallyConsumed] = null;
            dic[TableKey.ResourcePoolVcpuActuallyConsumedPercent] = null;
            dic[TableKey.ResourcePoolVcpuNotConsumed] = null;
            dic[TableKey.ResourcePoolVcpuNotConsumedPercent] = null;

            dic[TableKey.ResourcePoolMemoryCapacity] = null;
            dic[TableKey.ResourcePoolMemoryReserved] = null;
            dic[TableKey.ResourcePoolMemoryReservedPercent] = null;
            dic[TableKey.ResourcePoolMemoryConsumed] = null;
            dic[TableKey.ResourcePoolMemoryConsumedPercent] = null;
            dic[TableKey.ResourcePoolMemoryActuallyConsumed] = null;
            dic[TableKey.ResourcePoolMemoryActuallyConsumedPercent] = null;
            dic[TableKey.ResourcePoolMemoryNotConsumed] = null;
            dic[TableKey.ResourcePoolMemoryNotConsumedPercent] = null;

            dic[TableKey.ResourcePoolDatastoreCapacity] = null;
            dic[TableKey.ResourcePoolDatastoreReserved] = null;
            dic[TableKey.ResourcePoolDatastoreReservedPercent] = null;
            dic[TableKey.ResourcePoolDatastoreConsumed] = null;
            dic[TableKey.ResourcePoolDatastoreConsumedPercent] = null;
            dic[TableKey.ResourcePoolDatastoreActuallyConsumed] = null;
            dic[TableKey.ResourcePoolDatastoreActuallyConsumedPercent] = null;
            dic[TableKey.ResourcePoolDatastoreNotConsumed] = null;
            dic[TableKey.ResourcePoolDatastoreNotConsumedPercent] = null;

            return dic;
        }

        /// <summary>
        /// 単一のリソースプールの性能情報テーブルのテーブルキーを保持するディクショナリです。
        /// Key に性能情報テーブルのテーブルキー、Value にそのサマリテーブルのテーブルキー。
        /// </summary>
        private Dictionary<string, string> sglrpPerfTables;

        /// <summary>
        /// 単一のリソースプールの性能情報テーブルのテーブルキーを保持するディクショナリです。
        /// Key に性能情報テーブルのテーブルキー、Value にそのサマリテーブルのテーブルキー。
        /// </summary>
        private Dictionary<string, string> SingleResourcePoolPerformanceTables
        {
            get
            {
                if (sglrpPerfTables != null)
                {
                    return sglrpPerfTables;
                }
                sglrpPerfTables = GetSingleResourcePoolPerformanceTables();
                return sglrpPerfTables;
            }
        }

        /// <summary>
        /// 単一のリソースプールの性能情報テーブルのテーブルキーを保持するディクショナリを生成して戻します。
        /// </summary>
        /// <returns>リソースプールの性能情報テーブルのハッシュテーブル。</returns>
        private Dictionary<string, string> GetSingleResourcePoolPerformanceTables()
        {
            var dic = new Dictionary<string, string>();

            // These tables are filled through NewTableDataSingleResourcePoolPerformance, not
            // UpdateTablePerformance.
            dic[TableKey.ResourcePoolVM] = null;
            dic[TableKey.ResourcePoolCpu] = null;
            dic[TableKey.ResourcePoolVcpu] = null;
            dic[TableKey.ResourcePoolMemory] = null;
            dic[TableKey.ResourcePoolDatastore] = null;

            return dic;
        }

        /// <summary>
        /// 各 LUN の性能情報テーブルのテーブルキーを保持するディクショナリです。
        /// Key に性能情報テーブルのテーブルキー、Value にそのサマリテーブルのテーブルキー。
        /// </summary>
        private Dictionary<string, string> lunPerfTables;

        /// <summary>
        /// 各 LUN の性能情報テーブルのテーブルキーを保持するディクショナリです。
        /// Key に性能情報テーブルのテーブルキー、Value にそのサマリテーブルのテーブルキー。
        /// </summary>
        private Dictionary<string, string> LunPerformanceTables
        {
            get
            {
                if (lunPerfTables != null)
                {
                    return lunPerfTables;
                }
                lunPerfTables = GetLunPerformanceTables();
                return lunPerfTables;
            }
        }

        /// <summary>
        /// 各 LUN の性能情報テーブルのテーブルキーを保持するディクショナリを生成して戻します。
        /// </summary>
        /// <returns>LUN の性能情報テーブルのハッシュテーブル。</returns>
        private Dictionary<string, string> GetLunPerformanceTables()
        {
            var dic = new Dictionary<string, string>();

            dic[TableKey.LunTransferMBps] = TableKey.LunTransferMBpsSummary;
            dic[TableKey.LunIOPS] = TableKey.LunIOPSSummary;
            dic[TableKey.LunAverageTransferLengthKB] = TableKey.LunAverageTransferLengthKBSummary;
            dic[TableKey.LunAverageResponseMicrosec] = TableKey.LunAverageResponseMicrosecSummary;

            return dic;
        }

        #endregion

        #region 必要な性能情報

        /// <summary>
        /// レポート定義ファイルから仮想サーバテーブルの動的文書に必要な性能情報 ID を取得します。
        /// </summary>
        private HashSet<string> GetRequiredPerfIndicatorsVMServer(XlsxDocument doc)
        {
            var bag = new HashSet<string>();

            AddRequiredPerfIndicators(bag, GetRequiredColumnKeys(doc, TableKey.VMServerList));
            AddRequiredPerfIndicators(bag, doc, VMServerPerformanceTables);

            return bag;
        }

        /// <summary>
        /// レポート定義ファイルから仮想マシンテーブルの動的文書に必要な性能情報 ID を取得します。
        /// </summary>
        private HashSet<string> GetRequiredPerfIndicatorsVM(XlsxDocument doc)
        {
            var bag = new HashSet<string>();

            AddRequiredPerfIndicators(bag, GetRequiredColumnKeys(doc, TableKey.VMList));
            AddRequiredPerfIndicators(bag, doc, VMPerformanceTables);

            return bag;
        }

        /// <summary>
        /// レポート定義ファイルから物理サーバテーブルの動的文書に必要な性能情報 ID を取得します。
        /// </summary>
        private HashSet<string> GetRequiredPerfIndicatorsPM(XlsxDocument doc)
        {
            var bag = new HashSet<string>();

            AddRequiredPerfIndicators(bag, GetRequiredColumnKeys(doc, TableKey.PMList));
            AddRequiredPerfIndicators(bag, doc, PMPerformanceTables);

            return bag;
        }

        /// <summary>
        /// レポート定義ファイルからリソースプールテーブルの動的文書に必要な性能情報 ID を取得します。
        /// </summary>
        private HashSet<string> GetRequiredPerfIndicatorsResourcePool(XlsxDocument doc)
        {
            var bag = new HashSet<string>();

            foreach (var tablekey in SingleResourcePoolPerformanceTables.Keys)
            {
                AddRequiredPerfIndicators(bag, tablekey, GetRequiredColumnKeys(doc, tablekey));
            }
            AddRequiredPerfIndicators(bag, doc, ResourcePoolPerformanceTables);

            return bag;
        }

        /// <summary>
        /// レポート定義ファイルから LUN テーブルの動的文書に必要な性能情報 ID を取得します。
        /// </summary>
        private HashSet<string> GetRequiredPerfIndicatorsLun(XlsxDocument doc)
        {
            var bag = new HashSet<string>();

            AddRequiredPerfIndicators(bag, GetRequiredColumnKeys(doc, TableKey.StorageList));
            AddRequiredPerfIndicators(bag, doc, LunPerformanceTables);

            return bag;
        }

        /// <summary>
        /// 指定したテーブルに必要な列のキーを取得します。
        /// </summary>
        /// <param name="doc">Excel ファイルを操作するクラスのインスタンス。</param>
        /// <param name="tableKey">テーブル キー。</param>
        /// <returns>列キーのコレクション。</returns>
        private HashSet<string> GetRequiredColumnKeys(XlsxDocument doc, string tableKey)
        {
            var bag = new HashSet<string>();
            // Collects the columns of the target table plus those that derived tables need from
            // it. Derived tables are considered in one pass in definition order. A chain is
            // followed only when each source table appears before the table derived from it.
            var expandTables = new List<TableDefinition>(); // 対象とは異なる基本 Excel テーブルを展開する拡張 Excel テーブルの定義。
            var retrievedTableKeys = new HashSet<string>(); // 性能情報列の取得を試したテーブルの Excel テーブル キーのバッグ。

            retrievedTableKeys.Add(tableKey);

            foreach (var td in doc.Definition.Tables)
            {
                if (td.Key == tableKey)
                {
                    var table = doc.GetTable(td.Key);
                    if (table != null)
                    {
                        AddColumnKeys(bag, table);
                    }
                }
                else if (!string.IsNullOrEmpty(td.SourceTable))
                {
                    expandTables.Add(td);
                }
            }

            foreach (var td in expandTables)
            {
                // Once a derived table has been handled it is added as a source itself, so that
                // tables derived from it later in the list are also covered.
                if (retrievedTableKeys.Contains(td.SourceTable))
                {
                    // 展開しようとしている拡張 Excel テーブルのソース テーブルが、
                    // 性能情報列の取得を既に試みているテーブルだった場合、
                    // その拡張 Excel テーブルは展開後に改めて性能情報列の取得を
                    // 試みることになる。
                    // Excel テーブル キーを性能情報列の取得を既に試みたテーブル
                    // セットに追加。

                    var table = doc.GetTable(td.Key);
                    if (table != null)
                    {
                        AddColumnKeys(bag, table);
                        // Columns named in condition, sort, ratio, calculation and join settings
                        // must exist in the source table even when not displayed, so they are
                        // requested too.
                        AddTargetColumnKey(bag, td.Condition);
                        AddTargetColumnKey(bag, td.Sort);
                        AddTargetColumnKey(bag, td.Ratio);
                        AddTargetColumnKey(bag, td.Calculation);
                        AddSourceColumnKey(bag, td.Join);
                    }

                    retrievedTableKeys.Add(td.Key);
                }
                else if (td.Join != null && !string.IsNullOrEmpty(td.Join.TargetTable) && retrievedTableKeys.Contains(td.Join.TargetTable))
                {
                    // 展開に適さない場合でも、参照テーブルが性能情報列の取得を
                    // 既に試みたテーブルであれば、展開追加する必要がある列が
                    // 存在うる場合がある。

                    var table = doc.GetTable(td.Key);
                    if (table != null)
                    {
                        AddColumnKeys(bag, table);
                        AddTargetColumnKey(bag, td.Join);
                        AddTargetColumnKey(bag, td.Condition);
                        AddTargetColumnKey(bag, td.Sort);
                    }

                    retrievedTableKeys.Add(td.Key);
                }
            }

            return bag;
        }

        /// <summary>
        /// Book オブジェクトが保持する Table オブジェクトのキーを列のキーのバッグに
        /// 追加します。
        /// </summary>
        /// <param name="columnKeys">列キーのバッグ。</param>
        /// <param name="table">Table オブジェクト。</param>
        private void AddColumnKeys(HashSet<string> columnKeys, XlsxTable table)
        {
            foreach (var columnKey in table.Property.Columns.Keys)
            {
                columnKeys.Add(columnKey);
            }
        }

        /// <summary>
        /// 列の相対追加の列挿入先として使用される列のキーを列キーのバッグに追加します。
        /// </summary>
        /// <param name="columnKeys">列キーのバッグ。</param>
        /// <param name="tc">ITargetColumn を実装した Excel テーブル拡張オブジェクト。</param>
        private void AddTargetColumnKey(HashSet<string> columnKeys, ITargetColumn tc)
        {
            if (tc == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(tc.TargetColumn))
            {
                return;
            }
            columnKeys.Add(tc.TargetColumn);
        }

        /// <summary>
        /// 結合キーとして使用される列のキーを列キーのバッグに追加します。
        /// </summary>
        /// <param name="columnKeys">列キーのバッグ。</param>
        /// <param name="sc">ISourceColumn を実装した Excel テーブル拡張オブジェクト。</param>
        private void AddSourceColumnKey(HashSet<string> columnKeys, ISourceColumn sc)
        {
            if (sc == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(sc.SourceColumn))
            {
                return;
            }
            columnKeys.Add(sc.SourceColumn);
        }

        /// <summary>
        /// Excel テーブルに必要な性能情報に対応する性能情報 ID を性能情報 ID のバッグに追加します。
        /// </summary>
        /// <param name="indicators">性能情報 ID のバッグ。</param>
        /// <param name="columnKeys">列のキーのバッグ。</param>
        private void AddRequiredPerfIndicators(HashSet<string> indicators, HashSet<string> columnKeys)
        {
            foreach (var key in columnKeys)
            {
                var indicator = PerfIndicators.GetCalcColumnIndicator(key);
                if (indicator != null)
                {
                    indicators.Add(indicator);
                }
            }
        }
        private void AddRequiredPerfIndicators(HashSet<string> indicators, string tableKey, HashSet<string> columnKeys)
        {
            foreach (var key in columnKeys)
            {
                var indicator = PerfIndicators.GetTableColumnIndicator(tableKey, key);
                if (indicator != null)
                {
                    indicators.Add(indicator);
                }
            }
        }

        /// <summary>
        /// 性能情報テーブルに必要な性能情報に対応する性能情報 ID を性能情報 ID リストに追加します。
        /// </summary>
        /// <param name="indicators">性能情報 ID のバッグ。</param>
        /// <param name="doc">Excel ファイルを操作するクラスのインスタンス。</param>
        /// <param name="tables">テーブルキーが Key で 性能情報テーブルの PerfIndicator に対応する性能情報 ID が Value のハッシュテーブル。</param>
        private void AddRequiredPerfIndicators(HashSet<string> indicators, XlsxDocument doc, Dictionary<string, string> tables)
        {
            var perfTables = new Dictionary<string, string>();   // 性能情報テーブルのテーブルキーと性能情報 ID。

            // 性能情報テーブルのテーブルキーと性能情報 ID を積む。
            foreach (var pair in tables)
            {
                var indicator = PerfIndicators.GetTableIndicator(pair.Key);
                if (indicator != null)
                {
                    perfTables[pair.Key] = indicator;
                    if (pair.Value != null)
                    {
                        // The summary table key maps to the same indicator, so a template that
                        // shows only the summary still requests the data.
                        perfTables[pair.Value] = indicator;     // サマリテーブルの場合の対応も確保しておく。
                    }
                }
            }

            // レポート定義ファイルから性能情報テーブルのテーブルキーで各テーブルに
            // 対する性能情報 ID を取得する。
            var expandTables = new List<TableDefinition>(); // 対象とは異なる基本 Excel テーブルを展開する拡張 Excel テーブルの定義。
            foreach (var td in doc.Definition.Tables)
            {
                string indicator;
                if (perfTables.TryGetValue(td.Key, out indicator))      // 性能情報テーブル
                {
                    // An indicator is requested only when the workbook really contains the table,
                    // not merely because the definition lists it.
                    if (doc.HasTable(td.Key))
                    {
                        indicators.Add(indicator);
                    }
                }
                else if (!string.IsNullOrEmpty(td.SourceTable))         // 拡張テーブル定義
                {
                    expandTables.Add(td);
                }
            }

            foreach (var td in expandTables)
            {
                string indicator;
                if (perfTables.TryGetValue(td.SourceTable, out indicator))
                {
                    if (doc.HasTable(td.Key))
                    {
                        indicators.Add(indicator);
                    }
                    // A derived table inherits its source's indicator, so a later table derived
                    // from it is resolved too, again only in definition order.
                    perfTables[td.Key] = indicator;
                }
            }
        }
        #endregion

        #region テンプレートに含める情報の取得

        /// <summary>
        /// サーバ情報サマリを取得します。
        /// </summary>
        private void RetrieveMachineSummary(List<MachineData> mdata)
        {
            // マネージャーごとにループして OperationFactory.GetMachineSummary() を実行している。
            // 最悪の場合、サーバ 1 台ごとにループしている場合もありえる。

            var machines = new List<Model.Machine>();
            var dic = new Dictionary<Guid, MachineData>();
            foreach (var md in mdata)
            {
                machines.Add(md.Machine);
                // Keyed by machine identifier so that the per-manager results can be matched back.
                // A machine listed twice keeps its last entry.
                dic[md.Machine.Identifier] = md;
            }

            foreach (var ope in ZenvoNor.Provider.OperationFactory.GetMachineSummary(machines, MachineSummaryScope.QuickStats | MachineSummaryScope.Storages))
            {
                Logger.Verbose("getms: manager={0}", ope.Manager == null ? "-" : ope.Manager.HostName);

                // A failing manager is logged and skipped. Its machines keep a null Summary and
                // show no quick stats.
                ope.Invoke();
                if (ope.Exception != null)
                {
                    Logger.Error(ope.Exception);
                    continue;
                }

                Logger.Verbose("getms: done");

                foreach (var pair in ope.MachineSummary)
                {
                    MachineData md;
                    if (dic.TryGetValue(pair.Key, out md))
                    {
                        md.Summary = pair.Value;
                        SetStorageStatus(md, md.Summary);
                    }
                }
            }

            return;
        }

        /// <summary>
        /// サーバ情報サマリからストレージ状態の情報を設定します。
        /// </summary>
        private void SetStorageStatus(MachineData md, Model.MachineSummary ms)
        {
            if (md.Storages == null)
            {
                return;
            }
            if (ms.Storages == null)
            {
                return;
            }

            foreach (var sd in md.Storages)
            {
                // Keeps a status that is already set and only matches storages that have a
                // partition, by partition name.
                if (sd.StorageStatus == null && sd.DiskPartition != null)
                {
                    sd.StorageStatus = GetStorageStatus(ms, sd.DiskPartition.Name);
                }
            }
        }

        /// <summary>
        /// サーバ情報サマリに保存されている該当するストレージの情報を取得します。
        /// </summary>
        private Model.Storage GetStorageStatus(Model.MachineSummary ms, string name)
        {
            foreach (var ss in ms.Storages)
            {
                if (ss.Name == name)
                {
                    return ss;
                }
            }
            return null;
        }

        /// <summary>
        /// サーバグループ内の仮想サーバの情報からリソースプールの情報を計算して取得します。
        /// </summary>
        private void RetrieveResourcePoolActuallyConsumed(ReportSourceData srcData)
        {
            // レポートの種別が仮想サーバグループの場合のみ実装。
            if (srcData.Type != ReportType.VMServerGroup)
            {
                return;
            }
            if (srcData.ResourcePools == null)
            {
                return;
            }
            // Only a single pool is handled. With none or several, the Used values are left as
            // they are.
            if (srcData.ResourcePools.Count != 1)     // 複数のリソースプールはないという前提。
            {
                return;
            }

            foreach (var rpd in srcData.ResourcePools[0].Resources)
            {
                switch (rpd.Type)
                {
                    case ResourceType.Cpu:
                        rpd.Used = GetActuallyConsumedCpu(srcData);
                        break;
                    case ResourceType.Memory:
                        rpd.Used = GetActuallyConsumedMemory(srcData);
                        break;
                    case ResourceType.Datastore:
                        rpd.Used = GetActuallyConsumedDatastore(srcData, rpd.AllocationCondition);
                        break;
                }
            }
        }

        /// <summary>
        /// 仮想サーバ群の実際の CPU リソース使用量を取得します。
        /// </summary>
        private long GetActuallyConsumedCpu(ReportSourceData srcData)
        {
            double mhz = 0;
            foreach (var md in srcData.VMServers)
            {
                if (md.Summary != null && md.Summary.QuickStats != null)
                {
                    mhz += md.Summary.QuickStats.CpuUsageMHz;
                }
            }
            // Fractions of MHz are truncated, not rounded.
            return (long)mhz;
        }

        /// <summary>
        /// 仮想サーバ群の実際のメモリリソース使用量を取得します。
        /// </summary>
        private long GetActuallyConsumedMemory(ReportSourceData srcData)
        {
            double mb = 0;
            foreach (var md in srcData.VMServers)
            {
                if (md.Summary != null && md.Summary.QuickStats != null)
                {
                    mb += md.Summary.QuickStats.MemoryUsageMB;
                }
            }
            return (long)mb;
        }

        /// <summary>
        /// 仮想サーバ群の実際のストレージリソース使用量を取得します。
        /// </summary>
        private long GetActuallyConsumedDatastore(ReportSourceData srcData, string tag)
        {
            double gb = 0;
            foreach (var sd in srcData.Storages.Values)
            {
                if (sd.StorageStatus == null)
                {
                    continue;
                }
                if (!sd.IsCandidateDatastore)
                {
                    continue;
                }
                // With an allocation tag, only datastores carrying that tag are counted. Without
                // one, every candidate datastore with status is counted.
                if (!string.IsNullOrEmpty(tag))
                {
                    if (sd.Tags == null)
                    {
                        continue;
                    }
                    if (!sd.Tags.Contains(tag))
                    {
                        continue;
                    }
                }
                gb += sd.StorageStatus.Usage;
            }
            return (long)gb;
        }
        #endregion

        #region テーブルデータの作成

        private List<CellData> NewTableDataReportSummary(ReportSourceData srcData)
        {
            var rowData = new List<CellData>();

            rowData.Add(CellData.New(ColumnKey.CreateTime, srcData.CreateTime));
            rowData.Add(CellData.New(ColumnKey.StartTime, srcData.StartTime));
            rowData.Add(CellData.New(ColumnKey.EndTime, srcData.EndTime));
            rowData.Add(CellData.New(ColumnKey.Period, FormatTimeSpanSeconds(srcData.Period)));
            rowData.Add(CellData.New(ColumnKey.Interval, FormatTimeSpanSeconds(srcData.Interval)));

            if (srcData.TargetGroupPath != null)
            {
                rowData.Add(CellData.New(ColumnKey.TargetGroup, srcData.TargetGroupPath));
            }
            if (srcData.TargetMachinePath != null)
            {
                rowData.Add(CellData.New(ColumnKey.TargetMachine, srcData.TargetMachinePath));
            }
            if (srcData.Type == ReportType.VMServerGroup && srcData.ResourcePools != null && srcData.ResourcePools.Count > 0)
            {
                rowData.Add(CellData.New(ColumnKey.TargetResourcePool, srcData.ResourcePools[0].Name));
            }

            return rowData;
        }

        private List<List<CellData>> NewTableDataMachineList(List<MachineData> srcData, DateTime createTime)
        {
            // An empty list yields null instead of an empty table.
            if (srcData.Count <= 0)
            {
                return null;
            }

            var tableData = new List<List<CellData>>();
            using (var session = Cmdb.Default.GetTransaction())
            {
                foreach (var md in srcData)
                {
                    tableData.Add(NewRowDataMachineList(md, createTime, session));
                }
            }
            return tableData;
        }

        private List<CellData> NewRowDataMachineList(MachineData md, DateTime createTime, Transaction session)
        {
            var machine = md.Machine;

            var rowData = new List<CellData>();

            rowData.Add(CellData.New(ColumnKey.MachineName, machine.Name));
            rowData.Add(CellData.New(ColumnKey.Uuid, machine.Uuid));
            rowData.Add(CellData.New(ColumnKey.PowerStatus, machine.PowerStatus));
            rowData.Add(CellData.New(ColumnKey.OSStatus, machine.OperatingSystemStatus));
            rowData.Add(CellData.New(ColumnKey.HardwareStatus, machine.HardwareStatus));
            rowData.Add(CellData.New(ColumnKey.ExecutionStatus, machine.ExecuteStatus));

            if (!string.IsNullOrEmpty(machine.Location))
            {
                rowData.Add(CellData.New(ColumnKey.Location, machine.Location));
            }
            if (!string.IsNullOrEmpty(machine.Description))
            {
                rowData.Add(CellData.New(ColumnKey.Description, machine.Description));
            }
            if (!string.IsNullOrEmpty(machine.ProductName))
            {
                rowData.Add(CellData.New(ColumnKey.ProductName, machine.ProductName));
            }

            AddCellDataTag(rowData, md);
            AddCellDataServerGroup(rowData, md);
            AddCellDataServerDefinition(rowData, md);
            AddCellDataOperatingSystem(rowData, md, session);
            AddCellDataMachineParts(rowData, md);
            AddCellDataStorage(rowData, md);
            AddCellDataVMServer(rowData, md);
            AddCellDataVM(rowData, md);
            AddCellDataQuickStats(rowData, md);
            AddCellDataPerformance(rowData, md);
            AddCellDataLastJobAndLog(rowData, md, session);
            AddCellDataAccessHistory(rowData, md, createTime, session);

            return rowData;
        }

        private void AddCellDataTag(List<CellData> rowData, MachineData md)
        {
            if (md.Tags == null || md.Tags.Count <= 0)
            {
                return;
            }
            rowData.Add(CellData.New(ColumnKey.Tag, string.Join(" ", md.Tags)));
        }

        private void AddCellDataServerGroup(List<CellData> rowData, MachineData md)
        {
            if (string.IsNullOrEmpty(md.RunningGroupPath))
            {
                return;
            }
            rowData.Add(CellData.New(ColumnKey.GroupName, md.RunningGroupPath));
        }

        private void AddCellDataServerDefinition(List<CellData> rowData, MachineData md)
        {
            if (md.ServerDefinition == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(md.ServerDefinition.HostName))
            {
                return;
            }
            rowData.Add(CellData.New(ColumnKey.HostName, md.ServerDefinition.HostName));
        }

        private void AddCellDataOperatingSystem(List<CellData> rowData, MachineData md, Transaction session)
        {
            var ds = session.GetDao<InstalledSoftware>();
            foreach (var iso in ds.Enumerate(md.Machine))
            {
                if (iso.Type == SoftwareType.OperatingSystem)
                {
                    rowData.Add(CellData.New(ColumnKey.OSName, iso.Name));
                    rowData.Add(CellData.New(ColumnKey.OSVersion, iso.Version));
                    break;
                }
            }
        }

        private void AddCellDataMachineParts(List<CellData> rowData, MachineData md)
        {
            if (!string.IsNullOrEmpty(md.CpuProduct))
            {
                rowData.Add(CellData.New(ColumnKey.CpuProduct, md.CpuProduct));
            }
            if (md.CpuClockMHz > 0)
            {
                rowData.Add(CellData.New(ColumnKey.CpuClockMHz, md.CpuClockMHz));
            }
            if (md.CpuCount > 0)
            {
                rowData.Add(CellData.New(ColumnKey.CpuCount, md.CpuCount));
            }
            if (md.CpuResourceMHz > 0)
            {
                rowData.Add(CellData.New(ColumnKey.CpuResourceMHz, md.CpuResourceMHz));
            }
            if (!string.IsNullOrEmpty(md.CpuShare))
            {
                rowData.Add(CellData.New(ColumnKey.CpuShare, md.CpuShare));
            }
            // Zero is a valid reservation or limit here. Only negative values mean not set and are
            // omitted.
            if (md.CpuReservationMHz >= 0)
            {
                rowData.Add(CellData.New(ColumnKey.CpuReservationMHz, md.CpuReservationMHz));
            }
            if (md.CpuLimitMHz >= 0)
            {
                rowData.Add(CellData.New(ColumnKey.CpuLimitMHz, md.CpuLimitMHz));
            }
            if (md.MemorySizeMB > 0)
            {
                rowData.Add(CellData.New(ColumnKey.MemorySizeMB, md.MemorySizeMB));
            }
            if (!string.IsNullOrEmpty(md.MemoryShare))
            {
                rowData.Add(CellData.New(ColumnKey.MemoryShare, md.MemoryShare));
            }
            if (md.MemoryReservationMB >= 0)
            {
                rowData.Add(CellData.New(ColumnKey.MemoryReservationMB, md.MemoryReservationMB));
            }
            if (md.MemoryLimitMB >= 0)
            {
                rowData.Add(CellData.New(ColumnKey.MemoryLimitMB, md.MemoryLimitMB));
            }
            if (md.NicCount >= 0)
            {
                rowData.Add(CellData.New(ColumnKey.NicCount, md.NicCount));
            }

            // 仮想マシンにはサーバスペック外の情報は追加しない。

            if (md.IsVM)
            {
                return;
            }

            if (md.CpuSocketCount > 0)
            {
                rowData.Add(CellData.New(ColumnKey.CpuSocketCount, md.CpuSocketCount));
            }
            if (md.CpuCoreCount > 0)
            {
                rowData.Add(CellData.New(ColumnKey.CpuCoreCount, md.CpuCoreCount));
            }
            if (md.LogicalCpuCount > 0)
            {
                rowData.Add(CellData.New(ColumnKey.LogicalCpuCount, md.LogicalCpuCount));
            }
        }

        private void AddCellDataStorage(List<CellData> rowData, MachineData md)
        {
            if (md.DiskSizeGB >= 0)
            {
                rowData.Add(CellData.New(ColumnKey.DiskSizeGB, md.DiskSizeGB));
            }
            if (md.DiskCount >= 0)
            {
                rowData.Add(CellData.New(ColumnKey.DiskCount, md.DiskCount));
            }

            if (md.Storages == null)
            {
                return;
            }

            double gb = 0;
            double usage = 0;
            int num = 0;
            foreach (var sd in md.Storages)
            {
                // Only datastores are summed. A live StorageStatus is preferred over the
                // configured partition values, and negative sizes are not added.
                if (!sd.IsDatastore)
                {
                    continue;
                }

                var ss = sd.StorageStatus;
                if (ss == null)
                {
                    var dp = sd.DiskPartition;
                    if (dp == null)
                    {
                        continue;
                    }
                    if (dp.Size > 0)
                    {
                        gb += dp.Size;
                    }
                    if (dp.Usage > 0)
                    {
                        usage += dp.Usage;
                    }
                    num++;
                    continue;
                }

                if (ss.Size > 0)
                {
                    gb += ss.Size;
                }
                if (ss.Usage > 0)
                {
                    usage += ss.Usage;
                }
                num++;
            }

            if (num <= 0)
            {
                return;
            }

            // Sizes are kept in MB and shown in GB. For example, 2048 + 1024 MB gives 3 GB.
            rowData.Add(CellData.New(ColumnKey.DatastoreSizeGB, gb / 1024));
            rowData.Add(CellData.New(ColumnKey.DatastoreCount, num));

            // When nothing is in use, both the usage and the percentage columns are left out.
            if (usage <= 0)
            {
                return;
            }
            rowData.Add(CellData.New(ColumnKey.DatastoreUsageGB, usage / 1024));
            // Percent of the summed size. For example, 1536 MB used of 3072 MB gives 50.
            rowData.Add(CellData.New(ColumnKey.DatastoreUsagePercent, 100 * usage / gb));
        }

        private void AddCellDataVMServer(List<CellData> rowData, MachineData md)
        {
            if (!md.IsVMServer)
            {
                return;
            }

            if (md.VMs != null)
            {
                rowData.Add(CellData.New(ColumnKey.VMCount, md.VMs.Count));
            }

            AddCellDataDatacenter(rowData, md.Datacenter);
        }

        private void AddCellDataVM(List<CellData> rowData, MachineData md)
        {
            if (!md.IsVM)
            {
                return;
            }

            if (md.VMServer != null)
            {
                rowData.Add(CellData.New(ColumnKey.VMServer, md.VMServer.Machine.Name));
            }

            rowData.Add(CellData.New(ColumnKey.MachineSpec, FormatVMSpec(md.CpuCount, md.CpuResourceMHz, md.MemorySizeMB, md.DiskSizeGB)));

            AddCellDataDatacenter(rowData, md.Datacenter);
        }

        private void AddCellDataDatacenter(List<CellData> rowData, DatacenterData dc)
        {
            if (dc == null)
            {
                return;
            }

            rowData.Add(CellData.New(ColumnKey.Datacenter, dc.Model.Name));

            if (dc.Manager != null)
            {
                rowData.Add(CellData.New(ColumnKey.Manager, dc.Manager.HostName));
            }
        }

        private void AddCellDataQuickStats(List<CellData> rowData, MachineData md)
        {
            if (md.Summary == null)
            {
                return;
            }

            var quickStats = md.Summary.QuickStats;
            if (quickStats == null)
            {
                return;
            }

            rowData.Add(CellData.New(ColumnKey.CpuUsageMHz, quickStats.CpuUsageMHz));
            rowData.Add(CellData.New(ColumnKey.CpuUsagePercent, quickStats.CpuUsage));
            rowData.Add(CellData.New(ColumnKey.MemoryUsageMB, quickStats.MemoryUsageMB));
            rowData.Add(CellData.New(ColumnKey.MemoryUsagePercent, quickStats.MemoryUsage));
        }

        private void AddCellDataPerformance(List<CellData> rowData, ISysmonTargetData td)
        {
            if (td.Performance == null || td.Performance.Count <= 0)
            {
                return;
            }

            foreach (var perf in td.Performance)
            {
                if (perf.DataList.Length <= 0)
                {
                    continue;
                }

                var pdsL = PerfIndicators.GetCalcColumnPerfDataSettings(perf.Indicator);
                if (pdsL == null)
                {
                    continue;
                }

                foreach (var pds in pdsL)
                {
                    rowData.Add(CellData.New(pds.ColumnKey, PerfIndicators.Calculate(perf, pds)));
                }
            }
        }

        private void AddCellDataLastJobAndLog(List<CellData> rowData, MachineData md, Transaction session)
        {
            var eventHistoryDao = session.GetDao<EventHistory>();
            // Only the 10 newest events are scanned. If none of them carries a job number, no
            // last-job columns are written.
            var events = eventHistoryDao.Enumerate(md.Machine.Identifier, ElementType.Machine, Guid.Empty, SortOrder.Descending, 10);
            foreach (var e in events)
            {
                if (string.IsNullOrEmpty(e.JobNumber))
                {
                    continue;
                }

                rowData.Add(CellData.New(ColumnKey.LastJobTime, e.JobUpdateDate));
                rowData.Add(CellData.New(ColumnKey.LastJobStatus, e.JobStatus));
                rowData.Add(CellData.New(ColumnKey.LastJobMessage, e.Message));
                break;
            }

            var managementLogHistoryDao = session.GetDao<ManagementLogHistory>();
            var logs = managementLogHistoryDao.Enumerate(md.Machine.Identifier, ElementType.Machine, Guid.Empty, SortOrder.Descending, 1);
            foreach (var log in logs)
            {
                rowData.Add(CellData.New(ColumnKey.LastLogTime, log.EntryDate));
                rowData.Add(CellData.New(ColumnKey.LastLogMessage, log.Message));
                break;
            }
        }

        private void AddCellDataAccessHistory(List<CellData> rowData, MachineData md, DateTime createTime, Transaction session)
        {
            // 作成時の情報を格納します。
            Model.MachineAccessHistory origin;
            // 最新の情報を格納します。
            Model.MachineAccessHistory latest;

            // アクセス履歴情報を取得します。
            GetAccessHistory(md.Machine, session, out origin, out latest);

            // 取得できない場合
            if (latest == null)
            {
                return;
            }

            #region 稼働時間・ダウン時間

            // 稼働開始時刻、リビジョン開始時刻のいずれか遅い時刻が対象の稼働開始時刻になります。
            var tmpLastUpTime = GetLarger(latest.PowerOn, latest.RevisionStart);

            // 稼働開始時刻情報が存在する場合
            if (tmpLastUpTime != null)
            {
                rowData.Add(CellData.New(ColumnKey.LastUpTime, tmpLastUpTime.Value));

                // サーバが「運用中」状態の場合
                if (md.Machine.PowerStatus == PowerStatus.Running)
                {
                    // 稼働時間（分）：レポート作成日時から稼働開始時刻を差し引いた分
                    var uptime = createTime - tmpLastUpTime.Value;

                    // 稼働時間が 0 以上
                    if (uptime.TotalMinutes >= 0)
                    {
                        // 稼働時間（分）切り捨て
                        rowData.Add(CellData.New(ColumnKey.UptimeMinutes, Math.Floor(uptime.TotalMinutes)));
                        // 稼働時間のフォーマットを作って追加します。
                        rowData.Add(CellData.New(ColumnKey.UptimeFormat, FormatTimeSpanMinutes(uptime)));
                    }
                }
            }

            // 停止開始時刻 or ハイバネート開始時刻が、対象のダウン開始時刻になります。
            var tmpLateDownTime = GetLarger(latest.PowerOff, latest.Suspend);

            // ダウン時刻の情報が存在する場合
            if (tmpLateDownTime != null)
            {
                rowData.Add(CellData.New(ColumnKey.LastDownTime, tmpLateDownTime.Value));

                // サーバが「停止」または「ハイバネート」状態の場合
                // 物理マシンの場合は停止状態のみになります。
                if (md.Machine.PowerStatus == PowerStatus.Stop || md.Machine.PowerStatus == PowerStatus.Suspended)
                {
                    // ダウン時間（分）：レポート作成日時から取得した停止開始時刻を差し引いた分
                    var downtime = createTime - tmpLateDownTime.Value;

                    if (downtime.TotalMinutes >= 0)
                    {
                        // ダウン時間（分）切り捨て
                        rowData.Add(CellData.New(ColumnKey.DowntimeMinutes, Math.Floor(downtime.TotalMinutes)));
                        // ダウン時間のフォーマットを作って追加します。
                        rowData.Add(CellData.New(ColumnKey.DowntimeFormat, FormatTimeSpanMinutes(downtime)));
                    }
                }
            }

            // 合計稼働時間が取得できた場合は追加します。
            if (latest.TotalPowerOnMinutes >= 0)
            {
                // 合計稼働時間（分）
                rowData.Add(CellData.New(ColumnKey.TotalUptimeMinutes, latest.TotalPowerOnMinutes));
                // 合計稼働時間のフォーマットを作って追加します。
                rowData.Add(CellData.New(ColumnKey.TotalUptimeFormat, FormatTimeSpanMinutes(TimeSpan.FromMinutes(latest.TotalPowerOnMinutes))));
            }

            #endregion

            if (origin == null)
            {
                return;
            }

            if (origin.RevisionStart != null)
            {
                // セットアップ時刻（構成管理登録日時）。
                rowData.Add(CellData.New(ColumnKey.CreateTime, origin.RevisionStart.Value));
            }
        }

        /// <summary>
        /// リビジョン 0 とリビジョン最大のアクセス履歴を DB から取得します。
        /// </summary>
        /// <param name="machine">サーバ情報。</param>
        /// <param name="session">DB のセッション。</param>
        /// <param name="origin">[戻り値] リビジョン 0 の履歴情報を格納します。</param>
        /// <param name="latest">[戻り値] リビジョン最大の履歴情報を格納します。</param>
        private void GetAccessHistory(Model.Machine machine, Transaction session, out Model.MachineAccessHistory origin, out Model.MachineAccessHistory latest)
        {
            // 初期化
            origin = null;
            latest = null;

            // リビジョン 0 の情報はクエリが大変なので DAO にあるこのロジックを使用して取得します。
            var dao = session.GetDao<MachineAccessHistory>();
            var histories = dao.EnumerateAll(machine.Identifier);

            if (histories == null)
            {
                return;
            }

            foreach (var history in histories)
            {
                // Only the entry for this machine is used, and the loop stops after it.
                if (history.Key != machine.Identifier)
                {
                    continue;
                }

                // 最新のリビジョンを取得するために、大きなリビジョンで上書きする。
                foreach (var historydetail in history.Value)
                {
                    var tmpHistory = historydetail.MachineAccessHistory;

                    // リビジョン 0 の情報を取得する。
                    if (tmpHistory.Revision == 0)
                    {
                        origin = tmpHistory;
                    }

                    // リビジョン最大の情報を取得する。
                    if (latest == null)
                    {
                        latest = tmpHistory;
                        continue;
                    }
                    // Equal revisions fall through and overwrite, so among duplicates the last one
                    // enumerated wins.
                    if (latest.Revision > tmpHistory.Revision)
                    {
                        continue;
                    }
                    latest = tmpHistory;
                }
                break;
            }
        }

        /// <summary>
        /// より大きい時刻を取得します。
        /// </summary>
        private DateTime? GetLarger(DateTime? t1, DateTime? t2)
        {
            if (t1 == null)
            {
                return t2;
            }
            if (t2 == null)
            {
                return t1;
            }
            if (t1 > t2)
            {
                return t1;
            }
            return t2;
        }

        private List<List<CellData>> NewTableDataStorageList(ReportSourceData srcData)
        {
            if (srcData.Storages.Count <= 0)
            {
                return null;
            }

            var tableData = new List<List<CellData>>();
            foreach (var sd in srcData.Storages.Values)
            {
                tableData.Add(NewRowDataStorageList(sd));
            }
            return tableData;
        }

        private List<CellData> NewRowDataStorageList(StorageData sd)
        {
            var rowData = new List<CellData>();

            rowData.Add(CellData.New(ColumnKey.DiskVolumeName, sd.DiskVolume.Name));
            rowData.Add(CellData.New(ColumnKey.DiskVolumeNumber, sd.DiskVolume.Number));
            rowData.Add(CellData.New(ColumnKey.UniqueId, sd.DiskVolume.UniqueId));
            rowData.Add(CellData.New(ColumnKey.HardwareStatus, sd.DiskVolume.HardwareStatus));
            // Volume sizes are in MB and shown in GB. Sizes of zero or less are omitted.
            if (sd.DiskVolume.Size > 0)
            {
                rowData.Add(CellData.New(ColumnKey.DiskSizeGB, sd.DiskVolume.Size / 1024.0));
            }

            if (sd.DiskArray != null)
            {
                rowData.Add(CellData.New(ColumnKey.DiskArray, sd.DiskArray.Name));
                if (sd.DiskVolume.ConsumedSize >= 0)
                {
                    rowData.Add(CellData.New(ColumnKey.ConsumedGB, sd.DiskVolume.ConsumedSize / 1024.0));
                }

                // Reservation and limit columns appear only when the array actually uses the QoS
                // capability.
                if ((sd.DiskArray.UsesCapability & StorageCapability.QualityOfService) == StorageCapability.QualityOfService)
                {
                    if (sd.DiskVolume.Reservation >= 0)
                    {
                        rowData.Add(CellData.New(ColumnKey.LunReservationIOPS, sd.DiskVolume.Reservation));
                    }
                    if (sd.DiskVolume.Limit >= 0)
                    {
                        rowData.Add(CellData.New(ColumnKey.LunLimitIOPS, sd.DiskVolume.Limit));
                    }
                }
            }

            if (sd.StoragePool != null)
            {
                rowData.Add(CellData.New(ColumnKey.StoragePool, sd.StoragePool.Name));
            }

            #region タグ

            if (sd.Tags != null && sd.Tags.Count > 0)
            {
                rowData.Add(CellData.New(ColumnKey.Tag, string.Join(" ", sd.Tags)));
            }

            #endregion

            #region 性能情報

            AddCellDataPerformance(rowData, sd);

            #endregion

            var dp = sd.DiskPartition;
            if (dp == null)
            {
                return rowData;
            }

            // RDM volumes get only their LUN status. The datastore columns apply to datastores
            // only.
            if (sd.IsRdm)
            {
                rowData.Add(CellData.New(ColumnKey.RdmStatus, dp.LunStatus));
                return rowData;
            }

            if (!sd.IsDatastore)
            {
                return rowData;
            }

            #region データストア

            rowData.Add(CellData.New(ColumnKey.DatastoreName, dp.Name));
            rowData.Add(CellData.New(ColumnKey.DatastoreSizeGB, dp.Size / 1024.0));
            // Example: a 102400 MB partition with DesiredMax 80 gives a limit of 80 GB.
            rowData.Add(CellData.New(ColumnKey.DatastoreLimitGB, dp.Size * dp.DesiredMax / 100.0 / 1024.0));
            rowData.Add(CellData.New(ColumnKey.DatastoreLimitPercent, dp.DesiredMax));
            rowData.Add(CellData.New(ColumnKey.DatastoreLimitVMCount, dp.Capacity));

            var ss = sd.StorageStatus;
            // Without a live status, usage comes from the configured partition and running VMs are
            // counted from the database.
            if (ss == null)
            {
                rowData.Add(CellData.New(ColumnKey.DatastoreUsageGB, dp.Usage / 1024.0));
                rowData.Add(CellData.New(ColumnKey.DatastoreUsagePercent, 100.0 * dp.Usage / dp.Size));
                rowData.Add(CellData.New(ColumnKey.DatastoreVMCount, GetRunningVMCount(dp)));
            }
            else
            {
                rowData.Add(CellData.New(ColumnKey.DatastoreUsageGB, ss.Usage / 1024.0));
                rowData.Add(CellData.New(ColumnKey.DatastoreUsagePercent, 100.0 * ss.Usage / ss.Size));
                rowData.Add(CellData.New(ColumnKey.DatastoreVMCount, ss.RunningVMCount));
            }

            if (sd.DatastoreSetting != null)
            {
                rowData.Add(CellData.New(ColumnKey.VMCreationCandidate, sd.DatastoreSetting.CandidateFlag.ToString()));
            }

            #endregion

            return rowData;
        }

        private int GetRunningVMCount(Model.DiskPartition dp)
        {
            int num = 0;

            using (var session = Cmdb.Default.GetTransaction())
            {
                var machineDao = session.GetDao<Machine>();
                var machines = machineDao.Enumerate(dp, DiskType.VMDataStore);
                foreach (var machine in machines)
                {
                    if (machine.RunningStatus == RunningStatus.Running)
                    {
                        num++;
                    }
                }
            }

            return num;
        }

        /// <summary>
        /// レポート用の履歴情報のデータテーブルを作成します。
        /// </summary>
        /// <returns>ジョブ履歴のテーブルとイベント履歴のテーブルをセットにしたディクショナリ。</returns>
        private Dictionary<string, List<List<CellData>>> NewTableDataHistory(ReportSourceData srcData)
        {
            using (var session = Cmdb.Default.GetTransaction())
            {
                return NewTableDataHistory(srcData, session);
            }
        }

        /// <summary>
        /// レポート用の履歴情報のデータテーブルを作成します。
        /// </summary>
        /// <returns>ジョブ履歴のテーブルとイベント履歴のテーブルをセットにしたディクショナリ。</returns>
        private Dictionary<string, List<List<CellData>>> NewTableDataHistory(ReportSourceData srcData, Transaction session)
        {
            var dic = new Dictionary<string, List<List<CellData>>>();
            var jobTable = new List<List<CellData>>();
            var eventTable = new List<List<CellData>>();
            var logTable = new List<List<CellData>>();

            dic[TableKey.JobHistory] = jobTable;    // ジョブ履歴
            dic[TableKey.EventHistory] = eventTable;    // 通知履歴
            dic[TableKey.LogHistory] = logTable;    // ログ履歴

            var eventHistoryDao = session.GetDao<EventHistory>();
            var targetNames = new Dictionary<string, string>(); // ジョブ番号やイベント番号からその対象の名称を取得するキャッシュ

            // EndTime is passed before StartTime, matching the descending sort order.
            foreach (var eh in eventHistoryDao.EnumerateByAcceptDate(srcData.EndTime, srcData.StartTime, SortOrder.Descending))
            {
                if (eh.EventType == EventHistoryNumberType.EventNumber)
                {
                    AddRowDataEventHistory(eventTable, eh, srcData, targetNames, session);
                    continue;
                }
                if (eh.EventType == EventHistoryNumberType.JobNumber && !string.IsNullOrEmpty(eh.JobNumber))
                {
                    AddRowDataJobHistory(jobTable, eh, srcData, targetNames, session);
                    continue;
                }
            }

            var managementLogHistoryDao = session.GetDao<ManagementLogHistory>();

            // The log query passes the Info level together with the same period as the event
            // query.
            foreach (var ml in managementLogHistoryDao.Enumerate(EventHistoryLevel.Info, srcData.EndTime, srcData.StartTime, SortOrder.Descending))
            {
                AddRowDataLogHistory(logTable, ml, srcData, targetNames, session);
            }

            return dic;
        }

        /// <summary>
        /// ジョブ履歴のテーブルに行を追加します。
        /// </summary>
        /// <param name="data">ジョブ履歴のテーブル。</param>
        /// <param name="eh">EventHistory オブジェクト。</param>
        /// <param name="srcData">ソースデータ。</param>
        /// <param name="cache">対象の名称のキャッシュ。</param>
        /// <param name="session">トランザクション。</param>
        private void AddRowDataJobHistory(List<List<CellData>> data, Model.EventHistory eh, ReportSourceData srcData, Dictionary<string, string> cache, Transaction session)
        {
            var rows = new List<List<CellData>>();

            var eventActionDao = session.GetDao<EventAction>();
            foreach (var ea in eventActionDao.Enumerate(eh))
            {
                AddRowDataJobHistory(rows, ea, srcData, cache, session);
            }

            var targetName = GetTargetName(eh.TargetId, srcData);
            // A job is dropped when its target is outside this report and none of its actions are,
            // so other groups' jobs do not appear.
            if (string.IsNullOrEmpty(targetName) && rows.Count <= 0)
            {
                return;
            }

            var rowData = new List<CellData>();

            rowData.Add(CellData.New(ColumnKey.JobId, eh.JobNumber));
            rowData.Add(CellData.New(ColumnKey.StartTime, eh.AcceptDate));
            rowData.Add(CellData.New(ColumnKey.JobStatus, eh.JobStatus));
            rowData.Add(CellData.New(ColumnKey.Message, eh.Message));

            if (!string.IsNullOrEmpty(targetName))
            {
                rowData.Add(CellData.New(ColumnKey.TargetName, targetName));
            }

            // An end time is written only for finished states. Running jobs leave it empty.
            if (eh.JobStatus == EventHistorySituation.Success ||
                eh.JobStatus == EventHistorySituation.Canceled ||
                eh.JobStatus == EventHistorySituation.Failed)
            {
                rowData.Add(CellData.New(ColumnKey.EndTime, eh.JobUpdateDate));
            }

            if (!string.IsNullOrEmpty(eh.TargetInformation))
            {
                rowData.Add(CellData.New(ColumnKey.SourceName, eh.TargetInformation));
            }

            // The job row is followed directly by its action rows.
            data.Add(rowData);
            data.AddRange(rows);
        }

        /// <summary>
        /// ジョブ履歴のテーブルに行を追加します。
        /// </summary>
        /// <param name="data">ジョブ履歴のテーブル。</param>
        /// <param name="ea">EventAction オブジェクト。</param>
        /// <param name="srcData">ソースデータ。</param>
        /// <param name="cache">対象の名称のキャッシュ。</param>
        /// <param name="session">トランザクション。</param>
        private void AddRowDataJobHistory(List<List<CellData>> data, Model.EventAction ea, ReportSourceData srcData, Dictionary<string, string> cache, Transaction session)
        {
            var targetName = GetTargetName(ea.EventNumber, ea.JobNumber, srcData, cache, session);
            if (string.IsNullOrEmpty(targetName))
            {
                return;
            }

            var rowData = new List<CellData>();
            rowData.Add(CellData.New(ColumnKey.JobId, ea.JobNumber));
            rowData.Add(CellData.New(ColumnKey.StartTime, ea.StartDate));
            rowData.Add(CellData.New(ColumnKey.JobStatus, ea.ActionStatus));
            rowData.Add(CellData.New(ColumnKey.Message, ea.Summary));
            rowData.Add(CellData.New(ColumnKey.TargetName, targetName));

            if (ea.ActionStatus == EventActionStatus.Success ||
                ea.ActionStatus == EventActionStatus.Failed ||
                ea.ActionStatus == EventActionStatus.Invalid ||
                ea.ActionStatus == EventActionStatus.Skipped ||
                ea.ActionStatus == EventActionStatus.Canceled)
            {
                rowData.Add(CellData.New(ColumnKey.EndTime, ea.EndDate));
            }

            if (!string.IsNullOrEmpty(ea.RoleKey))
            {
                rowData.Add(CellData.New(ColumnKey.SourceName, ea.RoleKey));
            }

            data.Add(rowData);
        }

        /// <summary>
        /// 通知履歴のテーブルに行を追加します。
        /// </summary>
        /// <param name="data">通知履歴のテーブル。</param>
        /// <param name="eh">EventHistory オブジェクト。</param>
        /// <param name="srcData">ソースデータ。</param>
        /// <param name="cache">対象の名称のキャッシュ。</param>
        /// <param name="session">トランザクション。</param>
        private void AddRowDataEventHistory(List<List<CellData>> data, Model.EventHistory eh, ReportSourceData srcData, Dictionary<string, string> cache, Transaction session)
        {
            var targetName = GetTargetName(eh.TargetId, srcData);
            if (string.IsNullOrEmpty(targetName))
            {
                return;
            }

            var rowData = new List<CellData>();

            rowData.Add(CellData.New(ColumnKey.EventId, eh.EventNumber));
            rowData.Add(CellData.New(ColumnKey.DateTime, eh.AcceptDate));
            rowData.Add(CellData.New(ColumnKey.EventStatus, eh.JobStatus));
            rowData.Add(CellData.New(ColumnKey.Message, eh.Message));
            rowData.Add(CellData.New(ColumnKey.TargetName, targetName));
            if (!string.IsNullOrEmpty(eh.TargetInformation))
            {
                rowData.Add(CellData.New(ColumnKey.SourceName, eh.TargetInformation));
            }

            data.Add(rowData);
        }

        /// <summary>
        /// ログ履歴のテーブルに行を追加します。
        /// </summary>
        /// <param name="data">ログ履歴のテーブル。</param>
        /// <param name="ml">ManagementLogHistory オブジェクト。</param>
        /// <param name="srcData">ソースデータ。</param>
        /// <param name="cache">対象の名称のキャッシュ。</param>
        /// <param name="session">トランザクション。</param>
        private void AddRowDataLogHistory(List<List<CellData>> data, Model.ManagementLogHistory ml, ReportSourceData srcData, Dictionary<string, string> cache, Transaction session)
        {
            var targetName = GetTargetName(ml, srcData, cache, session);
            if (string.IsNullOrEmpty(targetName))
            {
                return;
            }

            var rowData = new List<CellData>();
            rowData.Add(CellData.New(ColumnKey.DateTime, ml.EntryDate));
            rowData.Add(CellData.New(ColumnKey.Message, ml.Message));
            rowData.Add(CellData.New(ColumnKey.TargetName, targetName));

            {
                int logLevel;
                if (int.TryParse(ml.LogLevel, out logLevel))
                {
                    // Enum.GetName returns null for a number outside the enum, and then no level
                    // cell is written.
                    var logLevelName = Enum.GetName(typeof(EventHistoryLevel), (EventHistoryLevel)logLevel);
                    if (!string.IsNullOrEmpty(logLevelName))
                    {
                        rowData.Add(CellData.New(ColumnKey.LogLevel, logLevelName));
                    }
                }
            }

            if (!string.IsNullOrEmpty(ml.JobNumber))
            {
                rowData.Add(CellData.New(ColumnKey.JobId, ml.JobNumber));
            }
            if (!string.IsNullOrEmpty(ml.EventIndividualNumber))
            {
                rowData.Add(CellData.New(ColumnKey.EventId, ml.EventIndividualNumber));
            }
            if (ml.TargetIPAddress != null)
            {
                rowData.Add(CellData.New(ColumnKey.RequestAddress, ml.TargetIPAddress.ToString()));
            }
            if (!string.IsNullOrEmpty(ml.TargetInformation))
            {
                rowData.Add(CellData.New(ColumnKey.SourceName, ml.TargetInformation));
            }

            data.Add(rowData);
        }

        private string GetTargetName(Model.ManagementLogHistory ml, ReportSourceData srcData, Dictionary<string, string> cache, Transaction session)
        {
            // A direct target id takes precedence. Otherwise the target is resolved through the
            // job or event number.
            if (ml.TargetId != Guid.Empty)
            {
                return GetTargetName(ml.TargetId, srcData);
            }
            return GetTargetName(ml.EventIndividualNumber, ml.JobNumber, srcData, cache, session);
        }

        /// <summary>
        /// A name is found only for machines, groups and pools that belong to this report. Anything
        /// else gives null, which drops the row.
        /// </summary>
        private string GetTargetName(Guid id, ReportSourceData srcData)
        {
            if (id == Guid.Empty)
            {
                return null;
            }

            MachineData md;
            if (srcData.Machines.TryGetValue(id, out md))
            {
                return md.Machine.Name;
            }

            Model.ServerGroup group;
            if (srcData.Groups.TryGetValue(id, out group))
            {
                return group.Name;
            }

            if (srcData.ResourcePools != null)
            {
                foreach (var rp in srcData.ResourcePools)
                {
                    if (rp.Id == id)
                    {
                        return rp.Name;
                    }
                    if (rp.SubResourcePools != null)
                    {
                        foreach (var srp in rp.SubResourcePools)
                        {
                            if (srp.Id == id)
                            {
                                return srp.Name;
                            }
                        }
                    }
                }
            }

            return null;
        }

        private string GetTargetName(string eventNumber, string jobNumber, ReportSourceData srcData, Dictionary<string, string> cache, Transaction session)
        {
            // The job number is preferred over the event number as the cache key.
            var number = string.IsNullOrEmpty(jobNumber) ? eventNumber : jobNumber;
            if (string.IsNullOrEmpty(number) || eventNumber == null)
            {
                return null;
            }

            string name;
            if (cache.TryGetValue(number, out name))
            {
                return name;
            }

            var dao = session.GetDao<OperationTarget>();
            foreach (var op in dao.Enumerate(eventNumber, jobNumber))
            {
                if (string.IsNullOrEmpty(op.TargetInformation))
                {
                    continue;
                }

                name = GetTargetName(op.TargetId, srcData);
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                // Only successful lookups are cached, so a number with no known target is queried
                // again each time it appears.
                cache[number] = name;
                return name;
            }

            return null;
        }

        /// <summary>
        /// Pivots the samples into one row per timestamp with one cell per target, named after the
        /// target. Targets that lack a sample at some time simply have no cell in that row.
        /// </summary>
        private List<List<CellData>> NewTableDataPerformance<T>(ICollection<T> targetData, string tableKey, PerfDataSetting pds)
                where T : ISysmonTargetData
        {
            // サーバ（群）ごとのデータを、サーバ（群）の対象日時ごとの性能情報の値で
            // 再整理した Dictionary<List<CellData>> に変換
            var dp = new Dictionary<DateTime /* date time */, List<CellData>>();    // ←整理

            foreach (var target in targetData)
            {
                if (target.Performance == null)
                {
                    continue;
                }
                if (target.Performance.Count <= 0)
                {
                    continue;
                }

                foreach (var series in target.Performance)
                {
                    if (series.Indicator != pds.Indicator)
                    {
                        continue;
                    }

                    foreach (var data in series.DataList)
                    {
                        List<CellData> rowData;
                        if (!dp.TryGetValue(data.Time, out rowData))
                        {
                            rowData = new List<CellData>();
                            dp[data.Time] = rowData;
                        }

                        rowData.Add(CellData.New(target.Name, PerfIndicators.ConvertUnit(data.Value, pds)));
                    }
                }
            }

            // 日付で性能情報の値を再整理した Dictionary<List<CellData>> の日付で List<KeyValuePair>> に変換してソート。
            var sorted = new List<KeyValuePair<DateTime, List<CellData>>>(dp);
            // Dictionary order is unspecified, so rows are sorted by time explicitly.
            sorted.Sort((x, y) => { return x.Key.CompareTo(y.Key); });

            var tableData = new List<List<CellData>>();
            foreach (var pair in sorted)
            {
                // シリーズごとの性能情報の行にシリーズの日時データを追加。
                pair.Value.Add(CellData.New(ColumnKey.DateTime, pair.Key));
                tableData.Add(pair.Value);
            }

            return tableData;
        }

        private List<List<CellData>> NewTableDataPerformanceSummary(List<List<CellData>> srcData)
        {
            if (srcData == null || srcData.Count <= 0)
            {
                return null;
            }

            var rowData = new List<CellData>();
            double sum = 0;
            // Each row is reduced to the sum of its numeric cells across all targets. Max, min and
            // average are taken over those row sums.
            double max = Double.MinValue;
            double min = Double.MaxValue;
            CellData maxTime = null;
            CellData minTime = null;

            foreach (var row in srcData)
            {
                double total = 0;
                CellData time = null;
                foreach (var cell in row)
                {
                    if (cell.ColumnKey == ColumnKey.DateTime)
                    {
                        time = cell;
                    }
                    if (cell.Type == CellDataType.Number)
                    {
                        total += cell.NumericValue;
                    }
                }

                // Example: row sums of 10, 30 and 20 give max 30, min 10 and average 20.
                sum += total;
                if (total > max)
                {
                    max = total;
                    maxTime = time;
                }
                if (total < min)
                {
                    min = total;
                    minTime = time;
                }
            }

            // Rows are time-sorted, so the first and last rows give the range of the period.
            var startCD = GetCellData(srcData[0], ColumnKey.DateTime);
            var endCD = GetCellData(srcData[srcData.Count - 1], ColumnKey.DateTime);

            rowData.Add(CellData.New(ColumnKey.MaxValue, max));
            rowData.Add(CellData.New(ColumnKey.MinValue, min));
            rowData.Add(CellData.New(ColumnKey.AvgValue, sum / srcData.Count));

            if (startCD != null)
            {
                rowData.Add(CellData.New(ColumnKey.StartTime, startCD));
            }
            if (endCD != null)
            {
                rowData.Add(CellData.New(ColumnKey.EndTime, endCD));
            }
            if (maxTime != null)
            {
                rowData.Add(CellData.New(ColumnKey.MaxTime, maxTime));
            }
            if (minTime != null)
            {
                rowData.Add(CellData.New(ColumnKey.MinTime, minTime));
            }

            return new List<List<CellData>>() { rowData };
        }

        private CellData GetCellData(List<CellData> rowData, string columnKey)
        {
            foreach (var cd in rowData)
            {
                if (cd.ColumnKey == columnKey)
                {
                    return cd;
                }
            }
            return null;
        }

        private List<List<CellData>> NewTableDataSingleResourcePoolPerformance(ResourcePoolData rpdata, string tableKey)
        {
            if (rpdata.Performance == null)
            {
                return null;
            }
            if (rpdata.Performance.Count <= 0)
            {
                return null;
            }
            // サーバ（群）ごとのデータを、サーバ（群）の対象日時ごとの性能情報の値で
            // 再整理した Dictionary<List<CellData>> に変換
            var dp = new Dictionary<DateTime /* date time */, List<CellData>>();    // ←整理
            foreach (var series in rpdata.Performance)
            {
                var pds = PerfIndicators.GetTableColumnPerfDataSetting(tableKey, series.Indicator);
                if (pds == null)
                {
                    continue;
                }
                foreach (var data in series.DataList)
                {
                    List<CellData> rowData;
                    if (!dp.TryGetValue(data.Time, out rowData))
                    {
                        rowData = new List<CellData>();
                        dp[data.Time] = rowData;
                    }

                    rowData.Add(CellData.New(pds.ColumnKey, PerfIndicators.ConvertUnit(data.Value, pds)));
                }
            }

            // 日付で性能情報の値を再整理した Dictionary<List<CellData>> の日付で List<KeyValuePair>> に変換してソート。
            var sorted = new List<KeyValuePair<DateTime, List<CellData>>>(dp);
            sorted.Sort((x, y) => { return x.Key.CompareTo(y.Key); });

            var tableData = new List<List<CellData>>();
            foreach (var pair in sorted)
            {
                // シリーズごとの性能情報の行にシリーズの日時データを追加。
                pair.Value.Add(CellData.New(ColumnKey.DateTime, pair.Key));
                tableData.Add(pair.Value);
            }

            return tableData;
        }

        private List<List<CellData>> NewTableDataResourcePoolSummary(ReportSourceData srcData)
        {
            if (srcData.ResourcePools == null)
            {
                return null;
            }
            if (srcData.ResourcePools.Count <= 0)
            {
                return null;
            }

            var tableData = new List<List<CellData>>();

            foreach (var rpdata in srcData.ResourcePools)
            {
                foreach (var rp in rpdata.Resources)
                {
                    var rowData = NewRowDataResourcePoolSummary(rpdata, rp);
                    if (rowData != null)
                    {
                        tableData.Add(rowData);
                    }
                }
            }

            return tableData;
        }

        private List<List<CellData>> NewTableDataSubResourcePoolSummary(ReportSourceData srcData)
        {
            if (srcData.ResourcePools == null)
            {
                return null;
            }
            if (srcData.ResourcePools.Count <= 0)
            {
                return null;
            }

            var tableData = new List<List<CellData>>();

            foreach (var rpdata in srcData.ResourcePools)
            {
                if (rpdata.SubResourcePools == null)
                {
                    continue;
                }

                foreach (var srpdata in rpdata.SubResourcePools)
                {
                    foreach (var rp in srpdata.Resources)
                    {
                        var rowData = NewRowDataSubResourcePoolSummary(srpdata, rp);
                        if (rowData != null)
                        {
                            tableData.Add(rowData);
                        }
                    }
                }
            }

            return tableData;
        }

        private List<CellData> NewRowDataResourcePoolSummary(ResourcePoolData rpdata, Model.ResourcePool r)
        {
            var resourceName = ResourceSet.GetResourceName(r);
            if (string.IsNullOrEmpty(resourceName))
            {
                return null;
            }

            var rowData = new List<CellData>();
            rowData.Add(CellData.New(ColumnKey.ResourceType, resourceName));
            rowData.Add(CellData.New(ColumnKey.ResourcePoolName, rpdata.Name));

            var rsv = ConvertResourcePoolValue(r.Type, r.Reserved);
            rowData.Add(CellData.New(ColumnKey.Reserved, rsv));
            rowData.Add(CellData.New(ColumnKey.ReservedFormat, FormatResourcePoolValue(r.Type, rsv)));

            var con = ConvertResourcePoolValue(r.Type, r.CurrentlyConsumed);
            rowData.Add(CellData.New(ColumnKey.Consumed, con));
            rowData.Add(CellData.New(ColumnKey.ConsumedFormat, FormatResourcePoolValue(r.Type, con)));

            var usd = ConvertResourcePoolValue(r.Type, r.Used);
            rowData.Add(CellData.New(ColumnKey.ActuallyConsumed, usd));
            rowData.Add(CellData.New(ColumnKey.ActuallyConsumedFormat, FormatResourcePoolValue(r.Type, usd)));

            if (rpdata.AssignedGroup != null)
            {
                rowData.Add(CellData.New(ColumnKey.AssignedGroup, rpdata.AssignedGroup.Name));
            }

            // With no capacity, no capacity, percentage or remaining columns are written.
            if (r.Capacity <= 0)
            {
                return rowData;
            }

            var cap = ConvertResourcePoolValue(r.Type, r.Capacity);
            rowData.Add(CellData.New(ColumnKey.Capacity, cap));
            rowData.Add(CellData.New(ColumnKey.CapacityFormat, FormatResourcePoolValue(r.Type, cap)));

            // Example: with capacity 2000 and 500 reserved, the reserved share is 25 and the
            // unreserved share is 75.
            var rsvp = (double)100 * r.Reserved / r.Capacity;
            var conp = (double)100 * r.CurrentlyConsumed / r.Capacity;
            var usdp = (double)100 * r.Used / r.Capacity;
            rowData.Add(CellData.New(ColumnKey.ReservedPercent, rsvp));
            rowData.Add(CellData.New(ColumnKey.ConsumedPercent, conp));
            rowData.Add(CellData.New(ColumnKey.ActuallyConsumedPercent, usdp));

            // The remaining columns are written only while something is left. At or over capacity
            // they are omitted.
            if (r.Capacity > r.Reserved)
            {
                var notrsv = ConvertResourcePoolValue(r.Type, r.Capacity - r.Reserved);
                rowData.Add(CellData.New(ColumnKey.NotReserved, notrsv));
                rowData.Add(CellData.New(ColumnKey.NotReservedFormat, FormatResourcePoolValue(r.Type, notrsv)));
                rowData.Add(CellData.New(ColumnKey.NotReservedPercent, 100 - rsvp));
            }
            if (r.Capacity > r.CurrentlyConsumed)
            {
                var notcon = ConvertResourcePoolValue(r.Type, r.Capacity - r.CurrentlyConsumed);
                rowData.Add(CellData.New(ColumnKey.NotConsumed, notcon));
                rowData.Add(CellData.New(ColumnKey.NotConsumedFormat, FormatResourcePoolValue(r.Type, notcon)));
                rowData.Add(CellData.New(ColumnKey.NotConsumedPercent, 100 - conp));
            }
            if (r.Capacity > r.Used)
            {
                var notusd = ConvertResourcePoolValue(r.Type, r.Capacity - r.Used);
                rowData.Add(CellData.New(ColumnKey.NotActuallyConsumed, notusd));
                rowData.Add(CellData.New(ColumnKey.NotActuallyConsumedFormat, FormatResourcePoolValue(r.Type, notusd)));
                rowData.Add(CellData.New(ColumnKey.NotActuallyConsumedPercent, 100 - usdp));
            }

            return rowData;
        }

        private List<CellData> NewRowDataSubResourcePoolSummary(ResourcePoolData srpdata, Model.ResourcePool r)
        {
            var rowData = NewRowDataResourcePoolSummary(srpdata, r);
            if (rowData == null)
            {
                return null;
            }

            if (srpdata.ParentResourcePool != null)
            {
                rowData.Add(CellData.New(ColumnKey.ParentResourcePool, srpdata.ParentResourcePool.Name));
            }

            return rowData;
        }

        private double ConvertResourcePoolValue(ResourceType type, long value)
        {
            if (type == ResourceType.Datastore)
            {
                // Datastore amounts are in MB and shown in GB, so 10240 becomes 10.
                return (double)value / 1024;    // ストレージは mb を gb に換算する。
            }
            return value;
        }

        private string FormatResourcePoolValue(ResourceType type, double value)
        {
            switch (type)
            {
                case ResourceType.Datastore:
                    return string.Format(Resource.FormatResourceDatastoreGB, value);
                case ResourceType.Memory:
                    return string.Format(Resource.FormatResourceMemoryMB, value);
                case ResourceType.Cpu:
                    return string.Format(Resource.FormatResourceCpuMHz, value);
            }
            return value.ToString();
        }

        private List<List<CellData>> NewTableDataResourcePoolVMCreatableCount(ReportSourceData srcData)
        {
            if (srcData.ResourcePools == null)
            {
                return null;
            }
            if (srcData.ResourcePools.Count <= 0)
            {
                return null;
            }

            var tableData = new List<List<CellData>>();

            foreach (var rpdata in srcData.ResourcePools)
            {
                AddRowDataResourcePoolVMCreatableCount(tableData, rpdata, srcData.PublicMachineProfiles);
            }

            return tableData;
        }

        private List<List<CellData>> NewTableDataSubResourcePoolVMCreatableCount(ReportSourceData srcData)
        {
            if (srcData.ResourcePools == null)
            {
                return null;
            }
            if (srcData.ResourcePools.Count <= 0)
            {
                return null;
            }

            var tableData = new List<List<CellData>>();

            foreach (var rpdata in srcData.ResourcePools)
            {
                if (rpdata.SubResourcePools == null)
                {
                    continue;
                }

                foreach (var srp in rpdata.SubResourcePools)
                {
                    AddRowDataResourcePoolVMCreatableCount(tableData, srp, srcData.PublicMachineProfiles);
                }
            }

            return tableData;
        }

        private void AddRowDataResourcePoolVMCreatableCount(List<List<CellData>> data, ResourcePoolData rpdata, List<Model.MachineProfile> publicMachineProfiles)
        {
            if (publicMachineProfiles != null)
            {
                foreach (var mp in publicMachineProfiles)
                {
                    data.Add(NewRowDataResourcePoolVMCreatableCount(rpdata, mp));
                }
            }

            if (rpdata.MachineProfiles != null)
            {
                foreach (var mp in rpdata.MachineProfiles)
                {
                    data.Add(NewRowDataResourcePoolVMCreatableCount(rpdata, mp));
                }
            }
        }

        private List<CellData> NewRowDataResourcePoolVMCreatableCount(ResourcePoolData rpdata, Model.MachineProfile mp)
        {
            var rowData = new List<CellData>();
            rowData.Add(CellData.New(ColumnKey.ResourcePoolName, rpdata.Name));

            if (!string.IsNullOrEmpty(mp.ProfileName))
            {
                rowData.Add(CellData.New(ColumnKey.MachineProfileName, mp.ProfileName));
            }

            var mpRSet = new ResourceSet(mp);

            var cpu = mpRSet.GetResource(ResourceType.CpuCount);
            if (cpu > 0)
            {
                rowData.Add(CellData.New(ColumnKey.CpuCount, cpu));
            }

            var mem = mpRSet.GetResource(ResourceType.Memory);
            if (mem > 0)
            {
                rowData.Add(CellData.New(ColumnKey.MemorySizeMB, mem));
            }

            double gb = 0;
            var ds = mpRSet.GetResource(ResourceType.Datastore);
            if (ds > 0)
            {
                gb = ds / 1024.0;
                rowData.Add(CellData.New(ColumnKey.DiskSizeGB, gb));
            }

            rowData.Add(CellData.New(ColumnKey.MachineSpec, FormatVMProfile(cpu, mem, gb)));

            // A profile that needs no resources gets no creatable count.
            if (cpu <= 0 && mem <= 0 && gb <= 0)
            {
                return rowData;
            }

            // 作成可能台数 ＝（調整後調達可能量 − 消費量） ÷ 調整後消費量
            // 調整後の該当プロファイルに必要になるリソース量で、消費量を除算するが
            // 調整後の正しい消費量のプロファイルとは限らない。ただし厳密にその計算を
            // しようとした場合に名前引きの必要もあってレスポンスが悪くなると思わ
            // れるため現在の精度を維持。
            // 「消費量」は名称が誤解を生むが、調整後のリソースプール全体の消費量。

            var rsetA = new ResourceSet(rpdata.Summary.AdjustedCapacity);   // 調整後リソースプール提供量（調達可能量）
            // What can still be provisioned is the adjusted capacity minus the current
            // consumption.
            rsetA.Subtract(rpdata.Summary.Consumed);                        // リソースプール消費量（消費量）
            var rsetB = rpdata.Summary.GetAdjustedConsumed(mpRSet);         // 調整後消費量

            // The remainder is divided by the adjusted amount that this profile would consume.
            rowData.Add(CellData.New(ColumnKey.VMCount, rsetA.Divide(rsetB)));

            return rowData;
        }

        // 秒が非 0 の場合は秒まで、さもなければ分までの TimeSpan 書式変換を行います。
        private static string FormatTimeSpanSeconds(TimeSpan t)
        {
            // Spans with a zero seconds component, such as 7 days, fall back to the minute format.
            // 1 minute 30 seconds uses the short seconds format.
            if (t.Seconds <= 0)
            {
                return FormatTimeSpanMinutes(t);
            }

            if (t.Days <= 0)
            {
                if (t.Hours <= 0)
                {
                    return string.Format(Resource.FormatTimeSpanSeconds3, t.Minutes, t.Seconds);
                }
                return string.Format(Resource.FormatTimeSpanSeconds2, t.Hours, t.Minutes, t.Seconds);
            }
            return string.Format(Resource.FormatTimeSpanSeconds1, t.Days, t.Hours, t.Minutes, t.Seconds);
        }

        // 分までの TimeSpan 書式変換を行います。
        private static string FormatTimeSpanMinutes(TimeSpan t)
        {
            if (t.Days <= 0)
            {
                if (t.Hours <= 0)
                {
                    return string.Format(Resource.FormatTimeSpanMinutes3, t.Minutes);
                }
                return string.Format(Resource.FormatTimeSpanMinutes2, t.Hours, t.Minutes);
            }
            return string.Format(Resource.FormatTimeSpanMinutes1, t.Days, t.Hours, t.Minutes);
        }

        // 仮想マシンのスペックを文字列化して戻します。
        private string FormatVMSpec(long cpuCount, long cpuResourceMHz, long memorySizeMB, double diskSizeGB)
        {
            return string.Format(
                Resource.FormatVMSpec,
                cpuCount, Math.Round(cpuResourceMHz / 1000.0, 1), Math.Round(memorySizeMB / 1024.0, 1),
                Math.Round(diskSizeGB));
        }

        // プロファイルのスペックを文字列化して戻します。
        private string FormatVMProfile(long cpuCount, long memorySizeMB, double diskSizeGB)
        {
            return string.Format(
                Resource.FormatVMProfile,
                cpuCount, Math.Round(memorySizeMB / 1024.0, 1), Math.Round(diskSizeGB));
        }
        #endregion

        #region フィールド
        private List<string> messages = new List<string>();
        #endregion
        #endregion
        #endregion
    }
}
