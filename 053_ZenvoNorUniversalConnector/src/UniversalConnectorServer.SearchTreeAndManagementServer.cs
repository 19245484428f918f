/*
 * Serves configuration-tree and search queries, and keeps a file-backed registry of remote
 * management servers. Public read operations hand their work to TryInvokeUsers as a delegate, and
 * registry changes hand theirs to TryInvokeAdministrators; each then casts the object result back
 * to the expected type. The registry lives in two shared maps: managementServerInformationList,
 * keyed by display name, and managementServerIdentifierList, from identifier to display name.
 * Whenever the name map is empty it is loaded from a file beside the executing assembly, and every
 * change rewrites that file in full. CollectManagementServerInformation walks the registry, logs
 * on to each remote server over WCF, pulls its machine summary and records a connection status,
 * while ControlExceptionLog stops repeated failures from flooding the log.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;
using System.Globalization;
using System.Net;
using System.Security.Principal;
using System.Runtime.Serialization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

// コード解析警告抑制 ------------------------------------->>
[assembly: System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
[assembly: System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
// コード解析警告抑制 <<-------------------------------------

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 外部システム連携の処理を定義します。
    /// </summary>
    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
    {
        #region Method（static）

        /// <summary>
        /// 指定した <paramref name="logIdentifier"/> に対する管理ログ履歴を取得します。
        /// </summary>
        /// <param name="logIdentifier">管理ログ履歴の識別子。</param>
        /// <returns>通知された管理ログ履歴。該当する情報が存在しない場合には、<see langword="null"/>。</returns>
        static internal ManagementLogHistory QueryManagementLogHistory(Guid logIdentifier)
        {
            // Guid.Empty counts as no identifier at all, so the guard throws ArgumentNullException
            // rather than ArgumentException.
            if (logIdentifier == Guid.Empty)
            {
                throw new ArgumentNullException("logIdentifier");
            }

            ManagementLogHistory managementLogHistory;
            // The transaction only scopes the DAO read. The using block disposes it before the
            // record is returned, so the caller holds the object without an open transaction.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.ManagementLogHistory daoManagementLogHistory = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ManagementLogHistory>();
                managementLogHistory = daoManagementLogHistory.Read(logIdentifier);
            }

            return managementLogHistory;
        }

        /// <summary>
        /// 指定された識別子に対応するイベント履歴を取得します。
        /// </summary>
        /// <param name="eventHistoryIdentifier">イベント履歴の識別子。</param>
        /// <returns>要求されたイベント履歴。<see langword="null"/>。</returns>
        static internal EventHistory QueryEventHistory(Guid eventHistoryIdentifier)
        {
            // Same guard and transaction-scoped read as QueryManagementLogHistory, applied to the
            // event-history DAO.
            if (eventHistoryIdentifier == Guid.Empty)
            {
                throw new ArgumentNullException("eventHistoryIdentifier");
            }

            EventHistory eventHistory;
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.EventHistory daoEventHistory = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.EventHistory>();
                eventHistory = daoEventHistory.Read(eventHistoryIdentifier);
            }

            return eventHistory;
        }

        /// <summary>
        /// 指定された識別子に対応するイベントアクションインスタンスを取得します。
        /// </summary>
        /// <param name="eventActionIdentifier">イベントアクションインスタンス識別子。</param>
        /// <returns>要求されたイベントアクションインスタンス。<see langword="null"/>。</returns>
        static internal EventAction QueryEventAction(Guid eventActionIdentifier)
        {
            // Same guard and transaction-scoped read pattern, here against the event-action DAO.
            if (eventActionIdentifier == Guid.Empty)
            {
                throw new ArgumentNullException("eventActionIdentifier");
            }

            EventAction eventAction;
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.EventAction daoEventAction = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.EventAction>();
                eventAction = daoEventAction.Read(eventActionIdentifier);
            }

            return eventAction;
        }

        /// <summary>
        /// 指定された識別子に対応するイベントアクションパラメータ履歴を取得します。
        /// </summary>
        /// <param name="eventActionParameterIdentifier">イベントアクション識別子。</param>
        /// <returns>要求されたイベントアクションパラメータ履歴。<see langword="null"/>。</returns>
        static internal EventActionParameter QueryEventActionParameter(Guid eventActionParameterIdentifier)
        {
            // Same guard and transaction-scoped read pattern, here against the
            // event-action-parameter DAO.
            if (eventActionParameterIdentifier == Guid.Empty)
            {
                throw new ArgumentNullException("eventActionParameterIdentifier");
            }

            EventActionParameter eventActionParameter;
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.EventActionParameter daoEventActionParameter = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.EventActionParameter>();
                eventActionParameter = daoEventActionParameter.Read(eventActionParameterIdentifier);
            }

            return eventActionParameter;
        }
        #endregion

        #region Method

        /// <summary>
        /// 全文検索を実行し、検索条件を満たす物理サーバのリストを返します。
        /// </summary>
        /// <param name="searchString">検索文字列。</param>
        /// <param name="isRunningMachine">稼動中フラグ。</param>
        /// <returns><see cref="MachineDetailCollection"/> のインスタンス。</returns>
        public MachineDetailCollection Search(string searchString, bool isRunningMachine)
        {
            // The search always passes SummaryStatus.None as its status argument, so only the text
            // and the running flag vary between calls.
            SummaryStatus? summaryStatus = SummaryStatus.None;
            // The query runs inside the delegate given to TryInvokeUsers, and its return value
            // comes back typed as object.
            Object obj = TryInvokeUsers(delegate()
            {
                MachineDetailCollection machineDetailCollection = Cmdb.Default.Search(searchString, isRunningMachine, summaryStatus);

                return machineDetailCollection;
            });

            // The as cast yields null instead of throwing if the helper returns anything other
            // than a MachineDetailCollection.
            MachineDetailCollection result = obj as MachineDetailCollection;
            return result;
        }

        /// <summary>
        /// ツリーのルート直下のグループまたは仮想システムを示すツリーノード情報のリストを返します。
        /// </summary>
        /// <param name="viewType">ビュー種別。</param>
        /// <returns>指定したビュー種別に該当するツリーノード情報のリスト。</returns>
        public ZenvoNor.DataAccess.TreeNodeItem[] EnumerateTreeNodeItemTop(ZenvoNor.DataAccess.ViewType viewType)
        {
            ModifyCommand command = delegate()
            {
                // Each view type has its own top-level enumerator: ResourceView lists physical
                // groups, GroupView lists groups and VirtualView lists virtual systems.
                switch (viewType)
                {
                    case ZenvoNor.DataAccess.ViewType.ResourceView:
                        return ZenvoNor.DataAccess.Node.EnumeratePhysicalGroupTop();
                    case ZenvoNor.DataAccess.ViewType.GroupView:
                        return ZenvoNor.DataAccess.Node.EnumerateGroupTop();
                    case ZenvoNor.DataAccess.ViewType.VirtualView:
                        return ZenvoNor.DataAccess.Node.EnumerateVirtualTop();
                    default:
                        // The switch sits inside the delegate, so an unsupported view type throws
                        // inside TryInvokeUsers, not before it is called.
                        throw new ArgumentException("viewType");
                }
            };

            object obj = TryInvokeUsers(command);

            // The as cast turns any non-array result into null rather than an exception.
            ZenvoNor.DataAccess.TreeNodeItem[] result = obj as ZenvoNor.DataAccess.TreeNodeItem[];
            return result;
        }

        /// <summary>
        /// ビュー種別を示す列挙型とビューを識別する為のＩＤからそのビューに配置されている
        /// 物理サーバリソース、グループ、仮想システムを示すツリーノード情報のリストを返します。
        /// </summary>
        /// <param name="viewType">ビュー種別。</param>
        /// <returns>指定したビューに含まれるツリーノード情報のリスト。</returns>
        public ZenvoNor.DataAccess.TreeNodeItem[] EnumerateTreeNodeItemAll(ZenvoNor.DataAccess.ViewType viewType)
        {
            ModifyCommand command = delegate()
            {
                switch (viewType)
                {
                    case ZenvoNor.DataAccess.ViewType.ResourceView:
                    case ZenvoNor.DataAccess.ViewType.GroupView:
                    case ZenvoNor.DataAccess.ViewType.VirtualView:
                        // The three supported view types share one enumerator, which receives the
                        // view type itself. The switch only rejects other values.
                        return ZenvoNor.DataAccess.Node.EnumerateTreeNodeAll(viewType);
                    default:
                        throw new ArgumentException("viewType");
                }
            };

            object obj = TryInvokeUsers(command);

            ZenvoNor.DataAccess.TreeNodeItem[] result = obj as ZenvoNor.DataAccess.TreeNodeItem[];
            return result;
        }

        /// <summary>
        /// 子ビューを持つグループまたは仮想システムを示すツリーノード情報について、
        /// その子ビューに直属するグループ情報のリストを返します。
        /// </summary>
        /// <param name="viewType">ビュー種別。</param>
        /// <param name="targetIdentifier">対象識別子。</param>
        /// <returns>指定した対象識別子に該当するツリーノード情報のリスト。</returns>
        public ZenvoNor.DataAccess.TreeNodeItem[] EnumerateChildTreeNodeItem(ZenvoNor.DataAccess.ViewType viewType, Guid targetIdentifier)
        {
            ModifyCommand command = delegate()
            {
                switch (viewType)
                {
                    case ZenvoNor.DataAccess.ViewType.ResourceView:
                    case ZenvoNor.DataAccess.ViewType.GroupView:
                    case ZenvoNor.DataAccess.ViewType.VirtualView:
                        // The view type is checked but not passed on. Children are found by
                        // targetIdentifier alone, so one identifier gives the same children under
                        // any of the three views.
                        return ZenvoNor.DataAccess.Node.EnumerateChildItem(targetIdentifier);
                    default:
                        throw new ArgumentException("viewType");
                }
            };

            object obj = TryInvokeUsers(command);

            ZenvoNor.DataAccess.TreeNodeItem[] result = obj as ZenvoNor.DataAccess.TreeNodeItem[];
            return result;
        }

        /// <summary>
        /// 外部システム連携基盤リストに登録された基盤情報配列を返します。
        /// </summary>
        /// <returns>外部システム連携基盤情報リスト。</returns>
        public ManagementServerInformation[] EnumerateManagementServer()
        {
            Object obj = TryInvokeUsers(delegate()
            {
                // Access depends on the logged-on user's authority. When IsRoleAssignedUser
                // returns true, the call is refused with the no-permission message before the
                // registry is touched.
                UserAccount user = UserManagement.GetLogOnUser();
                
                //権限チェック
                if (UserManagement.IsRoleAssignedUser(user.Authority))
                {
                    //権限なし
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageNoPermission));
                }

                // Lazy load: an empty name map triggers a read of the registry file. If that file
                // is missing, the map stays empty and an empty array is returned.
                if (managementServerInformationList.Count <= 0)
                {
                    ReadManagementServerInformation();
                }

                // The array is sized from the map count and filled by a running index, so its
                // order follows the dictionary's key enumeration order.
                ManagementServerInformation[] managementServerInformationItemList = new ManagementServerInformation[managementServerInformationList.Count];
                int count = 0;

                //外部システム連携情報生成
                foreach (string key in managementServerInformationList.Keys)
                {
                    ManagementServerInformation managementServerInformation = managementServerInformationList[key];
                    // Each entry goes into the array through ManagementServerInformation.Clone
                    // instead of as the map's own reference.
                    managementServerInformationItemList[count++] = ManagementServerInformation.Clone(managementServerInformation);
                }

                return managementServerInformationItemList;
            });

            // Unlike the other wrappers, this uses a direct cast. A result of another type throws
            // InvalidCastException, while a null result stays null.
            ManagementServerInformation[] result = (ManagementServerInformation[])obj;
            return result;
        }

        /// <summary>
        /// サーバ通知情報リストに新規の基盤情報を登録します。
        /// </summary>
        /// <param name="managementServerInformation">外部システム連携基盤情報。</param>
        public void CreateManagementServer(ManagementServerInformation managementServerInformation)
        {
            // All validation and the registry change run inside the administrator wrapper. The
            // delegate's true result is discarded by this void method.
            TryInvokeAdministrators(delegate()
            {
                //ファイルをリードする
                if (managementServerInformationList.Count <= 0)
                {
                    // The registry is loaded before validation so that the duplicate-name check
                    // further down sees the stored entries.
                    ReadManagementServerInformation();
                }

                //入力値チェック
                if (string.IsNullOrEmpty(managementServerInformation.DisplayName))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataAreShort, "DisplayName"));
                }
                //文字数のチェック
                if (managementServerInformation.DisplayName.Length > DisplayNameLength)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, "DisplayName"));
                }
                //表示名に使用できない文字のチェック
                if (Utility.IsFreeString(managementServerInformation.DisplayName, "[\\\\,']"))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, managementServerInformation.DisplayName));
                }

                if (string.IsNullOrEmpty(managementServerInformation.HostName))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataAreShort, "HostName"));
                }

                // Port 0 counts as not supplied. Any other value passes here without a range
                // check.
                if (managementServerInformation.PortNo == 0)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataAreShort, "PortNo"));
                }

                if (managementServerInformation.Url == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataAreShort, "Url"));
                }

                if (string.IsNullOrEmpty(managementServerInformation.UserId))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataAreShort, "UserId"));
                }

                if (string.IsNullOrEmpty(managementServerInformation.Password))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataAreShort, "Password"));
                }

                // A host name that parses as a literal IP address is also stored in IpAddress,
                // which CollectManagementServerInformation prefers when building the endpoint. A
                // DNS name such as mgr01 fails TryParse and leaves IpAddress unchanged.
                IPAddress address = IPAddress.None;
                if (IPAddress.TryParse(managementServerInformation.HostName, out address))
                {
                    managementServerInformation.IpAddress = address;
                }

                //リストに名前が存在する場合は、エラー
                if (managementServerInformationList.ContainsKey(managementServerInformation.DisplayName))
                {
                    //名前が表示名が重複しています。
                    throw new ExecuteException(Resource.ExecuteExceptionNotUnique);
                }
                // The password is stored only in the form Encoding.Encode returns; this is a
                // helper type, not System.Text.Encoding. CollectManagementServerInformation
                // reverses it with Encoding.Decode before logging on.
                managementServerInformation.Password = Encoding.Encode(managementServerInformation.Password);
                // New identifiers are drawn until one can be added to the identifier map. An
                // ArgumentException from Add means the Guid is already present; continue then
                // jumps to the always-true loop condition and tries again, and break leaves after
                // a successful add.
                do
                {
                    try
                    {
                        managementServerInformation.Identifier = Guid.NewGuid();
                        managementServerIdentifierList.Add(managementServerInformation.Identifier, managementServerInformation.DisplayName);
                    }
                    catch (ArgumentException)
                    {
                        continue;
                    }
                    break;
                } while (true);
                // A new entry starts as disconnected with an empty summary. Only a collection pass
                // sets real values.
                managementServerInformation.ConnectStatus = ConnectStatusDisconnect;
                managementServerInformation.GroupSummary = new ZenvoNor.Model.GroupMachineSummary();
                // The name map receives the entry after the identifier map does. The file is then
                // rewritten from the whole name map.
                managementServerInformationList.Add(managementServerInformation.DisplayName, managementServerInformation);
                SaveManagementServerInformation();
                
                // The management log entry is tied to the event registered for the current managed
                // thread in activeEventList, which this code reads but does not create.
                UniversalConnectorEvent activeEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                ZenvoNor.DataAccess.ManagementLog.InformationLog(activeEvent.ID, EventHistoryLevel.None, ActionLog.GetMessageWithTarget(activeEvent.EventHistory, Resource.TargetManagementServer, managementServerInformation.DisplayName, Resource.ActionAdd));

                return true;
            });
        }

        /// <summary>
        /// サーバ管理情報リストに登録されている基盤情報を更新します。
        /// </summary>
        /// <param name="managementServerInformation">外部システム連携基盤情報。</param>
        public void UpdateManagementServer(ManagementServerInformation managementServerInformation, bool updatePassword)
        {
            // Update repeats the create-time validation, except that a password is required only
            // when it is being replaced.
            TryInvokeAdministrators(delegate()
            {
                //ファイルをリードする
                if (managementServerInformationList.Count <= 0)
                {
                    ReadManagementServerInformation();
                }

                //入力値チェック
                if (string.IsNullOrEmpty(managementServerInformation.DisplayName))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataAreShort, "DisplayName"));
                }
                //文字数のチェック
                if (managementServerInformation.DisplayName.Length > DisplayNameLength)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, "DisplayName"));
                }
                //表示名に使用できない文字のチェック
                if (Utility.IsFreeString(managementServerInformation.DisplayName, "[\\\\,']"))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, managementServerInformation.DisplayName));
                }

                if (string.IsNullOrEmpty(managementServerInformation.HostName))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataAreShort, "HostName"));
                }

                if (managementServerInformation.PortNo == 0)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataAreShort, "PortNo"));
                }

                if (managementServerInformation.Url == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataAreShort, "Url"));
                }

                if (string.IsNullOrEmpty(managementServerInformation.UserId))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataAreShort, "UserId"));
                }

                // The password is checked only when updatePassword is true. Otherwise the stored
                // password is carried over further down.
                if (updatePassword && string.IsNullOrEmpty(managementServerInformation.Password))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataAreShort, "Password"));
                }

                IPAddress address = IPAddress.None;
                if (IPAddress.TryParse(managementServerInformation.HostName, out address))
                {
                    managementServerInformation.IpAddress = address;
                }

                // The entry is found first by display name and, if that fails or the name belongs
                // to another identifier, through the identifier map, which covers a rename. An
                // unknown identifier throws KeyNotFoundException from the indexer.
                ManagementServerInformation targetInformation;
                managementServerInformationList.TryGetValue(managementServerInformation.DisplayName, out targetInformation);
                // Rename example: an entry stored as A with identifier G, updated to display name
                // B, misses on B. It is then found through G, which maps to A, and ends up stored
                // under B with G mapped to B.
                if (targetInformation == null || targetInformation.Identifier != managementServerInformation.Identifier)
                {
                    string key = managementServerIdentifierList[managementServerInformation.Identifier];
                    targetInformation = managementServerInformationList[key];
                }

                // The old entry is removed before the duplicate check, so keeping the same display
                // name does not collide with the entry itself.
                managementServerInformationList.Remove(targetInformation.DisplayName);

                if (updatePassword)
                {
                    managementServerInformation.Password = Encoding.Encode(managementServerInformation.Password);
                }
                else
                {
                    // The stored password is already encoded, so it is copied as is and not
                    // encoded a second time.
                    managementServerInformation.Password = targetInformation.Password;
                }
                //リストに名前が存在する場合は、エラー
                if (managementServerInformationList.ContainsKey(managementServerInformation.DisplayName))
                {
                    //名前が表示名が重複しています。
                    throw new ExecuteException(Resource.ExecuteExceptionNotUnique);
                }

                managementServerInformationList.Add(managementServerInformation.DisplayName, managementServerInformation);
                // The indexer sets or overwrites the identifier's display name, which keeps the
                // two maps in step after a rename.
                managementServerIdentifierList[managementServerInformation.Identifier] = managementServerInformation.DisplayName;

                // The whole name map is written back, so the file reflects the renamed or edited
                // entry right away.
                SaveManagementServerInformation();

                UniversalConnectorEvent activeEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                ZenvoNor.DataAccess.ManagementLog.InformationLog(activeEvent.ID, EventHistoryLevel.None, ActionLog.GetMessageWithTarget(activeEvent.EventHistory, Resource.TargetManagementServer, managementServerInformation.DisplayName, Resource.ActionUpdate));

                return true;
            });
        }

        /// <summary>
        /// サーバ管理情報リストに登録されている基盤情報を削除します。
        /// </summary>
        public void DeleteManagementServer(string[] managementServerNameList)
        {
            TryInvokeAdministrators(delegate()
            {
                List<string> deleteManagementServerNameList = new List<string>();
                // A null array and an empty array both throw ArgumentNullException, after a
                // warning-level debug line.
                if (managementServerNameList == null || managementServerNameList.Length <= 0)
                {
                    Logger.DebugLogging(DLevel.WARNING, "managementServerNameList.Length is zero.");
                    throw new ArgumentNullException("managementServerNameList");
                }

                //ファイルをリードする
                if (managementServerInformationList.Count <= 0)
                {
                    ReadManagementServerInformation();
                }

                foreach (string key in managementServerNameList)
                {
                    Logger.DebugLogging(DLevel.WARNING, string.Format(CultureInfo.InvariantCulture, "delete managementServer : {0}", key));
                    // Each name is looked up with the map indexer, so an unknown name throws
                    // KeyNotFoundException. Names handled before it are already removed from both
                    // maps in memory, and the save below is not reached.
                    managementServerIdentifierList.Remove(managementServerInformationList[key].Identifier);
                    managementServerInformationList.Remove(key);
                    deleteManagementServerNameList.Add(key);
                }

                SaveManagementServerInformation();

                UniversalConnectorEvent activeEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                // All deleted names are joined by ActionLog.GetTargets into a single management
                // log entry for the current thread's event.
                ZenvoNor.DataAccess.ManagementLog.InformationLog(activeEvent.ID, EventHistoryLevel.None, ActionLog.GetMessageWithTarget(activeEvent.EventHistory, Resource.TargetManagementServer, ActionLog.GetTargets(deleteManagementServerNameList), Resource.ActionDelete));

                return true;
            });
        }

        /// <summary>
        /// 指定した外部管理基盤の外部システム連携基盤情報リストを削除します。
        /// </summary>
        public void DeleteManagementServerByManagementServerId(Guid[] identifierList)
        {
            TryInvokeAdministrators(delegate()
            {
                if (identifierList == null || identifierList.Length <= 0)
                {
                    Logger.DebugLogging(DLevel.WARNING, "identifierList.Length is zero.");
                    throw new ArgumentNullException("identifierList");
                }

                //ファイルをリードする
                if (managementServerInformationList.Count <= 0)
                {
                    ReadManagementServerInformation();
                }

                string key;
                foreach (Guid identifier in identifierList)
                {
                    // Identifiers are resolved to display names through the identifier map, and
                    // the name map entry is removed by that name. Unlike the delete-by-name path,
                    // this one writes no management log entry.
                    key = managementServerIdentifierList[identifier];
                    Logger.DebugLogging(DLevel.WARNING, string.Format(CultureInfo.InvariantCulture, "delete managementServer : {0}", key));
                    managementServerInformationList.Remove(key);
                    managementServerIdentifierList.Remove(identifier);
                }

                SaveManagementServerInformation();

                return true;
            });
        }

        /// <summary>
        /// 外部システム連携連携先基盤保持サーバ情報収集処理
        /// </summary>
        public void CollectManagementServerInformation()
        {
            // Start and completion lines are written only when isDebugLog is set. The completion
            // line comes from the finally block, so it also appears after an early return or an
            // exception.
            if (isDebugLog)
            {
                Logger.DebugLogging(DLevel.ASSETINFO, "---- Started   : CollectManagementServerInformation");
            }
            try
            {
                //ファイルをリードする
                if (managementServerInformationList.Count <= 0)
                {
                    // The registry is loaded lazily here too. A missing file leaves the map empty,
                    // which the next check treats as nothing to do.
                    ReadManagementServerInformation();
                }
                //外部サーバ情報リストが０件以下なら処理を終了する。
                if (managementServerInformationList.Count <= 0)
                {
                    return;
                }
                // The name map is locked for the whole sweep, so the sweep lasts as long as all
                // remote calls together, each bounded by the ten-minute operation timeout set
                // below.
                lock (managementServerInformationList)
                {
                    // One WSHttpBinding, with message security and reliable sessions off, and one
                    // IUniversalConnectorServer contract description are shared by every endpoint
                    // built in the loop.
                    WSHttpBinding wsAddressingBinding = new WSHttpBinding(SecurityMode.Message, false);
                    ContractDescription contract = ContractDescription.GetContract(typeof(IUniversalConnectorServer));
                    foreach (string key in managementServerInformationList.Keys)
                    {
                        if (isDebugLog)
                            Logger.DebugLogging(DLevel.WARNING, "managementServerInformationList Key=" + key);
                        ManagementServerInformation managementServer = managementServerInformationList[key];
                        // Status and summary are reset at the start of each server's pass. A
                        // server that fails at logon is left with disconnected or access-error
                        // status and an empty summary.
                        managementServer.ConnectStatus = ConnectStatusDisconnect;
                        managementServer.GroupSummary = new ZenvoNor.Model.GroupMachineSummary();
                        string address = null;
                        // IpAddress is used when it holds a real address, and HostName when
                        // IpAddress is null or IPAddress.None. For host mgr01 and port 8080, the
                        // endpoint is http on mgr01, port 8080, path /UniversalConnectorServer.
                        if (managementServer.IpAddress == null || managementServer.IpAddress == IPAddress.None)
                            address = string.Format(CultureInfo.InvariantCulture, "http://{0}:{1}/UniversalConnectorServer", managementServer.HostName, managementServer.PortNo.ToString(CultureInfo.InvariantCulture));
                        else
                            address = string.Format(CultureInfo.InvariantCulture, "http://{0}:{1}/UniversalConnectorServer", managementServer.IpAddress.ToString(), managementServer.PortNo.ToString(CultureInfo.InvariantCulture));

                        if (isDebugLog)
                            Logger.DebugLogging(DLevel.WARNING, "Setting Url=" + address);
                        EndpointAddress endpoint = new EndpointAddress(address);
                        ServiceEndpoint serviceEndpoint = new ServiceEndpoint(contract, wsAddressingBinding, endpoint);
                        ChannelFactory<IUniversalConnectorServer> channelFactory = new ChannelFactory<IUniversalConnectorServer>(serviceEndpoint);
                        // Windows credentials are offered at anonymous impersonation level, with
                        // NTLM allowed.
                        channelFactory.Credentials.Windows.AllowedImpersonationLevel = TokenImpersonationLevel.Anonymous;
                        channelFactory.Credentials.Windows.AllowNtlm = true;

                        // Each channel gets a ten-minute operation timeout, which bounds every
                        // remote call made through it.
                        IUniversalConnectorServer externalManagementClient = channelFactory.CreateChannel();
                        ((IContextChannel)externalManagementClient).OperationTimeout = new TimeSpan(0, 10, 0);
                        try
                        {
                            // Logon uses the stored user id and the decoded form of the stored
                            // password.
                            externalManagementClient.LogOn(managementServer.UserId, Encoding.Decode(managementServer.Password), "UniversalConnectorServer");
                        }
                        catch (FaultException feConnect)
                        {
                            // A SOAP fault returned by the remote side is recorded as an access
                            // error; any other exception leaves the status disconnected. In both
                            // cases the channel and factory are aborted, not closed, and the loop
                            // moves on to the next server.
                            ControlExceptionLog(key, feConnect);
                            managementServer.ConnectStatus = ConnectStatusAccessError;
                            ((IClientChannel)externalManagementClient).Abort();
                            channelFactory.Abort();
                            continue;
                        }
                        catch (Exception eConnect)
                        {
                            ControlExceptionLog(key, eConnect);
                            ((IClientChannel)externalManagementClient).Abort();
                            channelFactory.Abort();
                            continue;
                        }
                        // Connected is set as soon as logon succeeds, and it stays even if the
                        // summary call below fails.
                        managementServer.ConnectStatus = ConnectStatusConnect;

                        try
                        {
                            managementServer.GroupSummary = externalManagementClient.GetGroupMachineSummary();
                            // Pool counts are folded into Normal, and Discovered and Pool are
                            // zeroed. For example, Normal 5, Pool 2 and Discovered 3 become Normal
                            // 7, Pool 0 and Discovered 0.
                            managementServer.GroupSummary.Normal = managementServer.GroupSummary.Normal + managementServer.GroupSummary.Pool;
                            managementServer.GroupSummary.Discovered = 0;
                            managementServer.GroupSummary.Pool = 0;
                        }
                        catch (FaultException fe)
                        {
                            // A failed summary call leaves the status connected and the summary as
                            // the empty one set at the start of the pass. The session is aborted
                            // without LogOff.
                            ControlExceptionLog(key, fe);
                            ((IClientChannel)externalManagementClient).Abort();
                            channelFactory.Abort();
                            continue;
                        }
                        catch (Exception eSummary)
                        {
                            ControlExceptionLog(key, eSummary);
                            ((IClientChannel)externalManagementClient).Abort();
                            channelFactory.Abort();
                            continue;
                        }

                        // LogOff errors are swallowed so that a successful collection still
                        // reaches the clean close below.
                        try { externalManagementClient.LogOff(); }
                        catch { }

                        ((IClientChannel)externalManagementClient).Close();
                        channelFactory.Close();

                        // Clearing the record after full success means the next failure for this
                        // server is logged again, even if it has the same type as an earlier one.
                        if (exeptionControlList.ContainsKey(key))
                            exeptionControlList.Remove(key);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures outside the per-server handlers, such as reading the registry file, are
                // logged and swallowed, so this method does not pass them on to its caller.
                Logger.ExceptionDetailLogging(e);
            }
            finally
            {
                if (isDebugLog)
                {
                    Logger.DebugLogging(DLevel.ASSETINFO, "---- Completed : CollectManagementServerInformation");
                }
            }
        }

        /// <summary>
        /// 外部システム連携連携先基盤保持サーバ情報収集処理ログコントロール処理
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="e">発生例外</param>
        private void ControlExceptionLog(string key, Exception e)
        {
            // A failure is logged only when its exact runtime type differs from the last one
            // recorded for the same server. For example, two TimeoutExceptions in a row are logged
            // once, and a FaultException after them is logged and replaces the record.
            if (exeptionControlList.ContainsKey(key) && e.GetType() == exeptionControlList[key].GetType())
                return;
            Logger.ExceptionDetailLogging(e);
            // The previous record is removed first, so the key holds only the latest exception.
            if (exeptionControlList.ContainsKey(key))
                exeptionControlList.Remove(key);
            exeptionControlList.Add(key, e);
        }

        /// <summary>
        /// サーバ管理情報ファイルを読み込み、リストに保存する。
        /// </summary>
        private void ReadManagementServerInformation()
        {
            try
            {
                // Clearing first means a missing file leaves an empty map, so later callers
                // attempt the read again.
                managementServerInformationList.Clear();
                FileInfo applicationFileSystemInfo = new FileInfo(Assembly.GetExecutingAssembly().Location);
                // The path is plain string concatenation of the assembly's directory and fileName
                // with no separator added, so any separator must come from fileName.
                string enumerateFilePath = applicationFileSystemInfo.Directory.FullName + fileName;
                if (!File.Exists(enumerateFilePath))
                {
                    Logger.DebugLogging(DLevel.ASSETINFO, string.Format("The target does not exist. [{0}]", enumerateFilePath));
                    return;
                }

                DataContractSerializer dataContractSerializer = new DataContractSerializer(typeof(Dictionary<string, ManagementServerInformation>));
                FileStream fileStream = new FileStream(enumerateFilePath, FileMode.Open);
                // The deserialized dictionary replaces the map object rather than refilling the
                // cleared one.
                managementServerInformationList = (Dictionary<string, ManagementServerInformation>)dataContractSerializer.ReadObject(fileStream);
                foreach (ManagementServerInformation managementServerInformation in managementServerInformationList.Values)
                {
                    // Connection status and summary are runtime values. They are reset on every
                    // load, whatever the file holds.
                    managementServerInformation.ConnectStatus = ConnectStatusDisconnect;
                    managementServerInformation.GroupSummary = new ZenvoNor.Model.GroupMachineSummary();
                }
                fileStream.Close();

                foreach (string key in managementServerInformationList.Keys)
                {
                    // The identifier map is filled with Add, one identifier per loaded display
                    // name.
                    managementServerIdentifierList.Add(managementServerInformationList[key].Identifier, key);
                }
            }
            catch (Exception exception)
            {
                Logger.ExceptionLogging(exception);
                // The exception is logged and then rethrown, so the calling wrapper or collection
                // pass sees the failure.
                throw;
            }
        }

        /// <summary>
        /// サーバ管理情報リストをサーバ管理情報ファイルに保存する。
        /// </summary>
        private void SaveManagementServerInformation()
        {
            try
            {
                FileInfo applicationFileSystemInfo = new FileInfo(Assembly.GetExecutingAssembly().Location);
                string enumerateFilePath = applicationFileSystemInfo.Directory.FullName + fileName;
                DataContractSerializer dataContractSerializer = new DataContractSerializer(typeof(Dictionary<string, ManagementServerInformation>));
                // FileMode.Create replaces any existing file, so each save writes the complete
                // current map rather than only the change.
                FileStream fileStream = new FileStream(enumerateFilePath, FileMode.Create);
                dataContractSerializer.WriteObject(fileStream, managementServerInformationList);
                fileStream.Close();
            }
            catch (Exception exception)
            {
                Logger.ExceptionLogging(exception);
                // Save failures are logged and rethrown. The in-memory maps keep the change
                // already made to them.
                throw;
            }
        }

        /// <summary>
        /// 各種リソースのステータスの件数情報を返します。
        /// </summary>
        /// <returns>GroupMachineSummary</returns>
        public ZenvoNor.Model.GroupMachineSummary GetGroupMachineSummary()
        {
            // CollectManagementServerInformation calls this operation on remote peers through the
            // IUniversalConnectorServer contract. It runs without the TryInvoke wrappers and
            // rethrows after logging.
            try
            {
                if (isDebugLog)
                {
                    Logger.StartLogging("GetGroupMachineSummary");
                }
                ZenvoNor.Model.GroupMachineSummary groupMachineSummary = new ZenvoNor.Model.GroupMachineSummary();

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.BatchCollector batchCollector = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.BatchCollector>();
                    // The freshly constructed summary is replaced by the DAO result, so the value
                    // returned is exactly what CollectSummaryStatus produced.
                    groupMachineSummary = batchCollector.CollectSummaryStatus();
                }
                if (isDebugLog)
                {
                    Logger.CompleteLogging("GetGroupMachineSummary");
                }
                return groupMachineSummary;
            }
            catch (Exception exception)
            {
                Logger.ExceptionLogging(exception);
                throw;
            }
        }

        /// <summary>
        /// OS名と製品キーの配列を返します。
        /// </summary>
        /// <param name="type">OS種別</param>
        /// <returns>OsInformation[]</returns>
        public OsNameInformation[] EnumerateOsNameInformation(OperatingSystemType type)
        {
            Object obj = TryInvokeUsers(delegate()
            {
                // OperatingSystemType.All selects the unfiltered overload; any other type is
                // passed through as a filter.
                return (type != OperatingSystemType.All) ? OsNames.EnumOsNames(type) : OsNames.EnumOsNames();
            });

            OsNameInformation[] result = obj as OsNameInformation[];
            return result;
        }

        /// <summary>
        /// 全てのタイムゾーン情報を返します。
        /// </summary>
        /// <returns>TimeZoneInformation[]</returns>
        public TimeZoneInformation[] EnumerateTimeZones()
        {
            Object obj = TryInvokeUsers(delegate()
            {
                return TimeZones.EnumTimeZones();
            });

            TimeZoneInformation[] result = (obj as TimeZoneInformation[]);
            return result;
        }

        /// <summary>
        /// 指定されたタイムゾーンの表示名に対応する情報を返します。
        /// </summary>
        /// <param name="display">タイムゾーン表示名。</param>
        /// <returns>TimeZoneInformation</returns>
        public TimeZoneInformation GetTimeZoneByDisplay(string display)
        {
            Object obj = TryInvokeUsers(delegate()
            {
                // The raw display value is debug-logged before validation, so null and empty
                // inputs are logged as well.
                Logger.DebugLogging(DLevel.DEBUG, "display : " + display);
                if (string.IsNullOrEmpty(display))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "display"));
                }

                TimeZoneInformation timeZoneInformation = TimeZones.GetTimeZoneByDisplay(display);
                // An unknown display name throws ArgumentNullException, naming the lookup result,
                // instead of returning null.
                if (timeZoneInformation == null)
                {
                    throw new ArgumentNullException("timeZoneInformation");
                }
                return timeZoneInformation;
            });

            TimeZoneInformation result = (obj as TimeZoneInformation);
            return result;
        }

        /// <summary>
        /// 仮想ビュー、物理グループビュー、グループビュー（テナントビュー）の全てのグループビューの物理サーバ
        /// リソースの状態別の件数を取得します。
        /// </summary>
        /// <returns>
        /// ビュー種別で示される連想配列に件数を保持する値を含むビューの状態概要を
        /// 格納したSummary連想配列
        /// </returns>
        public Dictionary<string, string> GetViewSummary(ZenvoNor.DataAccess.ViewType viewType)
        {
            Object obj = TryInvokeUsers(delegate()
            {
                Dictionary<string, string> result = new Dictionary<string, string>();

                // Only ResourceView produces data. GroupView, VirtualView and the enum's zero
                // value return the empty dictionary created above, and any other value throws.
                switch (viewType)
                {
                    case ZenvoNor.DataAccess.ViewType.ResourceView:
                        result = GetResourceViewSummary();
                        break;
                    case default(ZenvoNor.DataAccess.ViewType):
                    case ZenvoNor.DataAccess.ViewType.GroupView:
                    case ZenvoNor.DataAccess.ViewType.VirtualView:
                        break;
                    default:
                        throw new ArgumentException("viewType");
                }

                return result;

            });

            // A direct cast is used here, so a non-dictionary result throws InvalidCastException
            // instead of becoming null.
            Dictionary<string, string> summary = (Dictionary<string, string>)obj;
            return summary;
        }
        #endregion
    }
}
