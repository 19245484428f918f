/*
 * Reads one machine account by its own id, declaring Viewer as its authority, and returns it with
 * its password passed through UserManagement.ReplacePassword. The constructor stores the id in
 * ParameterList, and InvokeImpl casts it back to Guid.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	class QueryMachineAccount : OperationContract<MachineAccount>
	{

		/// <summary>
		/// 利用可能な権限を取得する
		/// </summary>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.Viewer; }
		}

		private string machineAccountIdParamKey = "machineAccountId";
		public QueryMachineAccount(Guid machineAccountId)
		{
			ParameterList[machineAccountIdParamKey] = machineAccountId;
		}

		protected override MachineAccount InvokeImpl()
		{
			using (Transaction tr = Cmdb.Default.GetTransaction())
			{
				var maDao = tr.GetDao<ConfigurationManagement.Dao.MachineAccount>();
				var account = maDao.Read((Guid)ParameterList[machineAccountIdParamKey]);

				// A missing account is returned as null, with no replacement attempted.
				if (account != null)
				{
					account.Password = UserManagement.ReplacePassword(account.Password);
				}

				return account;
			}
		}
	}
}
