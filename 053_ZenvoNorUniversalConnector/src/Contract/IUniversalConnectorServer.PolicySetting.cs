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
        void UpdatePolicy(Policy policy);

        [OperationContract]
        void DeletePolicy(Policy policy);

        [OperationContract]
        Policy QueryPolicy(Guid policyIdentifier);

        [OperationContract]
        PolicyCollection EnumeratePolicy();

        [OperationContract]
        PolicyCollection EnumeratePolicyOfGroup(Guid groupIdentifier);

        [OperationContract]
        Dictionary<PolicySetting, PolicyActionOrder[]> GetPolicyActionOrder(Guid policyIdentifier);

        [OperationContract]
        void AddPolicyOrder(Guid policyIdentifier, PolicySetting policySetting, PolicyActionOrder[] orders);

        [OperationContract]
        void UpdatePolicyOrder(PolicySetting policySetting, PolicyActionOrder[] orders);

        [OperationContract]
        void UpdatePolicySettingStatus(Guid[] eventIDs);

        [OperationContract]
        void UpdatePolicyAction(PolicyActionOrder order);

        [OperationContract]
        void DeletePolicyOrder(Guid[] resourceEventIdentifierList);

        [OperationContract]
        PolicyActionOrder[] EnumeratePolicyActionOrder();

        [OperationContract]
        PolicySetting GetWaitWithoutEvents( string description, EventInfo[] resourceEvents, EventInfo[] cancelResourceEvents, int waitTime);

        [OperationContract]
        PolicySetting GetCompoundEvents(PolicySetting policySetting, string description, EventInfo[] EventList_A, EventInfo[] EventList_B, PolicyEventCompositType compositType, int waitTime, int happenedCount);

        [OperationContract]
        Dictionary<string, PolicySettingCollection> ConvertResourceEvents(PolicySetting policySetting);

        [OperationContract]
        CompoundEventsInfo ConvertCompoundEvents( PolicySetting policySetting);

        [OperationContract]
        CompoundEventsInfo ConvertCompoundEventsInfo(PolicySetting policySetting);

        [OperationContract]
        void CopyDefaultPolicyTemplate(string policyName);
    }
}
