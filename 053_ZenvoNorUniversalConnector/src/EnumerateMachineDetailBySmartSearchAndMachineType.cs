/*
 * Lists machine details for the machines that match a smart search condition passed in directly,
 * together with a machine-type and optional running-status condition, declaring Viewer as its
 * authority. The constructor stores the search condition and status in fields and the machine type
 * in ParameterList. ValidateParameter rejects a null search after the base checks. InvokeImpl
 * builds the type condition and merges it with the search into a group condition without a
 * transaction. It then opens a transaction only to fetch the matching machine ids and collect
 * their details.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Condition;
using static ZenvoNor.ConfigurationManagement.Condition.ConditionUtility;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Condition.Core;
namespace ZenvoNor.UniversalConnector
{
    using MachineDetail = ZenvoNor.Model.MachineDetail;
    using SmartGroupCondition = ZenvoNor.Model.SmartGroupCondition;
	/// <summary>  
	/// 指定したスマート検索条件と稼働状況、機器タイプ条件に合致した機器の機器詳細情報リストを取得する  
	/// </summary> 
	class EnumerateMachineDetailBySmartSearchAndMachineType : OperationContract<IEnumerable<MachineDetail>>
	{ 
		#region 属性  
		/// <summary>機器タイプ条件</summary> 
		private const string machineTypeParamKey = "machineType"; 

		/// <summary>スマート検索条件</summary>
		private SmartGroupCondition smartSearch;

		/// <summary>稼働状況</summary>
		private RunningStatus? runningStatus; 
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
		/// <param name="smartSearch">スマート検索条件(パラメータチェック込み)</param> 
		/// <param name="machineType">機器タイプ</param> 
		/// <param name="runningStatus">稼働状況</param>
		public EnumerateMachineDetailBySmartSearchAndMachineType(
			SmartGroupCondition smartSearch,
			MachineType machineType,
			RunningStatus? runningStatus)
		{
			// The search condition is kept as given. The only check made on it is the null check
			// in ValidateParameter.
			this.smartSearch = smartSearch;
			ParameterList[machineTypeParamKey] = machineType;
			this.runningStatus = runningStatus;
		} 
		
		/// <summary>
		/// パラメータ検証を行う
		/// </summary>
		protected override void ValidateParameter()
		{
			// Base checks run first, so a failure there is reported before the smartSearch check.
			base.ValidateParameter();
			
			if (smartSearch == null)
			{
				// The message is the localized template for ArgumentExceptionResourceKey, with the
				// parameter name filled into its placeholder.
				throw new ArgumentException(string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "smartSearch"));
			}
		}
		
		/// <summary> 
		/// Invoke時に実行される処理クラス 
		/// </summary> 
		/// <returns>スクリプトラン単位で共有するデータ</returns> 
		protected override IEnumerable<MachineDetail> InvokeImpl() 
		{   
			//取得条件：MachineType
        	var machineTypeCondition = SmartGroupUtility.GetTargetConditionForVirtual((MachineType)ParameterList[machineTypeParamKey], runningStatus);

			//取得条件：（スマートグループ条件）
        	var condition = ConditionUtility.GetCondition(ElementType.Machine, machineTypeCondition, smartSearch);            
			// Opened only after the condition is built, because this GetCondition overload takes
			// the condition object itself and no transaction.
			using (var transaction = Cmdb.Default.GetTransaction())
			{
				var machineDao = transaction.GetDao<ConfigurationManagement.Dao.Machine>();
                var ids = machineDao.GetMachineIds(condition);
                //その情報を用いて機器をサーチ  
                return MachineUtility.CollectMachineDetail(transaction, ids);
			}
		}
		#endregion
	}
}
