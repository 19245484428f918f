/*
 * Reads and edits persistent NFS export rules on the filer, grouped by client host.
 * NaElementToList lists every rule with nfs-exportfs-list-rules and resolves each rule's actual
 * path to a volume through VolumeReader, skipping the root volume. It then builds one Nfs per host
 * name, whose ExportPathVolume maps volume name to export paths. AddEntry and RemoveEntry locate a
 * volume's rule with GetRealExport, then append a new rule, modify the existing one with a host
 * added or removed, or delete the whole export. The CreateParameter helpers only build request
 * elements; the public methods send them through the ONTAP session.
 */
using System;
using System.Collections.Generic;
using NetApp.Manage;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.NetApp
{
    /// <summary>
    /// Each instance stands for one client host, or for the pseudo host "all-hosts", and Name is
    /// its key in the dictionary built by NaElementToList.
    /// </summary>
    internal class Nfs : TALTANORObjectBase<DiskController>
    {
        #region public property

        /// <summary>
        /// 名前
        /// </summary>
        public string Name
        {
            get { return taltanorObj.Name; }
            set { taltanorObj.Name = value; }
        }

        /// <summary>
        /// 全ホストを表判定
        /// </summary>
        public bool AllHosts { get; private set; }

        /// <summary>
        /// エクスポート情報
        /// </summary>
        public Dictionary<string, ExportVolume> ExportPathVolume { get; set; }

        #endregion


        #region Cnostructor

        /// <summary>
        /// 内部コンストラクタ。
        /// </summary>
        /// <param name="sess">セッション</param>
        internal Nfs(ONTAP sess)
        {
            session = sess;
            AllHosts = false;
            ExportPathVolume = new Dictionary<string,ExportVolume>();
        }

        #endregion Constructor

        #region public method

        /// <summary>
        /// 指定されたホストからのエクスポートで共有しているボリュームを取得する。
        /// </summary>
        /// <param name="s">セッション</param>
        /// <param name="hostName">対象ホスト名</param>
        /// <returns>指定されたホストにNfsエクスポートされているボリュームリスト</returns>
        public static Nfs GetByHostName(ONTAP s, string hostName)
        {
            // Host names are matched case-insensitively, and the method returns null when none
            // matches; all-hosts entries are absent because createAllHosts is false. The
            // dictionary keys are case-sensitive, so names differing only in case form separate
            // entries and only one of them is returned.
            List<Nfs> nfsList = new List<Nfs>(NaElementToList(s, false).Values);
            return nfsList.Find(delegate(Nfs nfs)
            {
                return nfs.Name.Equals(hostName, StringComparison.CurrentCultureIgnoreCase);
            });
        }

        /// <summary>
        /// エクスポートされているボリュームを列挙する。
        /// </summary>
        /// <param name="s">セッション</param>
        /// <returns></returns>
        public static List<Nfs> Enumerate(ONTAP s)
        {
            return new List<Nfs>(NaElementToList(s, false).Values);
        }


        /// <summary>
        /// 全ホスト公開を含めたエクスポートされているボリュームを列挙する。
        /// </summary>
        /// <param name="s">セッション</param>
        /// <returns></returns>
        public static List<Nfs> EnumerateWithAllHosts(ONTAP s)
        {
            // Same as Enumerate, except that rules granting read-write to all hosts also appear,
            // gathered under one Nfs named "all-hosts" with AllHosts true.
            return new List<Nfs>(NaElementToList(s, true).Values);
        }

        /// <summary>
        /// 取得できた情報を変換する。
        /// </summary>
        /// <param name="s">セッション</param>
        /// <returns></returns>
        private static Dictionary<string, Nfs> NaElementToList(ONTAP s, bool createAllHosts)
        {

            Dictionary<string, Nfs> ret = new Dictionary<string, Nfs>();

            NaElement inputElem = new NaElement("nfs-exportfs-list-rules");
            inputElem.AddNewChild("persistent", "true");

            // Each read-write rule below is passed to VolumeReader.GetByName, which itself sends
            // volume-get-root-name and volume-list-info, so every such rule costs two further
            // requests.
            NaElement outputElem = s.Invoke(inputElem);

            foreach (NaElement exportfs in outputElem.GetChildren()) {
                foreach(NaElement exportRule in exportfs.GetChildren()) {
                    NaElement rwElem = exportRule.GetChildByName("read-write");
                    // Rules without a read-write list are ignored, so exports with only read-only
                    // or root access never appear in the result.
                    if (rwElem != null) {
                        ExportVolume export = new ExportVolume();
                        export.PathName = exportRule.GetChildContent("pathname");
                        // When the filer reports no actual-pathname, the export path is used as
                        // the volume lookup key instead.
                        if (exportRule.GetChildContent("actual-pathname") != null) {
                            export.ActualPathName = exportRule.GetChildContent("actual-pathname");
                        } else
                            export.ActualPathName = export.PathName;
                        // isContainRoot is true, so the root volume is found and then skipped
                        // explicitly below. A path for which ONTAP reports that the volume does
                        // not exist yields null, and that rule is skipped.
                        ModelVolume vol = VolumeReader.GetByName<ModelVolume>(s, export.ActualPathName, true);

                        if (vol!= null && !vol.IsRoot) {
                            foreach (NaElement exportEntry in rwElem.GetChildren()) {
                                // All-hosts entries are recorded only when createAllHosts is set;
                                // entries with neither all-hosts nor name content are ignored.
                                if (exportEntry.GetChildContent("all-hosts") != null) {
                                    if (createAllHosts)
                                        addItem(s, ret, "all-hosts", vol.Name, export, createAllHosts);
                                } else if (exportEntry.GetChildContent("name") != null) {
                                    addItem(s, ret, exportEntry.GetChildContent("name"), vol.Name, export, false);
                                }
                            }
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// エクスポートボリューム情報に追加する。
        /// </summary>
        private static void addItem(ONTAP s, Dictionary<string, Nfs> ret, string hostName, string volName, ExportVolume export, bool allhosts)
        {

            Nfs nfs = null;

            // The first call for a host creates its Nfs and fixes AllHosts; later calls for that
            // host only add volumes.
            if (ret.ContainsKey(hostName)) {
                nfs = ret[hostName];
            } else {
                nfs = new Nfs(s);
                nfs.Name = hostName;
                nfs.AllHosts = allhosts;
                ret.Add(nfs.Name, nfs);
            }

            // Per host, only the first rule seen for a volume is kept; a later rule resolving to
            // the same volume is logged at INFO and dropped.
            if (!nfs.ExportPathVolume.ContainsKey(volName)) {
                nfs.ExportPathVolume.Add(volName, export);
            } else {
                NetAppProviderLog.DebugLog(NetAppUtility.GetMethodName(), DLevel.INFO, 
                    string.Format("export path is duplicates. volName:{0}, pathid:{1}, actual:{2}",
                    volName, export.PathName, export.ActualPathName));
            }
        }


        /// <summary>
        /// リクエストのパラメータとなるnfs-exportfs-append-rulesのNaElementを作成する。
        /// </summary>
        /// <param name="volName">ボリュームネーム</param>
        /// <param name="hostName">ホストネーム</param>
        /// <returns>NaElement</returns>
        internal static NaElement CreateParameterByNewExportInfo(string volName, string hostName)
        {
            NaElement inputNaElem = new NaElement("nfs-exportfs-append-rules");
            inputNaElem.AddNewChild("persistent", "true");
            inputNaElem.AddNewChild("verbose", "true");

            NaElement rulesElem = new NaElement("rules");

            NaElement exportRuleElem = new NaElement("exports-rule-info");
            // For volName "v1" and host "h1" this builds pathname "/v1" backed by actual-pathname
            // "/vol/v1", with anon 0 and h1 as the only read-write host; GetRealExport later finds
            // it through the actual-pathname match.
            exportRuleElem.AddNewChild("pathname", "/" + volName);
            exportRuleElem.AddNewChild("anon", "0");
            exportRuleElem.AddNewChild("actual-pathname", "/vol/" + volName);

            NaElement exportEntryElem = new NaElement("read-write");
            NaElement exportHostElem = new NaElement("exports-hostname-info");
            exportHostElem.AddNewChild("name", hostName);
            exportEntryElem.AddChildElement(exportHostElem);

            exportRuleElem.AddChildElement(exportEntryElem);
            rulesElem.AddChildElement(exportRuleElem);

            inputNaElem.AddChildElement(rulesElem);

            return inputNaElem;
        }

        /// <summary>
        /// 取得したExportRuleInfoが、ホスト追加された際のパラメータとなるExportInfoを作成し、
        /// それを含むnfs-exportfs-modify-ruleのNaElementを作成する。
        /// </summary>
        /// <param name="exportInfo">取得したExportRuleInfo</param>
        /// <param name="hostName">追加ホスト名</param>
        /// <returns>変更のリクエストとなるNaElement</returns>
        internal static NaElement CreateParameterByAddedHostExportInfo(NaElement exportInfo, string hostName)
        {

            // exportInfo is the rule element returned by GetRealExport; it is edited in place and
            // then wrapped into the modify request.
            NaElement rwElem = exportInfo.GetChildByName("read-write");
            List<NaElement> exportEntryList;

            if (rwElem != null) {

                NaElement allHost = null;
                exportEntryList = rwElem.GetChildren();
                // 更に既にパラメータのホストネームが設定されているかチェックする
                foreach(NaElement exportEntry in exportEntryList) {

                    // The scan stops at the first all-hosts entry, so named hosts listed after it
                    // are not compared.
                    if (exportEntry.GetChildContent("all-hosts") != null) {
                        allHost = exportEntry;
                        break;

                    } else if (exportEntry.GetChildContent("name") == hostName) {
                        // Null tells AddEntry that the host already has read-write access and
                        // nothing needs to be sent.
                        return null;
                    }
                }

                // Dropping the all-hosts entry narrows the rule from every host to the listed
                // hosts plus the one being added.
                if (allHost != null) {
                    exportEntryList.Remove(allHost);
                }
            } else {
                // A rule with only read-only or root access gets a new read-write list holding
                // just the added host.
                rwElem = new NaElement("read-write");
                exportInfo.AddChildElement(rwElem);
            }

            NaElement exportHostElem = new NaElement("exports-hostname-info");
            exportHostElem.AddNewChild("name", hostName);
            rwElem.AddChildElement(exportHostElem);

            NaElement set = new NaElement("nfs-exportfs-modify-rule");
            set.AddNewChild("persistent", "true");
            // The edited rule is nested under a rule element inside a persistent
            // nfs-exportfs-modify-rule request.
            set.AddChildElement(new NaElement("rule"));
            set.GetChildByName("rule").AddChildElement(exportInfo); 

            return set;
        }

        /// <summary>
        /// 取得したExportRuleInfoが、ホスト削除された際のパラメータとなるExportInfoを作成し、
        /// それを含むnfs-exportfs-modify-ruleのNaElementを作成する。
        /// </summary>
        /// <param name="exportInfo">取得したExportRuleInfo</param>
        /// <param name="hostName">削除ホスト名</param>
        /// <returns>変更のリクエストとなるNaElement</returns>
        internal static NaElement CreateParameterByRemovedHostExportInfo(NaElement exportInfo, string hostName)
        {
            // Starts true only when the rule has neither read-only nor root access; a read-write
            // host that remains below sets it back to false.
            bool isDeleteExport = (exportInfo.GetChildByName("read-only") == null &&
                                   exportInfo.GetChildByName("root") == null);

            NaElement rwElem = exportInfo.GetChildByName("read-write");

            if (rwElem != null) {
                NaElement deleteTarget = null;
                List<NaElement> exportEntryList = rwElem.GetChildren();

                foreach(NaElement exportEntry in exportEntryList) {

                    if (exportEntry.GetChildContent("name") == hostName) {
                        deleteTarget = exportEntry;
                        break;
                    }
                }

                // If the host is not listed, nothing is removed and the rule is still sent back
                // unchanged as a modify request.
                if (deleteTarget != null) {
                    exportEntryList.Remove(deleteTarget);
                }

                // Worked cases: read-write [h1, h2] minus h1 leaves [h2] and gives a modify
                // request. Read-write [h1] minus h1, with no read-only or root list, gives null,
                // and RemoveEntry deletes the export. With a read-only list present, the emptied
                // read-write element is removed and a modify request is returned.
                if (exportEntryList.Count != 0) {
                    isDeleteExport = false;
                } else {
                    exportInfo.GetChildren().Remove(rwElem);
                }
            }

            // Null means the rule would grant no access, so the caller deletes the export instead
            // of modifying it; this also happens when the rule has no read-write, read-only or
            // root list at all.
            if (isDeleteExport) {
                return null;

            } else {
                NaElement set = new NaElement("nfs-exportfs-modify-rule");
                set.AddNewChild("persistent", "true");
                set.AddChildElement(new NaElement("rule"));
                set.GetChildByName("rule").AddChildElement(exportInfo); 

                return set;
            }
        }

        /// <summary>
        /// 指定したボリュームネームからそのボリュームのエクスポート情報を取得する
        /// </summary>
        /// <param name="s">セッション</param>
        /// <param name="volName">対象ボリュームネーム</param>
        /// <returns>取得したエクスポート情報。見つからない場合はnull</returns>
        internal static NaElement GetRealExport(ONTAP s, string volName)
        {

            NaElement inputElem = new NaElement("nfs-exportfs-list-rules");
            inputElem.AddNewChild("persistent", "true");

            NaElement outputElem = s.Invoke(inputElem);

            foreach(NaElement export in outputElem.GetChildren()) {
                foreach(NaElement child in export.GetChildren()) {

                    // Returns the first rule whose pathname or actual-pathname equals "/vol/" +
                    // volName, such as "/vol/v1" for v1; the rule element itself is returned, and
                    // callers edit it directly.
                    if (child.GetChildContent("pathname") == "/vol/" + volName ||             // vol/voltestax
                        child.GetChildContent("actual-pathname") == "/vol/" + volName) {      // vol/aggrname/voltestax
                        return child;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 指定したPathNamegからエクスポートを削除する。
        /// </summary>
        /// <param name="s">セッション</param>
        /// <param name="pathName">削除したいエクスポート情報のPathName</param>
        public static void DeleteByPathName(ONTAP s, string pathName)
        {
            // Remove NFS export guest:
            NaElement nfsNaElem = new NaElement("nfs-exportfs-delete-rules");
            nfsNaElem.AddNewChild("persistent", "true");
            nfsNaElem.AddNewChild("verbose", "true");
            NaElement pathsElem = new NaElement("pathnames");
            NaElement pathnameInfoElem = new NaElement("pathname-info");
            pathnameInfoElem.AddNewChild("name", pathName);

            pathsElem.AddChildElement(pathnameInfoElem);
            nfsNaElem.AddChildElement(pathsElem);

            // A failing request throws from Invoke, but a response that does not echo the path
            // back is only logged at INFO, so callers cannot tell from here whether the rule was
            // deleted.
            NaElement outElem = s.Invoke(nfsNaElem);
            foreach (NaElement element in outElem.GetChildren()) {

                bool isDeleted = false;
                foreach (NaElement path in element.GetChildren()) {
                    if (path.GetChildContent("name") == pathName) {
                        isDeleted = true;
                        break;
                    }
                }
                if (!isDeleted) {
                    NetAppProviderLog.DebugLog(
                        NetAppUtility.GetMethodName(),
                        DLevel.INFO,
                        string.Format("{0} was not able to remove ({1}).", pathName, element.GetName()));

                }
            }
        }


        /// <summary>
        /// 指定したボリュームのボリュームエクスポートにホストを追加する
        /// </summary>
        /// <param name="s">セッション</param>
        /// <param name="volName">対象ボリューム</param>
        /// <param name="addHost">アクセスを追加するホスト名</param>
        public static void AddEntry(ONTAP s, string volName, string addHost)
        {

            NaElement exportInfo = GetRealExport(s, volName);

            // No rule exists for the volume yet, so a new rule is appended with the host as its
            // only read-write client.
            if (exportInfo == null) {
                // 新しく作る
                NaElement nfsNaElem = CreateParameterByNewExportInfo(volName, addHost);
                NaElement outElem = s.Invoke(nfsNaElem);
                foreach (NaElement element in outElem.GetChildren()) {

                    bool isAdded = false;
                    foreach (NaElement path in element.GetChildren()) {
                        // Success is judged by finding "/" + volName among the returned paths,
                        // which is the pathname CreateParameterByNewExportInfo used; if it is
                        // absent, that is logged and not thrown.
                        if (path.GetChildContent("name") == "/" + volName) {
                            isAdded = true;
                            break;
                        }
                    }
                    if (!isAdded) {
                        NetAppProviderLog.DebugLog(
                            NetAppUtility.GetMethodName(),
                            DLevel.INFO,
                            string.Format("{0} was not able to add ({1}).", "/" + volName, element.GetName()));

                    }
                }
            } else {
                // Null means the host is already listed, and nothing is sent.
                NaElement nfsNaElem = CreateParameterByAddedHostExportInfo(exportInfo, addHost);
                if (nfsNaElem != null) {
                    // change permission: if failed, catch at top level
                    s.Invoke(nfsNaElem);
                } else {
                    // already exist in export ACLs.
                    return;
                }
            }

        }

        /// <summary>
        /// 指定したボリュームのボリュームエクスポートからホストを削除する
        /// </summary>
        /// <param name="s">セッション</param>
        /// <param name="volName">対象ボリューム</param>
        /// <param name="deleteHost">アクセスを削除するホスト名</param>
        public static void RemoveEntry(ONTAP s, string volName, string deleteHost)
        {
            NaElement exportInfo = GetRealExport(s, volName);
            // A volume with no export rule is treated as already done.
            if (exportInfo == null)
                // already gone
                return;

            // When the whole export must go, DeleteByPathName receives the rule's own pathname,
            // such as "/v1" for rules made by AddEntry, not the /vol path used to find it.
            NaElement nfsNaElem = CreateParameterByRemovedHostExportInfo(exportInfo, deleteHost);
            if (nfsNaElem == null) {
                // remove entire export:
                DeleteByPathName(s, exportInfo.GetChildContent("pathname"));
            } else
                // change permission: if failed, catch at top level
                s.Invoke(nfsNaElem);
        }

        #endregion method

        /// <summary>
        /// Export情報を保持するクラス
        /// </summary>
        internal class ExportVolume
        {
            /// <summary>
            /// PathName is the exported path; ActualPathName is the filer path behind it, or equals
            /// PathName when the filer reports none.
            /// </summary>
            public string PathName;
            public string ActualPathName;
        }

    }
}
