/*
 * Returns machine profile settings from the tenant group of a target, excluding settings bound to
 * the target's own group. ValidateParameter rejects an empty target ID and any element type other
 * than ServerGroup or ServerDefinition. GetGroup turns the target into a server group: directly
 * for a group, or through the owning group for a server definition. That group drives the profile
 * enumeration.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;

namespace ZenvoNor.UniversalConnector
{
    using MachineProfileSetting = ZenvoNor.Model.MachineProfileSetting;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    /// <summary>
    /// Gets referencing machine profiles of a given specification.
    /// </summary>
    class EnumerateReferenceMachineProfileByTargetId
            : OperationContract<IEnumerable<MachineProfileSetting>>
    {

        /// <summary>
        /// Set by the constructor and checked in ValidateParameter, together with type; neither is
        /// stored in ParameterList.
        /// </summary>
        private Guid targetId = Guid.Empty;

        private ElementType type;

        /// <summary>
        /// Gets the authority information required to execute this operation.
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.ApplicationManager; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public EnumerateReferenceMachineProfileByTargetId(ElementType type, Guid targetId)
            : base()
        {

            this.type = type;
            this.targetId = targetId;
        }
        
        /// <summary>
        /// Validates the parameter used to execute this operation.
        /// </summary>
        /// <exception cref="System.ArgumentException">Thrown when targetId or type has invalid value.</exception>
        protected override void ValidateParameter()
        {

            // An empty target ID is rejected with ArgumentException here, before any lookup in
            // GetGroup.
            if (targetId == Guid.Empty)
            {
                throw new ArgumentException(
                    string.Format(Culture, Resource.ArgumentExceptionMessage, "targetId"));
           }

            // Only these two element types are valid; GetGroup's switch has no case for any other
            // type.
            if (type != ElementType.ServerGroup &&
                type != ElementType.ServerDefinition)
            {
                throw new ArgumentException(
                    string.Format(Culture, Resource.ArgumentExceptionMessage, "type"));
            }
        }

        /// <summary>
        /// Performs the actual operation of this operation contract.
        /// </summary>
        protected override IEnumerable<MachineProfileSetting> InvokeImpl()
        {

            List<MachineProfileSetting> list = new List<MachineProfileSetting>();

            using (Transaction session = Cmdb.Default.GetTransaction())
            {

                ZenvoNor.ConfigurationManagement.Dao.MachineProfileSetting dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.MachineProfileSetting>();

                ServerGroup serverGroup = GetGroup(session, targetId, type);
                foreach (MachineProfileSetting setting in dao.EnumerateProfileInTenantGroup(serverGroup))
                {
                    // Settings with no ServerGroup, or bound to a different group, are kept. Those
                    // bound to exactly the resolved group are excluded.
                    if (setting.ServerGroup == null 
                    || setting.ServerGroup.Identifier != serverGroup.Identifier)
                        list.Add(setting);
                }

            }

            return list;

        }

        /// <summary>
        /// Resolves the group for the target. A ServerGroup ID is read directly. A ServerDefinition
        /// ID is read first, and a missing definition throws; its owner group is then used.
        /// </summary>
        private ServerGroup GetGroup(Transaction session, Guid targetId, ElementType type)
        {

            ZenvoNor.ConfigurationManagement.Dao.ServerGroup serverGroupDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();

            ZenvoNor.ConfigurationManagement.Dao.ServerDefinition servDefDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();

            ServerGroup group = null;

            switch (type)
            {

                case ElementType.ServerGroup:
                    group = serverGroupDao.Read(targetId);
                    break;

                case ElementType.ServerDefinition:

                    ServerDefinition serverDefinition =
                        servDefDao.Read(targetId);
                    if (serverDefinition == null)
                    {
                        throw new ArgumentException(
                            string.Format(Resource.ArgumentExceptionMessageServerDefinitionNotFound));
                    }

                    group = serverGroupDao.GetOwner(serverDefinition);

                    break;

            }

            // Covers both an unknown group ID and a server definition that has no owner group.
            if (group == null)
            {
                throw new ArgumentException(
                    string.Format(Culture, Resource.ArgumentExceptionMessageGroupNotFound));
            }

            return group;
        }


    }
}
