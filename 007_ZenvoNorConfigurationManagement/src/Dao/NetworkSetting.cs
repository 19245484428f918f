/*
 * Assembles and stores the network setting composite: one Network record with its VLAN
 * definitions, IP address pools, firewall settings, virtual tenant network setting and router
 * definitions, all reached through DAOs taken from the shared Transaction. Create writes the
 * network first and then each child, linked by the network's Identifier. Delete hands only the
 * network to the Network DAO. The two Enumerate overloads build composites lazily, either from a
 * server group's relation rows joined to networks or from every network, and fill each composite's
 * child lists with one DAO query per child kind. ExtendedParameterFlag decides whether network
 * rows from the group query are read with an extended parameter DAO.
 */
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.IO;

using ZenvoNor.Model;

using ZenvoNor.ConfigurationManagement.Adapter;


namespace ZenvoNor.ConfigurationManagement.Dao
{
    #region NetworkSetting

    /// <summary>
    /// TableAdapterクラス
    /// </summary>
    [HasAdapter(false)]
    public class NetworkSetting
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="session">Sessionオブジェクト</param>
        internal NetworkSetting(Transaction session)
        {
            // The transaction is held for the object's lifetime, and every DAO lookup and query in
            // this class goes through it.
            m_Session = session;
        }

        #endregion

        #region プロパティ

        private Transaction Session
        {
            get
            {
                return this.m_Session;
            }
        }

        /// <summary>
        /// [拡張パラメータ無常]フラグ allowNull : false DefaultValue : false
        /// </summary>
        public virtual bool ExtendedParameterFlag
        {
            // Backed by m_ExtendedParameterFlag, which starts false, so extended parameters stay
            // off until a caller sets this.
            get { return m_ExtendedParameterFlag; }
            set { m_ExtendedParameterFlag = value; }
        }

        /// <summary>
        /// 拡張パラメータ DAO
        /// </summary>
        public ExtendedParameter ExtendedParameterDao
        {
            get
            {
                // When the flag is off this returns null instead of a DAO, and EnumerateByGroup
                // passes that null straight to ModelReader.Network.
                if (ExtendedParameterFlag == false)
                {
                    return null;
                }
                // A DAO is requested from the session on every get; nothing is cached in this
                // object.
                return this.Session.GetDao<ExtendedParameter>();
            }
        }

        #endregion

        #region データソース編集メソッド

        /// <summary>
        /// データの削除を行います。
        /// </summary>
        /// <param name="model">ネットワーク設定モデル</param>
        public void Delete(ZenvoNor.Model.NetworkSetting model)
        {
            // Both the model and its Network must be non-null, and both are checked before any DAO
            // is fetched.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            Utility.ThrowNullException(Utility.GetMethodName(), model.Network, "model.Network");

            try
            {
                // Only model.Network is passed on; this method hands none of the VLAN, pool,
                // firewall, tenant or router entries of the model to any DAO.
                Network dao = this.Session.GetDao<Network>();
                dao.Delete(model.Network);
            }
            catch (SqlException ex)
            {
                // SQL Server errors are rethrown as DataAccessException with the method name, the
                // SQL error number and message, and the original exception attached.
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message);
            }
        }

        /// <summary>
        /// データの生成を行います。
        /// </summary>
        /// <param name="model">ネットワーク設定モデル</param>
        public void Create(ZenvoNor.Model.NetworkSetting model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            Utility.ThrowNullException(Utility.GetMethodName(), model.Network, "model.Network");

            try
            {
                // The network row is created before any child, and model.Network.Identifier is
                // read only afterwards, so each child carries the value the network has after its
                // own create.
                Network dao = this.Session.GetDao<Network>();
                dao.Create(model.Network);

                VlanDefinition vlanDefinitionDao = this.Session.GetDao<VlanDefinition>();
                // A null child collection is skipped, and an empty one creates nothing.
                if (model.VlanDefinitions != null)
                {
                    foreach (var vlanDefinition in model.VlanDefinitions)
                    {
                        // NetworkId is overwritten on the caller's own objects, so any earlier
                        // value is replaced by the parent network's Identifier.
                        vlanDefinition.NetworkId = model.Network.Identifier;

                        vlanDefinitionDao.Create(vlanDefinition);
                    }
                }

                IpAddressPool ipAddressPoolDao = this.Session.GetDao<IpAddressPool>();
                if (model.IpAddressPools != null)
                {
                    foreach (var ipAddressPool in model.IpAddressPools)
                    {
                        ipAddressPool.NetworkId = model.Network.Identifier;

                        ipAddressPoolDao.Create(ipAddressPool);
                    }
                }

                FirewallSetting firewallSettingDao = this.Session.GetDao<FirewallSetting>();
                if (model.FirewallSettings != null)
                {
                    foreach (var firewallSetting in model.FirewallSettings)
                    {
                        firewallSetting.NetworkId = model.Network.Identifier;

                        firewallSettingDao.Create(firewallSetting);
                    }
                }

                VirtualTenantNetworkSetting virtualTenantNetworkSettingDao = this.Session.GetDao<VirtualTenantNetworkSetting>();
                // The tenant setting is written only when it is present and its ControllerName is
                // non-empty; one with a null or empty ControllerName is left out without any
                // error.
                if (model.VirtualTenantNetworkSetting != null && !string.IsNullOrEmpty(model.VirtualTenantNetworkSetting.ControllerName))
                {
                    model.VirtualTenantNetworkSetting.NetworkId = model.Network.Identifier;

                    virtualTenantNetworkSettingDao.Create(model.VirtualTenantNetworkSetting);
                }

                RouterDefinition routerDefinitionDao = this.Session.GetDao<RouterDefinition>();
                if (model.RouterDefinitions != null)
                {
                    foreach (var routerDefinition in model.RouterDefinitions)
                    {
                        // Router definitions link through ParentId rather than NetworkId, matching
                        // the EnumerateByParentId call that reads them back.
                        routerDefinition.ParentId = model.Network.Identifier;

                        routerDefinitionDao.Create(routerDefinition);
                    }
                }

            }
            catch (SqlException ex)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message);
            }
        }
        #endregion

        #region 複合モデル／列挙メソッド

        /// <summary>
        /// サーバグループの複合モデル(ネットワーク設定)を列挙します。
        /// </summary>
        /// <param name="model">サーバグループモデル</param>
        /// <returns>複合モデルオブジェクト列挙</returns>
        public IEnumerable<ZenvoNor.Model.NetworkSetting> Enumerate(ZenvoNor.Model.ServerGroup model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            try
            {
                // EnumerateByGroup is an iterator, so its SQL runs only when the caller enumerates
                // the result, after this method has returned and outside this try block.
                return EnumerateByGroup(model);
            }
            catch (SqlException ex)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message);
            }
        }

        /// <summary>
        /// ネットワーク設定を列挙します。
        /// </summary>
        /// <returns>複合モデルオブジェクト列挙</returns>
        public IEnumerable<ZenvoNor.Model.NetworkSetting> Enumerate()
        {
            try
            {
                // EnumerateModel is also an iterator, so its DAO calls happen during the caller's
                // enumeration, not inside this try block.
                return EnumerateModel();
            }
            catch (SqlException ex)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message);
            }
        }

        /// <summary>
        /// サーバグループの複合モデル(ネットワーク設定)を列挙します。
        /// </summary>
        /// <param name="model">サーバグループモデル</param>
        /// <returns>複合モデルオブジェクト列挙</returns>
        private IEnumerable<ZenvoNor.Model.NetworkSetting> EnumerateByGroup(ZenvoNor.Model.ServerGroup model)
        {
            Network networkDao = this.Session.GetDao<Network>();
            // The child DAOs are fetched once, before the first row, and reused for every network
            // row.
            VlanDefinition vlanDefinitionDao = this.Session.GetDao<VlanDefinition>();
            IpAddressPool ipAddressPoolDao = this.Session.GetDao<IpAddressPool>();
            FirewallSetting firewallSettingDao = this.Session.GetDao<FirewallSetting>();
            VirtualTenantNetworkSetting virtualTenantNetworkSetting = this.Session.GetDao<VirtualTenantNetworkSetting>();
            RouterDefinition routerDefinitionDao = this.Session.GetDao<RouterDefinition>();

            SqlCommand query = Utility.CreateQuery(this.Session);

            StringBuilder builder = new StringBuilder();
            // NicNumber and TagType come first, at ordinals 0 and 1, ahead of the TBL_Network
            // columns, and the positional reads below depend on that order. Rows are limited to
            // relations of the given group and sorted by NicNumber, so a group related to networks
            // on NIC 1 and NIC 0 yields the NIC 0 composite first.
            builder.AppendFormat("SELECT TBL_GroupRelation.NicNumber, TBL_GroupRelation.TagType, TBL_Network.* ");
            builder.AppendFormat("FROM TBL_GroupRelation INNER JOIN ");
            builder.AppendFormat("TBL_Network ON TBL_GroupRelation.TargetId = TBL_Network.Identifier ");
            builder.AppendFormat("AND TBL_GroupRelation.GroupId = @GroupId ");
            builder.AppendFormat("ORDER BY TBL_GroupRelation.NicNumber");
            query.CommandText = builder.ToString();
            // The group identifier is bound as a parameter, not formatted into the command text.
            query.Parameters.AddWithValue("@GroupId", model.Identifier);

            // The reader stays open across yields and is disposed when enumeration ends or the
            // caller disposes the enumerator early.
            using (SqlDataReader reader = Utility.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    ZenvoNor.Model.NetworkSetting networkSettingModel = new ZenvoNor.Model.NetworkSetting();

                    // A NULL NicNumber or TagType leaves the new model's own initial value for
                    // that property.
                    if (!reader.IsDBNull(0))
                    {
                        networkSettingModel.NicNumber = reader.GetInt32(0);
                    }
                    if (!reader.IsDBNull(1))
                    {
                        networkSettingModel.TagType = reader.GetBoolean(1);
                    }

                    // ModelReader.Network builds the network from the current row, receiving null
                    // as its extended parameter DAO whenever ExtendedParameterFlag is false.
                    networkSettingModel.Network = ModelReader.Network(reader, this.ExtendedParameterDao);


                    // The code adds to the child lists without creating them, so the
                    // NetworkSetting model must provide them; each list is filled by a separate
                    // DAO query made while this reader is still on the current row.
                    foreach (var vlanDefinition in vlanDefinitionDao.Enumerate(networkSettingModel.Network))
                    {
                        networkSettingModel.VlanDefinitions.Add(vlanDefinition);
                    }

                    foreach (var ipAddressPool in ipAddressPoolDao.Enumerate(networkSettingModel.Network))
                    {
                        networkSettingModel.IpAddressPools.Add(ipAddressPool);
                    }

                    foreach (var firewallSetting in firewallSettingDao.Enumerate(networkSettingModel.Network))
                    {
                        networkSettingModel.FirewallSettings.Add(firewallSetting);
                    }

                    // The tenant setting is a single value from Read, not a list.
                    networkSettingModel.VirtualTenantNetworkSetting = virtualTenantNetworkSetting.Read(networkSettingModel.Network);

                    foreach (var routerDefinition in routerDefinitionDao.EnumerateByParentId(networkSettingModel.Network.Identifier))
                    {
                        networkSettingModel.RouterDefinitions.Add(routerDefinition);
                    }

                    // Each composite is yielded as soon as its row and children are read, so a
                    // caller that stops early never reads the remaining rows.
                    yield return networkSettingModel;
                }
            }

        }

        /// <summary>
        /// ネットワーク設定を列挙します。
        /// </summary>
        /// <returns>複合モデルオブジェクト列挙</returns>
        private IEnumerable<ZenvoNor.Model.NetworkSetting> EnumerateModel()
        {
            Network networkDao = this.Session.GetDao<Network>();
            VlanDefinition vlanDefinitionDao = this.Session.GetDao<VlanDefinition>();
            IpAddressPool ipAddressPoolDao = this.Session.GetDao<IpAddressPool>();
            FirewallSetting firewallSettingDao = this.Session.GetDao<FirewallSetting>();
            VirtualTenantNetworkSetting virtualTenantNetworkSetting = this.Session.GetDao<VirtualTenantNetworkSetting>();
            RouterDefinition routerDefinitionDao = this.Session.GetDao<RouterDefinition>();

            // Networks come from the Network DAO's own Enumerate rather than a group relation, so
            // NicNumber and TagType stay at the model's initial values.
            foreach (var network in networkDao.Enumerate())
            {
                ZenvoNor.Model.NetworkSetting networkSettingModel = new ZenvoNor.Model.NetworkSetting();

                networkSettingModel.Network = network;

                // Children are loaded as in EnumerateByGroup: for each network, three list
                // queries, one Read and one router query before the composite is yielded.
                foreach (var model in vlanDefinitionDao.Enumerate(networkSettingModel.Network))
                {
                    networkSettingModel.VlanDefinitions.Add(model);
                }

                foreach (var model in ipAddressPoolDao.Enumerate(networkSettingModel.Network))
                {
                    networkSettingModel.IpAddressPools.Add(model);
                }

                foreach (var model in firewallSettingDao.Enumerate(networkSettingModel.Network))
                {
                    networkSettingModel.FirewallSettings.Add(model);
                }

                networkSettingModel.VirtualTenantNetworkSetting = virtualTenantNetworkSetting.Read(networkSettingModel.Network);

                foreach (var model in routerDefinitionDao.EnumerateByParentId(networkSettingModel.Network.Identifier))
                {
                    networkSettingModel.RouterDefinitions.Add(model);
                }

                yield return networkSettingModel;
            }
        }
        #endregion

        #region メンバ変数
        /// <summary>
        /// Set once by the constructor and not reassigned anywhere in this class.
        /// </summary>
        private Transaction m_Session;

        //拡張パラメータ dao
        protected bool m_ExtendedParameterFlag;
        #endregion
    }

    #endregion
}
