/*
 * Reads rows of the VIEW_NetworkTopology view into NetworkTopology models that carry physical
 * switch, device port, machine, virtual switch, port group and VM columns. The public methods
 * differ only in their WHERE clause: no filter, or a match on the physical switch, machine or VM
 * identifier. Each passes its SQL to CommandExecute, which runs it through the session, maps every
 * row with ReaderToTopologyTarget and keeps only rows with a non-empty PhysicalSwitchId.
 * CommandExecute builds the full list before returning, so the query runs inside each public
 * method's try block and its SqlException surfaces there as DataAccessException.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Data;
using System.Data.SqlClient;

using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    #region NetworkTopology
    /// <summary>
    /// VIEW_NetworkTopology ビュー TableAdapterクラス
    /// </summary>
    [IgnoreNoDeleteData(true)]
    [HasAdapter(false)]
    public class NetworkTopology
    {
        /// <summary>
        /// Set by the constructor through the private Session property; every command created here
        /// takes it from that property.
        /// </summary>
        Transaction dbSession;

        #region Public / Internal メソッド
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="session">Sessionオブジェクト</param>
        internal NetworkTopology(Transaction session)
        {
            this.Session = session;
        }
        #endregion

        #region Private メソッド

        private Transaction Session
        {
            get
            {
                return this.dbSession;
            }
            set
            {
                this.dbSession = value;
            }
        }
        
        #endregion

        #region 検索メソッド

        /// <summary>
        /// ネットワークトポロジモデルを列挙します。
        /// </summary>
        /// <returns>ネットワークトポロジモデルオブジェクト列挙</returns>
        public IEnumerable<ZenvoNor.Model.NetworkTopology> Enumerate()
        {
            try
            {
                // No filter here: every view row is read, and CommandExecute still drops rows with
                // an empty PhysicalSwitchId.
                string commandText = "SELECT * FROM VIEW_NetworkTopology";

                return CommandExecute(commandText);
            }
            catch (SqlException ex)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message);
            }
        }

        /// <summary>
        /// ネットワークデバイスのネットワークトポロジモデルを列挙します。
        /// </summary>
        /// <param name="model">ネットワークデバイスモデル</param>
        /// <returns>ネットワークトポロジモデルオブジェクト列挙</returns>
        public IEnumerable<ZenvoNor.Model.NetworkTopology> EnumerateByNetworDevice(ZenvoNor.Model.NetworkDevice model)
        {
            try
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // The device's Identifier is compared with PhysicalSwitchId and is bound as a
                // parameter, not placed in the text.
                string commandText = "SELECT * FROM VIEW_NetworkTopology WHERE ( PhysicalSwitchId = @Identifier )";

                return CommandExecute(commandText, new SqlParameter("@Identifier", model.Identifier));
            }
            catch (SqlException ex)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message);
            }
        }

        /// <summary>
        /// サーバマシンのネットワークトポロジモデルを列挙します。
        /// </summary>
        /// <param name="model">サーバマシンモデル</param>
        /// <returns>ネットワークトポロジモデルオブジェクト列挙</returns>
        public IEnumerable<ZenvoNor.Model.NetworkTopology> EnumerateByServerMachine(ZenvoNor.Model.Machine model)
        {
            try
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // Filters on MachineId; matching rows are still dropped by CommandExecute if their
                // PhysicalSwitchId is empty.
                string commandText = "SELECT * FROM VIEW_NetworkTopology WHERE ( MachineId = @Identifier )";

                return CommandExecute(commandText, new SqlParameter("@Identifier", model.Identifier));
            }
            catch (SqlException ex)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message);
            }
        }

        /// <summary>
        /// 仮想マシンのネットワークトポロジモデルを列挙します。
        /// </summary>
        /// <param name="model">仮想マシンモデル</param>
        /// <returns>ネットワークトポロジモデルオブジェクト列挙</returns>
        public IEnumerable<ZenvoNor.Model.NetworkTopology> EnumerateByVirtualMachine(ZenvoNor.Model.Machine model)
        {
            try
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // Filters on VmId, under the same PhysicalSwitchId rule as the other filters.
                string commandText = "SELECT * FROM VIEW_NetworkTopology WHERE ( VmId = @Identifier )";

                return CommandExecute(commandText, new SqlParameter("@Identifier", model.Identifier));
            }
            catch (SqlException ex)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message);
            }
        }

        /// <summary>
        /// SQLコマンドを実行する
        /// </summary>
        private List<ZenvoNor.Model.NetworkTopology> CommandExecute(string sqlCommand, params SqlParameter[] parameters)
        {
            // The whole result is gathered into this list, so the reader and command are closed
            // before the caller sees any data.
            List<ZenvoNor.Model.NetworkTopology> list = new List<ZenvoNor.Model.NetworkTopology>();

            using (SqlCommand query = Utility.CreateQuery(this.Session))
            {
                query.CommandText = sqlCommand;
                // Enumerate passes no parameters; each filtered method passes a single
                // @Identifier.
                query.Parameters.AddRange(parameters);

                using (SqlDataReader reader = Utility.ExecuteReader(query))
                {

                    while (reader.Read())
                    {
                        ZenvoNor.Model.NetworkTopology model = ReaderToTopologyTarget(reader);

                        // Rows whose PhysicalSwitchId equals Guid.Empty are dropped; when the
                        // column is NULL the model keeps its initial value, and that value is
                        // compared the same way.
                        if (model.PhysicalSwitchId != Guid.Empty)
                        {
                            list.Add(model);
                        }
                    }
                    reader.Close();
                }
            }

            return list;
        }

        /// <summary>
        /// SQLReader からモデルを作成する
        /// </summary>
        private ZenvoNor.Model.NetworkTopology ReaderToTopologyTarget(SqlDataReader reader)
        {
            // Each column is found by name with GetOrdinal, so the view's column order does not
            // matter, but a column missing from the view makes GetOrdinal throw
            // IndexOutOfRangeException.
            ZenvoNor.Model.NetworkTopology model = new ZenvoNor.Model.NetworkTopology();

            int index = 0;

            index = reader.GetOrdinal("PhysicalSwitchId");
            // A NULL column is skipped and its property keeps the model's initial value; every
            // column below follows this rule.
            if (reader.IsDBNull(index) == false)
            {
                model.PhysicalSwitchId = reader.GetGuid(index);
            }

            index = reader.GetOrdinal("PhysicalSwitchName");
            if (reader.IsDBNull(index) == false)
            {
                model.PhysicalSwitchName = reader.GetString(index);
            }

            index = reader.GetOrdinal("PhysicalSwitchType");
            if (reader.IsDBNull(index) == false)
            {
                // Integer columns are cast straight to enums with no range check, so a stored
                // number with no named member still comes through as that number.
                model.PhysicalSwitchType = (NetworkDeviceType)reader.GetInt32(index);
            }

            index = reader.GetOrdinal("PhysicalSwitchManagedStatus");
            if (reader.IsDBNull(index) == false)
            {
                model.PhysicalSwitchManagedStatus = (ManagedStatus)reader.GetInt32(index);
            }

            index = reader.GetOrdinal("DevicePortId");
            if (reader.IsDBNull(index) == false)
            {
                model.DevicePortId = reader.GetGuid(index);
            }

            // The column name is spelled DevivcePortName and must match the view's column exactly.
            index = reader.GetOrdinal("DevivcePortName");
            if (reader.IsDBNull(index) == false)
            {
                model.DevivcePortName = reader.GetString(index);
            }

            index = reader.GetOrdinal("NicIndex");
            if (reader.IsDBNull(index) == false)
            {
                model.NicIndex = reader.GetString(index);
            }

            index = reader.GetOrdinal("MacAddress");
            if (reader.IsDBNull(index) == false)
            {
                model.MacAddress = reader.GetString(index);
            }

            index = reader.GetOrdinal("MachineId");
            if (reader.IsDBNull(index) == false)
            {
                model.MachineId = reader.GetGuid(index);
            }

            index = reader.GetOrdinal("MachineName");
            if (reader.IsDBNull(index) == false)
            {
                model.MachineName = reader.GetString(index);
            }

            index = reader.GetOrdinal("MachineType");
            if (reader.IsDBNull(index) == false)
            {
                model.MachineType = (MachineType)reader.GetInt32(index);
            }

            index = reader.GetOrdinal("MachineSubType");
            if (reader.IsDBNull(index) == false)
            {
                model.MachineSubType = (MachineSubType)reader.GetInt32(index);
            }

            // The view's unprefixed ManagedStatus and ManagedSubStatus columns fill the machine
            // status properties; the VM has its own Vm-prefixed status columns further down.
            index = reader.GetOrdinal("ManagedStatus");
            if (reader.IsDBNull(index) == false)
            {
                model.MachineManagedStatus = (ManagedStatus)reader.GetInt32(index);
            }

            index = reader.GetOrdinal("ManagedSubStatus");
            if (reader.IsDBNull(index) == false)
            {
                model.MachineManagedSubStatus = (ManagedSubStatus)reader.GetInt32(index);
            }

            index = reader.GetOrdinal("VirtualSwitchId");
            if (reader.IsDBNull(index) == false)
            {
                model.VirtualSwitchId = reader.GetGuid(index);
            }

            index = reader.GetOrdinal("VirtualSwitchName");
            if (reader.IsDBNull(index) == false)
            {
                model.VirtualSwitchName = reader.GetString(index);
            }

            index = reader.GetOrdinal("VirtualSwitchType");
            if (reader.IsDBNull(index) == false)
            {
                model.VirtualSwitchType = (NetworkDeviceType)reader.GetInt32(index);
            }

            index = reader.GetOrdinal("PortGroupId");
            if (reader.IsDBNull(index) == false)
            {
                model.PortGroupId = reader.GetGuid(index);
            }

            index = reader.GetOrdinal("PortGroupName");
            if (reader.IsDBNull(index) == false)
            {
                model.PortGroupName = reader.GetString(index);
            }

            index = reader.GetOrdinal("PortGroupType");
            if (reader.IsDBNull(index) == false)
            {
                model.PortGroupType = (VlanType)reader.GetInt32(index);
            }

            index = reader.GetOrdinal("VirtualNicIndex");
            if (reader.IsDBNull(index) == false)
            {
                model.VirtualNicIndex = reader.GetString(index);
            }

            index = reader.GetOrdinal("VirtualMacAddress");
            if (reader.IsDBNull(index) == false)
            {
                model.VirtualMacAddress = reader.GetString(index);
            }

            index = reader.GetOrdinal("VmId");
            if (reader.IsDBNull(index) == false)
            {
                model.VmId = reader.GetGuid(index);
            }

            index = reader.GetOrdinal("VmName");
            if (reader.IsDBNull(index) == false)
            {
                model.VmName = reader.GetString(index);
            }

            index = reader.GetOrdinal("VmType");
            if (reader.IsDBNull(index) == false)
            {
                model.VmType = (MachineType)reader.GetInt32(index);
            }

            index = reader.GetOrdinal("VmSubType");
            if (reader.IsDBNull(index) == false)
            {
                model.VmSubType = (MachineSubType)reader.GetInt32(index);
            }

            index = reader.GetOrdinal("VmManagedStatus");
            if (reader.IsDBNull(index) == false)
            {
                model.VmManagedStatus = (ManagedStatus)reader.GetInt32(index);
            }

            index = reader.GetOrdinal("VmManagedSubStatus");
            if (reader.IsDBNull(index) == false)
            {
                model.VmManagedSubStatus = (ManagedSubStatus)reader.GetInt32(index);
            }

            return model;
        }
        #endregion
    }

    #endregion
}
