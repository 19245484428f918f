/*
 * Builds one VMSummary per host of a server group, pairing each host with its service profile and,
 * where known, its machine detail. A Service target gives an empty list. In one transaction, all
 * service profiles are indexed by ParentId, which holds the host id.
 * SelfServicePortalUtility.CommonProcessForVMInfoInServerGroup passes the group's hosts to the
 * callback and fills hostRelatedMachine. A second pass then attaches machine details by machine
 * id. Unlike the performance and resource listings, hosts are listed whether or not they have a
 * running machine.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    [SuppressMessage("Microsoft.Usage", "CA1812:AvoidUninstantiatedInternalClasses",
        Justification = "Instanciated in reflection.")]
    internal class EnumerateVMSummary : OperationContract<List<VMSummary>>
    {
        #region OperationContract abstract implementation

        protected override UserAccountType Authority
        {
            get { return UserAccountType.GroupUser; }
        }

        #endregion


        #region Private

        private ElementType type;

        private Guid targetId = Guid.Empty;

        #endregion


        #region Constructor

        public EnumerateVMSummary(ElementType type, Guid targetId)
        {
            this.type = type;
            this.targetId = targetId;
        }

        #endregion


        #region OperationContract override

        /// <summary>
        /// Any type other than ServerGroup or Service is rejected before InvokeImpl runs.
        /// </summary>
        protected override void ValidateParameter()
        {
            if (this.type != ElementType.ServerGroup && this.type != ElementType.Service
                && this.type != ElementType.ServerGroup)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessage, "targetType"));
            }
        }

        protected override List<VMSummary> InvokeImpl()
        {
            List<VMSummary> vmSummaryList = new List<VMSummary>();
            if (this.type == ElementType.Service)
            {
                // Since it is not a group, they return an empty result
                return vmSummaryList;
            }

            if (this.type == ElementType.ServerGroup)
            {
                // convert the specified ID is a global group
                this.type = ElementType.ServerGroup;
            }

            using (Transaction myscope = Cmdb.Default.GetTransaction())
            {
                // Get the DAO
                Dao.ServiceProfile serviceProfileDao = myscope.GetDao<Dao.ServiceProfile>();

                Dictionary<Guid, MachineDetail> hostRelatedMachine = new Dictionary<Guid, MachineDetail>();

                Dictionary<Guid, ServiceProfile> serviceProfileDic = new Dictionary<Guid, ServiceProfile>();
                // All service profiles are indexed by ParentId, the owning host's id; if two share
                // a ParentId, the last one enumerated is kept.
                foreach (ServiceProfile entry in serviceProfileDao.Enumerate())
                {
                    serviceProfileDic[entry.ParentId] = entry;
                }
                SelfServicePortalUtility.CommonProcessForVMInfoInServerGroup(myscope, targetId, hostRelatedMachine, delegate(ServerDefinition host)
                {
                    // Every host passed to the callback yields a summary; ServiceProfile stays
                    // unset when the host has none.
                    VMSummary vmSummary = new VMSummary();
                    vmSummary.Host = host;
                    if (serviceProfileDic != null && serviceProfileDic.ContainsKey(host.Identifier))
                    {
                        vmSummary.ServiceProfile = serviceProfileDic[host.Identifier];
                    }
                    vmSummaryList.Add(vmSummary);
                });

                // Machine details are attached only after the utility has filled
                // hostRelatedMachine. Hosts with an empty machine id, or with no detail entry,
                // keep VMDetail unset.
                foreach (VMSummary vmSummary in vmSummaryList)
                {
                    if (vmSummary.Host != null && (vmSummary.Host.MachineId != Guid.Empty) &&
                        hostRelatedMachine.ContainsKey(vmSummary.Host.MachineId))
                    {
                        vmSummary.VMDetail = hostRelatedMachine[vmSummary.Host.MachineId];
                    }
                }
            }

            return vmSummaryList;
        }

        #endregion
    }
}
