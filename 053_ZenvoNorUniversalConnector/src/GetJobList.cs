/*
 * Declares a serializable result type for processing-group data and three job-based operation
 * contracts. GroupInfo is a data contract that holds a group name, policy names and a read-only
 * list of nested GroupInfo subgroups. RegisterFilter and UnregisterFilter each build one
 * indication action order conditioned on IndicationReceived. ClearSELRecord builds one order for a
 * machine it first looks up in the CMDB. In each contract, GetActionOrder supplies the orders for
 * the job, and GetResult turns the finished job into its job id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Runtime.Serialization;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Core;
using Cmdb = ZenvoNor.ConfigurationManagement.Cmdb;

namespace ZenvoNor.UniversalConnector
{
    #region 処理グループ情報取得結果クラス

    /// <summary>
    /// 処理グループ情報取得結果クラスです。
    /// </summary>
    [DataContract]
    public class GroupInfo
    {
        #region プロパティ

        /// <summary>
        /// 処理グループ名プロパティです。
        /// </summary>
        /// <value>処理グループ名</value>
        [DataMember]
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// ポリシ定義名です。
        /// </summary>
        /// <value>ポリシ定義名</value>
        [DataMember]
        public string PolicyName
        {
            get { return this.policyName; }
            set { this.policyName = value; }
        }

        /// <summary>
        /// ポリシ定義名リストです。
        /// </summary>
        /// <value>ポリシ定義名リスト</value>
        [DataMember]
        public List<string> PolicyNameList
        {
            // The list is created on first read, so callers never get null, even from an instance
            // built without it.
            get { return this.policyNameList ?? (this.policyNameList = new List<string>()); }
            set { this.policyNameList = value; }
        }

        /// <summary>
        /// 処理グループ情報プロパティです。
        /// </summary>
        /// <value>処理グループ情報</value>
        [DataMember]
        public ReadOnlyCollection<GroupInfo> SubgroupInfo
        {
            // The collection is fixed by the constructor or the setter; callers cannot add to it
            // through this property.
            get { return this.groupInfo; }
            set { this.groupInfo = value; }
        }

        /// <summary>
        /// プロセス擬装対象区分
        /// </summary>        
        [DataMember]
        public ServerGroupSubType SubType { get; set; }

        #endregion

        #region メンバ変数

        /// <summary>
        /// 処理グループ名
        /// </summary>
        private string name;

        /// <summary>
        /// ポリシー定義名
        /// </summary>
        private string policyName;

        /// <summary>
        /// ポリシー名リストプロパティメンバ変数です
        /// </summary>
        private List<string> policyNameList;
        
        /// <summary>
        /// 処理グループ情報
        /// </summary>
        private ReadOnlyCollection<GroupInfo> groupInfo;

        #endregion

        /// <summary>
        /// 処理グループ情報取得結果用クラスのコンストラクタです。
        /// </summary>
        /// <param name="subgroupInfo">GroupInfo</param>
        public GroupInfo(Collection<GroupInfo> subgroupInfo)
        {
            // ReadOnlyCollection wraps the passed collection rather than copying it, so later
            // changes to subgroupInfo show through; a null argument throws ArgumentNullException.
            this.groupInfo = new ReadOnlyCollection<GroupInfo>(subgroupInfo);
           
        }
    }

    #endregion

    #region フィルタ機能 登録

    /// <summary>
    /// イベント機能 登録契約クラスです。
    /// </summary>
    class RegisterFilter : JobOperation<string>
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public RegisterFilter()
            : base()
        {
        }

        /// <summary>
        /// 契約情報が用いるUserAccountTypeを取得します。
        /// </summary>
        /// <value>システム</value>
        protected override UserAccountType Authority
        {
            // Registering the filter requires the System account type.
            get { return UserAccountType.System; }
        }

        /// <summary>
        /// ジョブの中から処理する内容を指した作業順序情報への参照を取得します。
        /// </summary>
        /// <returns><see cref="ActionOrder"/>クラスの配列</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            // The order is built with an empty Guid and 0 as its first arguments; its Condition
            // then ties it to indication receipt.
            ActionOrder registerFilterOrder = ActionOrder.IndicationRegisterFilterOrder(Guid.Empty, 0);
            registerFilterOrder.Condition = PolicyActionCondition.IndicationReceived.ToString();
            return new ActionOrder[] { registerFilterOrder };
        }

        /// <summary>
        /// ジョブを実行し、結果を取得します。
        /// </summary>
        /// <param name="job">結果を取得するジョブ</param>
        /// <returns>ジョブ結果のオブジェクト</returns>
        protected override string GetResult(Job job)
        {
            // In synchronous mode, a failure recorded on the first action frame is rethrown to the
            // caller instead of returning the id. Asynchronous callers always get the job id.
            if (IsSync && job.GetActionFrame().Length > 0)
            {
                Exception e = job.GetActionFrame()[0].HappenedException;
                if (e != null)
                {
                    throw e;
                }
            }
            // The job id is returned so the caller can track the job, including in async mode
            // where the job may still be running.
            return job.JobId;
        }
    }

    #endregion

    #region 指定フィルタ機能 削除

    /// <summary>
    /// イベント機能 削除契約クラスです。
    /// 指定監視対象のフィルタ機能を削除するために使用します。
    /// </summary>
    class UnregisterFilter : JobOperation<string>
    {
        /// <summary>
        /// 指定監視対象
        /// </summary>
        private string mngTarget;


        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public UnregisterFilter(string mngtarget)
            : base()
        {
            // The target may be null or empty, and GetActionOrder handles that case.
            mngTarget = mngtarget;
        }

        /// <summary>
        /// 契約情報が用いるUserAccountTypeを取得します。
        /// </summary>
        /// <value>システム</value>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.System; }
        }

        /// <summary>
        /// ジョブの中から処理する内容を指した作業順序情報への参照を取得します。
        /// </summary>
        /// <returns><see cref="ActionOrder"/>クラスの配列</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            // The target is passed to the order even when empty; only the log parameter and
            // description depend on it being non-empty.
            ActionOrder unregisterFilterOrder = ActionOrder.IndicationUnregisterFilterOrder(Guid.Empty, 0, mngTarget);
            if (!String.IsNullOrEmpty(mngTarget))
            {
                // Setting logParameter records the target with the job's log; an empty target
                // leaves it unset.
                logParameter = mngTarget;
                // Example: with target "A", the order description gains " (A)" at its end.
                unregisterFilterOrder.Description += String.Format(CultureInfo.CurrentCulture, " ({0})", mngTarget);
            }
            unregisterFilterOrder.Condition = PolicyActionCondition.IndicationReceived.ToString();
            return new ActionOrder[] { unregisterFilterOrder };
        }

        /// <summary>
        /// ジョブを実行し、結果を取得します。
        /// </summary>
        /// <param name="job">結果を取得するジョブ</param>
        /// <returns>ジョブ結果のオブジェクト</returns>
        protected override string GetResult(Job job)
        {
            // The error handling is the same as in RegisterFilter: a synchronous call surfaces the
            // first frame's exception.
            if (IsSync && job.GetActionFrame().Length > 0)
            {
                Exception e = job.GetActionFrame()[0].HappenedException;
                if (e != null)
                {
                    throw e;
                }
            }
            return job.JobId;

        }
    }

    #endregion

    #region SELクリア

    /// <summary>
    /// SELクリア契約クラスです。
    /// </summary>
    class ClearSELRecord : JobOperation<string>
    {
        /// <summary>
        /// サーバ識別子パラメータキー
        /// </summary>
        const string MachineIdentifierParamKey = "machineIdentifier";

        /// <summary>
        /// サーバ存在チェック失敗時メッセージの文言キー
        /// </summary>
        const string MachineNotFoundResourceKey = "ArgumentExceptionMessageServerNotFound";

        #region プロパティ

        /// <summary>
        /// 契約情報が用いるUserAccountTypeを取得します。
        /// </summary>
        /// <value>State</value>
        protected override UserAccountType Authority
        {
            // Clearing the SEL uses the State account type, not System as the filter contracts do.
            get { return UserAccountType.State; }
        }

        #endregion


        #region メソッド

        #region コンストラクタ

        /// <summary>
        /// 操作コントラクトのコンストラクタです。
        /// </summary>
        /// <param name="machineIdentifier">サーバ識別子</param>
        public ClearSELRecord(Guid machineIdentifier)
            : base()
        {
            // The machine id is stored in ParameterList and read back in GetActionOrder.
            ParameterList[MachineIdentifierParamKey] = machineIdentifier;
        }

        #endregion

        #region 作業順序情報取得

        /// <summary>
        /// ジョブの中から処理する内容を指した指したActionOrderへの参照を取得します。
        /// </summary>
        /// <returns>ActionOrderクラスの配列</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            // The machine is looked up at order-build time, so a missing machine fails before any
            // job runs.
            Guid targetMachineIdentifier = (Guid)ParameterList[MachineIdentifierParamKey];

            // 対象情報取得
            Model.Machine targetMachine = null;
            // The transaction is used only for this read and is disposed before the order is
            // built.
            using (ConfigurationManagement.Transaction transaction = Cmdb.Default.GetTransaction())
            {
                var machineDao = transaction.GetDao<Machine>();
                targetMachine = machineDao.Read(targetMachineIdentifier);
                if (targetMachine == null)
                {
                    // The message comes from the resource key constant, localized through
                    // GetLocalizedMessage.
                    throw new ArgumentException(GetLocalizedMessage(MachineNotFoundResourceKey));
                }
            }

            // SEL削除オーダ作成
            ActionOrder order = ActionOrder.ClearSELRecordOrder(Guid.Empty, 0, targetMachine);
            // The machine name is appended to the description using the contract's Culture, for
            // example " (name)".
            order.Description += String.Format(Culture, " ({0})", targetMachine.Name);

            return new ActionOrder[] { order };
        }

        #endregion

        #region ジョブ結果の取り出し

        /// <summary>
        /// ジョブを実行し、結果を取得します。
        /// </summary>
        /// <param name="job">結果を取得するジョブ</param>
        /// <returns>ジョブ結果のオブジェクト</returns>
        protected override String GetResult(Job job)
        {
            // Unlike the filter contracts, no frame exception is checked; only the job id is
            // returned.
            return job.JobId;
        }

        #endregion


        #endregion
    }
    #endregion
}
