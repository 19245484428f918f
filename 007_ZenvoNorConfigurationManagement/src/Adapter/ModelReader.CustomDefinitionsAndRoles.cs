/*
 * Builds model objects from the current row of a SqlDataReader, with one static factory method per
 * model type that copies fixed column names into the same-named properties. Every method runs the
 * same sequence: construct the model, call SetIgnoreDiff(true), copy each non-NULL column with a
 * typed getter, pass the model to the ExtendedParameter DAO's Enumerate when one is supplied, then
 * call SetIgnoreDiff(false) and return it. The reader must already sit on a row; these methods
 * never call Read, advance or close it, so the caller drives iteration and disposal. A NULL column
 * leaves its property at whatever the model's constructor set.
 */
using System;
using System.Data.SqlClient;
using ExtendedParameter = ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter;
using ZenvoNor.Model;
using System.Net;

namespace ZenvoNor.ConfigurationManagement.Adapter
{
    /// <summary>
    /// Model 読み取りクラス
    /// </summary>
    /// <remarks>
    /// Model 読み取りクラスです
    /// 各テーブルに関連付けられています
    /// </remarks>
    internal partial class ModelReader
    {
        /// <summary>
        /// Reads one network custom definition row. It copies two Guid keys, three address columns
        /// parsed from text, a name-server type, a NIC number and an IP version, then lets the
        /// optional DAO add extended parameters.
        /// </summary>
        internal static NetworkCustomDefinition
            NetworkCustomDefinition(SqlDataReader reader, ExtendedParameter epDao)
        {
            // A freshly constructed model is the baseline, so any property whose column is NULL
            // keeps the constructor's value rather than being cleared.
            var model = new NetworkCustomDefinition();

            // Every property assignment below, and the Enumerate call, happens while this mode is
            // set. There is no try/finally, so if any read throws, SetIgnoreDiff(false) is never
            // reached and the exception propagates with the half-built model discarded.
            model.SetIgnoreDiff(true);

            // Identifier
            var index = 0;
            // GetOrdinal throws IndexOutOfRangeException when the name is absent from the result
            // set, so the query feeding this reader must select every column named in this method,
            // even one that is always NULL.
            index = reader.GetOrdinal("Identifier");
            // The IsDBNull guard is required because typed getters such as GetGuid throw
            // SqlNullValueException on a NULL value rather than returning a default.
            if (!reader.IsDBNull(index))
            {
                // GetGuid performs no conversion, so the column must be a uniqueidentifier; a Guid
                // stored as text would throw InvalidCastException here.
                model.Identifier = reader.GetGuid(index);
            }
            // ParentId
            index = reader.GetOrdinal("ParentId");
            if (!reader.IsDBNull(index))
            {
                model.ParentId = reader.GetGuid(index);
            }
            // PrimaryIpAddress
            index = reader.GetOrdinal("PrimaryIpAddress");
            if (!reader.IsDBNull(index))
            {
                model.PrimaryIpAddress = IPAddress.Parse(reader.GetString(index));
            }
            // SecondaryIpAddress
            index = reader.GetOrdinal("SecondaryIpAddress");
            if (!reader.IsDBNull(index))
            {
                // Parsed exactly as the primary address, independently; a NULL here leaves the
                // secondary address unset even when the primary is present.
                model.SecondaryIpAddress = IPAddress.Parse(reader.GetString(index));
            }
            // TertiaryIpAddress
            index = reader.GetOrdinal("TertiaryIpAddress");
            if (!reader.IsDBNull(index))
            {
                model.TertiaryIpAddress = IPAddress.Parse(reader.GetString(index));
            }
            // NameServerType
            index = reader.GetOrdinal("NameServerType");
            if (!reader.IsDBNull(index))
            {
                // Enum.ToObject does not check that the integer is a defined member, so a stored 7
                // yields (NameServerType)7 instead of an exception. GetInt32 requires an int
                // column; a smallint or bigint column would throw InvalidCastException.
                model.NameServerType = (NameServerType)Enum.ToObject(typeof(NameServerType), reader.GetInt32(index));
            }
            // NicNumber
            index = reader.GetOrdinal("NicNumber");
            if (!reader.IsDBNull(index))
            {
                // Copied as stored; no range check is applied, so zero or negative numbers pass
                // through.
                model.NicNumber = reader.GetInt32(index);
            }
            // IpVersion
            index = reader.GetOrdinal("IpVersion");
            if (!reader.IsDBNull(index))
            {
                // The IP version is read on its own, and nothing here compares it with the
                // AddressFamily of the addresses parsed above, so a row labelled with one version
                // can carry addresses of the other.
                model.IpVersion = (IpVersionType)Enum.ToObject(typeof(IpVersionType), reader.GetInt32(index));
            }


            // 拡張パラメタ
            if (epDao != null)
            {
                // Enumerate receives the already populated model and runs before
                // SetIgnoreDiff(false), so anything it sets falls under the same mode as the
                // column copies. With a null DAO this step is skipped and only table columns are
                // filled.
                epDao.Enumerate(model);
            }

            // Restored only after all columns and extended parameters are in place, so changes
            // made to the returned model afterwards are outside that mode.
            model.SetIgnoreDiff(false);

            return model;
        }

        /// <summary>
        /// Reads one first-logon command row: two Guid keys, an order number and the command text,
        /// followed by the optional extended parameters.
        /// </summary>
        internal static FirstLogonCommand
            FirstLogonCommand(SqlDataReader reader, ExtendedParameter epDao)
        {
            var model = new FirstLogonCommand();

            model.SetIgnoreDiff(true);

            // Identifier
            var index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                model.Identifier = reader.GetGuid(index);
            }
            // ParentId
            index = reader.GetOrdinal("ParentId");
            if (!reader.IsDBNull(index))
            {
                model.ParentId = reader.GetGuid(index);
            }
            // OrderNumber
            index = reader.GetOrdinal("OrderNumber");
            if (!reader.IsDBNull(index))
            {
                // The order number is only copied; this method does not sort, so any ordering of
                // several commands depends on the query or the caller.
                model.OrderNumber = reader.GetInt32(index);
            }
            // CommandLine
            index = reader.GetOrdinal("CommandLine");
            if (!reader.IsDBNull(index))
            {
                // The command line is taken verbatim from the column with no trimming or parsing;
                // an empty string stays empty and is distinct from a NULL, which leaves the
                // property unset.
                model.CommandLine = reader.GetString(index);
            }


            // 拡張パラメタ
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }

            model.SetIgnoreDiff(false);

            return model;
        }

        /// <summary>
        /// Reads one monitoring profile row. Keys are Guids, Enabled and TakeOverFlag are bits, the
        /// resource pool type is an integer enum, and the tenant id is text.
        /// </summary>
        internal static MonitoringProfile
            MonitoringProfile(SqlDataReader reader, ExtendedParameter epDao)
        {
            var model = new MonitoringProfile();

            model.SetIgnoreDiff(true);

            // Identifier
            var index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                model.Identifier = reader.GetGuid(index);
            }
            // TargetId
            index = reader.GetOrdinal("TargetId");
            if (!reader.IsDBNull(index))
            {
                // TargetId is read as a Guid, so the referenced column must be a uniqueidentifier;
                // unlike TenantId below, no text form is accepted.
                model.TargetId = reader.GetGuid(index);
            }
            // Name
            index = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(index))
            {
                model.Name = reader.GetString(index);
            }
            // Description
            index = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(index))
            {
                model.Description = reader.GetString(index);
            }
            // Enabled
            index = reader.GetOrdinal("Enabled");
            if (!reader.IsDBNull(index))
            {
                // GetBoolean requires a bit column; an integer 0/1 column would throw
                // InvalidCastException rather than convert. A NULL leaves Enabled at the model's
                // default.
                model.Enabled = reader.GetBoolean(index);
            }
            // TakeOverFlag
            index = reader.GetOrdinal("TakeOverFlag");
            if (!reader.IsDBNull(index))
            {
                model.TakeOverFlag = reader.GetBoolean(index);
            }
            // ResourcePoolType
            index = reader.GetOrdinal("ResourcePoolType");
            if (!reader.IsDBNull(index))
            {
                // Same unchecked integer-to-enum conversion as elsewhere: an undefined stored
                // value is kept as a numeric ResourcePoolType.
                model.ResourcePoolType = (ResourcePoolType)Enum.ToObject(typeof(ResourcePoolType), reader.GetInt32(index));
            }
            // TenantId
            index = reader.GetOrdinal("TenantId");
            if (!reader.IsDBNull(index))
            {
                // TenantId is read with GetString, so the column must be character data; a
                // uniqueidentifier column would throw InvalidCastException here.
                model.TenantId = reader.GetString(index);
            }


            // 拡張パラメタ
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }

            model.SetIgnoreDiff(false);

            return model;
        }

        /// <summary>
        /// Reads one monitoring setting row, linking it to its profile by MonitoringProfileId and
        /// copying the metric id, interval and enabled flag.
        /// </summary>
        internal static MonitoringSetting
            MonitoringSetting(SqlDataReader reader, ExtendedParameter epDao)
        {
            var model = new MonitoringSetting();

            model.SetIgnoreDiff(true);

            // Identifier
            var index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                model.Identifier = reader.GetGuid(index);
            }
            // MonitoringProfileId
            index = reader.GetOrdinal("MonitoringProfileId");
            if (!reader.IsDBNull(index))
            {
                model.MonitoringProfileId = reader.GetGuid(index);
            }
            // Name
            index = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(index))
            {
                model.Name = reader.GetString(index);
            }
            // MetricId
            index = reader.GetOrdinal("MetricId");
            if (!reader.IsDBNull(index))
            {
                // MetricId is a plain int here, not an enum, so any stored number is accepted
                // without mapping.
                model.MetricId = reader.GetInt32(index);
            }
            // Interval
            index = reader.GetOrdinal("Interval");
            if (!reader.IsDBNull(index))
            {
                // The interval is copied as the raw integer with no unit conversion; a stored 60
                // stays 60, and whatever unit it means is decided by its consumers.
                model.Interval = reader.GetInt32(index);
            }
            // Enabled
            index = reader.GetOrdinal("Enabled");
            if (!reader.IsDBNull(index))
            {
                model.Enabled = reader.GetBoolean(index);
            }


            // 拡張パラメタ
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }

            model.SetIgnoreDiff(false);

            return model;
        }

        /// <summary>
        /// Reads one role row: Guid identifier, name, an integer role type cast to RoleType, and
        /// description.
        /// </summary>
        internal static Role
            Role(SqlDataReader reader, ExtendedParameter epDao)
        {
            var model = new Role();

            model.SetIgnoreDiff(true);

            // Identifier
            var index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                model.Identifier = reader.GetGuid(index);
            }
            // Name
            index = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(index))
            {
                model.Name = reader.GetString(index);
            }
            // RoleType
            index = reader.GetOrdinal("RoleType");
            if (!reader.IsDBNull(index))
            {
                // An undefined role type number is kept as a numeric RoleType rather than
                // rejected, so consumers that switch on RoleType may see a value outside the named
                // members.
                model.RoleType = (RoleType)Enum.ToObject(typeof(RoleType), reader.GetInt32(index));
            }
            // Description
            index = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(index))
            {
                model.Description = reader.GetString(index);
            }


            // 拡張パラメタ
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }

            model.SetIgnoreDiff(false);

            return model;
        }

        /// <summary>
        /// Reads one privilege row: Guid identifier and parent, name, keyword, description and an
        /// ordering number.
        /// </summary>
        internal static Privilege
            Privilege(SqlDataReader reader, ExtendedParameter epDao)
        {
            var model = new Privilege();

            model.SetIgnoreDiff(true);

            // Identifier
            var index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                model.Identifier = reader.GetGuid(index);
            }
            // ParentId
            index = reader.GetOrdinal("ParentId");
            if (!reader.IsDBNull(index))
            {
                model.ParentId = reader.GetGuid(index);
            }
            // Name
            index = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(index))
            {
                model.Name = reader.GetString(index);
            }
            // Keyword
            index = reader.GetOrdinal("Keyword");
            if (!reader.IsDBNull(index))
            {
                // Keyword is copied as stored; matching against it is left to the callers.
                model.Keyword = reader.GetString(index);
            }
            // Description
            index = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(index))
            {
                model.Description = reader.GetString(index);
            }
            // OrderNo
            index = reader.GetOrdinal("OrderNo");
            if (!reader.IsDBNull(index))
            {
                // OrderNo is only copied; sorting privileges by it is not done here.
                model.OrderNo = reader.GetInt32(index);
            }


            // 拡張パラメタ
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }

            model.SetIgnoreDiff(false);

            return model;
        }

        /// <summary>
        /// Reads one not-supported-feature row: Guid identifier and parent, plus the feature value
        /// read as an int and cast to TALTANORSupportFeatures.
        /// </summary>
        internal static NotSupportedFeature
            NotSupportedFeature(SqlDataReader reader, ExtendedParameter epDao)
        {
            var model = new NotSupportedFeature();

            model.SetIgnoreDiff(true);

            // Identifier
            var index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                model.Identifier = reader.GetGuid(index);
            }
            // ParentId
            index = reader.GetOrdinal("ParentId");
            if (!reader.IsDBNull(index))
            {
                model.ParentId = reader.GetGuid(index);
            }
            // NotSupportValue
            index = reader.GetOrdinal("NotSupportValue");
            if (!reader.IsDBNull(index))
            {
                // If TALTANORSupportFeatures is a flags enum, a stored combination of bits is preserved
                // unchanged. In either case, undefined bits are not rejected.
                model.NotSupportValue = (TALTANORSupportFeatures)Enum.ToObject(typeof(TALTANORSupportFeatures), reader.GetInt32(index));
            }


            // 拡張パラメタ
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }

            model.SetIgnoreDiff(false);

            return model;
        }

        /// <summary>
        /// Reads one device profile row with three Guid columns, a number, an automatic-allocation
        /// flag, a mapping type and three text columns.
        /// </summary>
        internal static DeviceProfile
            DeviceProfile(SqlDataReader reader, ExtendedParameter epDao)
        {
            var model = new DeviceProfile();

            model.SetIgnoreDiff(true);

            // Identifier
            var index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                model.Identifier = reader.GetGuid(index);
            }
            // ParentId
            index = reader.GetOrdinal("ParentId");
            if (!reader.IsDBNull(index))
            {
                model.ParentId = reader.GetGuid(index);
            }
            // ResourceAllocationBaseId
            index = reader.GetOrdinal("ResourceAllocationBaseId");
            if (!reader.IsDBNull(index))
            {
                // A third Guid reference besides Identifier and ParentId; each is checked for NULL
                // separately, so any of them may be absent while the others are set.
                model.ResourceAllocationBaseId = reader.GetGuid(index);
            }
            // Number
            index = reader.GetOrdinal("Number");
            if (!reader.IsDBNull(index))
            {
                model.Number = reader.GetInt32(index);
            }
            // AutomaticAllocation
            index = reader.GetOrdinal("AutomaticAllocation");
            if (!reader.IsDBNull(index))
            {
                // Requires a bit column; NULL leaves AutomaticAllocation at the constructor
                // default rather than forcing false.
                model.AutomaticAllocation = reader.GetBoolean(index);
            }
            // DeviceMappingType
            index = reader.GetOrdinal("DeviceMappingType");
            if (!reader.IsDBNull(index))
            {
                model.DeviceMappingType = (DeviceMappingType)Enum.ToObject(typeof(DeviceMappingType), reader.GetInt32(index));
            }
            // MountPoint
            index = reader.GetOrdinal("MountPoint");
            if (!reader.IsDBNull(index))
            {
                // MountPoint and DevicePath are plain strings with no path normalisation, so
                // trailing separators or case differences are kept as stored.
                model.MountPoint = reader.GetString(index);
            }
            // DevicePath
            index = reader.GetOrdinal("DevicePath");
            if (!reader.IsDBNull(index))
            {
                model.DevicePath = reader.GetString(index);
            }
            // Description
            index = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(index))
            {
                model.Description = reader.GetString(index);
            }


            // 拡張パラメタ
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }

            model.SetIgnoreDiff(false);

            return model;
        }

        /// <summary>
        /// Reads one alive-monitoring definition row: Guid identifier and target, a target type
        /// enum, and the monitoring port as text.
        /// </summary>
        internal static AliveMonitoringDefinition
            AliveMonitoringDefinition(SqlDataReader reader, ExtendedParameter epDao)
        {
            var model = new AliveMonitoringDefinition();

            model.SetIgnoreDiff(true);

            // Identifier
            var index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                model.Identifier = reader.GetGuid(index);
            }
            // TargetId
            index = reader.GetOrdinal("TargetId");
            if (!reader.IsDBNull(index))
            {
                model.TargetId = reader.GetGuid(index);
            }
            // MonitoringTargetType
            index = reader.GetOrdinal("MonitoringTargetType");
            if (!reader.IsDBNull(index))
            {
                // Converted with the same unchecked Enum.ToObject pattern, so a stored value with
                // no AliveMonitoringTargetType member still produces a model.
                model.MonitoringTargetType = (AliveMonitoringTargetType)Enum.ToObject(typeof(AliveMonitoringTargetType), reader.GetInt32(index));
            }
            // MonitoringPort
            index = reader.GetOrdinal("MonitoringPort");
            if (!reader.IsDBNull(index))
            {
                // The port is read with GetString and kept as text; it is not parsed as a number,
                // so the column must be character data and any content it holds passes through
                // unchanged.
                model.MonitoringPort = reader.GetString(index);
            }


            // 拡張パラメタ
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }

            model.SetIgnoreDiff(false);

            return model;
        }

        /// <summary>
        /// Reads one OS custom setting row: identifier, names, a named flag, pool type, tenant id,
        /// OS type and name code, and an answer-file path.
        /// </summary>
        internal static OsCustomSetting
            OsCustomSetting(SqlDataReader reader, ExtendedParameter epDao)
        {
            var model = new OsCustomSetting();

            model.SetIgnoreDiff(true);

            // Identifier
            var index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                model.Identifier = reader.GetGuid(index);
            }
            // Name
            index = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(index))
            {
                model.Name = reader.GetString(index);
            }
            // ProfileName
            index = reader.GetOrdinal("ProfileName");
            if (!reader.IsDBNull(index))
            {
                model.ProfileName = reader.GetString(index);
            }
            // NamedFlag
            index = reader.GetOrdinal("NamedFlag");
            if (!reader.IsDBNull(index))
            {
                // NamedFlag is read independently of Name and ProfileName; no consistency between
                // the flag and those strings is enforced here.
                model.NamedFlag = reader.GetBoolean(index);
            }
            // ResourcePoolType
            index = reader.GetOrdinal("ResourcePoolType");
            if (!reader.IsDBNull(index))
            {
                model.ResourcePoolType = (ResourcePoolType)Enum.ToObject(typeof(ResourcePoolType), reader.GetInt32(index));
            }
            // TenantId
            index = reader.GetOrdinal("TenantId");
            if (!reader.IsDBNull(index))
            {
                model.TenantId = reader.GetString(index);
            }
            // OperatingSystemType
            index = reader.GetOrdinal("OperatingSystemType");
            if (!reader.IsDBNull(index))
            {
                // OperatingSystemType is cast to an enum, while OperatingSystemNameCode below
                // stays a raw int with no mapping.
                model.OperatingSystemType = (OperatingSystemType)Enum.ToObject(typeof(OperatingSystemType), reader.GetInt32(index));
            }
            // OperatingSystemNameCode
            index = reader.GetOrdinal("OperatingSystemNameCode");
            if (!reader.IsDBNull(index))
            {
                model.OperatingSystemNameCode = reader.GetInt32(index);
            }
            // AnsFilePath
            index = reader.GetOrdinal("AnsFilePath");
            if (!reader.IsDBNull(index))
            {
                // The answer-file path is copied as text; the file is not opened or checked for
                // existence.
                model.AnsFilePath = reader.GetString(index);
            }


            // 拡張パラメタ
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }

            model.SetIgnoreDiff(false);

            return model;
        }

        /// <summary>
        /// Reads one organized definition row: Guid keys, name, owner and organization strings,
        /// timezone code, product id, license mode and maximum connection count.
        /// </summary>
        internal static OrganizedDefinition
            OrganizedDefinition(SqlDataReader reader, ExtendedParameter epDao)
        {
            var model = new OrganizedDefinition();

            model.SetIgnoreDiff(true);

            // Identifier
            var index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                model.Identifier = reader.GetGuid(index);
            }
            // ParentId
            index = reader.GetOrdinal("ParentId");
            if (!reader.IsDBNull(index))
            {
                model.ParentId = reader.GetGuid(index);
            }
            // Name
            index = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(index))
            {
                model.Name = reader.GetString(index);
            }
            // Owner
            index = reader.GetOrdinal("Owner");
            if (!reader.IsDBNull(index))
            {
                model.Owner = reader.GetString(index);
            }
            // Organization
            index = reader.GetOrdinal("Organization");
            if (!reader.IsDBNull(index))
            {
                model.Organization = reader.GetString(index);
            }
            // TimezoneCustomCode
            index = reader.GetOrdinal("TimezoneCustomCode");
            if (!reader.IsDBNull(index))
            {
                // Read as a string, so the timezone code is not resolved to a TimeZoneInfo here;
                // an unknown code is accepted unchanged.
                model.TimezoneCustomCode = reader.GetString(index);
            }
            // ProductId
            index = reader.GetOrdinal("ProductId");
            if (!reader.IsDBNull(index))
            {
                // ProductId is text, not a Guid, and is copied verbatim.
                model.ProductId = reader.GetString(index);
            }
            // LicenseMode
            index = reader.GetOrdinal("LicenseMode");
            if (!reader.IsDBNull(index))
            {
                model.LicenseMode = (LicenseMode)Enum.ToObject(typeof(LicenseMode), reader.GetInt32(index));
            }
            // MaxConnection
            index = reader.GetOrdinal("MaxConnection");
            if (!reader.IsDBNull(index))
            {
                // MaxConnection is copied without a range check, so zero or negative values reach
                // the model as stored.
                model.MaxConnection = reader.GetInt32(index);
            }


            // 拡張パラメタ
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }

            model.SetIgnoreDiff(false);

            return model;
        }

        /// <summary>
        /// Reads one IP address pool row: Guid identifier and network id, name, mask and gateway
        /// parsed from text, prefix length and IP version.
        /// </summary>
        internal static IpAddressPool
            IpAddressPool(SqlDataReader reader, ExtendedParameter epDao)
        {
            var model = new IpAddressPool();

            model.SetIgnoreDiff(true);

            // Identifier
            var index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                model.Identifier = reader.GetGuid(index);
            }
            // NetworkId
            index = reader.GetOrdinal("NetworkId");
            if (!reader.IsDBNull(index))
            {
                model.NetworkId = reader.GetGuid(index);
            }
            // Name
            index = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(index))
            {
                model.Name = reader.GetString(index);
            }
            // SubnetMask
            index = reader.GetOrdinal("SubnetMask");
            if (!reader.IsDBNull(index))
            {
                // The mask text goes through IPAddress.Parse like any address, so it is not
                // validated as a contiguous mask; malformed text throws FormatException.
                model.SubnetMask = IPAddress.Parse(reader.GetString(index));
            }
            // Gateway
            index = reader.GetOrdinal("Gateway");
            if (!reader.IsDBNull(index))
            {
                model.Gateway = IPAddress.Parse(reader.GetString(index));
            }
            // SubnetPrefixLength
            index = reader.GetOrdinal("SubnetPrefixLength");
            if (!reader.IsDBNull(index))
            {
                model.SubnetPrefixLength = reader.GetInt32(index);
            }
            // IpVersion
            index = reader.GetOrdinal("IpVersion");
            if (!reader.IsDBNull(index))
            {
                model.IpVersion = (IpVersionType)Enum.ToObject(typeof(IpVersionType), reader.GetInt32(index));
            }


            // 拡張パラメタ
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }

            model.SetIgnoreDiff(false);

            return model;
        }

        /// <summary>
        /// Reads one IP address range row: Guid identifier and pool id, name, start and end
        /// addresses, range type, and optional public start and end addresses.
        /// </summary>
        internal static IpAddressRange
            IpAddressRange(SqlDataReader reader, ExtendedParameter epDao)
        {
            var model = new IpAddressRange();

            model.SetIgnoreDiff(true);

            // Identifier
            var index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                model.Identifier = reader.GetGuid(index);
            }
            // IpAddressPoolId
            index = reader.GetOrdinal("IpAddressPoolId");
            if (!reader.IsDBNull(index))
            {
                model.IpAddressPoolId = reader.GetGuid(index);
            }
            // Name
            index = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(index))
            {
                model.Name = reader.GetString(index);
            }
            // StartAddress
            index = reader.GetOrdinal("StartAddress");
            if (!reader.IsDBNull(index))
            {
                // Start and end are parsed independently and never compared, so a row whose end
                // precedes its start still loads.
                model.StartAddress = IPAddress.Parse(reader.GetString(index));
            }
            // EndAddress
            index = reader.GetOrdinal("EndAddress");
            if (!reader.IsDBNull(index))
            {
                model.EndAddress = IPAddress.Parse(reader.GetString(index));
            }
            // Type
            index = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(index))
            {
                model.Type = (IpAddressRangeType)Enum.ToObject(typeof(IpAddressRangeType), reader.GetInt32(index));
            }
            // PublicStartAddress
            index = reader.GetOrdinal("PublicStartAddress");
            if (!reader.IsDBNull(index))
            {
                // The public pair is optional per column; a NULL in either leaves that address
                // unset while the other may still be filled.
                model.PublicStartAddress = IPAddress.Parse(reader.GetString(index));
            }
            // PublicEndAddress
            index = reader.GetOrdinal("PublicEndAddress");
            if (!reader.IsDBNull(index))
            {
                model.PublicEndAddress = IPAddress.Parse(reader.GetString(index));
            }


            // 拡張パラメタ
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }

            model.SetIgnoreDiff(false);

            return model;
        }

        /// <summary>
        /// Reads one scenario access history row: Guid identifier and scenario id plus three
        /// timestamps, each marked as UTC.
        /// </summary>
        internal static ScenarioAccessHistory
            ScenarioAccessHistory(SqlDataReader reader, ExtendedParameter epDao)
        {
            var model = new ScenarioAccessHistory();

            model.SetIgnoreDiff(true);

            // Identifier
            var index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                model.Identifier = reader.GetGuid(index);
            }
            // ScenarioId
            index = reader.GetOrdinal("ScenarioId");
            if (!reader.IsDBNull(index))
            {
                model.ScenarioId = reader.GetGuid(index);
            }
            // Entry
            index = reader.GetOrdinal("Entry");
            if (!reader.IsDBNull(index))
            {
                // DateTime.SpecifyKind only relabels Kind as Utc and does not shift the clock
                // value, so a stored 09:30 stays 09:30 and later ToLocalTime calls treat it as
                // UTC. This matches only if the stored values were written in UTC.
                model.Entry = DateTime.SpecifyKind(reader.GetDateTime(index), DateTimeKind.Utc);
            }
            // Modify
            index = reader.GetOrdinal("Modify");
            if (!reader.IsDBNull(index))
            {
                // Same UTC relabelling as Entry; each timestamp has its own NULL check, so Modify
                // or Deploy may be unset while Entry is present.
                model.Modify = DateTime.SpecifyKind(reader.GetDateTime(index), DateTimeKind.Utc);
            }
            // Deploy
            index = reader.GetOrdinal("Deploy");
            if (!reader.IsDBNull(index))
            {
                model.Deploy = DateTime.SpecifyKind(reader.GetDateTime(index), DateTimeKind.Utc);
            }


            // 拡張パラメタ
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }

            model.SetIgnoreDiff(false);

            return model;
        }

        /// <summary>
        /// Reads one service profile row: Guid keys, service start and end dates, owner and actor
        /// strings, the demanding user's Guid and the demand date.
        /// </summary>
        internal static ServiceProfile
            ServiceProfile(SqlDataReader reader, ExtendedParameter epDao)
        {
            var model = new ServiceProfile();

            model.SetIgnoreDiff(true);

            // Identifier
            var index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                model.Identifier = reader.GetGuid(index);
            }
            // ParentId
            index = reader.GetOrdinal("ParentId");
            if (!reader.IsDBNull(index))
            {
                model.ParentId = reader.GetGuid(index);
            }
            // ServiceStartDate
            index = reader.GetOrdinal("ServiceStartDate");
            if (!reader.IsDBNull(index))
            {
                // Relabelled as UTC without conversion; start and end are not compared, so an end
                // earlier than the start loads unchanged.
                model.ServiceStartDate = DateTime.SpecifyKind(reader.GetDateTime(index), DateTimeKind.Utc);
            }
            // ServiceEndDate
            index = reader.GetOrdinal("ServiceEndDate");
            if (!reader.IsDBNull(index))
            {
                model.ServiceEndDate = DateTime.SpecifyKind(reader.GetDateTime(index), DateTimeKind.Utc);
            }
            // Owner
            index = reader.GetOrdinal("Owner");
            if (!reader.IsDBNull(index))
            {
                model.Owner = reader.GetString(index);
            }
            // Actor
            index = reader.GetOrdinal("Actor");
            if (!reader.IsDBNull(index))
            {
                model.Actor = reader.GetString(index);
            }
            // DemandUserId
            index = reader.GetOrdinal("DemandUserId");
            if (!reader.IsDBNull(index))
            {
                // DemandUserId is read as a Guid, so this column must be a uniqueidentifier,
                // unlike the Owner and Actor text columns.
                model.DemandUserId = reader.GetGuid(index);
            }
            // DemandDate
            index = reader.GetOrdinal("DemandDate");
            if (!reader.IsDBNull(index))
            {
                // Like the other timestamps in this method, the demand date keeps its stored clock
                // value with Kind set to Utc.
                model.DemandDate = DateTime.SpecifyKind(reader.GetDateTime(index), DateTimeKind.Utc);
            }


            // 拡張パラメタ
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }

            model.SetIgnoreDiff(false);

            return model;
        }
    }
}
