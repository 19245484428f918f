using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>Get IDENTIFIER in the specified restriction group and action to refer to class</summary>
    internal class GetRestrictionGroupById : OperationContract<RestrictionGroup>
    {
        /// <summary>Group IDENTIFIER parameters</summary>
        private const string groupIdParamKey = "groupId";

        /// <summary>Authority</summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }

        /// <summary>Constructor</summary>
        /// <param name="restGroupId">Restriction Group IDENTIFIER</param>
        public GetRestrictionGroupById(Guid restGroupId)
        {
            this.ParameterList[groupIdParamKey] = restGroupId;
        }

        /// <summary>Acquire restriction group due to be specified in the parameter IDENTIFIER</summary>
        /// <returns>Restriction group</returns>
        protected override RestrictionGroup InvokeImpl()
        {
            Guid groupId = (Guid)this.ParameterList[groupIdParamKey];

            RestrictionGroup restGroup;
            // The transaction only scopes the read and is never committed.
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                Dao.RestrictionGroup rgDao = t.GetDao<Dao.RestrictionGroup>();
                // Returns whatever Read gives for an unknown identifier; no not-found check is
                // made here.
                restGroup = rgDao.Read(groupId);
            }
            return restGroup;
        }
    }
}
