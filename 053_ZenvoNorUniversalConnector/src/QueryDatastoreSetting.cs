/*
 * Looks up one datastore setting by name for either a server group or a host definition. The
 * constructor stores the target type, ID and name, and ValidateParameter rejects an empty name, an
 * empty ID or any type other than ServerDefinition or ServerGroup. InvokeImpl enumerates the
 * target's settings through StorageUtility inside a CMDB transaction and returns the first setting
 * whose name matches, or null when there is none.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Datastore setting query operation class.
    /// </summary>
    /// <special_notice>
    /// </special_notice>
    internal class QueryDatastoreSetting : OperationContract<DatastoreSetting>
    {
        private ElementType targetType;
        private Guid targetId;
        private string datastoreName;

        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }

        public QueryDatastoreSetting(ElementType type, Guid targetId, string datatoreName)
        {
            this.targetType = type;
            this.targetId = targetId;
            this.datastoreName = datatoreName;
        }

        /// <summary>
        /// Validate the parameters.
        /// </summary>
        protected override void ValidateParameter()
        {
            // The checks run in this order, so a call with both an empty name and an empty ID
            // reports only "datastoreName".
            if (string.IsNullOrEmpty(datastoreName))
            {
                throw new ArgumentException(string.Format(
                        Culture, Resource.ArgumentExceptionMessage, "datastoreName"));
            }

            if (targetId == Guid.Empty)
            {
                throw new ArgumentException(string.Format(
                        Culture, Resource.ArgumentExceptionMessage, "targetId"));
            }

            if (targetType != ElementType.ServerDefinition && targetType != ElementType.ServerGroup)
            {
                throw new ArgumentException(string.Format(
                        Culture, Resource.ArgumentExceptionMessage, "targetType"));
            }
        }

        /// <summary>
        /// Implement of the query datastore setting.
        /// </summary>
        protected override DatastoreSetting InvokeImpl()
        {
            DatastoreSetting setting = null;
            IEnumerable<DatastoreSetting> list = null;
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // The type picks which enumeration is used, by group ID or by host ID; any other
                // type yields null instead of an exception.
                switch (targetType)
                {
                    case ElementType.ServerGroup:
                        list = StorageUtility.EnumerateDatastoreSettingByGroupId(session, targetId);
                        break;
                    case ElementType.ServerDefinition:
                        list = StorageUtility.EnumerateDatastoreSettingByHostId(session, targetId);
                        break;
                    default:
                        return null;
                }

                if (list == null)
                {
                    return null;
                }

                // Names are compared with string equality, which is ordinal and case-sensitive, so
                // "DS1" does not match "ds1". Only the first match is kept, and any later setting
                // with the same name is ignored.
                foreach (DatastoreSetting ds in list)
                {
                    if (ds.Name != datastoreName)
                    {
                        continue;
                    }

                    setting = ds;
                    break;
                }
            }
            // Null here means either that no setting had the name or that the enumeration returned
            // null.
            return setting;
        }
    }
}
