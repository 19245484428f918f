// Operations of the universal connector service contract (ZenvoNor.UniversalConnector.IUniversalConnectorServer)
// that UniversalConnectorServer.PolicySetting.cs serves, with its signatures and its usings; generated from that piece.
using System.ServiceModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.ComponentModel;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Core;
using Policy = ZenvoNor.Model.Policy;
using PolicyDao = ZenvoNor.ConfigurationManagement.Dao.Policy;
using PolicySettingDao = ZenvoNor.ConfigurationManagement.Dao.PolicySetting;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
using PolicyDataAccess = ZenvoNor.DataAccess.Policy;

namespace ZenvoNor.UniversalConnector
{
    using PolicySetting = ZenvoNor.Model.PolicySetting;
    partial interface IUniversalConnectorServer
    {
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdatePolicy(Policy policy);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeletePolicy(Policy policy);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Policy QueryPolicy(Guid policyIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        PolicyCollection EnumeratePolicy();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        PolicyCollection EnumeratePolicyOfGroup(Guid groupIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<PolicySetting, PolicyActionOrder[]> GetPolicyActionOrder(Guid policyIdentifier);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void AddPolicyOrder(Guid policyIdentifier, PolicySetting policySetting, PolicyActionOrder[] orders);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdatePolicyOrder(PolicySetting policySetting, PolicyActionOrder[] orders);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdatePolicySettingStatus(Guid[] eventIDs);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void UpdatePolicyAction(PolicyActionOrder order);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void DeletePolicyOrder(Guid[] resourceEventIdentifierList);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        PolicyActionOrder[] EnumeratePolicyActionOrder();

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        PolicySetting GetWaitWithoutEvents( string description, EventInfo[] resourceEvents, EventInfo[] cancelResourceEvents, int waitTime);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        PolicySetting GetCompoundEvents(PolicySetting policySetting, string description, EventInfo[] EventList_A, EventInfo[] EventList_B, PolicyEventCompositType compositType, int waitTime, int happenedCount);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        Dictionary<string, PolicySettingCollection> ConvertResourceEvents(PolicySetting policySetting);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        CompoundEventsInfo ConvertCompoundEvents( PolicySetting policySetting);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        CompoundEventsInfo ConvertCompoundEventsInfo(PolicySetting policySetting);

        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(ExecuteException))]
        void CopyDefaultPolicyTemplate(string policyName);
    }
}
