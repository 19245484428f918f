/*
 * Builds one model object from the current row of a SqlDataReader, with one static method for each
 * of eleven network and storage model types. Every method runs the same sequence. It creates the
 * model and turns its diff-ignore flag on. It looks up each column by name and assigns the value
 * only when it is not DB NULL. It lets an optional ExtendedParameter add extension data through
 * Enumerate, then turns the flag off and returns. Integer columns become enums, text becomes
 * IPAddress or Uri, and GUID, bit and string columns are assigned directly. Callers must have
 * positioned the reader on a row already; no method here calls Read.
 */
using System;
using System.Text;
using System.Data.SqlClient;
using System.Net;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ConfigurationManagement.Adapter
{
    /// <summary>
    /// Readerからモデルを生成するクラス。
    /// </summary>
    internal partial class ModelReader
    {
         /// <summary>
         /// Maps the current reader row to a NetworkDevice. The caller must have called Read and
         /// got true; otherwise the first typed getter throws. Every column named below must be in
         /// the result set, because GetOrdinal throws when a name is absent. A NULL column leaves
         /// the property at whatever value the new object holds. Any parse or cast failure
         /// propagates out and no object is returned. An exception also skips the final
         /// SetIgnoreDiff(false), but that object is then unreachable anyway.
         /// </summary>
         internal static Model.NetworkDevice NetworkDevice(SqlDataReader reader, ExtendedParameter epDao)
        {
            // A fresh model is created for every call, so repeated calls over a result set yield
            // independent objects and no state is shared between rows.
            Model.NetworkDevice reval = new Model.NetworkDevice();

            // 出力クラスの情報と比較対象にならないようにしておく
            reval.SetIgnoreDiff(true);

            // Identifierを変換する
            int ordinal = 0;
            // Column positions are resolved by name on every call rather than cached, so the
            // query's column order does not matter, but each row pays one name lookup per column.
            ordinal = reader.GetOrdinal("Identifier");
            // The IsDBNull guard comes before every typed getter because getters such as GetGuid
            // and GetInt32 throw on a NULL value instead of returning a default.
            if (!reader.IsDBNull(ordinal))
            {
                reval.Identifier = reader.GetGuid(ordinal);
            }

            // Uuidを変換する
            ordinal = reader.GetOrdinal("Uuid");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Uuid = reader.GetGuid(ordinal);
            }

            // Typeを変換する
            ordinal = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(ordinal))
            {
                // Enum.ToObject does not check that the integer is a defined member. A stored 2
                // yields the member whose value is 2, while an undefined 99 still produces
                // (NetworkDeviceType)99 without an error. The column must be a 32-bit integer, or
                // GetInt32 throws InvalidCastException.
                reval.Type = (NetworkDeviceType)Enum.ToObject(typeof(NetworkDeviceType), reader.GetInt32(ordinal));
            }

            // FunctionTypeを変換する
            ordinal = reader.GetOrdinal("FunctionType");
            if (!reader.IsDBNull(ordinal))
            {
                reval.FunctionType = (FunctionType)Enum.ToObject(typeof(FunctionType), reader.GetInt32(ordinal));
            }

            // Nameを変換する
            ordinal = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Name = reader.GetString(ordinal);
            }

            // IpAddressを変換する
            ordinal = reader.GetOrdinal("IpAddress");
            if (!reader.IsDBNull(ordinal))
            {
                reval.IpAddress = IPAddress.Parse(reader.GetString(ordinal));
            }

            // MacAddressを変換する
            ordinal = reader.GetOrdinal("MacAddress");
            if (!reader.IsDBNull(ordinal))
            {
                reval.MacAddress = reader.GetString(ordinal);
            }

            // ModelNameを変換する
            ordinal = reader.GetOrdinal("ModelName");
            if (!reader.IsDBNull(ordinal))
            {
                reval.ModelName = reader.GetString(ordinal);
            }

            // OsVersionを変換する
            ordinal = reader.GetOrdinal("OsVersion");
            if (!reader.IsDBNull(ordinal))
            {
                reval.OsVersion = reader.GetString(ordinal);
            }

            // Accountを変換する
            ordinal = reader.GetOrdinal("Account");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Account = reader.GetString(ordinal);
            }

            // LogOnPasswordを変換する
            ordinal = reader.GetOrdinal("LogOnPassword");
            if (!reader.IsDBNull(ordinal))
            {
                // The login and enable password columns are assigned exactly as the reader returns
                // them, with no decoding in this method.
                reval.LogOnPassword = reader.GetString(ordinal);
            }

            // EnablePasswordを変換する
            ordinal = reader.GetOrdinal("EnablePassword");
            if (!reader.IsDBNull(ordinal))
            {
                reval.EnablePassword = reader.GetString(ordinal);
            }

            // Numberを変換する
            ordinal = reader.GetOrdinal("Number");
            if (!reader.IsDBNull(ordinal))
            {
                // Number is read as a 32-bit integer here, while DiskArray reads a column of the
                // same name as a string, so the two queries need different column types.
                reval.Number = reader.GetInt32(ordinal);
            }

            // ManagedStatusを変換する
            ordinal = reader.GetOrdinal("ManagedStatus");
            if (!reader.IsDBNull(ordinal))
            {
                // ManagedStatus and ManagedSubStatus are converted by the same unchecked
                // integer-to-enum cast, so a stored value outside either enum passes through as an
                // undefined member.
                reval.ManagedStatus = (ManagedStatus)Enum.ToObject(typeof(ManagedStatus), reader.GetInt32(ordinal));
            }

            // Descriptionを変換する
            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Description = reader.GetString(ordinal);
            }

            // ManagedSubStatusを変換する
            ordinal = reader.GetOrdinal("ManagedSubStatus");
            if (!reader.IsDBNull(ordinal))
            {
                reval.ManagedSubStatus = (ManagedSubStatus)Enum.ToObject(typeof(ManagedSubStatus), reader.GetInt32(ordinal));
            }

            // ConnectedAddressを変換する
            ordinal = reader.GetOrdinal("ConnectedAddress");
            if (!reader.IsDBNull(ordinal))
            {
                reval.ConnectedAddress = reader.GetString(ordinal);
            }

            // ParentIdを変換する
            ordinal = reader.GetOrdinal("ParentId");
            if (!reader.IsDBNull(ordinal))
            {
                reval.ParentId = reader.GetGuid(ordinal);
            }

            // Netmaskを変換する
            ordinal = reader.GetOrdinal("Netmask");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Netmask = IPAddress.Parse(reader.GetString(ordinal));
            }

            // SummaryStatusを変換する
            ordinal = reader.GetOrdinal("SummaryStatus");
            if (!reader.IsDBNull(ordinal))
            {
                reval.SummaryStatus = (SummaryStatus)Enum.ToObject(typeof(SummaryStatus), reader.GetInt32(ordinal));
            }

            // HardwareStatusを変換する
            ordinal = reader.GetOrdinal("HardwareStatus");
            if (!reader.IsDBNull(ordinal))
            {
                reval.HardwareStatus = (HardwareStatus)Enum.ToObject(typeof(HardwareStatus), reader.GetInt32(ordinal));
            }

            // 取得した物理NWDevice情報に紐付く拡張情報をMapに格納する。
            if (epDao != null)
            {
                // Enumerate receives the fully populated model and runs while the diff-ignore flag
                // is still on. Whatever it sets is therefore set under the same flag as the column
                // values. When no ExtendedParameter is supplied, the object is returned without
                // extension data.
                epDao.Enumerate(reval);
            }

            // 出力クラスの情報と比較対象にならないようにしておく状態に戻す
            reval.SetIgnoreDiff(false);

            // The flag is turned off only after all columns and extensions are assigned, so
            // changes made by later callers are the first ones made with the flag off.
            return reval;
        }

        /// <summary>
        /// Maps the current row to a DevicePort using the same steps as NetworkDevice. Every listed
        /// column must be present, typed as read below, and the reader must sit on a row. ParentId
        /// is a nullable-guarded GUID, so a port row with a NULL parent keeps the model's default
        /// for ParentId.
        /// </summary>
        internal static Model.DevicePort DevicePort(SqlDataReader reader, ExtendedParameter epDao)
        {
            Model.DevicePort reval = new Model.DevicePort();

            // 出力クラスの情報と比較対象にならないようにしておく
            reval.SetIgnoreDiff(true);

            // Identifierを変換する
            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Identifier = reader.GetGuid(ordinal);
            }

            // ParentIdを変換する
            ordinal = reader.GetOrdinal("ParentId");
            if (!reader.IsDBNull(ordinal))
            {
                reval.ParentId = reader.GetGuid(ordinal);
            }

            // Nameを変換する
            ordinal = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Name = reader.GetString(ordinal);
            }

            // Typeを変換する
            ordinal = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(ordinal))
            {
                // Port type comes from an integer column through the same unchecked enum cast, so
                // an undefined code becomes an undefined PortType value rather than an error.
                reval.Type = (PortType)Enum.ToObject(typeof(PortType), reader.GetInt32(ordinal));
            }

            // BitRateを変換する
            ordinal = reader.GetOrdinal("BitRate");
            if (!reader.IsDBNull(ordinal))
            {
                // BitRate is stored as an integer and cast to EthernetType, the same enum that
                // AccessControl uses for its ether type columns.
                reval.BitRate = (EthernetType)Enum.ToObject(typeof(EthernetType), reader.GetInt32(ordinal));
            }

            // ConnectionStatusを変換する
            ordinal = reader.GetOrdinal("ConnectionStatus");
            if (!reader.IsDBNull(ordinal))
            {
                reval.ConnectionStatus = (PortConnection)Enum.ToObject(typeof(PortConnection), reader.GetInt32(ordinal));
            }

            // IpAddressを変換する
            ordinal = reader.GetOrdinal("IpAddress");
            if (!reader.IsDBNull(ordinal))
            {
                reval.IpAddress = IPAddress.Parse(reader.GetString(ordinal));
            }

            // MacAddressを変換する
            ordinal = reader.GetOrdinal("MacAddress");
            if (!reader.IsDBNull(ordinal))
            {
                reval.MacAddress = reader.GetString(ordinal);
            }

            // TagTypeを変換する
            ordinal = reader.GetOrdinal("TagType");
            if (!reader.IsDBNull(ordinal))
            {
                // TagType is read with GetBoolean, so the column must be a bit column; an integer
                // column would throw InvalidCastException.
                reval.TagType = reader.GetBoolean(ordinal);
            }

            // Descriptionを変換する
            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Description = reader.GetString(ordinal);
            }

            // ProtectFlagを変換する
            ordinal = reader.GetOrdinal("ProtectFlag");
            if (!reader.IsDBNull(ordinal))
            {
                reval.ProtectFlag = reader.GetBoolean(ordinal);
            }

            // ManagedStatusを変換する
            ordinal = reader.GetOrdinal("ManagedStatus");
            if (!reader.IsDBNull(ordinal))
            {
                reval.ManagedStatus = (ManagedStatus)Enum.ToObject(typeof(ManagedStatus), reader.GetInt32(ordinal));
            }

            // ManagedSubStatusを変換する
            ordinal = reader.GetOrdinal("ManagedSubStatus");
            if (!reader.IsDBNull(ordinal))
            {
                reval.ManagedSubStatus = (ManagedSubStatus)Enum.ToObject(typeof(ManagedSubStatus), reader.GetInt32(ordinal));
            }

            // Netmaskを変換する
            ordinal = reader.GetOrdinal("Netmask");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Netmask = IPAddress.Parse(reader.GetString(ordinal));
            }

            // PermanentAddressを変換する
            ordinal = reader.GetOrdinal("PermanentAddress");
            if (!reader.IsDBNull(ordinal))
            {
                reval.PermanentAddress = reader.GetString(ordinal);
            }

            // HardwareStatusを変換する
            ordinal = reader.GetOrdinal("HardwareStatus");
            if (!reader.IsDBNull(ordinal))
            {
                reval.HardwareStatus = (HardwareStatus)Enum.ToObject(typeof(HardwareStatus), reader.GetInt32(ordinal));
            }

            // 取得した物理I/F情報に紐付く拡張情報をMapに格納する。
            if (epDao != null)
            {
                // Extension data for the port is attached here, before the flag is cleared, so it
                // falls under the same diff-ignore setting as the column values.
                epDao.Enumerate(reval);
            }

            // 出力クラスの情報と比較対象にならないようにしておく状態に戻す
            reval.SetIgnoreDiff(false);

            return reval;
        }

        /// <summary>
        /// Maps the current row to a DeviceVlan using the same steps as the other methods. This
        /// query must supply a column spelled "NetMask" and the extra SecondaryId, PortGroupType
        /// and ExternalId columns.
        /// </summary>
        internal static Model.DeviceVlan DeviceVlan(SqlDataReader reader, ExtendedParameter epDao)
        {
            Model.DeviceVlan reval = new Model.DeviceVlan();

            // 出力クラスの情報と比較対象にならないようにしておく
            reval.SetIgnoreDiff(true);

            // Identifierを変換する
            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Identifier = reader.GetGuid(ordinal);
            }

            // Nameを変換する
            ordinal = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Name = reader.GetString(ordinal);
            }

            // VlanIdを変換する
            ordinal = reader.GetOrdinal("VlanId");
            if (!reader.IsDBNull(ordinal))
            {
                // VlanId is taken as a plain 32-bit integer with no range check, so any stored
                // number, including values outside the usual 1 to 4094 VLAN range, is assigned as
                // is.
                reval.VlanId = reader.GetInt32(ordinal);
            }

            // Typeを変換する
            ordinal = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Type = (VlanType)Enum.ToObject(typeof(VlanType), reader.GetInt32(ordinal));
            }

            // IpAddressを変換する
            ordinal = reader.GetOrdinal("IpAddress");
            if (!reader.IsDBNull(ordinal))
            {
                reval.IpAddress = IPAddress.Parse(reader.GetString(ordinal));
            }

            // NetMaskを変換する
            ordinal = reader.GetOrdinal("NetMask");
            if (!reader.IsDBNull(ordinal))
            {
                // The mask column goes through IPAddress.Parse like the IP address, so both must
                // be address text; an empty string throws FormatException rather than being
                // treated as NULL.
                reval.NetMask = IPAddress.Parse(reader.GetString(ordinal));
            }

            // Descriptionを変換する
            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Description = reader.GetString(ordinal);
            }

            // ProtectFlagを変換する
            ordinal = reader.GetOrdinal("ProtectFlag");
            if (!reader.IsDBNull(ordinal))
            {
                reval.ProtectFlag = reader.GetBoolean(ordinal);
            }

            // ManagedStatusを変換する
            ordinal = reader.GetOrdinal("ManagedStatus");
            if (!reader.IsDBNull(ordinal))
            {
                reval.ManagedStatus = (ManagedStatus)Enum.ToObject(typeof(ManagedStatus), reader.GetInt32(ordinal));
            }

            // ManagedSubStatusを変換する
            ordinal = reader.GetOrdinal("ManagedSubStatus");
            if (!reader.IsDBNull(ordinal))
            {
                reval.ManagedSubStatus = (ManagedSubStatus)Enum.ToObject(typeof(ManagedSubStatus), reader.GetInt32(ordinal));
            }

            // SecondaryIdを変換する
            ordinal = reader.GetOrdinal("SecondaryId");
            if (!reader.IsDBNull(ordinal))
            {
                // SecondaryId is a 32-bit integer assigned unchanged; a NULL leaves the model
                // default in place.
                reval.SecondaryId = reader.GetInt32(ordinal);
            }

            // PortGroupTypeを変換する
            ordinal = reader.GetOrdinal("PortGroupType");
            if (!reader.IsDBNull(ordinal))
            {
                // PortGroupType is stored as an integer and cast to NetworkType without
                // validation, so any integer is accepted.
                reval.PortGroupType = (NetworkType)Enum.ToObject(typeof(NetworkType), reader.GetInt32(ordinal));
            }

            // ExternalIdを変換する
            ordinal = reader.GetOrdinal("ExternalId");
            if (!reader.IsDBNull(ordinal))
            {
                reval.ExternalId = reader.GetString(ordinal);
            }

            // 取得したデバイスvlan情報に紐付く拡張情報をMapに格納する。
            if (epDao != null)
            {
                // When epDao is null the VLAN is returned with only the column values; otherwise
                // Enumerate adds its extension data first.
                epDao.Enumerate(reval);
            }

            // 出力クラスの情報と比較対象にならないようにしておく状態に戻す
            reval.SetIgnoreDiff(false);

            return reval;
        }

        /// <summary>
        /// Maps the current row to a VlanGroup from five columns: identifier, name, NIC number,
        /// description and tag flag. It then runs the same extension and flag-clearing steps as the
        /// other methods.
        /// </summary>
        internal static Model.VlanGroup VlanGroup(SqlDataReader reader, ExtendedParameter epDao)
        {
            Model.VlanGroup reval = new Model.VlanGroup();

            // 出力クラスの情報と比較対象にならないようにしておく
            reval.SetIgnoreDiff(true);

            // Identifierを変換する
            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Identifier = reader.GetGuid(ordinal);
            }

            // Nameを変換する
            ordinal = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Name = reader.GetString(ordinal);
            }

            // NicNumberを変換する
            ordinal = reader.GetOrdinal("NicNumber");
            if (!reader.IsDBNull(ordinal))
            {
                // NicNumber is a 32-bit integer read directly; a NULL keeps the model default.
                reval.NicNumber = reader.GetInt32(ordinal);
            }

            // Descriptionを変換する
            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Description = reader.GetString(ordinal);
            }

            // TagTypeを変換する
            ordinal = reader.GetOrdinal("TagType");
            if (!reader.IsDBNull(ordinal))
            {
                // TagType must again be a bit column, because GetBoolean does not convert integers
                // or strings.
                reval.TagType = reader.GetBoolean(ordinal);
            }

            // 取得したvlanグループ情報に紐付く拡張情報をMapに格納する。
            if (epDao != null)
            {
                epDao.Enumerate(reval);
            }

            // 出力クラスの情報と比較対象にならないようにしておく状態に戻す
            reval.SetIgnoreDiff(false);

            return reval;
        }

        /// <summary>
        /// Maps the current row to a LoadBalancerGroup, the widest mapping here, with twenty-four
        /// columns. Any one bad value aborts the whole object. That includes unparseable address
        /// text, a relative or malformed URL, or a column whose type does not match its getter. The
        /// exception propagates to the caller.
        /// </summary>
        internal static Model.LoadBalancerGroup LoadBalancerGroup(SqlDataReader reader, ExtendedParameter epDao)
        {
            Model.LoadBalancerGroup reval = new Model.LoadBalancerGroup();

            // 出力クラスの情報と比較対象にならないようにしておく
            reval.SetIgnoreDiff(true);

            // Identifierを変換する
            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Identifier = reader.GetGuid(ordinal);
            }

            // Nameを変換する
            ordinal = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Name = reader.GetString(ordinal);
            }

            // VirtualServerNameを変換する
            ordinal = reader.GetOrdinal("VirtualServerName");
            if (!reader.IsDBNull(ordinal))
            {
                reval.VirtualServerName = reader.GetString(ordinal);
            }

            // VirtualIpAddressを変換する
            ordinal = reader.GetOrdinal("VirtualIpAddress");
            if (!reader.IsDBNull(ordinal))
            {
                // The virtual IP address is parsed like every other address column, so it must be
                // valid IPv4 or IPv6 text.
                reval.VirtualIpAddress = IPAddress.Parse(reader.GetString(ordinal));
            }

            // VirtualPortを変換する
            ordinal = reader.GetOrdinal("VirtualPort");
            if (!reader.IsDBNull(ordinal))
            {
                // VirtualPort is read as a string while DefaultRealServerPort below is read as an
                // integer, so the two columns need different SQL types.
                reval.VirtualPort = reader.GetString(ordinal);
            }

            // VirtualProtocolを変換する
            ordinal = reader.GetOrdinal("VirtualProtocol");
            if (!reader.IsDBNull(ordinal))
            {
                // VirtualProtocol, LoadBalanceType and SessionType are each stored as integers and
                // cast to their enums without range checks.
                reval.VirtualProtocol = (ProtocolType)Enum.ToObject(typeof(ProtocolType), reader.GetInt32(ordinal));
            }

            // LoadBalanceTypeを変換する
            ordinal = reader.GetOrdinal("LoadBalanceType");
            if (!reader.IsDBNull(ordinal))
            {
                reval.LoadBalanceType = (LoadBalanceType)Enum.ToObject(typeof(LoadBalanceType), reader.GetInt32(ordinal));
            }

            // SessionTypeを変換する
            ordinal = reader.GetOrdinal("SessionType");
            if (!reader.IsDBNull(ordinal))
            {
                reval.SessionType = (SessionType)Enum.ToObject(typeof(SessionType), reader.GetInt32(ordinal));
            }

            // Cookieを変換する
            ordinal = reader.GetOrdinal("Cookie");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Cookie = reader.GetString(ordinal);
            }

            // DefaultRealServerPortを変換する
            ordinal = reader.GetOrdinal("DefaultRealServerPort");
            if (!reader.IsDBNull(ordinal))
            {
                // The default real-server port and capacity are plain 32-bit integers with no
                // range validation in this method.
                reval.DefaultRealServerPort = reader.GetInt32(ordinal);
            }

            // DefaultRealServerCapacityを変換する
            ordinal = reader.GetOrdinal("DefaultRealServerCapacity");
            if (!reader.IsDBNull(ordinal))
            {
                reval.DefaultRealServerCapacity = reader.GetInt32(ordinal);
            }

            // Segmentを変換する
            ordinal = reader.GetOrdinal("Segment");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Segment = IPAddress.Parse(reader.GetString(ordinal));
            }

            // NetMaskを変換する
            ordinal = reader.GetOrdinal("NetMask");
            if (!reader.IsDBNull(ordinal))
            {
                reval.NetMask = IPAddress.Parse(reader.GetString(ordinal));
            }

            // Descriptionを変換する
            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Description = reader.GetString(ordinal);
            }

            // ProtectFlagを変換する
            ordinal = reader.GetOrdinal("ProtectFlag");
            if (!reader.IsDBNull(ordinal))
            {
                reval.ProtectFlag = reader.GetBoolean(ordinal);
            }

            // ManagedStatusを変換する
            ordinal = reader.GetOrdinal("ManagedStatus");
            if (!reader.IsDBNull(ordinal))
            {
                reval.ManagedStatus = (ManagedStatus)Enum.ToObject(typeof(ManagedStatus), reader.GetInt32(ordinal));
            }

            // ManagedSubStatusを変換する
            ordinal = reader.GetOrdinal("ManagedSubStatus");
            if (!reader.IsDBNull(ordinal))
            {
                reval.ManagedSubStatus = (ManagedSubStatus)Enum.ToObject(typeof(ManagedSubStatus), reader.GetInt32(ordinal));
            }

            // ForwardTypeを変換する
            ordinal = reader.GetOrdinal("ForwardType");
            if (!reader.IsDBNull(ordinal))
            {
                reval.ForwardType = (ForwardType)Enum.ToObject(typeof(ForwardType), reader.GetInt32(ordinal));
            }

            // PersistentTimeを変換する
            ordinal = reader.GetOrdinal("PersistentTime");
            if (!reader.IsDBNull(ordinal))
            {
                reval.PersistentTime = reader.GetInt32(ordinal);
            }

            // CpuLoadCapacityを変換する
            ordinal = reader.GetOrdinal("CpuLoadCapacity");
            if (!reader.IsDBNull(ordinal))
            {
                // CpuLoadCapacity is read as a bit, not as a number, so it maps to a true/false
                // flag on the model.
                reval.CpuLoadCapacity = reader.GetBoolean(ordinal);
            }

            // RangeNetMaskを変換する
            ordinal = reader.GetOrdinal("RangeNetMask");
            if (!reader.IsDBNull(ordinal))
            {
                reval.RangeNetMask = IPAddress.Parse(reader.GetString(ordinal));
            }

            // CookiePersistentTimeを変換する
            ordinal = reader.GetOrdinal("CookiePersistentTime");
            if (!reader.IsDBNull(ordinal))
            {
                reval.CookiePersistentTime = reader.GetInt32(ordinal);
            }

            // ClientIpAddressFromを変換する
            ordinal = reader.GetOrdinal("ClientIpAddressFrom");
            if (!reader.IsDBNull(ordinal))
            {
                // The client address range is stored as two separate address columns, each parsed
                // on its own. Nothing here checks that the From address is lower than the To
                // address.
                reval.ClientIpAddressFrom = IPAddress.Parse(reader.GetString(ordinal));
            }

            // ClientIpAddressToを変換する
            ordinal = reader.GetOrdinal("ClientIpAddressTo");
            if (!reader.IsDBNull(ordinal))
            {
                // A NULL in either range column leaves just that end at its default, so a row can
                // yield a range with only one bound set.
                reval.ClientIpAddressTo = IPAddress.Parse(reader.GetString(ordinal));
            }

            // ClientUrlを変換する
            ordinal = reader.GetOrdinal("ClientUrl");
            if (!reader.IsDBNull(ordinal))
            {
                reval.ClientUrl = new Uri(reader.GetString(ordinal));
            }

            // ClientContentTypeを変換する
            ordinal = reader.GetOrdinal("ClientContentType");
            if (!reader.IsDBNull(ordinal))
            {
                reval.ClientContentType = (ClientContentType)Enum.ToObject(typeof(ClientContentType), reader.GetInt32(ordinal));
            }

            // MaxConnectionCountを変換する
            ordinal = reader.GetOrdinal("MaxConnectionCount");
            if (!reader.IsDBNull(ordinal))
            {
                // MaxConnectionCount is the last column mapped; extension data follows only after
                // every column has been read.
                reval.MaxConnectionCount = reader.GetInt32(ordinal); 
            }

            // 取得した負荷分散グループ情報に紐付く拡張情報をMapに格納する。
            if (epDao != null)
            {
                epDao.Enumerate(reval);
            }

            // 出力クラスの情報と比較対象にならないようにしておく状態に戻す
            reval.SetIgnoreDiff(false);

            return reval;
        }

        /// <summary>
        /// Maps the current row to a DeviceRouting. Four of its six data columns are address text
        /// parsed with IPAddress.Parse. A route row therefore fails as a whole if any of the
        /// source, destination, mask or gateway values is not valid address text.
        /// </summary>
        internal static Model.DeviceRouting DeviceRouting(SqlDataReader reader, ExtendedParameter epDao)
        {
            Model.DeviceRouting reval = new Model.DeviceRouting();

            // 出力クラスの情報と比較対象にならないようにしておく
            reval.SetIgnoreDiff(true);

            // Identifierを変換する
            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Identifier = reader.GetGuid(ordinal);
            }

            // SourceAddressを変換する
            ordinal = reader.GetOrdinal("SourceAddress");
            if (!reader.IsDBNull(ordinal))
            {
                reval.SourceAddress = IPAddress.Parse(reader.GetString(ordinal));
            }

            // DestinationAddressを変換する
            ordinal = reader.GetOrdinal("DestinationAddress");
            if (!reader.IsDBNull(ordinal))
            {
                reval.DestinationAddress = IPAddress.Parse(reader.GetString(ordinal));
            }

            // DestinationMaskを変換する
            ordinal = reader.GetOrdinal("DestinationMask");
            if (!reader.IsDBNull(ordinal))
            {
                reval.DestinationMask = IPAddress.Parse(reader.GetString(ordinal));
            }

            // RoutingGatewayを変換する
            ordinal = reader.GetOrdinal("RoutingGateway");
            if (!reader.IsDBNull(ordinal))
            {
                reval.RoutingGateway = IPAddress.Parse(reader.GetString(ordinal));
            }

            // Metricを変換する
            ordinal = reader.GetOrdinal("Metric");
            if (!reader.IsDBNull(ordinal))
            {
                // Metric is a 32-bit integer with no range check; a NULL leaves the model default.
                reval.Metric = reader.GetInt32(ordinal);
            }

            // Descriptionを変換する
            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Description = reader.GetString(ordinal);
            }

            // 取得したルーティング情報に紐付く拡張情報をMapに格納する。
            if (epDao != null)
            {
                epDao.Enumerate(reval);
            }

            // 出力クラスの情報と比較対象にならないようにしておく状態に戻す
            reval.SetIgnoreDiff(false);

            return reval;
        }

        /// <summary>
        /// Maps the current row to an Acl header with identifier, name, number, type and
        /// description. Its individual rules come from AccessControl rows, which point back to it
        /// through AclId.
        /// </summary>
        internal static Model.Acl Acl(SqlDataReader reader, ExtendedParameter epDao)
        {
            Model.Acl reval = new Model.Acl();

            // 出力クラスの情報と比較対象にならないようにしておく
            reval.SetIgnoreDiff(true);

            // Identifierを変換する
            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Identifier = reader.GetGuid(ordinal);
            }

            // Nameを変換する
            ordinal = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Name = reader.GetString(ordinal);
            }

            // Numberを変換する
            ordinal = reader.GetOrdinal("Number");
            if (!reader.IsDBNull(ordinal))
            {
                // Number is read as a 32-bit integer, so the column must be an integer type, as in
                // NetworkDevice.
                reval.Number = reader.GetInt32(ordinal);
            }

            // Typeを変換する
            ordinal = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Type = (AclType)Enum.ToObject(typeof(AclType), reader.GetInt32(ordinal));
            }

            // Descriptionを変換する
            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Description = reader.GetString(ordinal);
            }

            // 取得したACL情報に紐付く拡張情報をMapに格納する。
            if (epDao != null)
            {
                epDao.Enumerate(reval);
            }

            // 出力クラスの情報と比較対象にならないようにしておく状態に戻す
            reval.SetIgnoreDiff(false);

            return reval;
        }

        /// <summary>
        /// Maps the current row to one AccessControl rule. The source side and destination side
        /// each read the same set of columns: address, port, protocol name and number, service, and
        /// ether type. A NULL in any one of them leaves only that property at its default, so a
        /// rule can mix set and unset match criteria.
        /// </summary>
        internal static Model.AccessControl AccessControl(SqlDataReader reader, ExtendedParameter epDao)
        {
            Model.AccessControl reval = new Model.AccessControl();

            // 出力クラスの情報と比較対象にならないようにしておく
            reval.SetIgnoreDiff(true);

            // Identifierを変換する
            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Identifier = reader.GetGuid(ordinal);
            }

            // AclIdを変換する
            ordinal = reader.GetOrdinal("AclId");
            if (!reader.IsDBNull(ordinal))
            {
                // AclId is a GUID column that links this rule to an Acl; it is assigned only when
                // not NULL.
                reval.AclId = reader.GetGuid(ordinal);
            }

            // FilterNumberを変換する
            ordinal = reader.GetOrdinal("FilterNumber");
            if (!reader.IsDBNull(ordinal))
            {
                reval.FilterNumber = reader.GetInt32(ordinal);
            }

            // AclActionを変換する
            ordinal = reader.GetOrdinal("AclAction");
            if (!reader.IsDBNull(ordinal))
            {
                // AclAction is a bit column, so the rule's action is held as a boolean, not as an
                // enum.
                reval.AclAction = reader.GetBoolean(ordinal);
            }

            // SourceAddressを変換する
            ordinal = reader.GetOrdinal("SourceAddress");
            if (!reader.IsDBNull(ordinal))
            {
                reval.SourceAddress = IPAddress.Parse(reader.GetString(ordinal));
            }

            // SourcePortを変換する
            ordinal = reader.GetOrdinal("SourcePort");
            if (!reader.IsDBNull(ordinal))
            {
                // Ports are 32-bit integers taken unchanged; a value outside 0 to 65535 is not
                // rejected here.
                reval.SourcePort = reader.GetInt32(ordinal);
            }

            // SourceProtocolNameを変換する
            ordinal = reader.GetOrdinal("SourceProtocolName");
            if (!reader.IsDBNull(ordinal))
            {
                reval.SourceProtocolName = reader.GetString(ordinal);
            }

            // SourceProtocolNumberを変換する
            ordinal = reader.GetOrdinal("SourceProtocolNumber");
            if (!reader.IsDBNull(ordinal))
            {
                // Protocol is carried both as a name string and as a number, read from separate
                // columns. Nothing here checks that the two agree.
                reval.SourceProtocolNumber = reader.GetInt32(ordinal);
            }

            // SourceServiceを変換する
            ordinal = reader.GetOrdinal("SourceService");
            if (!reader.IsDBNull(ordinal))
            {
                reval.SourceService = reader.GetString(ordinal);
            }

            // SourceEtherTypeを変換する
            ordinal = reader.GetOrdinal("SourceEtherType");
            if (!reader.IsDBNull(ordinal))
            {
                // Ether types are integers cast to EthernetType without validation, so an
                // undefined code becomes an undefined enum value.
                reval.SourceEtherType = (EthernetType)Enum.ToObject(typeof(EthernetType), reader.GetInt32(ordinal));
            }

            // DestinationAddressを変換する
            ordinal = reader.GetOrdinal("DestinationAddress");
            if (!reader.IsDBNull(ordinal))
            {
                reval.DestinationAddress = IPAddress.Parse(reader.GetString(ordinal));
            }

            // DestinationPortを変換する
            ordinal = reader.GetOrdinal("DestinationPort");
            if (!reader.IsDBNull(ordinal))
            {
                reval.DestinationPort = reader.GetInt32(ordinal);
            }

            // DestinationProtocolNameを変換する
            ordinal = reader.GetOrdinal("DestinationProtocolName");
            if (!reader.IsDBNull(ordinal))
            {
                reval.DestinationProtocolName = reader.GetString(ordinal);
            }

            // DestinationProtocolNumberを変換する
            ordinal = reader.GetOrdinal("DestinationProtocolNumber");
            if (!reader.IsDBNull(ordinal))
            {
                reval.DestinationProtocolNumber = reader.GetInt32(ordinal);
            }

            // DestinationServiceを変換する
            ordinal = reader.GetOrdinal("DestinationService");
            if (!reader.IsDBNull(ordinal))
            {
                reval.DestinationService = reader.GetString(ordinal);
            }

            // DestinationEtherTypeを変換する
            ordinal = reader.GetOrdinal("DestinationEtherType");
            if (!reader.IsDBNull(ordinal))
            {
                reval.DestinationEtherType = (EthernetType)Enum.ToObject(typeof(EthernetType), reader.GetInt32(ordinal));
            }

            // Establishedを変換する
            ordinal = reader.GetOrdinal("Established");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Established = reader.GetBoolean(ordinal);
            }

            // Descriptionを変換する
            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Description = reader.GetString(ordinal);
            }

            // 取得したアクセスコントロール情報に紐付く拡張情報をMapに格納する。
            if (epDao != null)
            {
                epDao.Enumerate(reval);
            }

            // 出力クラスの情報と比較対象にならないようにしておく状態に戻す
            reval.SetIgnoreDiff(false);

            return reval;
        }

       
        /// <summary>
        /// Maps the current row to a LinkAggregation from identifier, name, IP address, MAC address
        /// and description, then applies the shared extension and flag steps.
        /// </summary>
        internal static Model.LinkAggregation LinkAggregation(SqlDataReader reader, ExtendedParameter epDao)
        {
            Model.LinkAggregation reval = new Model.LinkAggregation();

            // 出力クラスの情報と比較対象にならないようにしておく
            reval.SetIgnoreDiff(true);

            // Identifierを変換する
            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Identifier = reader.GetGuid(ordinal);
            }

            // Nameを変換する
            ordinal = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Name = reader.GetString(ordinal);
            }

            // IpAddressを変換する
            ordinal = reader.GetOrdinal("IpAddress");
            if (!reader.IsDBNull(ordinal))
            {
                // The aggregated link's IP address is parsed like the others, and invalid text
                // throws FormatException. The MAC address below is kept as raw text without
                // parsing.
                reval.IpAddress = IPAddress.Parse(reader.GetString(ordinal));
            }

            // MacAddressを変換する
            ordinal = reader.GetOrdinal("MacAddress");
            if (!reader.IsDBNull(ordinal))
            {
                reval.MacAddress = reader.GetString(ordinal);
            }

            // Descriptionを変換する
            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Description = reader.GetString(ordinal);
            }

            // 取得したリンクアグリゲーション情報に紐付く拡張情報をMapに格納する。
            if (epDao != null)
            {
                epDao.Enumerate(reval);
            }

            // 出力クラスの情報と比較対象にならないようにしておく状態に戻す
            reval.SetIgnoreDiff(false);

            return reval;
        }

        /// <summary>
        /// Maps the current row to an AccessLink, which holds a GUID reference to a DeviceVlan plus
        /// a free-text target and a description.
        /// </summary>
        internal static Model.AccessLink AccessLink(SqlDataReader reader, ExtendedParameter epDao)
        {
            Model.AccessLink reval = new Model.AccessLink();

            // 出力クラスの情報と比較対象にならないようにしておく
            reval.SetIgnoreDiff(true);

            // Identifierを変換する
            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Identifier = reader.GetGuid(ordinal);
            }

            // DeviceVlanIdを変換する
            ordinal = reader.GetOrdinal("DeviceVlanId");
            if (!reader.IsDBNull(ordinal))
            {
                // DeviceVlanId is the GUID that ties this link to a DeviceVlan row; a NULL leaves
                // the model default.
                reval.DeviceVlanId = reader.GetGuid(ordinal);
            }

            // Targetを変換する
            ordinal = reader.GetOrdinal("Target");
            if (!reader.IsDBNull(ordinal))
            {
                // Target is stored and returned as plain text, with no parsing into an address or
                // URI.
                reval.Target = reader.GetString(ordinal);
            }

            // Descriptionを変換する
            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Description = reader.GetString(ordinal);
            }

            // 取得したアクセスリンク情報に紐付く拡張情報をMapに格納する。
            if (epDao != null)
            {
                epDao.Enumerate(reval);
            }

            // 出力クラスの情報と比較対象にならないようにしておく状態に戻す
            reval.SetIgnoreDiff(false);

            return reval;
        }

        /// <summary>
        /// Maps the current row to a DiskArray using the same steps. Several columns have types
        /// that differ from same-named columns elsewhere in this class, so its query must supply
        /// them accordingly.
        /// </summary>
        internal static Model.DiskArray DiskArray(SqlDataReader reader, ExtendedParameter epDao)
        {
            Model.DiskArray reval = new Model.DiskArray();

            // 出力クラスの情報と比較対象にならないようにしておく
            reval.SetIgnoreDiff(true);

            // Identifierを変換する
            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Identifier = reader.GetGuid(ordinal);
            }

            // Nameを変換する
            ordinal = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Name = reader.GetString(ordinal);
            }

            // Typeを変換する
            ordinal = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(ordinal))
            {
                // Unlike the other methods, Type here is read as a string with no enum cast, so
                // the column must be character data.
                reval.Type = reader.GetString(ordinal);
            }

            // Numberを変換する
            ordinal = reader.GetOrdinal("Number");
            if (!reader.IsDBNull(ordinal))
            {
                // Number is also read with GetString here, so an integer column would throw
                // InvalidCastException in this method.
                reval.Number = reader.GetString(ordinal);
            }

            // Descriptionを変換する
            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Description = reader.GetString(ordinal);
            }

            // ManagedStatusを変換する
            ordinal = reader.GetOrdinal("ManagedStatus");
            if (!reader.IsDBNull(ordinal))
            {
                reval.ManagedStatus = (ManagedStatus)Enum.ToObject(typeof(ManagedStatus), reader.GetInt32(ordinal));
            }

            // IpAddressを変換する
            ordinal = reader.GetOrdinal("IpAddress");
            if (!reader.IsDBNull(ordinal))
            {
                reval.IpAddress = IPAddress.Parse(reader.GetString(ordinal));
            }

            // UserIdを変換する
            ordinal = reader.GetOrdinal("UserId");
            if (!reader.IsDBNull(ordinal))
            {
                reval.UserId= reader.GetString(ordinal);
            }

            // Passwordを変換する
            ordinal = reader.GetOrdinal("Password");
            if (!reader.IsDBNull(ordinal))
            {
                // The password column is assigned exactly as the reader returns it, with no
                // transformation here.
                reval.Password = reader.GetString(ordinal);
            }

            // Scopeを変換する
            ordinal = reader.GetOrdinal("Scope");
            if (!reader.IsDBNull(ordinal))
            {
                // Scope is a plain 32-bit integer and is not converted to an enum.
                reval.Scope = reader.GetInt32(ordinal);
            }

            // HardwareStatusを変換する
            ordinal = reader.GetOrdinal("HardwareStatus");
            if (!reader.IsDBNull(ordinal))
            {
                reval.HardwareStatus = (HardwareStatus)Enum.ToObject(typeof(HardwareStatus), reader.GetInt32(ordinal));
            }

            // SerialNumberを変換する
            ordinal = reader.GetOrdinal("SerialNumber");
            if (!reader.IsDBNull(ordinal))
            {
                reval.SerialNumber = reader.GetString(ordinal);
            }

            // ManagedSubStatusを変換する
            ordinal = reader.GetOrdinal("ManagedSubStatus");
            if (!reader.IsDBNull(ordinal))
            {
                reval.ManagedSubStatus = (ManagedSubStatus)Enum.ToObject(typeof(ManagedSubStatus), reader.GetInt32(ordinal));
            }

            // UsesCapabilityを変換する
            ordinal = reader.GetOrdinal("UsesCapability");
            if (!reader.IsDBNull(ordinal))
            {
                // UsesCapability is an integer cast to StorageCapability with the same unchecked
                // conversion as the other enum columns.
                reval.UsesCapability= (StorageCapability)Enum.ToObject(typeof(StorageCapability), reader.GetInt32(ordinal));
            }

            // Manufacturerを変換する
            ordinal = reader.GetOrdinal("Manufacturer");
            if (!reader.IsDBNull(ordinal))
            {
                reval.Manufacturer = reader.GetString(ordinal);
            }

            // SummaryStatusを変換する
            ordinal = reader.GetOrdinal("SummaryStatus");
            if (!reader.IsDBNull(ordinal))
            {
                reval.SummaryStatus = (SummaryStatus)Enum.ToObject(typeof(SummaryStatus), reader.GetInt32(ordinal));
            }

            // OperationalStatus
            ordinal = reader.GetOrdinal("OperationalStatus");
            if (!reader.IsDBNull(ordinal))
            {
                // OperationalStatus is converted to the HardwareStatus enum, the same type used
                // for the HardwareStatus column. Both columns must therefore hold codes from that
                // one enum.
                reval.OperationalStatus = (HardwareStatus)Enum.ToObject(typeof(HardwareStatus), reader.GetInt32(ordinal));
            }

            // 取得したディスクアレイ情報に紐付く拡張情報をMapに格納する。
            if (epDao != null)
            {
                // Extension data for the disk array is attached last, while the diff-ignore flag
                // is still on.
                epDao.Enumerate(reval);
            }

            // 出力クラスの情報と比較対象にならないようにしておく状態に戻す
            reval.SetIgnoreDiff(false);

            // The returned object has the flag cleared, so callers can treat it as freshly loaded
            // state.
            return reval;
        }
    }
}
