/*
 * Deletes a custom object by name through CustomObjectManagement under the Provisioning account
 * type, then writes an INFO event-history entry that names the deleted object. The spec is checked
 * for null first, and the history entry is written only after the delete call returns.
 */
using System;
using System.Globalization;
using ZenvoNor.Core;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 删除CustomObject操作类
    /// </summary>
    internal class DeleteCustomObject : OperationContract<string>
    {
        private readonly DeleteCustomObjectSpec Spec;

        /// <summary>
        /// 操作用户
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Provisioning; }
        }

        /// <summary>
        /// 操作是否记录物理的历史
        /// </summary>
        protected override bool UseEvent
        {
            get { return true; }
        }

        /// <summary>
        /// 删除CustomObject操作类
        /// </summary>
        /// <param name="spec">传入的删除条件</param>
        public DeleteCustomObject(DeleteCustomObjectSpec spec)
        {
            Spec = spec;
        }

        /// <summary>
        /// 删除CustomObject信息
        /// </summary>
        /// <returns>返回结果</returns>
        protected override string InvokeImpl()
        {
            // A null spec throws ArgumentException before any logging or deletion takes place.
            if (Spec == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.OperationException));
            }

            Logger.DebugLogging(DLevel.INFO, string.Format("Name {0}", Spec.Name));

            // Only the name identifies the object to delete; no id or file path is used.
            CustomObjectManagement.Delete(Spec.Name);

            // Uses the target-aware message so the history records which name was deleted; skipped
            // if Delete throws.
            InformationLog(EventHistoryLevel.INFO, ActionLog.GetMessageWithTarget(
                EventData.EventHistory, Resource.TargetDevice, Spec.Name, Resource.ActionDelete));

            // Always null; the caller gets no payload.
            return null;
        }
    }
}
