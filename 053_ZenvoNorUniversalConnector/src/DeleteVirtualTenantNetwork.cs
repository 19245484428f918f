/*
 * Deletes a set of virtual tenant networks, or light paths or ports inside them, by running one
 * configuration job built with the UnSet profile request. InvokeImpl first fills TargetDictionary.
 * It groups every object to remove under each manager linked to that object's virtual tenant
 * network. It then turns the map into one ActionOrder, wraps it in a Job with the current event
 * data and runs it. TargetDictionary is the state shared between the lookup helpers and
 * GetActionOrder, so the lookup must finish before the order is built. The job ID is returned, and
 * in synchronous mode the first action failure is rethrown instead.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;

    using ZenvoNor;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Core;
    using ZenvoNor.Model;
    using Dao = ZenvoNor.ConfigurationManagement.Dao;

    /// <summary>
    /// 仮想テナントネットワークの削除
    /// </summary>
    internal class DeleteVirtualTenantNetwork : JobOperation<string>
    {
        /// <summary>
        /// 適用対象
        /// </summary>
        private List<Guid> TargetIdList;

        /// <summary>
        /// 削除対象
        /// </summary>
        private NetworkNodeType Type;
        /// <summary>
        /// 削除対象
        /// </summary>
        private Dictionary<Manager, List<ModelBase>> TargetDictionary;

        /// <summary>
        /// 権限。
        /// </summary>
        protected override UserAccountType Authority
        {
            // Deletion runs only with System authority.
            get
            {
                return UserAccountType.System;
            }
        }

        /// <summary>
        /// 仮想テナントネットワークの削除
        /// </summary>
        /// <param name="targetIds"></param>
        /// <param name="type"></param>
        public DeleteVirtualTenantNetwork(Guid[] targetIds, NetworkNodeType type)
        {
            // The caller's array is copied into a new list, so later changes to the array do not
            // change the targets.
            this.TargetIdList = new List<Guid>(targetIds);
            this.Type = type;
            this.TargetDictionary = new Dictionary<Manager, List<ModelBase>>();
        }

        #region 呼び元が実装しなくてはならないMethod

        /// <summary>
        /// 引数で指定した処理を実行します。
        /// </summary>
        /// <returns>戻り値</returns>
        protected override string InvokeImpl()
        {
            // 対象を絞り込む
            switch (Type)
            {
                // Each ID names a virtual tenant network, and that network itself is registered as
                // the object to delete.
                case NetworkNodeType.Network:
                    SetTargetNetworkList();
                    break;
                // Each ID names a network device, and the device is registered under the managers
                // of its parent virtual tenant network.
                case NetworkNodeType.LightPath:
                case NetworkNodeType.Port:
                    SetTargetDeviceList();
                    break;
                // Any other type registers nothing, so the empty-map check below rejects it.
                default:
                    break;
            }

            // 対象がないならエラー
            if (this.TargetDictionary.Count == 0)
            {
                // Reached for an empty ID list or an unsupported Type; IDs that match nothing
                // throw earlier, inside the helpers.
                throw new ArgumentException(Resource.ArgumentExceptionMessageTargetNotFound);
            }

            //AccessContlを作成
            EventBase[] eventBase = new EventBase[] { this.EventData };

            // 実行予定処理のActionOrderを生成
            ActionOrder[] actionOrders = GetActionOrder();

            // 実行予定処理がなかったら終了
            if (actionOrders == null || actionOrders.Length <= 0)
            {
                return null;
            }

            //Jobを生成
            Job job = new Job(eventBase, actionOrders);

            //情報ログ出力
            OutputInformationLog();

            //SJobの実行
            job.DoJob(IsSync);

            //デバッグログ出力
            if (Logging)
            {
                Logger.DebugLogging(DLevel.Information, "JobId : " + job.JobId);
            }

            return GetResult(job);
        }

        /// <summary>
        /// ネットワークに見合う対象の抽出
        /// </summary>
        private void SetTargetNetworkList()
        {
            // One transaction serves every lookup in the batch, so all reads share one session.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // ターゲットIdリストから順次取り出し
                foreach (Guid targetId in TargetIdList)
                {
                    SetTargetList(session, targetId);
                }
            }
        }

        /// <summary>
        /// 機器に見合う対象の抽出
        /// </summary>
        private void SetTargetDeviceList()
        {
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.NetworkDevice networkDeviceDao = session.GetDao<Dao.NetworkDevice>();

                // ターゲットIdリストから順次取り出し
                NetworkDevice target;
                foreach (Guid targetId in TargetIdList)
                {
                    // The device must exist; a missing ID aborts the whole batch before any job is
                    // created.
                    target = networkDeviceDao.Read(targetId);

                    // IDより取得したNetworkDevice情報のNullチェック
                    if (target == null)
                    {
                        //適用対象がない場合エラー
                        throw new ArgumentException();
                    }
                    // The device's ParentId is used as the virtual tenant network ID, and the
                    // device, not the network, becomes the registered model.
                    SetTargetList(session, target.ParentId, target);
                }
            }
        }

        /// <summary>
        /// 対象の登録
        /// </summary>
        /// <param name="session">データベースセッション</param>
        /// <param name="id">仮想テナントネットワークID</param>
        /// <param name="target">対象</param>
        private void SetTargetList(Transaction session, Guid id, ModelBase target = null)
        {
            Dao.VirtualTenantNetwork dao = session.GetDao<Dao.VirtualTenantNetwork>();
            // Any ID without a matching virtual tenant network aborts the operation with the
            // target-not-found message.
            VirtualTenantNetwork network = dao.Read(id);
            if (network == null)
            {
                throw new ArgumentException(Resource.ArgumentExceptionMessageTargetNotFound);
            }

            // pfcの取り出し
            Dao.Manager managerDao = session.GetDao<Dao.Manager>();
            foreach (Manager pfc in managerDao.Enumerate(network))
            {
                // With no explicit target, the network itself is registered. The model is added
                // once per manager, so a network linked to two managers appears in both lists.
                SetTarget(pfc, target ?? network);
            }
        }

        /// <summary>
        /// 対象の登録
        /// </summary>
        /// <param name="pfc">PFC</param>
        /// <param name="model">対象</param>
        private void SetTarget(Manager pfc, ModelBase model)
        {
            // Keys are matched by Identifier rather than by reference, because each lookup reads
            // new Manager instances; without this the same manager would get several keys.
            // Example: devices D1 and D2 of a network managed by M end up as one key M with the
            // list [D1, D2].
            foreach (Manager pfcKey in TargetDictionary.Keys)
            {
                if (Object.Equals(pfcKey.Identifier, pfc.Identifier))
                {
                    TargetDictionary[pfcKey].Add(model);
                    return;
                }
            }

            // A manager seen for the first time gets its own key with a one-item list.
            TargetDictionary[pfc] = new List<ModelBase> { model };
        }

        /// <summary>
        /// ActionOrderを取得します。
        /// </summary>
        /// <returns>ActionOrderの配列</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            List<ActionOrder> actionOrders = new List<ActionOrder>();

            // All targets, grouped by manager, go into one order built with the requested Type and
            // ProfileRequest.UnSet, so the job holds exactly one action order.
            ActionOrder actionOrder = ActionOrder.ConfigureVirtualTenantNetworkOrder(Guid.Empty, 0, TargetDictionary, Type, ProfileRequest.UnSet);
            actionOrders.Add(actionOrder);

            return actionOrders.ToArray();
        }

        /// <summary>
        /// 実行結果をstringへ変換します。
        /// </summary>
        /// <param name="job">実行したジョブ</param>
        /// <returns>stringへ変換した実行結果</returns>
        protected override string GetResult(Job job)
        {
            // Frames are checked only in synchronous mode. The first recorded exception is
            // rethrown, and the job ID is then not returned.
            if (IsSync)
            {
                for (int i = 0; i < job.GetActionFrame().Length; i++)
                {
                    Exception e = job.GetActionFrame()[i].HappenedException;
                    if (e != null)
                    {
                        throw e;
                    }
                }
            }
            // In asynchronous mode the job ID is returned without any check for failures.
            return job.JobId;
        }

        #endregion
    }
}
