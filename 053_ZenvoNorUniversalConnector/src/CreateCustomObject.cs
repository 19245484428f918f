/*
 * Registers a custom object from a file path, name and unique id by passing the spec to
 * CustomObjectManagement.RegisterbyCommand under the Provisioning account type. Once registration
 * returns, it records an INFO event-history entry. A null spec throws before anything is logged or
 * registered.
 */
using System;
using System.Globalization;
using ZenvoNor.Core;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 注册ObjectCommand操作类
    /// </summary>
    internal class CreateCustomObject : OperationContract<string>
    {
        private readonly CreateCustomObjectSpec Spec;
        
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
        /// 注册ObjectCommand操作类
        /// </summary>
        /// <param name="spec">传入的注册条件</param>
        public CreateCustomObject(CreateCustomObjectSpec spec)
        {
            Spec = spec;
        }

        /// <summary>
        /// 注册ObjectCommand信息
        /// </summary>
        /// <returns>返回结果</returns>
        protected override string InvokeImpl()
        {
            // A null spec is rejected with ArgumentException before the debug log or the
            // registration call, so neither reads fields of a missing spec.
            if (Spec == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.OperationException));
            }

            Logger.DebugLogging(DLevel.INFO, string.Format("File {0}, Name {1}, Id {2}", Spec.FilePath, Spec.Name, Spec.UniqueId));
            CustomObjectManagement.RegisterbyCommand(Spec.FilePath, Spec.Name, Spec.UniqueId);

            // Reached only if registration returns without throwing; the message names no target,
            // unlike the delete and update operations, which pass Spec.Name.
            InformationLog(EventHistoryLevel.INFO, ActionLog.GetMessageWithoutTarget(
                EventData.EventHistory, Resource.TargetDevice, Resource.ActionCreate));

            // Always null; returning without an exception is the only sign of success.
            return null;
        }
    }
}
