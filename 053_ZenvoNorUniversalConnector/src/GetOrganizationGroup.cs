/*
 * Returns the top-level group above a given group if that top group has Organization subtype,
 * otherwise null. A missing group throws an ArgumentException instead, so callers can tell "no
 * organization" (null) apart from an unknown id (exception).
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    [SuppressMessage("Microsoft.Usage", "CA1812:AvoidUninstantiatedInternalClasses",
        Justification = "Instanciated in reflection.")]
    internal class GetOrganizationGroup : OperationContract<ServerGroup>
    {
        #region Const

        private const string groupIdKey = "groupId";

        #endregion


        #region OperationContract abstract implementation

        protected override UserAccountType Authority
        {
            get { return UserAccountType.GroupUser; }
        }

        #endregion


        #region Private

        private Guid groupId = Guid.Empty;

        #endregion


        #region Constructor

        public GetOrganizationGroup(Guid groupId)
        {
            // The id is stored in the field and also recorded in ParameterList under "groupId".
            ParameterList[groupIdKey] = this.groupId = groupId;
        }

        #endregion


        #region OperationContract extender

        protected override ServerGroup InvokeImpl()
        {
            ServerGroup result = null;
            using (Transaction myscope = Cmdb.Default.GetTransaction())
            {
                Dao.ServerGroup groupDao = myscope.GetDao<Dao.ServerGroup>();

                ServerGroup serverGroup = groupDao.Read(groupId);

                // Group is not exist
                if (serverGroup == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                                              Resource.ArgumentExceptionMessageGroupNotFound));
                }

                // ReadTop gives the top-level group for the one that was read; the subtype test
                // below decides whether it is returned.
                result = groupDao.ReadTop(serverGroup);

                // specified other type
                if (result == null || result.SubType != ServerGroupSubType.Organization)
                {
                    // Returns null both when there is no top group and when its subtype is not
                    // Organization; neither case throws.
                    return null;
                }
            }
            return result;
        }

        #endregion
    }
}
