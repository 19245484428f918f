/*
 * Updates an existing custom object from a file path and name under the Provisioning account type,
 * passing the spec's Force flag to CustomObjectManagement.Update. After the update returns, it
 * records an INFO event-history entry that names the object. A null spec throws before any work is
 * done.
 */
using System;
using System.Globalization;
using ZenvoNor.Core;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 根据XML更新CustomObject操作类
    /// </summary>
    internal class UpdateObjectByXml : OperationContract<string>
    {
        private readonly UpdateObjectByXmlSpec Spec;
        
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
        /// 根据XML更新CustomObject操作类
        /// </summary>
        /// <param name="spec">传入的更新条件</param>
        public UpdateObjectByXml(UpdateObjectByXmlSpec spec)
        {
            Spec = spec;
        }

        /// <summary>
        /// 更新CustomObject信息
        /// </summary>
        /// <returns>返回结果</returns>
        protected override string InvokeImpl()
        {
            // A null spec throws ArgumentException before the log line reads its fields.
            if (Spec == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.OperationException));
            }

            // Only the file and name are logged; the Force value is not included.
            Logger.DebugLogging(DLevel.INFO, string.Format("File {0}, Name {1}", Spec.FilePath, Spec.Name));
            // If Update throws, the event-history entry below is not written.
            CustomObjectManagement.Update(Spec.FilePath, Spec.Name, Spec.Force);

            InformationLog(EventHistoryLevel.INFO, ActionLog.GetMessageWithTarget(
                EventData.EventHistory, Resource.TargetDevice, Spec.Name, Resource.ActionUpdate));

            // Always null; returning without an exception is the only sign of success.
            return null;
        }
    }
}
