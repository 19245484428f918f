/*
 * Reads the access-history record for one scenario. The typed table adapter is resolved from the
 * transaction at construction, and each query is passed through the inherited ReadModel wrapper.
 */
using ZenvoNor.Model;
namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class ScenarioAccessHistory : Element<ZenvoNor.Model.ScenarioAccessHistory>
    {
        internal ScenarioAccessHistory(ZenvoNor.ConfigurationManagement.Transaction session) :
			base(session)
		{
			TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.ScenarioAccessHistoryTableAdapters.TBL_ScenarioAccessHistoryTableAdapter>();
		}
		
		public ZenvoNor.Model.ScenarioAccessHistory Read(ZenvoNor.Model.Scenario scenario)
        {
            return ReadModel(new ReadCommand<ZenvoNor.Model.ScenarioAccessHistory>(() =>
			{
				// The null check runs inside the command delegate, so it fires only when ReadModel
				// invokes it, before the adapter is queried.
				Utility.ThrowNullException(Utility.GetMethodName(), scenario, "scenario");

                return ((ZenvoNor.ConfigurationManagement.Adapter.ScenarioAccessHistoryTableAdapters.TBL_ScenarioAccessHistoryTableAdapter)TableAdapter)
                            .Read(scenario);
            }));
        }
    }
}
