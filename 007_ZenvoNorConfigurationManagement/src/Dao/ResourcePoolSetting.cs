/*
 * Reads the setting record for a resource pool compound through the setting table adapter held by
 * the shared Transaction session. All work goes through the ReadModel helper of the Element base.
 */
using ZenvoNor.ConfigurationManagement.Adapter.ResourcePoolSettingTableAdapters;
using ZenvoNor.Model;
using System.Data.SqlClient;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	public class ResourcePoolSetting : Element<Model.ResourcePoolSetting>
	{
		internal ResourcePoolSetting (Transaction session) : base(session)
		{
			TableAdapter = session.GetAdapter<TBL_ResourcePoolSettingTableAdapter>();
		}

		public Model.ResourcePoolSetting Read (ZenvoNor.Model.ResourcePoolCompound model)
		{
			return ReadModel<Model.ResourcePoolSetting>(delegate() {
				// A null model is rejected before the adapter is queried. The check sits inside
				// the delegate, so it runs under ReadModel together with the query.
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				return ((TBL_ResourcePoolSettingTableAdapter)TableAdapter).Read(model);
			});
		}
	}
}
