/*
 * Lists the virtual network scopes reachable from one management server. The server id is checked
 * against the configuration database, each physical group under the server is enumerated, and the
 * scopes of every group are gathered without duplicates. The caller's flag is handed to the scope
 * DAO, so one call decides for all scopes whether overlay VLAN settings are collected.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;
namespace ZenvoNor.UniversalConnector
{
	internal class EnumerateVxlanScope : OperationContract<IEnumerable<VirtualNetworkScope>>
	{
		const string KEY_VCENTERSERVER = "vCenterServer";
		private bool CollectOverlayVlanSetting;
		private Manager vCenterServer = null;

		protected override UserAccountType Authority
		{
			get { return UserAccountType.User; }
		}

		public EnumerateVxlanScope(Guid vCenterServerId, bool collectOverlayVlanSetting)
		{
			this.ParameterList[KEY_VCENTERSERVER] = vCenterServerId;
			this.CollectOverlayVlanSetting = collectOverlayVlanSetting;
		}

		protected override void ValidateParameter()
		{
			this.GetParameter();
		}

		private void GetParameter()
		{
			// The stored id is unboxed here, and the constructor stores a Guid under this key.
			Guid vCenterServerId = (Guid)this.ParameterList[KEY_VCENTERSERVER];

			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				ConfigurationManagement.Dao.Manager managerDao = transaction.GetDao<ConfigurationManagement.Dao.Manager>();
				this.vCenterServer = managerDao.Read(vCenterServerId);
			}

			if (this.vCenterServer == null)
			{
				throw new System.ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, KEY_VCENTERSERVER));
			}
		}

		protected override IEnumerable<VirtualNetworkScope> InvokeImpl()
		{
			List<VirtualNetworkScope> scopeList = new List<VirtualNetworkScope>();

			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				ConfigurationManagement.Dao.PhysicalGroup physicalGroupDao = transaction.GetDao<ConfigurationManagement.Dao.PhysicalGroup>();
				List<PhysicalGroup> parentGroup = new List<PhysicalGroup>(physicalGroupDao.Enumerate(this.vCenterServer));

				ConfigurationManagement.Dao.VirtualNetworkScope scopeDao = transaction.GetDao<ConfigurationManagement.Dao.VirtualNetworkScope>();
				// The flag is set once before the loop, so every Enumerate call below uses the
				// same setting.
				scopeDao.OverlayVlanSettingFlag = this.CollectOverlayVlanSetting;

				foreach (PhysicalGroup group in parentGroup)
				{
					foreach (VirtualNetworkScope scope in scopeDao.Enumerate(group))
					{
						// A scope shared by several groups is kept once, at its first position: a
						// scope under both G1 and G2 is listed among G1's scopes only. Each check
						// is a linear search over the list.
						if (!scopeList.Exists(target => target.Identifier == scope.Identifier))
						{
							scopeList.Add(scope);
						}
					}
				}
			}

			return scopeList;
		}
	}
}
