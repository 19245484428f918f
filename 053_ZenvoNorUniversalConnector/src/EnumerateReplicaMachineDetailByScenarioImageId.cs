/*
 * Reads a scenario image by ID and returns details for the replica virtual machines enumerated for
 * it. An unknown image throws ArgumentException, and a null result from
 * MachineUtility.CollectMachineDetail is replaced by an empty list.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ZenvoNor.UniversalConnector
{
    using MachineDetail = ZenvoNor.Model.MachineDetail;
    using Machine = ZenvoNor.Model.Machine;
    using ScenarioImage = ZenvoNor.Model.ScenarioImage;
    /// <summary>
    /// <para>Implements the behavior of Enumerating ReplicaMachine Details from the Specified ScenarioImageId.</para>
    /// </summary>
    class EnumerateReplicaMachineDetailByScenarioImageId
        : OperationContract<IEnumerable<MachineDetail>>
    {
        /// <summary>
        /// The constructor stores the image ID under this key; InvokeImpl unboxes it with a direct
        /// Guid cast.
        /// </summary>
        private const string scenarioImageIdParamKey = "scenarioImageId";

       /// <summary>
        /// <para>Get the authority to perform this operation contract.</para>
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.ApplicationManager; }
        }
       /// <summary>
        /// Constructor.
        /// </summary>
        public EnumerateReplicaMachineDetailByScenarioImageId(Guid scenarioImageId) : base() {
            this.ParameterList[scenarioImageIdParamKey] = scenarioImageId;
        }
       /// <summary>
        /// <para>Actual behavior of the operation contract.</para>
        /// </summary>
        protected override IEnumerable<MachineDetail> InvokeImpl() {
            Guid scenarioImageId = (Guid)this.ParameterList[scenarioImageIdParamKey];
            
            IEnumerable<MachineDetail> machineDetailList = null;

            using (Transaction session = Cmdb.Default.GetTransaction()) {
                ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                ZenvoNor.ConfigurationManagement.Dao.ScenarioImage scenarioImageDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ScenarioImage>();
                // The image must exist in this transaction; otherwise the operation fails before
                // any machines are enumerated.
                ScenarioImage scenarioImage = scenarioImageDao.Read(scenarioImageId);
                if (scenarioImage == null)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "ScenarioImage"));
                }
                // Only the replica VMs related to the image are passed on to be turned into
                // MachineDetail objects.
                IEnumerable<Machine> machineList = machineDao.EnumerateReplicaVM(scenarioImage);
                
                machineDetailList = MachineUtility.CollectMachineDetail(session, machineList);

                if (machineDetailList == null)
                {
                    // Ensures this method returns an empty list, not null, when
                    // CollectMachineDetail yields null.
                    return new List<MachineDetail>();
                }
            }

            // Whatever CollectMachineDetail returned is passed back as is, after the transaction
            // has been disposed.
            return machineDetailList;
        }
    }

}
