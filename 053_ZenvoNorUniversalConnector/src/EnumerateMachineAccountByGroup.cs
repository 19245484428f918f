/*
 * Lists the machine accounts that the DAO relates to hosts in one group, declaring Viewer as its
 * authority. The constructor stores the group id in ParameterList and InvokeImpl reads it back.
 * Each account's password is then passed through UserManagement.ReplacePassword before the
 * accounts are returned as an array.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	class EnumerateMachineAccountByGroup : OperationContract<MachineAccount[]>
	{

		/// <summary>
		/// 利用可能な権限を取得する
		/// </summary>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.Viewer; }
		}

		private string groupIdParamKey = "groupId";
		public EnumerateMachineAccountByGroup(Guid groupId)
		{
			ParameterList[groupIdParamKey] = groupId;
		}

		protected override MachineAccount[] InvokeImpl()
		{
			Guid groupId = (Guid)ParameterList[groupIdParamKey];
			using (Transaction tr = Cmdb.Default.GetTransaction())
			{
				var daoMA = tr.GetDao<ConfigurationManagement.Dao.MachineAccount>();
				var listResult = new List<MachineAccount>();
				foreach (var account in daoMA.EnumerateRelatedHostInGroup(groupId))
				{
					// The stored password is overwritten with whatever ReplacePassword returns
					// before the account leaves this method.
					account.Password = UserManagement.ReplacePassword(account.Password);
					listResult.Add(account);
				}

				return listResult.ToArray();
			}
		}
	}
}
