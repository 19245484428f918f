/*
 * Connects the generic multi-target job control to machines. Each constructor turns its input into
 * per-machine argument arrays through SetParamsets. The base GetActionOrder then reads every
 * machine through GetModelFromActionKeyModelId inside one transaction and uses the machine's Name
 * to label each action's description. SetAndCheckProcessForRole switches the role check on and
 * installs a filter that drops machines missing from the verified id list, so it has to be called
 * before the job is invoked for the filter to take effect.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using System.Collections.Generic;
using System;
using Machine = ZenvoNor.Model.Machine;

namespace ZenvoNor.UniversalConnector
{
    internal class MachineJobControl : MultiActionJobControl<Machine>
    {
        /// <summary>
        /// All ids share the same extra arguments; the base constructor does all of the work.
        /// </summary>
        internal MachineJobControl(Guid[] machineIdentifierList,
                                   UserAccountType authority, string asName, params object[] elseParams)
            : 
            base(machineIdentifierList, authority, asName, elseParams)
        {
        }

        /// <summary>
        /// Each dictionary value becomes the single extra argument for its machine. The base has
        /// already registered authority and asName as Parameter0 and Parameter1, so the dictionary
        /// itself is registered as Parameter2_machineParamList. A null dictionary leaves the
        /// parameter sets empty.
        /// </summary>
        internal MachineJobControl(Dictionary<Guid, object> machineParamList,
                                    UserAccountType authority, string asName)
            :
            base(authority, asName)
        {
            this.currentMethodParams = System.Reflection.MethodInfo.GetCurrentMethod().GetParameters();
            this.AddParameterCheckTarget(this.currentMethodParams[0].Name, machineParamList);

            if (machineParamList != null)
            {
                foreach (var machineIdentifier in machineParamList.Keys)
                {
                    this.SetParamsets(machineIdentifier, new object[] { machineParamList[machineIdentifier] });
                }
            }
        }

        /// <summary>
        /// Like the constructor above, except that each value array is used as-is as the machine's
        /// complete list of extra arguments.
        /// </summary>
        internal MachineJobControl(Dictionary<Guid, object[]> machineParamsList,
                                    UserAccountType authority, string asName)
            :
            base(authority, asName)
        {
            this.currentMethodParams = System.Reflection.MethodInfo.GetCurrentMethod().GetParameters();
            this.AddParameterCheckTarget(this.currentMethodParams[0].Name, machineParamsList);

            if (machineParamsList != null)
            {
                foreach (var machineIdentifier in machineParamsList.Keys)
                {
                    this.SetParamsets(machineIdentifier, machineParamsList[machineIdentifier]);
                }
            }
        }


        protected override Machine GetModelFromActionKeyModelId(Transaction session, Guid identifier)
        {
            // A null result makes the base GetActionOrder throw ArgumentException with the
            // server-not-found message defined below.
            ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
            return dao.Read(identifier);
        }

        protected override string ArgumentExceptionMessageTargetNotFound { get { return Resource.ArgumentExceptionMessageServerNotFound; } }

        protected override string GetActionKeyModelName(Machine actionKeyModel)
        {
            return string.Format(Culture, "{0}", actionKeyModel.Name);
        }

        /// <summary>
        /// 役割チェックメソッド。
        /// </summary>
        /// <param name="targetIds">役割単位操作の対象資源の識別子リスト。</param>
        public void SetAndCheckProcessForRole(List<Guid> targetIds)
        {
            // An empty keyword makes PrivilegeKeyword fall back to the caller's API method name
            // found on the captured stack.
            this.SetAndCheckProcessForRole(targetIds, String.Empty);
        }

        /// <summary>
        /// 役割チェックメソッド。
        /// </summary>
        /// <param name="targetIds">役割単位操作の対象資源の識別子リスト。</param>
        /// <param name="keyword">役割単位操作のキーワード。</param>
        public void SetAndCheckProcessForRole(List<Guid> targetIds, string keyword)
        {
            // Passing false keeps the role check from throwing, so machines without authority are
            // filtered out here instead of failing the whole call.
            this.SetRoleCheckParam(targetIds, ElementType.Machine, false, keyword);

            this.IsExistPermission = (targetResource) =>
            {
                // Anything that is not a Machine is rejected without being added to the
                // skipped-name list.
                Machine target = targetResource as Machine;
                if (target == null)
                {
                    return false;
                }

                // Rejected machines are named in NoOperationTargetNameList, which the base
                // InvokeImpl writes to the management log as information.
                if (!this.VerifiedTargetResourceIdList.Contains(target.Identifier))
                {
                    this.NoOperationTargetNameList.Add(target.Name);
                    return false;
                }
                
                return true;
            };
        }

    }
}
