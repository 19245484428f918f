/*
 * Builds a job that applies the virtual tenant network of one stored network and returns the job's
 * ID. The constructor stores the network ID in ParameterList. InvokeImpl first loads the network
 * into a field through GetParameter. GetActionOrder then reads that network's VTN setting and
 * checks, in the same transaction, that its controller exists before building a single action
 * order. A missing network raises ArgumentException, a missing setting or controller raises
 * InvalidOperationException, and each of these happens before any job is created.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;
    using ZenvoNor.Core;
    using ZenvoNor.ConfigurationManagement;
    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.Model;

    /// <summary>
    /// To apply network of VTN.
    /// </summary>
    internal class ApplyVirtualTenantNetwork : JobOperation<string>
    {
        /// <summary>
        /// Network ID of Param key name.
        /// </summary>
        private const string KEY_NETWORK = "networkId";

        /// <summary>
        /// Network for apply.
        /// </summary>
        private Network network;
        
        /// <summary>
        /// Initializes a new instance of the ApplyVirtualTenantNetwork class.
        /// </summary>
        /// <param name="networkId">Network ID.</param>
        public ApplyVirtualTenantNetwork(Guid networkId)
        {
            this.ParameterList[KEY_NETWORK] = networkId;

            // DoJob receives false, and GetResult skips the per-frame exception check and returns
            // only the job ID.
            this.IsSync = false;
        }

        protected override UserAccountType Authority
        {
            get { return UserAccountType.Normal; }
        }

        /// <summary>
        /// It gets a object from DB with regard to setting value.
        /// </summary>
        private void GetParameter()
        {
            // The transaction is disposed right after the read, so the network object is used
            // later outside any session.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.Network networkDao = session.GetDao<Dao.Network>();
                this.network = networkDao.Read((Guid)this.ParameterList[KEY_NETWORK]);
            }

            if (this.network == null)
            {
                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "network"));
            }
        }

        /// <summary>
        /// Implement the detailed info obtains.
        /// </summary>
        /// <returns>operation result string</returns>
        protected override string InvokeImpl()
        {
            // This call must run first, because GetActionOrder and the order description read
            // this.network, which stays null until this call.
            this.GetParameter();

            // Create event to write the journal.
            EventBase[] events = new EventBase[] 
            { 
                this.EventData
            };
            ActionOrder[] orders = this.GetActionOrder();
            // This class's GetActionOrder either throws or returns exactly one order, so this null
            // return is not reached through it.
            if (orders == null || orders.Length <= 0)
            {
                return null;
            }

            Job job = new Job(events, orders);
            this.OutputInformationLog();
            job.DoJob(this.IsSync);
            
            if (this.Logging)
            {
                Logger.DebugLogging(DLevel.INFO, "JobId : " + job.JobId);
            }

            return this.GetResult(job);
        }

        protected override ActionOrder[] GetActionOrder()
        {
            VirtualTenantNetworkSetting setting = null;
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                setting = this.GetVirtualTenantNetworkSetting(session);
                // Fails before any order is built if the setting's ControllerId has no manager
                // record.
                this.CheckExistManager(session, setting);
            }

            var orders = new System.Collections.Generic.List<ActionOrder>();
            {
                var order = ActionOrder.ApplyVirtualTenantNetworkOrder(Guid.Empty, 0, this.network);
                // Appends the network name, so a description D becomes "D (net1)" for a network
                // named net1.
                order.Description += string.Format(" ({0})", this.network.Name);
                orders.Add(order);
                return orders.ToArray();
            }
        }

        private VirtualTenantNetworkSetting GetVirtualTenantNetworkSetting(Transaction session)
        {
            Dao.VirtualTenantNetworkSetting vtnSettingDao = session.GetDao<Dao.VirtualTenantNetworkSetting>();
            var vtnSetting = vtnSettingDao.Read(this.network);
            // Throws InvalidOperationException when the network has no VTN setting, which stops
            // GetActionOrder before the controller check.
            if (vtnSetting == null)
            {
                throw new InvalidOperationException(string.Format(Culture, Resource.ExecuteExceptionNotFoundVtnSetting));
            }

            return vtnSetting;
        }

        private void CheckExistManager(Transaction session, VirtualTenantNetworkSetting setting)
        {
            Dao.Manager controllerDao = session.GetDao<Dao.Manager>();
            var controller = controllerDao.Read(setting.ControllerId);
            if (controller == null)
            {
                throw new InvalidOperationException(string.Format(Culture, Resource.ExecuteExceptionNotFoundController));
            }
        }

        /// <summary>
        /// Returns operation result.
        /// </summary>
        /// <param name="job">Job for operation</param>
        /// <returns>Operation result string.</returns>
        protected override string GetResult(Job job)
        {
            // IsSync is set false in the constructor, so by default the loop is skipped. When it
            // is true, the first frame holding an exception is rethrown and later frames are not
            // checked.
            if (this.IsSync)
            {
                for (int i = 0; i < job.GetActionFrame().Length; i++)
                {
                    Exception result = job.GetActionFrame()[i].HappenedException;
                    if (result != null)
                    {
                        throw result;
                    }
                }
            }

            return job.JobId;
        }
    }
}
