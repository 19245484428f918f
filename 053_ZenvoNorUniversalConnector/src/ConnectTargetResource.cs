using System;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;


namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// The connect to target resource class.
    /// </summary>
    internal class ConnectTargetResource : OperationContract<String>
    {
        /// <summary>
        /// The customobject_id key.
        /// </summary>
        private const String KEY_CUSTOMOBJECT_ID = "customObjectId";
        /// <summary>
        /// The resoucee_id key.
        /// </summary>
        private const String KEY_RESOUECE_ID = "resourceId";
        /// <summary>
        /// The resource type.
        /// </summary>
        private ElementType TargetType;
        /// <summary>
        /// The connection direction.
        /// </summary>
        private ObjectDirection Direction;

        /// <summary>
        /// Only operator accounts may run this operation.
        /// </summary>
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.Operators;
            }
        }

        /// <summary>
        /// Enables event recording, which InvokeImpl uses through InformationLog after the commit.
        /// </summary>
        protected override bool UseEvent
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// The Constructor
        /// </summary>
        /// <param name="customObjectId">The custom object id.</param>
        /// <param name="resourceId">The resource id.</param>
        /// <param name="type">The resource type.</param>
        /// <param name="direction">The connection direction.</param>
        public ConnectTargetResource(Guid customObjectId, Guid resourceId, ElementType type, ObjectDirection direction)
        {
            // Add variable.
            ParameterList[KEY_CUSTOMOBJECT_ID] = customObjectId;
            // Stored beside the custom object id so InvokeImpl reads both from ParameterList; type
            // and direction are kept in fields instead.
            ParameterList[KEY_RESOUECE_ID] = resourceId;
            this.TargetType = type;
            this.Direction = direction;
        }


        /// <summary>
        /// The Validate input paraeter override method.
        /// </summary>
        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            // Check the parameter.
            if (this.TargetType == ElementType.Unknown)
            {
                // Unknown is rejected before InvokeImpl runs, so the type checks there can assume
                // a concrete element type.
                throw new ArgumentException(String.Format(Resource.ArgumentExceptionMessage, TargetType));
            }
        }


        /// <summary>
        /// The ConnectTargetResource returns a nothing.
        /// </summary>
        /// <returns>Returns a nothing.</returns>
        protected override String InvokeImpl()
        {
            Guid customObjectId = (Guid)ParameterList[KEY_CUSTOMOBJECT_ID];
            Guid resourceId = (Guid)ParameterList[KEY_RESOUECE_ID];
            // Initialised outside the lock because both names are still needed for the event log
            // written after the session is disposed.
            String customObjectName = String.Empty;
            String resourceName = String.Empty;

            // The type-level lock serialises every connect within this process, so the duplicate
            // check below and the insert cannot interleave between two callers.
            lock (typeof(UniversalConnectorServer))
            {
                // Gets the transaction.
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    // Checks the existence of custom object.
                    customObjectName = CustomObjectUtility.GetCustomObjectName(session, customObjectId);
                    // A null or empty name is taken to mean the custom object does not exist.
                    if (string.IsNullOrEmpty(customObjectName))
                    {
                        Logger.DebugLogging(DLevel.Error, string.Format("Target is not found. GUID={0} Type={1}", customObjectId, ElementType.CustomObject));
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageTargetNotFound));
                    }

                    // Checks the existence of connection target.
                    Dao.BatchCollector batch = session.GetDao<Dao.BatchCollector>();
                    // The result is dynamic, so members like Name and Identifier are resolved at
                    // run time and the shape depends on TargetType.
                    dynamic target = batch.GetTargetModel(resourceId, TargetType);
                    if (target == null)
                    {
                        Logger.DebugLogging(DLevel.Error, string.Format("Target is not found. GUID={0} Type={1}", resourceId, TargetType));
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageTargetNotFound));
                    }

                    // Check target.
                    this.CheckAvailableType(target);

                    // Gets the resource name.
                    resourceName = target.Name;

                    // Compares the GUID of Custom Object and connection target.
                    if (this.IsSameConnectionTarget(session, customObjectId, target))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSame, Resource.TargetDevice));
                    }

                    // Check the connection relation.
                    var coRelationDao = session.GetDao<Dao.CustomObjectRelation>();
                    // The relation is looked up in both orders, so an existing link in either
                    // direction counts as a duplicate and blocks a reverse link.
                    var read1 = coRelationDao.Read(customObjectId, resourceId);
                    var read2 = coRelationDao.Read(resourceId, customObjectId);
                    // Both reads and the insert run in the same session; throwing here leaves the
                    // session uncommitted, so nothing is stored.
                    if (read1 != null || read2 != null)
                    {
                        throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotUnique));
                    }
                    // The connection with Custom Object.
                    coRelationDao.Connect(customObjectId, resourceId, Direction, TargetType);

                    // Commit session.
                    session.Commit();

                    // Logged only after Commit has returned, so this trace marks a stored link.
                    Logger.DebugLogging(DLevel.Trace, String.Format(CultureInfo.CurrentCulture, "ConnectTargetResource {0} : {1}", customObjectName, resourceId));
                }    // end of using
            }    // end of lock

            // Output event log
            InformationLog(EventHistoryLevel.Normal, ActionLog.GetMessageWithStatus(EventData.EventHistory, Resource.TargetDevice, customObjectName, resourceName, Resource.ActionConnect));

            // Nothing to return.
            return null;
        }

        /// <summary>
        /// Check target.
        /// </summary>
        /// <param name="target">The target object.</param>
        private void CheckAvailableType(dynamic target)
        {
            // Check resource.
            switch (this.TargetType)
            {
                case ElementType.NetworkDevice:
                    {
                        // Only administration.
                        NetworkDevice networkDevice = target as NetworkDevice;
                        // A network device is accepted only when its type is Manage; any other
                        // device, or a model that is not a NetworkDevice, is reported as not found
                        // rather than as the wrong type.
                        if (networkDevice == null || networkDevice.Type != NetworkDeviceType.Manage)
                        {
                            Logger.DebugLogging(DLevel.Error, string.Format("Target is not found. GUID={0} Type={1}", target.Identifier, TargetType));
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageTargetNotFound));
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Compares the GUID of Custom Object and connection target.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="coId">The Custom Object GUID.</param>
        /// <param name="target">The connection target.</param>
        /// <returns>If the same GUID then true.</returns>
        private bool IsSameConnectionTarget(Transaction session, Guid coId, dynamic target)
        {
            //Compares the GUID of Custom Object and connection target.
            if ((this.TargetType != ElementType.CustomObject)
                && (this.TargetType != ElementType.CustomObjectNode))
            {
                // Only custom objects and their nodes can clash with the source custom object; any
                // other target type is never a self-link.
                return false;
            }

            // Validate uniquness.
            if (Guid.Equals(coId, target.Identifier))
            {
                // A direct self-link: the target is the custom object itself.
                return true;
            }
            // Check the following.
            if (this.TargetType == ElementType.CustomObject)
            {
                // Check the node.
                return IsSameConnectionNode(session, coId, target);
            }
            else if (this.TargetType == ElementType.CustomObjectNode)
            {
                // Check the custom object.
                return IsSameConnectionCustomObject(session, coId, target);
            }

            // Result
            return false;
        }

        /// <summary>
        /// Check the node.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="coId">The Custom Object GUID.</param>
        /// <param name="target">The connection target.</param>
        /// <returns>If the same GUID then true.</returns>
        private static bool IsSameConnectionNode(Transaction session, Guid coId, dynamic target)
        {
            // Check the node between the parent.
            // Gets all node.
            var coNodeDao = session.GetDao<Dao.CustomObjectNode>();
            // If the target is not a CustomObject, chkTarget is null and is passed to Enumerate as
            // it stands.
            CustomObject chkTarget = target as CustomObject;
            // Returns true when the source custom object appears among the nodes of the target
            // custom object.
            foreach (CustomObjectNode node in coNodeDao.Enumerate(chkTarget))
            {
                if (coId.Equals(node.Identifier))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check the custom object.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="coId">The Custom Object GUID.</param>
        /// <param name="target">The connection target.</param>
        /// <returns>If the same GUID then true.</returns>
        private bool IsSameConnectionCustomObject(Transaction session, Guid coId, dynamic target)
        {
            // Check the custom node between the parent.
            // Get parent custom object.
            var coDao = session.GetDao<Dao.CustomObject>();
            // The parent of the target node is read so that linking a node to its own parent
            // custom object counts as a self-link.
            CustomObjectNode chkTarget = target as CustomObjectNode;
            // Get parent custom object.
            CustomObject parentCo = coDao.Read(chkTarget.ParentId);
            // Check same identifier.
            if (parentCo != null && coId.Equals(parentCo.Identifier))
            {
                // The source custom object is the direct parent of the target node.
                return true;
            }
            // Check the connection target to a custom object node.
            return IsSameConnectionNode(session, coId, parentCo);
        }
    }
}
