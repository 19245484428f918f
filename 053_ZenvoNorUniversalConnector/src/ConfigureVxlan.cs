/*
 * Shared base for jobs that create or delete one overlay VLAN setting in its virtual network
 * scope. A subclass stores the setting under the "vxlan" key and sets Request. GetParameter loads
 * Vxlan and its Scope, and must run before IsSameVxlanName, ExistsVxlan or GetActionOrder, because
 * all three read those fields. GetActionOrder builds one order for the scope, and GetResult turns
 * the finished job into its JobId.
 */
namespace ZenvoNor.UniversalConnector
{
	using System;
	using System.Collections.Generic;

	using ZenvoNor.ConfigurationManagement;
	using ZenvoNor.Core;
	using ZenvoNor.Model;

	internal abstract class ConfigureVxlan : JobOperation<string>
	{
		#region JobOperation の継承メンバ

		protected override UserAccountType Authority
		{
			get { return UserAccountType.Operators; }
		}
		#endregion

		#region メンバ変数
		protected const string KEY_VXLAN = "vxlan";

		protected OverlayVlanSetting Vxlan = null;

		protected VirtualNetworkScope Scope = null;

		protected ProfileRequest Request;

		#endregion

		#region コンストラクタ/デストラクタ
		/// <summary>
		/// インスタンスを生成します。
		/// </summary>
		public ConfigureVxlan()
		{
			// Jobs start asynchronously, and GetResult looks at action exceptions only when IsSync
			// is true.
			this.IsSync = false;
		}
		#endregion

		protected void GetParameter()
		{
			this.Vxlan = this.ParameterList[KEY_VXLAN] as OverlayVlanSetting;
			// A missing key, a value of another type and an empty TargetId all fail with the same
			// not-found message.
			if ((this.Vxlan == null) || (this.Vxlan.TargetId == Guid.Empty))
			{
				throw new System.ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, KEY_VXLAN));
			}

			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				ConfigurationManagement.Dao.VirtualNetworkScope dao = transaction.GetDao<ConfigurationManagement.Dao.VirtualNetworkScope>();
				this.Scope = dao.Read(this.Vxlan.TargetId);
			}

			if (Scope == null)
			{
				throw new System.ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "VXLAN Scope"));
			}
		}

		protected bool IsSameVxlanName()
		{
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				ConfigurationManagement.Dao.OverlayVlanSetting dao = transaction.GetDao<ConfigurationManagement.Dao.OverlayVlanSetting>();
				List<OverlayVlanSetting> vxlanList = new List<OverlayVlanSetting>(dao.Enumerate(this.Scope));
				// Names are compared case-insensitively under the current culture, so "Vx1" and
				// "vx1" clash, and only settings in this Scope are compared.
				return vxlanList.FindAll(cmdbVxlan => cmdbVxlan.Name.Equals(this.Vxlan.Name, StringComparison.CurrentCultureIgnoreCase)).Count > 0;
			}
		}

		/// <summary>
		/// 登録済みか否かを判定します。
		/// </summary>
		/// <returns>true : 登録済み</returns>
		protected bool ExistsVxlan()
		{
			using (Transaction transaction = Cmdb.Default.GetTransaction())
			{
				ConfigurationManagement.Dao.OverlayVlanSetting dao = transaction.GetDao<ConfigurationManagement.Dao.OverlayVlanSetting>();
				OverlayVlanSetting vxlan = dao.Read(this.Vxlan.Identifier);
				return vxlan != null;
			}
		}

		protected override ActionOrder[] GetActionOrder()
		{
			// The loaded scope's list is replaced by this one setting, so the order carries a
			// single VXLAN.
			this.Scope.VxlanList.Clear();
			this.Scope.VxlanList.Add(this.Vxlan);

			List<ActionOrder> orders = new List<ActionOrder>();
			ActionOrder order = ActionOrder.ConfigureOverlayVlanSettingOrder(Guid.Empty, 0, Scope, this.Request);
			order.Description += " (" + Vxlan.Name + ")";
			orders.Add(order);
			return orders.ToArray();
		}

		protected override string GetResult(Job job)
		{
			if (this.IsSync)
			{
				// The first frame that holds an exception rethrows it; if none does, the JobId is
				// returned.
				for (int actionOrderIndex = 0; actionOrderIndex < job.GetActionFrame().Length; ++actionOrderIndex)
				{
					System.Exception e = job.GetActionFrame()[actionOrderIndex].HappenedException;
					if (e != null)
					{
						throw e;
					}
				}
			}
			return job.JobId;
		}
	}
}
