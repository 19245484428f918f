/*
 * Builds one model object from the current row of an open SqlDataReader, with one static factory
 * per model type. Each factory creates a new instance and calls SetIgnoreDiff(true). It then
 * copies every named column whose value is not NULL into the matching property, passes the
 * instance to the optional ExtendedParameter DAO's Enumerate, calls SetIgnoreDiff(false) and
 * returns it. The caller must already have moved the reader onto a row; no factory calls Read,
 * moves the reader or closes it. Columns are found by name, so every column a factory asks for
 * must be in the result set.
 */
using System;
using System.Data.SqlClient;
using System.Net;

using ZenvoNor.Model;
using ExtendedParameter = ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter;

namespace ZenvoNor.ConfigurationManagement.Adapter
{
    /// <summary>
    /// モデルリーダーを表現するクラスです。
    /// </summary>
    internal partial class ModelReader
    {
        /// <summary>
        /// DataReader情報格納エリアに格納された情報からManagerインスタンスを作成します。
        /// </summary>
        /// <param name="reader">Managerインスタンスの値取得元のDataReader</param>
        /// <param name="epDao">拡張プロパティー情報作成クラス</param>
        /// <returns>Managerインスタンス</returns>
        internal static Manager Manager(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Each call starts from a new instance. A property whose column is NULL is never
            // assigned, so it keeps whatever value the Manager constructor gave it instead of
            // being cleared.
            Manager manager = new Manager();
            // The flag is switched on before any property is written and switched off only just
            // before returning. So every assignment below, and any made inside epDao.Enumerate,
            // happens while SetIgnoreDiff(true) is in effect. If a read or conversion throws
            // partway, the reset is never reached, but the half-filled instance is never returned
            // either.
            manager.SetIgnoreDiff(true);

            // One ordinal variable is reused for every column. The starting 0 is never read,
            // because the first GetOrdinal call overwrites it.
            int ordinal = 0;

            // GetOrdinal looks the column up by name for each row, so the column order in the
            // SELECT does not matter. An absent column name throws IndexOutOfRangeException rather
            // than being skipped, so the query must return all the columns read here.
            ordinal = reader.GetOrdinal("Identifier");
            // The IsDBNull guard is required because reading .Value from a null SqlGuid,
            // SqlString, SqlInt32 or SqlBoolean throws SqlNullValueException. Every column in this
            // class is guarded the same way, so NULL always means the property is left unassigned.
            if (!reader.IsDBNull(ordinal))
            {
                // GetSqlGuid expects a uniqueidentifier column. Any other SQL type throws
                // InvalidCastException; it is not converted.
                manager.Identifier = reader.GetSqlGuid(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(ordinal))
            {
                // Enum.ToObject does not check that the integer is a defined member. A stored 2
                // becomes the ManagerType whose underlying value is 2, and an undefined value such
                // as 99 is also accepted and kept as an unnamed ManagerType. Every enum column in
                // this class is converted this way.
                manager.Type = (ManagerType)Enum.ToObject(typeof(ManagerType), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("InstalledMachineId");
            if (!reader.IsDBNull(ordinal))
            {
                manager.InstalledMachineId = reader.GetSqlGuid(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Url");
            if (!reader.IsDBNull(ordinal))
            {
                // The Uri constructor needs an absolute URI string. A relative or malformed value
                // throws UriFormatException, and that ends the whole Manager read, not just this
                // property.
                manager.Url = new Uri(reader.GetSqlString(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("HostName");
            if (!reader.IsDBNull(ordinal))
            {
                manager.HostName = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("IpAddress");
            if (!reader.IsDBNull(ordinal))
            {
                // IPAddress.Parse takes IPv4 or IPv6 text and throws FormatException on anything
                // it cannot parse. So one bad IpAddress value makes the whole row fail rather than
                // leaving this property empty.
                manager.IpAddress = IPAddress.Parse(reader.GetSqlString(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("NetMask");
            if (!reader.IsDBNull(ordinal))
            {
                // NetMask goes through the same IPAddress.Parse, so it follows the same rule: it
                // must be stored as address text, and unparsable text aborts the read.
                manager.NetMask = IPAddress.Parse(reader.GetSqlString(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("PortNo");
            if (!reader.IsDBNull(ordinal))
            {
                // GetSqlInt32 needs an SQL int column. A smallint or bigint column throws
                // InvalidCastException instead of being widened or narrowed.
                manager.PortNo = reader.GetSqlInt32(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("UserId");
            if (!reader.IsDBNull(ordinal))
            {
                manager.UserId = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Password");
            if (!reader.IsDBNull(ordinal))
            {
                // The Password column is copied into the property unchanged; this method does no
                // transformation on it.
                manager.Password = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("ProductName");
            if (!reader.IsDBNull(ordinal))
            {
                manager.ProductName = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Version");
            if (!reader.IsDBNull(ordinal))
            {
                manager.Version = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
            {
                manager.Description = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("ManagedStatus");
            if (!reader.IsDBNull(ordinal))
            {
                // ManagedStatus is an integer column mapped to the shared ManagedStatus enum. The
                // other factories here map their own ManagedStatus column to the same enum type.
                manager.ManagedStatus = (ManagedStatus)Enum.ToObject(typeof(ManagedStatus), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("SubstanceFlag");
            if (!reader.IsDBNull(ordinal))
            {
                // GetSqlBoolean reads an SQL bit column: 1 gives true and 0 gives false.
                manager.SubstanceFlag = reader.GetSqlBoolean(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("ConnectionStatus");
            if (!reader.IsDBNull(ordinal))
            {
                manager.ConnectionStatus = (ConnectionStatus)Enum.ToObject(typeof(ConnectionStatus), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("RefreshAllTarget");
            if (!reader.IsDBNull(ordinal))
            {
                // RefreshAllTarget is the last column read for a Manager. Any column added to the
                // query but not named in this list is ignored.
                manager.RefreshAllTarget = reader.GetSqlBoolean(ordinal).Value;
            }

            // epDao is optional. A null DAO gives only the column values above. When a DAO is
            // passed, Enumerate is called after every column has been copied, so it sees the
            // filled-in Manager, and before the flag is reset.
            if (epDao != null)
            {
                epDao.Enumerate(manager);
            }

            // This reset is the last step, so only changes the caller makes after the method
            // returns happen with SetIgnoreDiff set to false.
            manager.SetIgnoreDiff(false);
            return manager;
        }


        /// <summary>
        /// DataReader情報格納エリアに格納された情報からPhysicalGroupインスタンスを作成します。
        /// </summary>
        /// <param name="reader">PhysicalGroupインスタンスの値取得元のDataReader</param>
        /// <param name="epDao">拡張プロパティー情報作成クラス</param>
        /// <returns>PhysicalGroupインスタンス</returns>
        internal static PhysicalGroup PhysicalGroup(SqlDataReader reader, ExtendedParameter epDao)
        {
            // PhysicalGroup follows the same steps as Manager: create, set the flag, read the
            // columns, call Enumerate, reset the flag. Only the column list differs.
            PhysicalGroup physicalGroup = new PhysicalGroup();
            physicalGroup.SetIgnoreDiff(true);

            int ordinal = 0;
            // This row has both an Identifier and a Uuid column. Each is read on its own as a
            // uniqueidentifier, and either may be NULL without affecting the other.
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                physicalGroup.Identifier = reader.GetSqlGuid(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Uuid");
            if (!reader.IsDBNull(ordinal))
            {
                physicalGroup.Uuid = reader.GetSqlGuid(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(ordinal))
            {
                physicalGroup.Name = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(ordinal))
            {
                // The stored integer is mapped to PhysicalGroupType with no range check, like the
                // other enum columns.
                physicalGroup.Type = (PhysicalGroupType)Enum.ToObject(typeof(PhysicalGroupType), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("SerialNo");
            if (!reader.IsDBNull(ordinal))
            {
                physicalGroup.SerialNo = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Capacity");
            if (!reader.IsDBNull(ordinal))
            {
                // A NULL Capacity is skipped and not written as 0, so a property that was never
                // assigned and a stored 0 look the same only if the model's initial value is 0.
                physicalGroup.Capacity = reader.GetSqlInt32(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
            {
                physicalGroup.Description = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("ManagedStatus");
            if (!reader.IsDBNull(ordinal))
            {
                physicalGroup.ManagedStatus = (ManagedStatus)Enum.ToObject(typeof(ManagedStatus), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("SubstanceFlag");
            if (!reader.IsDBNull(ordinal))
            {
                physicalGroup.SubstanceFlag = reader.GetSqlBoolean(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("NodeType");
            if (!reader.IsDBNull(ordinal))
            {
                // NodeType and NodeCapability are two separate integer columns, each cast to its
                // own enum. Nothing here relates one to the other.
                physicalGroup.NodeType = (NodeType)Enum.ToObject(typeof(NodeType), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("NodeCapability");
            if (!reader.IsDBNull(ordinal))
            {
                physicalGroup.NodeCapability = (NodeCapability)Enum.ToObject(typeof(NodeCapability), reader.GetSqlInt32(ordinal).Value);
            }

            if (epDao != null)
            {
                // Enumerate gets the PhysicalGroup only after every column above has been applied.
                epDao.Enumerate(physicalGroup);
            }

            // The flag is reset only after Enumerate has returned.
            physicalGroup.SetIgnoreDiff(false);
            return physicalGroup;
        }


        /// <summary>
        /// DataReader情報格納エリアに格納された情報からMachineインスタンスを作成します。
        /// </summary>
        /// <param name="reader">Machineインスタンスの値取得元のDataReader</param>
        /// <param name="epDao">拡張プロパティー情報作成クラス</param>
        /// <returns>Machineインスタンス</returns>
        internal static Machine Machine(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Machine reads the longest column list in this class. Every name below must be in the
            // result set even if its value is always NULL, because GetOrdinal throws on a missing
            // name before IsDBNull is ever checked.
            Machine machine = new Machine();
            machine.SetIgnoreDiff(true);

            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                machine.Identifier = reader.GetSqlGuid(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Uuid");
            if (!reader.IsDBNull(ordinal))
            {
                machine.Uuid = reader.GetSqlGuid(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("ProductName");
            if (!reader.IsDBNull(ordinal))
            {
                machine.ProductName = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("ProtectFlag");
            if (!reader.IsDBNull(ordinal))
            {
                // ProtectFlag comes from a bit column. NULL leaves it unassigned rather than
                // false.
                machine.ProtectFlag = reader.GetSqlBoolean(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(ordinal))
            {
                machine.Name = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("SerialNo");
            if (!reader.IsDBNull(ordinal))
            {
                machine.SerialNo = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Capacity");
            if (!reader.IsDBNull(ordinal))
            {
                // Capacity and Number are both SQL int columns, each read independently.
                machine.Capacity = reader.GetSqlInt32(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Location");
            if (!reader.IsDBNull(ordinal))
            {
                machine.Location = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Number");
            if (!reader.IsDBNull(ordinal))
            {
                machine.Number = reader.GetSqlInt32(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("PreviousGroupId");
            if (!reader.IsDBNull(ordinal))
            {
                // PreviousGroupId and PreviousDefinitionId are GUID columns that may be NULL. When
                // they are, the properties are simply not assigned.
                machine.PreviousGroupId = reader.GetSqlGuid(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("PreviousDefinitionId");
            if (!reader.IsDBNull(ordinal))
            {
                machine.PreviousDefinitionId = reader.GetSqlGuid(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Priority");
            if (!reader.IsDBNull(ordinal))
            {
                // Priority is copied as stored. No range or ordering rule is applied here.
                machine.Priority = reader.GetSqlInt32(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("ExecuteStatus");
            if (!reader.IsDBNull(ordinal))
            {
                // Each status column from ExecuteStatus to SummaryStatus is stored as an int and
                // cast to its own enum type. An out-of-range value in one column is not detected
                // and does not affect the others.
                machine.ExecuteStatus = (ExecuteStatus)Enum.ToObject(typeof(ExecuteStatus), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("ManagedStatus");
            if (!reader.IsDBNull(ordinal))
            {
                machine.ManagedStatus = (ManagedStatus)Enum.ToObject(typeof(ManagedStatus), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("RunningStatus");
            if (!reader.IsDBNull(ordinal))
            {
                machine.RunningStatus = (RunningStatus)Enum.ToObject(typeof(RunningStatus), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("HardwareStatus");
            if (!reader.IsDBNull(ordinal))
            {
                machine.HardwareStatus = (HardwareStatus)Enum.ToObject(typeof(HardwareStatus), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("PowerStatus");
            if (!reader.IsDBNull(ordinal))
            {
                machine.PowerStatus = (PowerStatus)Enum.ToObject(typeof(PowerStatus), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("OperatingSystemStatus");
            if (!reader.IsDBNull(ordinal))
            {
                machine.OperatingSystemStatus = (OperatingSystemStatus)Enum.ToObject(typeof(OperatingSystemStatus), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("DedicatedStatus");
            if (!reader.IsDBNull(ordinal))
            {
                machine.DedicatedStatus = (DedicatedStatus)Enum.ToObject(typeof(DedicatedStatus), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("MaintenanceStatus");
            if (!reader.IsDBNull(ordinal))
            {
                machine.MaintenanceStatus = (MaintenanceStatus)Enum.ToObject(typeof(MaintenanceStatus), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("EventPolicyStatus");
            if (!reader.IsDBNull(ordinal))
            {
                machine.EventPolicyStatus = (EventPolicyStatus)Enum.ToObject(typeof(EventPolicyStatus), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("PreviousPoolStatus");
            if (!reader.IsDBNull(ordinal))
            {
                machine.PreviousPoolStatus = (PreviousPoolStatus)Enum.ToObject(typeof(PreviousPoolStatus), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("SummaryStatus");
            if (!reader.IsDBNull(ordinal))
            {
                // SummaryStatus is read from its own column like the other statuses. This method
                // does not compute it from the statuses above it.
                machine.SummaryStatus = (SummaryStatus)Enum.ToObject(typeof(SummaryStatus), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
            {
                machine.Description = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("SubstanceFlag");
            if (!reader.IsDBNull(ordinal))
            {
                machine.SubstanceFlag = reader.GetSqlBoolean(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(ordinal))
            {
                // Type maps to MachineType and MachineSubType maps to its own enum. The two are
                // read independently, so nothing here checks that a sub type fits its type.
                machine.Type = (MachineType)Enum.ToObject(typeof(MachineType), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("MachineSubType");
            if (!reader.IsDBNull(ordinal))
            {
                machine.MachineSubType = (MachineSubType)Enum.ToObject(typeof(MachineSubType), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("Path");
            if (!reader.IsDBNull(ordinal))
            {
                // Path is copied as raw text; it is not parsed or normalised.
                machine.Path = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("ManagedSubStatus");
            if (!reader.IsDBNull(ordinal))
            {
                machine.ManagedSubStatus = (ManagedSubStatus)Enum.ToObject(typeof(ManagedSubStatus), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("UnitName");
            if (!reader.IsDBNull(ordinal))
            {
                machine.UnitName = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("ExtendedUuid");
            if (!reader.IsDBNull(ordinal))
            {
                // ExtendedUuid is a separate uniqueidentifier column, independent of Uuid above.
                machine.ExtendedUuid = reader.GetSqlGuid(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("MaintenanceOwner");
            if (!reader.IsDBNull(ordinal))
            {
                // MaintenanceOwner is the last column mapped for a Machine, and it is cast with
                // Enum.ToObject like the other status enums.
                machine.MaintenanceOwner = (MaintenanceOwner)Enum.ToObject(typeof(MaintenanceOwner), reader.GetSqlInt32(ordinal).Value);
            }

            if (epDao != null)
            {
                // Enumerate runs after all of the columns above have been applied to the Machine.
                epDao.Enumerate(machine);
            }

            // Switching the flag off after Enumerate keeps the DAO's changes inside the ignore
            // window.
            machine.SetIgnoreDiff(false);
            return machine;
        }

        /// <summary>
        /// DataReader情報格納エリアに格納された情報からPartsGroupインスタンスを作成します。
        /// </summary>
        /// <param name="reader">PartsGroupインスタンスの値取得元のDataReader</param>
        /// <param name="epDao">拡張プロパティー情報作成クラス</param>
        /// <returns>PartsGroupインスタンス</returns>
        internal static PartsGroup PartsGroup(SqlDataReader reader, ExtendedParameter epDao)
        {
            // PartsGroup uses the same read sequence as the other factories. Its distinctive
            // columns are the CPU counts near the end.
            PartsGroup partsGroup = new PartsGroup();
            partsGroup.SetIgnoreDiff(true);

            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                partsGroup.Identifier = reader.GetSqlGuid(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Uuid");
            if (!reader.IsDBNull(ordinal))
            {
                partsGroup.Uuid = reader.GetSqlGuid(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(ordinal))
            {
                partsGroup.Name = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(ordinal))
            {
                // The Type column is mapped to PartsGroupType, which is a different enum from the
                // Type used by Parts.
                partsGroup.Type = (PartsGroupType)Enum.ToObject(typeof(PartsGroupType), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
            {
                partsGroup.Description = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Size");
            if (!reader.IsDBNull(ordinal))
            {
                // Size is read as a string, not a number, so whatever text the column holds is
                // copied without parsing.
                partsGroup.Size = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("HardwareStatus");
            if (!reader.IsDBNull(ordinal))
            {
                // HardwareStatus and PowerStatus use the same enum types as Machine, read from
                // this row's own columns.
                partsGroup.HardwareStatus = (HardwareStatus)Enum.ToObject(typeof(HardwareStatus), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("PowerStatus");
            if (!reader.IsDBNull(ordinal))
            {
                partsGroup.PowerStatus = (PowerStatus)Enum.ToObject(typeof(PowerStatus), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("ManagedStatus");
            if (!reader.IsDBNull(ordinal))
            {
                partsGroup.ManagedStatus = (ManagedStatus)Enum.ToObject(typeof(ManagedStatus), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("Number");
            if (!reader.IsDBNull(ordinal))
            {
                // Number is an SQL int. A NULL leaves it unassigned.
                partsGroup.Number = reader.GetSqlInt32(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("SubstanceFlag");
            if (!reader.IsDBNull(ordinal))
            {
                partsGroup.SubstanceFlag = reader.GetSqlBoolean(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("CpuSockets");
            if (!reader.IsDBNull(ordinal))
            {
                // CpuSockets, CpuThreads, CpuCores and LogicalCpus are four separate int columns,
                // each copied as stored. For example, a row with 2 sockets, 8 cores and 16 threads
                // is taken as given. LogicalCpus is not derived from them, and the four values are
                // not checked against each other.
                partsGroup.CpuSockets = reader.GetSqlInt32(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("CpuThreads");
            if (!reader.IsDBNull(ordinal))
            {
                partsGroup.CpuThreads = reader.GetSqlInt32(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("CpuCores");
            if (!reader.IsDBNull(ordinal))
            {
                partsGroup.CpuCores = reader.GetSqlInt32(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("LogicalCpus");
            if (!reader.IsDBNull(ordinal))
            {
                partsGroup.LogicalCpus = reader.GetSqlInt32(ordinal).Value;
            }

            if (epDao != null)
            {
                // The DAO is given the PartsGroup only after the CPU counts have been set.
                epDao.Enumerate(partsGroup);
            }

            // The flag is reset last, after Enumerate has finished, as in every factory here.
            partsGroup.SetIgnoreDiff(false);
            return partsGroup;
        }

        /// <summary>
        /// DataReader情報格納エリアに格納された情報からPartsインスタンスを作成します。
        /// </summary>
        /// <param name="reader">Partsインスタンスの値取得元のDataReader</param>
        /// <param name="epDao">拡張プロパティー情報作成クラス</param>
        /// <returns>Partsインスタンス</returns>
        internal static Parts Parts(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Parts uses the same read sequence as the other factories, with its own column list.
            Parts parts = new Parts();
            parts.SetIgnoreDiff(true);

            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                parts.Identifier = reader.GetSqlGuid(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Uuid");
            if (!reader.IsDBNull(ordinal))
            {
                parts.Uuid = reader.GetSqlGuid(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(ordinal))
            {
                parts.Name = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
            {
                parts.Description = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("ShareValue");
            if (!reader.IsDBNull(ordinal))
            {
                // ShareValue, Product and Version are plain string columns copied without parsing.
                parts.ShareValue = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Product");
            if (!reader.IsDBNull(ordinal))
            {
                parts.Product = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Version");
            if (!reader.IsDBNull(ordinal))
            {
                parts.Version = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("HardwareStatus");
            if (!reader.IsDBNull(ordinal))
            {
                parts.HardwareStatus = (HardwareStatus)Enum.ToObject(typeof(HardwareStatus), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("ManagedStatus");
            if (!reader.IsDBNull(ordinal))
            {
                parts.ManagedStatus = (ManagedStatus)Enum.ToObject(typeof(ManagedStatus), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(ordinal))
            {
                // Type maps to PartsType, which is separate from PartsGroupType.
                parts.Type = (PartsType)Enum.ToObject(typeof(PartsType), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("Spec");
            if (!reader.IsDBNull(ordinal))
            {
                // Spec is read as an SQL int. Its meaning is not interpreted here.
                parts.Spec = reader.GetSqlInt32(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Location");
            if (!reader.IsDBNull(ordinal))
            {
                parts.Location = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Address");
            if (!reader.IsDBNull(ordinal))
            {
                // Address and ExpandedAddress are two independent text columns. This code keeps
                // both as stored and does not derive one from the other.
                parts.Address = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("ExpandedAddress");
            if (!reader.IsDBNull(ordinal))
            {
                parts.ExpandedAddress= reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("VirtualFlag");
            if (!reader.IsDBNull(ordinal))
            {
                // VirtualFlag comes from a bit column. NULL leaves it unassigned rather than
                // false.
                parts.VirtualFlag = reader.GetSqlBoolean(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Quantity");
            if (!reader.IsDBNull(ordinal))
            {
                parts.Quantity = reader.GetSqlInt32(ordinal).Value;
            }

            // Quantity and Limit are read independently. A row with Quantity 5 and Limit 3 is
            // copied as it is, because nothing here compares them.
            ordinal = reader.GetOrdinal("Limit");            
            if (!reader.IsDBNull(ordinal))
            {
                parts.Limit = reader.GetSqlInt32(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("ConnectedDevice");
            if (!reader.IsDBNull(ordinal))
            {
                parts.ConnectedDevice = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Reservation");
            if (!reader.IsDBNull(ordinal))
            {
                // Reservation is read as an SQL int and copied unchanged.
                parts.Reservation = reader.GetSqlInt32(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("ManagedSubStatus");
            if (!reader.IsDBNull(ordinal))
            {
                // ManagedSubStatus is cast to the same enum type that Machine uses for its column
                // of the same name.
                parts.ManagedSubStatus = (ManagedSubStatus)Enum.ToObject(typeof(ManagedSubStatus), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("Disabled");
            if (!reader.IsDBNull(ordinal))
            {
                // Disabled is the last column mapped for Parts. It is a bit column, so NULL leaves
                // it unassigned.
                parts.Disabled = reader.GetSqlBoolean(ordinal).Value;
            }

            if (epDao != null)
            {
                // Enumerate runs after all of the Parts columns have been applied.
                epDao.Enumerate(parts);
            }

            parts.SetIgnoreDiff(false);
            return parts;
        }


        /// <summary>
        /// DataReader情報格納エリアに格納された情報からExtendedParameterインスタンスを作成します。
        /// </summary>
        /// <param name="reader">ExtendedParameterインスタンスの値取得元のDataReader</param>
        /// <param name="epDao">拡張プロパティー情報作成クラス</param>
        /// <returns>ExtendedParameterインスタンス</returns>
        internal static Model.ExtendedParameter ExtendedParameter(SqlDataReader reader, ExtendedParameter epDao)
        {
            // This method builds the model ExtendedParameter, not the DAO type with the same
            // simple name. The using alias binds the bare name ExtendedParameter to the DAO class,
            // so the model type has to be written out as Model.ExtendedParameter here and in the
            // return type.
            Model.ExtendedParameter biosParameter = new Model.ExtendedParameter();
            biosParameter.SetIgnoreDiff(true);

            int ordinal = 0;
            // This row has no Identifier column. TargetId holds the GUID of the object this entry
            // belongs to, and PropertyName and PropertyValue hold one name and value pair as
            // strings.
            ordinal = reader.GetOrdinal("TargetId");
            if (!reader.IsDBNull(ordinal))
            {
                biosParameter.TargetId = reader.GetSqlGuid(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("PropertyName");
            if (!reader.IsDBNull(ordinal))
            {
                biosParameter.PropertyName = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("PropertyValue");
            if (!reader.IsDBNull(ordinal))
            {
                // PropertyValue is kept as a string whatever its content. This method never
                // converts it to a typed value.
                biosParameter.PropertyValue = reader.GetSqlString(ordinal).Value;
            }

            if (epDao != null)
            {
                // Even this name and value record is handed to epDao.Enumerate when a DAO is
                // supplied, following the same pattern as the other factories.
                epDao.Enumerate(biosParameter);
            }

            // The flag is reset after Enumerate, just before the instance is returned.
            biosParameter.SetIgnoreDiff(false);
            return biosParameter;
        }

        /// <summary>
        /// DataReader情報格納エリアに格納された情報からInstalledSoftwareインスタンスを作成します。
        /// </summary>
        /// <param name="reader">InstalledSoftwareインスタンスの値取得元のDataReader</param>
        /// <param name="epDao">拡張プロパティー情報作成クラス</param>
        /// <returns>InstalledSoftwareインスタンス</returns>
        internal static InstalledSoftware InstalledSoftware(SqlDataReader reader, ExtendedParameter epDao)
        {
            // InstalledSoftware follows the same read steps, with a short column list.
            InstalledSoftware sofutware = new InstalledSoftware();
            sofutware.SetIgnoreDiff(true);

            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                sofutware.Identifier = reader.GetSqlGuid(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("TargetId");
            if (!reader.IsDBNull(ordinal))
            {
                // TargetId is the GUID of the owning object. It is read separately from the
                // entry's own Identifier.
                sofutware.TargetId = reader.GetSqlGuid(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(ordinal))
            {
                // The Type column is cast to SoftwareType with no check that the value is defined.
                sofutware.Type = (SoftwareType)Enum.ToObject(typeof(SoftwareType), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(ordinal))
            {
                sofutware.Name = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Version");
            if (!reader.IsDBNull(ordinal))
            {
                // Name, Version and Description are copied as text. Version is not parsed or
                // compared.
                sofutware.Version = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
            {
                sofutware.Description = reader.GetSqlString(ordinal).Value;
            }

            if (epDao != null)
            {
                // Enumerate receives the InstalledSoftware after all of its columns are set.
                epDao.Enumerate(sofutware);
            }

            sofutware.SetIgnoreDiff(false);
            return sofutware;
        }

        /// <summary>
        /// DataReader情報格納エリアに格納された情報からNicTeamingインスタンスを作成します。
        /// </summary>
        /// <param name="reader">NicTeamingインスタンスの値取得元のDataReader</param>
        /// <param name="epDao">拡張プロパティー情報作成クラス</param>
        /// <returns>NicTeamingインスタンス</returns>
        internal static NicTeaming NicTeaming(SqlDataReader reader, ExtendedParameter epDao)
        {
            // NicTeaming is built with the same steps as the other factories, even though its
            // local variable has a different name.
            NicTeaming sofutware = new NicTeaming();
            sofutware.SetIgnoreDiff(true);

            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                sofutware.Identifier = reader.GetSqlGuid(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("PartsId");
            if (!reader.IsDBNull(ordinal))
            {
                // PartsId links this teaming entry to a Parts row by GUID. It may be NULL, in
                // which case it is left unassigned.
                sofutware.PartsId = reader.GetSqlGuid(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Software");
            if (!reader.IsDBNull(ordinal))
            {
                // The Software column maps to TeamingSoftware and the Type column to TeamingType.
                // They are two independent integer columns.
                sofutware.Software = (TeamingSoftware)Enum.ToObject(typeof(TeamingSoftware), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(ordinal))
            {
                sofutware.Type = (TeamingType)Enum.ToObject(typeof(TeamingType), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
            {
                sofutware.Description = reader.GetSqlString(ordinal).Value;
            }

            if (epDao != null)
            {
                // The DAO gets the NicTeaming after its columns have been applied.
                epDao.Enumerate(sofutware);
            }

            // Resetting the flag is the last step before returning.
            sofutware.SetIgnoreDiff(false);
            return sofutware;
        }

        /// <summary>
        /// DataReader情報格納エリアに格納された情報からServerGroupインスタンスを作成します。
        /// </summary>
        /// <param name="reader">ServerGroupインスタンスの値取得元のDataReader</param>
        /// <param name="epDao">拡張プロパティー情報作成クラス</param>
        /// <returns>ServerGroupインスタンス</returns>
        internal static ServerGroup ServerGroup(SqlDataReader reader, ExtendedParameter epDao)
        {
            // ServerGroup reads the second longest column list here, using the same steps as the
            // other factories.
            ServerGroup serverGroup = new ServerGroup();
            serverGroup.SetIgnoreDiff(true);

            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                serverGroup.Identifier = reader.GetSqlGuid(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(ordinal))
            {
                serverGroup.Name = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("ParentGroupId");
            if (!reader.IsDBNull(ordinal))
            {
                // ParentGroupId is a GUID column that may be NULL. When it is NULL the property is
                // left unassigned.
                serverGroup.ParentGroupId = reader.GetSqlGuid(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("OperatingSystemType");
            if (!reader.IsDBNull(ordinal))
            {
                serverGroup.OperatingSystemType = (OperatingSystemType)Enum.ToObject(typeof(OperatingSystemType), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("PoolServerSearchMode");
            if (!reader.IsDBNull(ordinal))
            {
                // The PoolServerSearchMode column fills the property of the same name, but that
                // property's enum type is PoolRange, so the integer is cast to PoolRange.
                serverGroup.PoolServerSearchMode = (PoolRange)Enum.ToObject(typeof(PoolRange), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("Priority");
            if (!reader.IsDBNull(ordinal))
            {
                serverGroup.Priority = reader.GetSqlInt32(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("DpmWebIpAddress");
            if (!reader.IsDBNull(ordinal))
            {
                // DpmWebIpAddress and DpmManagerIpAddress each go through IPAddress.Parse. Text
                // that does not parse throws FormatException and fails the whole ServerGroup read.
                serverGroup.DpmWebIpAddress = IPAddress.Parse(reader.GetSqlString(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("DpmManagerIpAddress");
            if (!reader.IsDBNull(ordinal))
            {
                serverGroup.DpmManagerIpAddress = IPAddress.Parse(reader.GetSqlString(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("SanBootFlag");
            if (!reader.IsDBNull(ordinal))
            {
                // SanBootFlag comes from a bit column. NULL leaves it unassigned rather than
                // false.
                serverGroup.SanBootFlag = reader.GetSqlBoolean(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
            {
                serverGroup.Description = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(ordinal))
            {
                serverGroup.Type = (ServerGroupType)Enum.ToObject(typeof(ServerGroupType), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("ResourceGroupId");
            if (!reader.IsDBNull(ordinal))
            {
                // ResourceGroupId is another nullable GUID column, read independently of
                // ParentGroupId.
                serverGroup.ResourceGroupId = reader.GetSqlGuid(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("DefaultAccount");
            if (!reader.IsDBNull(ordinal))
            {
                serverGroup.DefaultAccount = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("DefaultPassword");
            if (!reader.IsDBNull(ordinal))
            {
                // DefaultAccount and DefaultPassword are copied from their columns unchanged.
                serverGroup.DefaultPassword = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("SubType");
            if (!reader.IsDBNull(ordinal))
            {
                // SubType is cast to ServerGroupSubType, separate from the ServerGroupType used
                // for Type.
                serverGroup.SubType = (ServerGroupSubType)Enum.ToObject(typeof(ServerGroupSubType), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("MinRunningCount");
            if (!reader.IsDBNull(ordinal))
            {
                // MinRunningCount, MaxRunningCount, ScaleOutCount and ScaleInCount are read
                // independently. A row with a minimum of 5 and a maximum of 3 is still copied as
                // it is, because no ordering check happens here.
                serverGroup.MinRunningCount = reader.GetSqlInt32(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("MaxRunningCount");
            if (!reader.IsDBNull(ordinal))
            {
                serverGroup.MaxRunningCount = reader.GetSqlInt32(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("ScaleOutCount");
            if (!reader.IsDBNull(ordinal))
            {
                serverGroup.ScaleOutCount = reader.GetSqlInt32(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("ScaleInCount");
            if (!reader.IsDBNull(ordinal))
            {
                serverGroup.ScaleInCount = reader.GetSqlInt32(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("TenantId");
            if (!reader.IsDBNull(ordinal))
            {
                // TenantId is read as a string, not as a GUID like the other identifiers in this
                // method.
                serverGroup.TenantId = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("ScaleOutGroup");
            if (!reader.IsDBNull(ordinal))
            {
                // ScaleOutGroup is a bit column, read separately from the ScaleOutCount value
                // above.
                serverGroup.ScaleOutGroup = reader.GetSqlBoolean(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("ScaleInMode");
            if (!reader.IsDBNull(ordinal))
            {
                serverGroup.ScaleInMode = (ScaleInMode)Enum.ToObject(typeof(ScaleInMode), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("VmsLicenseMode");
            if (!reader.IsDBNull(ordinal))
            {
                // ScaleInMode and VmsLicenseMode are integer columns cast to their own enums
                // without any range check.
                serverGroup.VmsLicenseMode = (VmsLicenseMode)Enum.ToObject(typeof(VmsLicenseMode), reader.GetSqlInt32(ordinal).Value);
            }

            ordinal = reader.GetOrdinal("MailTo");
            if (!reader.IsDBNull(ordinal))
            {
                // MailTo is copied as a single string. No splitting or validation happens here.
                serverGroup.MailTo = reader.GetSqlString(ordinal).Value;
            }

            ordinal = reader.GetOrdinal("UseHigherPolicy");
            if (!reader.IsDBNull(ordinal))
            {
                // UseHigherPolicy is the last column mapped for ServerGroup.
                serverGroup.UseHigherPolicy = reader.GetSqlBoolean(ordinal).Value;
            }

            if (epDao != null)
            {
                // Enumerate receives the ServerGroup after every column above has been applied.
                epDao.Enumerate(serverGroup);
            }

            // The flag is reset only after Enumerate, matching every other factory in this class.
            serverGroup.SetIgnoreDiff(false);
            return serverGroup;
        }

    }
}
