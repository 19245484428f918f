/*
 * Replaces the local custom properties of one server group, server definition or machine.
 * ValidateParameter takes the target id and type from the first list entry and treats a single
 * entry with null Name and Value as a request to clear everything. Otherwise it checks names,
 * requires every entry to share that target id, and looks the target up by type to record its
 * display name. InvokeImpl deletes the target's local properties, re-creates the entries up to the
 * first all-null one, commits and logs an info event naming the target. Derived classes reuse
 * these fields and override validation or invocation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using CustomPropertyDao = ZenvoNor.ConfigurationManagement.Dao.CustomProperty;
using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
using ServerDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;

namespace ZenvoNor.UniversalConnector
{
    using CustomProperty = ZenvoNor.Model.CustomProperty;
    internal class UpdateCustomProperty : OperationContract<Object>
    {
        protected ElementType targetType;

        protected List<CustomProperty> customPropertyList;

        /// <summary>
        /// Set from the first entry in ValidateParameter and reported by TargetResourceIdList as a
        /// one-element list; until then it is Guid.Empty.
        /// </summary>
        protected Guid targetId = Guid.Empty;

        /// <summary>
        /// Filled only by the type lookup in ValidateParameter and used in the event message. It
        /// stays empty for the clear-all request, which returns before the lookup.
        /// </summary>
        protected string targetName = string.Empty;

        /// <summary>
        /// The authority.
        /// </summary>
        ///
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operators; }
        }

        /// <summary>
        /// The check role permission.
        /// </summary>
        ///
        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        ///
        /// <summary>
        /// The target resource identifier list.
        /// </summary>
        ///
        protected override List<Guid> TargetResourceIdList
        {
            get { return new List<Guid> { targetId }; }
        }

        ///
        /// <summary>
        /// The target resource type.
        /// </summary>
        ///
        protected override ElementType TargetResourceType
        {
            get { return targetType; }
        }

        /// <summary>
        /// The use event.
        /// </summary>
        ///
        protected override bool UseEvent
        {
            get { return true; }
        }

        public UpdateCustomProperty(List<CustomProperty> customPropertyList)
        {
            this.customPropertyList = customPropertyList;
        }

        protected override void ValidateParameter()
        {
            if (this.customPropertyList == null || this.customPropertyList.Count == 0)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "customPropertyList"));
            }

            this.targetId = this.customPropertyList[0].TargetId;
            this.targetType = this.customPropertyList[0].TargetType;

            // Example: a list holding one entry with Name and Value both null skips the name,
            // target-id and existence checks. InvokeImpl then deletes every local property and
            // creates none.
            if (this.customPropertyList.Count == 1 && this.customPropertyList[0].Name == null && this.customPropertyList[0].Value == null)
            {
                return;
            }

            CustomPropertyUtility.CheckNameRegulation(this.customPropertyList);

            foreach (var customProperty in this.customPropertyList)
            {
                // object.Equals on two boxed Guids compares their values. A list mixing targets,
                // such as entries for two different hosts, is rejected as a whole.
                if (!object.Equals(this.targetId, customProperty.TargetId))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "targetId"));
                }
            }

            using (var transaction = Cmdb.Default.GetTransaction())
            {
                // Only these three element types can be updated here. Any other type,
                // MachineProfile included, throws the target-not-found message.
                switch (this.targetType)
                {
                    case ElementType.ServerGroup:
                        var serverGroupDao = transaction.GetDao<ServerGroupDao>();
                        var serverGroup = serverGroupDao.Read(this.targetId);
                        if (serverGroup == null)
                        {
                            throw new ArgumentException(Resource.ArgumentExceptionMessageTargetNotFound);
                        }

                        this.targetName = serverGroup.Name;
                        break;

                    case ElementType.ServerDefinition:
                        var serverDefinitionDao = transaction.GetDao<ServerDefinitionDao>();
                        var serverDefinition = serverDefinitionDao.Read(this.targetId);
                        if (serverDefinition == null)
                        {
                            throw new ArgumentException(Resource.ArgumentExceptionMessageTargetNotFound);
                        }

                        this.targetName = serverDefinition.HostName;
                        break;

                    case ElementType.Machine:
                        var machineDao = transaction.GetDao<MachineDao>();
                        var machine = machineDao.Read(this.targetId);
                        if (machine == null)
                        {
                            throw new ArgumentException(Resource.ArgumentExceptionMessageTargetNotFound);
                        }

                        this.targetName = machine.Name;
                        break;

                    default:
                        throw new ArgumentException(Resource.ArgumentExceptionMessageTargetNotFound);
                }
            }
        }

        /// <summary>
        /// The invoke impl.
        /// </summary>
        ///
        /// <returns>
        /// A System.Object.
        /// </returns>
        ///
        protected override object InvokeImpl()
        {
            using (var transaction = Cmdb.Default.GetTransaction())
            {
                //Deleteしてから登録
                var customPropertyDao = transaction.GetDao<CustomPropertyDao>();
                // Deleting first leaves the stored set equal to the list's entries before the
                // first all-null one. Only the Local type is deleted, so properties of other types
                // stay on the target.
                customPropertyDao.DeleteByTarget(this.targetId, CustomPropertyType.Local);

                foreach (CustomProperty customProperty in this.customPropertyList)
                {
                    // This is break, not continue: an all-null entry ends the list and entries
                    // after it are never stored. For the list A, (null,null), B only A is created.
                    if (customProperty.Name == null && customProperty.Value == null)
                    {
                        break;
                    }

                    // Each stored entry is set to Local, matching the delete above, whatever type
                    // the caller sent; this changes the caller's objects.
                    customProperty.Type = CustomPropertyType.Local;
                    customPropertyDao.Create(customProperty);
                }

                // The delete and the creates are committed together only here, so an exception
                // earlier leaves Commit unreached.
                transaction.Commit();
            }

            this.InformationLog(EventHistoryLevel.Info, ActionLog.GetMessageWithTarget(EventData.EventHistory, Resource.TargetCustomTab, this.targetName, Resource.ActionUpdate));
            return null;
        }
    }
}
