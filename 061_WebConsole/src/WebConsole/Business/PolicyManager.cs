/*
 * Gives the console's business layer access to policy operations by forwarding each call, with its
 * arguments unchanged, to the matching operation on the inherited WcfClient and returning the
 * service's result as is. Every method follows the same pattern: a WCF FaultException from the
 * service is caught and rethrown as a TALTANORException built from that fault, and this includes
 * typed FaultException<T> faults because they derive from it. Other exceptions, such as
 * communication or timeout errors, are not caught here and reach the caller unchanged. No method
 * checks its arguments or results, so nulls and empty arrays pass straight through in both
 * directions.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using WebConsole.Web.Util;
using Policy = ZenvoNor.Model.Policy;
using PolicySetting = ZenvoNor.Model.PolicySetting;

namespace WebConsole.Business
{
    /// <summary>
    /// Holds no state of its own; every call goes through the WcfClient inherited from
    /// AbstractManager, so that client has to be usable before any method here is called.
    /// </summary>
    public class PolicyManager : AbstractManager, IPolicyManager
    {

        /// <summary>
        /// ポリシー情報を列挙する。
        /// </summary>
        /// <returns></returns>
        public PolicyCollection EnumeratePolicy()
        {
            try
            {
                // Service faults become TALTANORException, which the console reports as its own error.
                return this.WcfClient.EnumeratePolicy();
            }
            catch (System.ServiceModel.FaultException fe)
            {
                // Every catch in this class rethrows with the fault as the constructor argument,
                // so callers only need to handle TALTANORException for service-side failures.
                throw new TALTANORException(fe);
            }
        }

        /// <summary>
        /// ポリシから呼び出すの有効/無効の設定を更新する。
        /// </summary>
        /// <param name="eventIds"></param>
        public void UpdatePolicySettingStatus(Guid[] eventIds)
        {
            try
            {
                // The eventIds array is sent as given; this layer does not remove duplicates or
                // reject a null or empty array.
                this.WcfClient.UpdatePolicySettingStatus(eventIds);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new TALTANORException(fe);
            }
        }
        /// <summary>
        /// ポリシを新規作成する。
        /// </summary>
        /// <param name="policy"></param>
        /// <param name="templatePolicyName"></param>
        public void CreatePolicy(Policy policy, string templatePolicyName)
        {
            try
            {
                // templatePolicyName is forwarded alongside the new policy, and any rule about a
                // missing or unknown template name is left to the service.
                this.WcfClient.CreatePolicy(policy, templatePolicyName);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new TALTANORException(fe);
            }
        }

        /// <summary>
        /// ポリシの情報を取る。
        /// </summary>
        /// <param name="policyIdentifier"></param>
        /// <returns></returns>
        public Policy QueryPolicy(Guid policyIdentifier)
        {
            try
            {
                // Whatever the service returns for the identifier, including null, is handed back
                // without a check here.
                return this.WcfClient.QueryPolicy(policyIdentifier);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new TALTANORException(fe);
            }
        }

        /// <summary>
        /// ポリシを更新する。
        /// </summary>
        /// <param name="policy"></param>
        public void UpdatePolicy(Policy policy)
        {
            try
            {
                // The whole Policy object is sent; this layer does not compare it with a stored
                // copy or merge fields.
                this.WcfClient.UpdatePolicy(policy);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new TALTANORException(fe);
            }
        }

        /// <summary>
        /// ポリシを削除する。
        /// </summary>
        /// <param name="policy"></param>
        public void DeletePolicy(Policy policy)
        {
            try
            {
                // Deletion is keyed on the Policy object passed in, not on a Guid as in
                // QueryPolicy.
                this.WcfClient.DeletePolicy(policy);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new TALTANORException(fe);
            }
        }

        /// <summary>
        /// アクションオーダーの情報を返す
        /// </summary>
        /// <param name="policyIdentifier"></param>
        public Dictionary<PolicySetting, PolicyActionOrder[]> GetPolicyActionOrder(Guid policyIdentifier)
        {
            try
            {
                // The dictionary maps each PolicySetting to its array of action orders and is
                // returned exactly as the service built it.
                return this.WcfClient.GetPolicyActionOrder(policyIdentifier);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new TALTANORException(fe);
            }
        }

        /// <summary>
        /// ポリシのアクションオーダーを追加する。
        /// </summary>
        /// <param name="policyIdentifier"></param>
        /// <param name="resourceEvent"></param>
        /// <param name="orders"></param>
        public void AddPolicyOrder(Guid policyIdentifier, PolicySetting resourceEvent, PolicyActionOrder[] orders)
        {
            try
            {
                // Adding needs the policy identifier together with the setting and its orders,
                // while UpdatePolicyOrder takes only the setting and orders.
                this.WcfClient.AddPolicyOrder(policyIdentifier, resourceEvent, orders);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new TALTANORException(fe);
            }
        }

        /// <summary>
        /// ポリシのアクションオーダーを修正する。
        /// </summary>
        /// <param name="resourceEvent"></param>
        /// <param name="orders"></param>
        public void UpdatePolicyOrder(PolicySetting resourceEvent, PolicyActionOrder[] orders)
        {
            try
            {
                // No policy identifier is passed for updates, so the target is identified only
                // through resourceEvent.
                this.WcfClient.UpdatePolicyOrder(resourceEvent, orders);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new TALTANORException(fe);
            }
        }

        /// <summary>
        /// ポリシのアクションオーダーを削除する。
        /// </summary>
        /// <param name="resourceEventIdentifierList"></param>
        public void DeletePolicyOrder(Guid[] resourceEventIdentifierList)
        {
            try
            {
                // Orders are removed by a list of identifiers in one call, and an empty or null
                // list is forwarded unchanged.
                this.WcfClient.DeletePolicyOrder(resourceEventIdentifierList);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new TALTANORException(fe);
            }
        }

        /// <summary>
        /// ポリシのアクションオーダーを返す
        /// </summary>
        /// <returns></returns>
        public PolicyActionOrder[] EnumeratePolicyActionOrder()
        {
            try
            {
                // Unlike GetPolicyActionOrder, this takes no identifier and returns a flat array
                // rather than a dictionary grouped by setting.
                return this.WcfClient.EnumeratePolicyActionOrder();
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new TALTANORException(fe);
            }
        }

        /// <summary>
        /// イベント情報リストを返す
        /// </summary>
        /// <returns></returns>
        public EventInfo[] EnumerateEventInfoList()
        {
            try
            {
                // The EventInfo array returned here is the element type that GetCompoundEvents
                // takes for its two event lists.
                return this.WcfClient.EnumerateEventInfoList();
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new TALTANORException(fe);
            }
        }

        /// <summary>
        /// 複合するのイベントを取る
        /// </summary>
        /// <param name="policyset"></param>
        /// <param name="description"></param>
        /// <param name="eventlist_a"></param>
        /// <param name="eventeist_b"></param>
        /// <param name="compositType"></param>
        /// <param name="waittime"></param>
        /// <param name="happenedCount"></param>
        /// <returns></returns>
        public PolicySetting GetCompoundEvents(PolicySetting policyset, string description, EventInfo[] eventlist_a, EventInfo[] eventeist_b, PolicyEventCompositType compositType, Int32 waittime, Int32 happenedCount)
        {
            try
            {
                // All seven arguments go to the service in the same order. Combining the two lists
                // by compositType, waittime and happenedCount happens there, and the resulting
                // PolicySetting is returned.
                return this.WcfClient.GetCompoundEvents(policyset, description, eventlist_a, eventeist_b, compositType, waittime, happenedCount);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new TALTANORException(fe);
            }
        }

        /// <summary>
        /// 複合するのイベントをオブジェクトに直す
        /// </summary>
        /// <param name="policyset"></param>
        /// <returns></returns>
        public CompoundEventsInfo ConvertCompoundEvents(PolicySetting policyset)
        {
            try
            {
                // ConvertCompoundEvents and ConvertCompoundEventsInfo take the same argument and
                // return the same type but call two distinct service operations, so switching
                // between them changes which operation runs.
                return this.WcfClient.ConvertCompoundEvents(policyset);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new TALTANORException(fe);
            }
        }

        /// <summary>
        /// 複合するのイベントをオブジェクトに直す
        /// </summary>
        /// <param name="policyset"></param>
        /// <returns></returns>
        public CompoundEventsInfo ConvertCompoundEventsInfo(PolicySetting policyset)
        {
            try
            {
                return this.WcfClient.ConvertCompoundEventsInfo(policyset);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new TALTANORException(fe);
            }
        }

        /// <summary>
        /// デフォルトのポリシーテンプレートのコピーです
        /// </summary>
        /// <param name="policyName">コピーされるポリシー名</param>
        public void CopyDefaultPolicyTemplate(string policyName)
        {
            try
            {
                // Only a name is sent; which template is copied and what the copy is called are
                // decided by the service.
                this.WcfClient.CopyDefaultPolicyTemplate(policyName);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new TALTANORException(fe);
            }
        }

        /// <summary>
        /// ポリシーのコピーです
        /// </summary>
        /// <param name="policyName">コピーされるポリシー名</param>
        public void CopyPolicy(string policyName)
        {
            try
            {
                // As with CopyDefaultPolicyTemplate, only a name crosses the boundary, so this
                // layer never sees the resulting copy.
                this.WcfClient.CopyPolicy(policyName);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new TALTANORException(fe);
            }
        }

        /// <summary>
        /// PolicyActionOrderのアップデートです
        /// </summary>
        /// <param name="order">実行を反映するPolicyActionOrder</param>
        public void UpdatePolicyAction(PolicyActionOrder order)
        {
            try
            {
                // Takes a single PolicyActionOrder, whereas UpdatePolicyOrder sends a setting
                // together with a full array of orders.
                this.WcfClient.UpdatePolicyAction(order);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new TALTANORException(fe);
            }
        }

        /// <summary>
        /// 標準ポリシー名を返す
        /// </summary>
        /// <returns></returns>
        public string[] GetStandardPolicyNames()
        {
            try
            {
                // The name array comes straight from the service, and nothing is cached in this
                // manager, so each call makes a fresh request.
                return this.WcfClient.GetStandardPolicyNames();
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new TALTANORException(fe);
            }
        }

        /// <summary>
        /// システムのポリシイベント情報を返します
        /// </summary>
        /// <param name="TargetId">対象ID</param>
        /// <param name="type">タイプ</param>
        /// <returns>ポリシイベント情報</returns>
        public PolicyCollection EnumeratePolicyOfTarget(Guid TargetId, ElementType type)
        {
            try
            {
                // TargetId and type are forwarded together unchanged, and the result has the same
                // PolicyCollection type that EnumeratePolicy returns.
                return this.WcfClient.EnumeratePolicyOfTarget(TargetId, type);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new TALTANORException(fe);
            }
        }
    }
}
