using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using Policy = ZenvoNor.Model.Policy;
using PolicySetting = ZenvoNor.Model.PolicySetting;
using ZenvoNor.DataAccess;
using ZenvoNor.UniversalConnector;


namespace WebConsole.Business
{
    /// <summary>
    /// define interface of Policy operation.
    /// </summary>
    public interface IPolicyManager
    {

        /// <summary>
        /// Get policy collection.
        /// </summary>
        /// <returns>Policy collection</returns>
        PolicyCollection EnumeratePolicy();

        /// <summary>
        /// Create new Policy.
        /// </summary>
        /// <param name="policy">policy setting</param>
        /// <param name="templatePolicyName">the name of template. if create new policy, there is no template.</param>
        void CreatePolicy(Policy policy, string templatePolicyName);

        /// <summary>
        /// Get detaill info of Policy by identifier.
        /// </summary>
        /// <param name="policyIdentifier">policy identifier</param>
        /// <returns>policy detail info</returns>
        Policy QueryPolicy(Guid policyIdentifier);

        /// <summary>
        /// Update policy. (update only policy information, settings not included)
        /// </summary>
        /// <param name="policy">policy info</param>
        void UpdatePolicy(Policy policy);

        /// <summary>
        /// delete the policy with status(policy id, policyset id and order).
        /// </summary>
        /// <param name="policy">the policy</param>
        void DeletePolicy(Policy policy);

        /// <summary>
        /// Get the PolicyAction Order.
        /// </summary>
        /// <param name="policyIdentifier">the identifier of policy.</param>
        /// <returns></returns>
        Dictionary<PolicySetting, PolicyActionOrder[]> GetPolicyActionOrder(Guid policyIdentifier);

        /// <summary>
        /// Add the resource event order.
        /// </summary>
        /// <param name="policyIdentifier">the identifier of policy.</param>
        /// <param name="resourceEvent">resource event info</param>
        /// <param name="orders">action orders.</param>
        void AddPolicyOrder(Guid policyIdentifier, PolicySetting resourceEvent, PolicyActionOrder[] orders);

        /// <summary>
        /// Update the resource event order.
        /// </summary>
        /// <param name="resourceEvent">resource event info</param>
        /// <param name="orders">action orders.</param>
        void UpdatePolicyOrder(PolicySetting resourceEvent, PolicyActionOrder[] orders);

        /// <summary>
        /// Delete resource event order.
        /// </summary>
        /// <param name="resourceEventIdentifierList">resource event identifier list</param>
        void DeletePolicyOrder(Guid[] resourceEventIdentifierList);

        /// <summary>
        /// Get all policyActionOrder.
        /// </summary>
        /// <returns>policy action order list</returns>
        PolicyActionOrder[] EnumeratePolicyActionOrder();

        /// <summary>
        /// Get all eventlist.
        /// </summary>
        /// <returns>event list</returns>
        EventInfo[] EnumerateEventInfoList();

        /// <summary>
        /// Get the compound events.
        /// </summary>
        /// <param name="policyset">policy setting</param>
        /// <param name="description">description</param>
        /// <param name="eventlist_a">first event list</param>
        /// <param name="eventlist_b">second event list</param>
        /// <param name="compositType">composit type</param>
        /// <param name="waittime">wait time</param>
        /// <param name="happenedCount">happened count</param>
        /// <returns>policy setting</returns>
        ZenvoNor.Model.PolicySetting GetCompoundEvents(ZenvoNor.Model.PolicySetting policyset, string description,EventInfo[] eventlist_a,
            EventInfo[] eventlist_b,PolicyEventCompositType compositType,int waittime, int happenedCount);
        /// <summary>
        /// Convert App definition model policysetting to backend model policysetting.
        /// </summary>
        /// <param name="policyset"></param>
        /// <returns></returns>
        CompoundEventsInfo ConvertCompoundEvents(PolicySetting policyset);

        /// <summary>
        /// Copy policy from default definition.
        /// </summary>
        /// <param name="policyName"></param>
        void CopyDefaultPolicyTemplate(string policyName);

        /// <summary>
        /// Copy policy.
        /// </summary>
        /// <param name="policyName"></param>
        void CopyPolicy(string policyName);

        /// <summary>
        /// Update PolicyActionOrder.
        /// </summary>
        /// <param name="order"></param>
        void UpdatePolicyAction(PolicyActionOrder order);

        /// <summary>
        /// Convert AppModel Policy-Setting to BackendModel CompoundEventInfo..
        /// </summary>
        /// <param name="policyset"></param>
        /// <returns></returns>
        CompoundEventsInfo ConvertCompoundEventsInfo(ZenvoNor.Model.PolicySetting policyset);

        /// <summary>
        /// Updates the status of policy settings, identified by an array of event IDs, in a single
        /// call. Unlike UpdatePolicyOrder, it takes only IDs and no setting or order objects.
        /// </summary>
        void UpdatePolicySettingStatus(Guid[] eventIds);

        /// <summary>
        /// Gets the standard policy names.
        /// </summary>
        /// <returns></returns>
        string[] GetStandardPolicyNames();

        /// <summary>
        /// Enumerate policy of target.
        /// </summary>
        /// <param name="TargetId">target id</param>
        /// <param name="type">type</param>
        /// <returns></returns>
        PolicyCollection EnumeratePolicyOfTarget(Guid TargetId, ElementType type);
    }
}
