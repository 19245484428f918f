/*
 * Reads the machine account attached to a parent id for one connection type, declaring Viewer as
 * its authority, and returns it with its password passed through UserManagement.ReplacePassword.
 * Both the parent id and the type travel through ParameterList.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	class QueryMachineAccountByParentId : OperationContract<MachineAccount>
	{

		/// <summary>
		/// 利用可能な権限を取得する
		/// </summary>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.Viewer; }
		}

		private string parentIdParamKey = "parentId";
		private string typeParamKey = "type";
		public QueryMachineAccountByParentId(Guid parentId,ConnectType type)
		{
			ParameterList[parentIdParamKey] = parentId;
			ParameterList[typeParamKey] = type;
		}

		protected override MachineAccount InvokeImpl()
		{
			using (Transaction tr = Cmdb.Default.GetTransaction())
			{
				var maDao = tr.GetDao<ConfigurationManagement.Dao.MachineAccount>();
				// The read is keyed on the pair, and the casts assume the Guid and ConnectType
				// values stored by the constructor.
				var account =  maDao.Read(
					(Guid)ParameterList[parentIdParamKey],
					(ConnectType)ParameterList[typeParamKey]);

				// A null result is returned as is.
				if (account != null)
				{
					account.Password = UserManagement.ReplacePassword(account.Password);
				}

				return account;
			}
		}
	}
}
