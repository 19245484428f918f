/*
 * Fetches machine details for a list of machine ids supplied by the caller, declaring Viewer as
 * its authority. The constructor keeps the list as given. InvokeImpl opens one transaction and
 * hands it, with the ids, to MachineUtility.CollectMachineDetail, whose result is returned
 * directly.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    using MachineDetail = ZenvoNor.Model.MachineDetail;
    /// <summary>
    /// 機器詳細情報リストを取得する
    /// <para>
    /// 機器情報列挙メソッドからの内容から関連する機器が存在しなかったり、概要情報のみのものは
    /// 戻り値から取り除かれる
    /// </para>
    /// </summary>
    class EnumerateMachineDetailByMachineIds : OperationContract<IEnumerable<MachineDetail>>
    {
        #region 属性
        /// <summary>
        /// Held by reference, so changes the caller makes to the list before Invoke are seen here.
        /// </summary>
        List<Guid> machineIds;

        /// <summary>
        /// 利用可能な権限を取得する
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Viewer; }
        }
        #endregion
        #region 公開メソッド
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EnumerateMachineDetailByMachineIds(List<Guid> machineIds)
        {
        	this.machineIds = machineIds;
        }

        /// <summary>
        /// Invoke時に実行される処理クラス
        /// </summary>
        /// <returns>スクリプトラン単位で共有するデータ</returns>
        protected override IEnumerable<MachineDetail> InvokeImpl()
        {
			using (var trans = Cmdb.Default.GetTransaction())
			{
				// The open transaction is passed in so that the detail lookup runs within the
				// scope opened here.
				return MachineUtility.CollectMachineDetail(trans, machineIds);
			}
		}
		#endregion
	}
}
