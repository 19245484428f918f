using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Search differential copying VM class by ScenarioImgae Id.
    /// </summary>
    internal class EnumerateDifferentialCloneVMByScenarioImageId : OperationContract<IEnumerable<MachineDetail>>
    {
        /// <summary>
        /// parameter key.
        /// </summary>
        private const String scenarioImageIdParamKey = "scenarioImageId"; // This fixture: scenario identifier   

        /// <summary>
        /// API authority level.
        /// </summary>
        protected override UserAccountType Authority
        {
            // Read-only query, so Monitor authority is enough.
            get { return UserAccountType.Monitor; }
        }

        /// <summary>
        /// Initializes a new instance of the EnumerateDifferentialCloneVMByScenarioImageId class. 
        /// Constructs EnumerateDifferentialCloneVMByScenarioImageId.
        /// </summary>
        /// <param name="scenarioImageId">Scenario Identifier.</param>	
        public EnumerateDifferentialCloneVMByScenarioImageId(
            Guid scenarioImageId)
        {
            ParameterList[scenarioImageIdParamKey] = scenarioImageId;
        }

        /// <summary>
        /// Process internal.
        /// </summary>
        /// <returns>MachineDetail of differential copying VM sequence.</returns>
        protected override IEnumerable<MachineDetail> InvokeImpl()
        {
            Guid scenarioImageId = (Guid)ParameterList[scenarioImageIdParamKey];

            //Return value
            List<MachineDetail> result = new List<MachineDetail>();

            // The reference lookup and the detail collection share one transaction, so both read
            // the same state.
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.MachineDetail detailDao = trans.GetDao<ConfigurationManagement.Dao.MachineDetail>();

                // Acquire a source of differential copying, and the deployment date and time. 
                Dictionary<Guid, DateTime?> referenceVM =
                        detailDao.GetReferenceMachine(scenarioImageId);

                // Control [differential copying] tab is not displayed when differential copy target machine cannot be extracted.
                if (referenceVM == null || referenceVM.Count == 0)
                {
                    // Returning an empty list here means the caller does not show the differential
                    // copy tab.
                    return result;
                }

                // Details are collected only for the machines that appear as keys in the reference
                // map.
                IEnumerable<MachineDetail> machineDetailList = MachineUtility.CollectMachineDetail(trans, referenceVM.Keys);

                foreach (MachineDetail machineDetail in machineDetailList)
                {
                    //Set the sequence deployment day MachineDetail.
                    if (referenceVM.ContainsKey(machineDetail.Machine.Identifier))
                    {
                        // The value may be null, because the map holds nullable deployment dates.
                        machineDetail.CreateDate = referenceVM[machineDetail.Machine.Identifier];
                    }
                    else
                    {
                        // This branch sets the date to null explicitly, so no stale value is left
                        // from the collected detail.
                        machineDetail.CreateDate = null;
                    }

                    // Add element in the list.
                    result.Add(machineDetail);
                }
            }
            return result;
        }
    }}
