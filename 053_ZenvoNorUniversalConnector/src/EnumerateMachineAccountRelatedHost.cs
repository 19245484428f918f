/*
 * Returns the machine accounts that the DAO's EnumerateRelatedHost yields, with no filter
 * parameter, declaring Viewer as its authority. One transaction wraps the enumeration. Each
 * account's password is replaced through UserManagement.ReplacePassword, and the results are
 * collected into an array before the transaction is disposed.
 */
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// 対象マシン情報の表示に必要なアカウント情報列挙
	/// </summary>
	class EnumerateMachineAccountRelatedHost : OperationContract<MachineAccount[]>
	{
		/// <summary>
		/// 利用可能な権限を取得する
		/// </summary>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.Viewer; }
		}
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public EnumerateMachineAccountRelatedHost()
		{
		}
		#region 公開メソッド
		/// <summary>
		/// 対象マシン情報の表示に必要なアカウント情報列挙
		/// </summary>
		/// <returns>スクリプトラン単位で共有するデータ</returns>
		protected override MachineAccount[] InvokeImpl()
		{
			using (Transaction tr = Cmdb.Default.GetTransaction())
			{
				var daoMA = tr.GetDao<ConfigurationManagement.Dao.MachineAccount>();
				var listResult = new List<MachineAccount>();
				foreach (var account in daoMA.EnumerateRelatedHost())
				{
					account.Password = UserManagement.ReplacePassword(account.Password);
					listResult.Add(account);
				}

				// The loop has already drained the DAO enumeration while the transaction was open,
				// so the returned array does not read from the DAO after disposal.
				return listResult.ToArray();
			}
		}
		#endregion
	}
}
