/*
 * Reads one private VLAN by the ID given to the constructor and returns it as the DAO yields it,
 * with no not-found check or further processing.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Linq;
    using Model = ZenvoNor.Model;
    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    using CmdbReg = ZenvoNor.ConfigurationManagement;

    internal class QueryPrivateVlan:OperationContract<Model.PrivateVlan>
    {
        protected override UserAccountType Authority
        {
            get { return UserAccountType.ReadOnlyUser; }
        }
        /// <summary>
        /// This instance field holds the ParameterList key and is the only place the key name is
        /// defined.
        /// </summary>
        private string privateVlanKey = "privateVlanId";

        public QueryPrivateVlan(Guid privateVlanId)
        {
            this.ParameterList[privateVlanKey] = privateVlanId;
        }
        protected override Model.PrivateVlan InvokeImpl()
        {
            using (CmdbReg.Transaction session = CmdbReg.Cmdb.Default.GetTransaction())
            {
                //Gets the private vlan info from the database.
                Dao.PrivateVlan privateVlanDao = session.GetDao<Dao.PrivateVlan>();
                ZenvoNor.Model.PrivateVlan privateVlan = privateVlanDao.Read((Guid)this.ParameterList[privateVlanKey]);

                // The value is returned from inside the using block, so the transaction is
                // disposed after the value is taken.
                return privateVlan;
            }
        }

    }
}
