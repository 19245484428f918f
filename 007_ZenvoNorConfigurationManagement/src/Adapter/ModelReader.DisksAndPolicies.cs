/*
 * Builds model objects from the current row of a SqlDataReader, with one static factory per record
 * kind covering disk hardware, policies, tags, and management or event history. Every factory
 * follows the same path. It creates an empty object and calls SetIgnoreDiff(true). It then copies
 * each expected column by name through GetOrdinal and a typed getter, skipping DB nulls so the
 * property keeps its constructor default. Next it passes the object to the optional
 * ExtendedParameter DAO's Enumerate, then calls SetIgnoreDiff(false) and returns it. The methods
 * share no state; the caller owns the reader, positions it on a row and advances it between calls.
 */
using System;

namespace ZenvoNor.ConfigurationManagement.Adapter
{
    using ExtendedParameter = ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter;
    using Model;
    using System.Data.SqlClient;
    using System.Net;

    internal partial class ModelReader
    {
        #region "Adapter"

        /// <summary>
        /// Reads one disk controller row. Every column named below must be present in the result
        /// set even when its value is null, because SqlDataReader.GetOrdinal throws
        /// IndexOutOfRangeException for an unknown name instead of returning a sentinel index.
        /// </summary>
        internal static DiskController DiskController(SqlDataReader reader, ExtendedParameter epDao)
        {
            var o = new DiskController();
            // Every property assignment below runs between this call and SetIgnoreDiff(false) at
            // the end, so all loading happens with the flag on; any new column read has to be
            // placed inside that window to keep the same behaviour.
            o.SetIgnoreDiff(true);
            // Reused for every column; the initial 0 is overwritten by the first GetOrdinal before
            // it is ever read.
            var columnIndex = 0;

            columnIndex = reader.GetOrdinal("Identifier");
            // On a DB null the assignment is skipped and Identifier keeps whatever the constructor
            // set. This skip-on-null rule holds for every column in this file, so after loading, a
            // null column and an untouched default look the same on the object.
            if (!reader.IsDBNull(columnIndex))
            {
                // GetGuid requires a uniqueidentifier column; the typed getters on SqlDataReader
                // do not convert, so any other SQL type throws InvalidCastException.
                o.Identifier = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Name = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Number");
            if (!reader.IsDBNull(columnIndex))
            {
                // GetInt32 requires a SQL int column; a smallint or bigint column throws
                // InvalidCastException instead of being widened or narrowed, even when the stored
                // number would fit.
                o.Number = reader.GetInt32(columnIndex);
            }

            columnIndex = reader.GetOrdinal("HostName");
            if (!reader.IsDBNull(columnIndex))
            {
                o.HostName = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Address1");
            if (!reader.IsDBNull(columnIndex))
            {
                // Address1 and Address2 stay plain strings here; unlike TargetIPAddress in the
                // history readers, they are not parsed into IPAddress, so any text in the column
                // is accepted.
                o.Address1 = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Address2");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Address2 = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("WwnMode");
            if (!reader.IsDBNull(columnIndex))
            {
                // Enum.ToObject wraps the stored integer without checking that it names a WwnMode
                // member. A column value of 3 yields (WwnMode)3 whether or not such a member
                // exists, so code that switches on WwnMode can receive unnamed values.
                o.WwnMode = (WwnMode)Enum.ToObject(typeof(WwnMode), reader.GetInt32(columnIndex));
            }

            columnIndex = reader.GetOrdinal("DiskArrayId");
            if (!reader.IsDBNull(columnIndex))
            {
                o.DiskArrayId = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Description = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("BusNumber");
            if (!reader.IsDBNull(columnIndex))
            {
                o.BusNumber = reader.GetInt32(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(columnIndex))
            {
                // Converted the same unchecked way as WwnMode above, using the ControllerType
                // enum.
                o.Type = (ControllerType)Enum.ToObject(typeof(ControllerType), reader.GetInt32(columnIndex));
            }

            columnIndex = reader.GetOrdinal("Uuid");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Uuid = reader.GetGuid(columnIndex);
            }

            // Extended parameters are applied only after every base column is set and while the
            // diff flag is still on. A null epDao skips this step and the object is returned with
            // base columns only.
            if (epDao != null)
            {
                epDao.Enumerate(o);
            }

            // This line is reached only on the normal path. If a getter or Enumerate throws, the
            // flag stays on, but the half-built object is also never returned to the caller.
            o.SetIgnoreDiff(false);
            return o;
        }

        /// <summary>
        /// Reads one disk volume row with the same pattern as DiskController. Size and Usage are
        /// read as 32-bit ints, while ConsumedSize, Limit and Reservation are read as 64-bit. The
        /// SQL columns must therefore be int and bigint respectively to match their getters.
        /// </summary>
        internal static DiskVolume DiskVolume(SqlDataReader reader, ExtendedParameter epDao)
        {
            var o = new DiskVolume();
            o.SetIgnoreDiff(true);
            var columnIndex = 0;

            columnIndex = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Identifier = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Name = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(columnIndex))
            {
                // Type here and ManagedStatus, ManagedSubStatus and HardwareStatus below all go
                // through Enum.ToObject. An undefined stored number comes through as an unnamed
                // enum value, not as an error.
                o.Type = (DiskVolumeType)Enum.ToObject(typeof(DiskVolumeType), reader.GetInt32(columnIndex));
            }

            columnIndex = reader.GetOrdinal("SharedFlag");
            if (!reader.IsDBNull(columnIndex))
            {
                // GetBoolean requires a bit column; a flag stored as an int such as 1 throws
                // InvalidCastException instead of becoming true.
                o.SharedFlag = reader.GetBoolean(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Size");
            if (!reader.IsDBNull(columnIndex))
            {
                // Read as a 32-bit int, so the column cannot carry values above 2,147,483,647,
                // unlike ConsumedSize below, which is read with GetInt64.
                o.Size = reader.GetInt32(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Usage");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Usage = reader.GetInt32(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Number");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Number = reader.GetInt32(columnIndex);
            }

            columnIndex = reader.GetOrdinal("DiskArrayId");
            if (!reader.IsDBNull(columnIndex))
            {
                o.DiskArrayId = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Description = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("DiskControllerId");
            if (!reader.IsDBNull(columnIndex))
            {
                o.DiskControllerId = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("ManagedStatus");
            if (!reader.IsDBNull(columnIndex))
            {
                o.ManagedStatus = (ManagedStatus)Enum.ToObject(typeof(ManagedStatus), reader.GetInt32(columnIndex));
            }

            columnIndex = reader.GetOrdinal("ManagedSubStatus");
            if (!reader.IsDBNull(columnIndex))
            {
                o.ManagedSubStatus = (ManagedSubStatus)Enum.ToObject(typeof(ManagedSubStatus), reader.GetInt32(columnIndex));
            }

            columnIndex = reader.GetOrdinal("UniqueId");
            if (!reader.IsDBNull(columnIndex))
            {
                o.UniqueId = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("StoragePoolId");
            if (!reader.IsDBNull(columnIndex))
            {
                o.StoragePoolId = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("ConsumedSize");
            if (!reader.IsDBNull(columnIndex))
            {
                // GetInt64 requires bigint. An int column holding even a small value such as 500
                // throws InvalidCastException, because the typed getter does not widen.
                o.ConsumedSize = reader.GetInt64(columnIndex);
            }

            columnIndex = reader.GetOrdinal("ExtendedUniqueId");
            if (!reader.IsDBNull(columnIndex))
            {
                o.ExtendedUniqueId = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Limit");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Limit = reader.GetInt64(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Reservation");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Reservation = reader.GetInt64(columnIndex);
            }

            columnIndex = reader.GetOrdinal("LimitReport");
            if (!reader.IsDBNull(columnIndex))
            {
                // LimitReport is a bit column read as bool, independent of whether Limit above was
                // null; a row can set one without the other.
                o.LimitReport = reader.GetBoolean(columnIndex);
            }

            columnIndex = reader.GetOrdinal("HardwareStatus");
            if (!reader.IsDBNull(columnIndex))
            {
                o.HardwareStatus = (HardwareStatus)Enum.ToObject(typeof(HardwareStatus), reader.GetInt32(columnIndex));
            }

            if (epDao != null)
            {
                epDao.Enumerate(o);
            }

            o.SetIgnoreDiff(false);
            return o;
        }

        /// <summary>
        /// Reads one volume group row. Type and RaidType are cast from their stored integers
        /// without validation, and SharedFlag must be a bit column for GetBoolean to succeed.
        /// </summary>
        internal static VolumeGroup VolumeGroup(SqlDataReader reader, ExtendedParameter epDao)
        {
            var o = new VolumeGroup();
            o.SetIgnoreDiff(true);
            var columnIndex = 0;

            columnIndex = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Identifier = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Name = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Type = (VolumeGroupType)Enum.ToObject(typeof(VolumeGroupType), reader.GetInt32(columnIndex));
            }

            columnIndex = reader.GetOrdinal("RaidType");
            if (!reader.IsDBNull(columnIndex))
            {
                o.RaidType = (RaidType)Enum.ToObject(typeof(RaidType), reader.GetInt32(columnIndex));
            }

            columnIndex = reader.GetOrdinal("ProductName");
            if (!reader.IsDBNull(columnIndex))
            {
                o.ProductName = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("SharedFlag");
            if (!reader.IsDBNull(columnIndex))
            {
                o.SharedFlag = reader.GetBoolean(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Description = reader.GetString(columnIndex);
            }

            if (epDao != null)
            {
                epDao.Enumerate(o);
            }

            o.SetIgnoreDiff(false);
            return o;
        }

        /// <summary>
        /// Reads one disk partition row, including the DiskVolumeId Guid that links it to a volume.
        /// Size, Usage, Capacity and DesiredMax are all read as 32-bit ints, and the three
        /// availability flags are read with GetBoolean.
        /// </summary>
        internal static DiskPartition DiskPartition(SqlDataReader reader, ExtendedParameter epDao)
        {
            var o = new DiskPartition();
            o.SetIgnoreDiff(true);
            var columnIndex = 0;

            columnIndex = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Identifier = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("DiskVolumeId");
            if (!reader.IsDBNull(columnIndex))
            {
                o.DiskVolumeId = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Name = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Number");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Number = reader.GetInt32(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Size");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Size = reader.GetInt32(columnIndex);
            }

            columnIndex = reader.GetOrdinal("FileSystem");
            if (!reader.IsDBNull(columnIndex))
            {
                // FileSystem here and Type and LunStatus below are each converted from an integer
                // column with Enum.ToObject. An integer that matches no member still produces a
                // value of the enum type.
                o.FileSystem = (FileSystemType)Enum.ToObject(typeof(FileSystemType), reader.GetInt32(columnIndex));
            }

            columnIndex = reader.GetOrdinal("MountPoint");
            if (!reader.IsDBNull(columnIndex))
            {
                o.MountPoint = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("DeviceFilePath");
            if (!reader.IsDBNull(columnIndex))
            {
                o.DeviceFilePath = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Description = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Usage");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Usage = reader.GetInt32(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Type = (DiskType)Enum.ToObject(typeof(DiskType), reader.GetInt32(columnIndex));
            }

            columnIndex = reader.GetOrdinal("Capacity");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Capacity = reader.GetInt32(columnIndex);
            }

            columnIndex = reader.GetOrdinal("DesiredMax");
            if (!reader.IsDBNull(columnIndex))
            {
                o.DesiredMax = reader.GetInt32(columnIndex);
            }

            columnIndex = reader.GetOrdinal("LunStatus");
            if (!reader.IsDBNull(columnIndex))
            {
                o.LunStatus = (LunStatus)Enum.ToObject(typeof(LunStatus), reader.GetInt32(columnIndex));
            }

            columnIndex = reader.GetOrdinal("RdmAvailable");
            if (!reader.IsDBNull(columnIndex))
            {
                // RdmAvailable, IsoAvailable and VmAvailable are read separately, and nothing here
                // checks them against each other or against Type.
                o.RdmAvailable = reader.GetBoolean(columnIndex);
            }

            columnIndex = reader.GetOrdinal("DefaultDirectory");
            if (!reader.IsDBNull(columnIndex))
            {
                o.DefaultDirectory = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("IsoAvailable");
            if (!reader.IsDBNull(columnIndex))
            {
                o.IsoAvailable = reader.GetBoolean(columnIndex);
            }

            columnIndex = reader.GetOrdinal("VmAvailable");
            if (!reader.IsDBNull(columnIndex))
            {
                o.VmAvailable = reader.GetBoolean(columnIndex);
            }

            columnIndex = reader.GetOrdinal("RemoteHostName");
            if (!reader.IsDBNull(columnIndex))
            {
                o.RemoteHostName = reader.GetString(columnIndex);
            }

            if (epDao != null)
            {
                epDao.Enumerate(o);
            }

            o.SetIgnoreDiff(false);
            return o;
        }

        /// <summary>
        /// Reads one policy row. RoleGroupId is stored as a raw Guid and is not resolved to any
        /// object here.
        /// </summary>
        internal static Policy Policy(SqlDataReader reader, ExtendedParameter epDao)
        {
            var o = new Policy();
            o.SetIgnoreDiff(true);
            var columnIndex = 0;

            columnIndex = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Identifier = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Name = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("RoleGroupId");
            if (!reader.IsDBNull(columnIndex))
            {
                o.RoleGroupId = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Type = (PolicyType)Enum.ToObject(typeof(PolicyType), reader.GetInt32(columnIndex));
            }

            columnIndex = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Description = reader.GetString(columnIndex);
            }

            if (epDao != null)
            {
                epDao.Enumerate(o);
            }

            o.SetIgnoreDiff(false);
            return o;
        }

        /// <summary>
        /// Reads one policy setting row. ProviderId and EventId are strings read with GetString,
        /// while PolicyId is a Guid read with GetGuid, so their column types differ even though all
        /// three hold identifiers.
        /// </summary>
        internal static PolicySetting PolicySetting(SqlDataReader reader, ExtendedParameter epDao)
        {
            var o = new PolicySetting();
            o.SetIgnoreDiff(true);
            var columnIndex = 0;

            columnIndex = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Identifier = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("ProviderId");
            if (!reader.IsDBNull(columnIndex))
            {
                o.ProviderId = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("EventId");
            if (!reader.IsDBNull(columnIndex))
            {
                o.EventId = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("PolicyId");
            if (!reader.IsDBNull(columnIndex))
            {
                o.PolicyId = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("ActionOrderDescription");
            if (!reader.IsDBNull(columnIndex))
            {
                o.ActionOrderDescription = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Description = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("InvalidFlag");
            if (!reader.IsDBNull(columnIndex))
            {
                // InvalidFlag is copied as stored; this method does not skip or reject rows where
                // it is true, so filtering on it happens elsewhere if at all.
                o.InvalidFlag = reader.GetBoolean(columnIndex);
            }

            if (epDao != null)
            {
                epDao.Enumerate(o);
            }

            o.SetIgnoreDiff(false);
            return o;
        }

        /// <summary>
        /// Reads one policy action row, linked to a setting through PolicySettingId. ActionIndex is
        /// copied as stored; nothing here sorts or checks it, so two rows with the same index both
        /// load unchanged.
        /// </summary>
        internal static PolicyAction PolicyAction(SqlDataReader reader, ExtendedParameter epDao)
        {
            var o = new PolicyAction();
            o.SetIgnoreDiff(true);
            var columnIndex = 0;

            columnIndex = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Identifier = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("PolicySettingId");
            if (!reader.IsDBNull(columnIndex))
            {
                o.PolicySettingId = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Type = (PolicyActionType)Enum.ToObject(typeof(PolicyActionType), reader.GetInt32(columnIndex));
            }

            columnIndex = reader.GetOrdinal("Action");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Action = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("ActionIndex");
            if (!reader.IsDBNull(columnIndex))
            {
                o.ActionIndex = reader.GetInt32(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Condition");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Condition = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Description = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("ConditionLabel");
            if (!reader.IsDBNull(columnIndex))
            {
                o.ConditionLabel = reader.GetString(columnIndex);
            }

            if (epDao != null)
            {
                epDao.Enumerate(o);
            }

            o.SetIgnoreDiff(false);
            return o;
        }

        /// <summary>
        /// Reads one policy parameter row. ParameterIndex and SubIndex are copied verbatim as two
        /// separate ints; duplicates or gaps are not detected here, and a null in either leaves the
        /// constructor default.
        /// </summary>
        internal static PolicyParameters PolicyParameters(SqlDataReader reader, ExtendedParameter epDao)
        {
            var o = new PolicyParameters();
            o.SetIgnoreDiff(true);
            var columnIndex = 0;

            columnIndex = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Identifier = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("PolicyActionId");
            if (!reader.IsDBNull(columnIndex))
            {
                o.PolicyActionId = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("ParameterIndex");
            if (!reader.IsDBNull(columnIndex))
            {
                o.ParameterIndex = reader.GetInt32(columnIndex);
            }

            columnIndex = reader.GetOrdinal("SubIndex");
            if (!reader.IsDBNull(columnIndex))
            {
                o.SubIndex = reader.GetInt32(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Type = (PolicyParametersType)Enum.ToObject(typeof(PolicyParametersType), reader.GetInt32(columnIndex));
            }

            columnIndex = reader.GetOrdinal("Parameter");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Parameter = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Description = reader.GetString(columnIndex);
            }

            if (epDao != null)
            {
                epDao.Enumerate(o);
            }

            o.SetIgnoreDiff(false);
            return o;
        }

        /// <summary>
        /// Reads one tag row, which holds a Keyword and a parent recorded as a ParentId Guid
        /// together with an ElementType read from ParentType.
        /// </summary>
        internal static Tag Tag(SqlDataReader reader, ExtendedParameter epDao)
        {
            var o = new Tag();
            o.SetIgnoreDiff(true);
            var columnIndex = 0;

            columnIndex = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Identifier = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("ParentId");
            if (!reader.IsDBNull(columnIndex))
            {
                o.ParentId = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("ParentType");
            if (!reader.IsDBNull(columnIndex))
            {
                // ParentType is cast into ElementType with Enum.ToObject. EventHistory uses the
                // same enum for TargetType, and both accept any stored integer without validation.
                o.ParentType = (ElementType)Enum.ToObject(typeof(ElementType), reader.GetInt32(columnIndex));
            }

            columnIndex = reader.GetOrdinal("Keyword");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Keyword = reader.GetString(columnIndex);
            }

            if (epDao != null)
            {
                epDao.Enumerate(o);
            }

            o.SetIgnoreDiff(false);
            return o;
        }

        /// <summary>
        /// Reads one management log row. EntryDate is labelled as UTC and TargetIPAddress is parsed
        /// into an IPAddress. Those are the only two columns here that get more than a typed read
        /// or an enum cast.
        /// </summary>
        internal static ManagementLogHistory ManagementLogHistory(SqlDataReader reader, ExtendedParameter epDao)
        {
            var o = new ManagementLogHistory();
            o.SetIgnoreDiff(true);
            var columnIndex = 0;

            columnIndex = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Identifier = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("EntryDate");
            if (!reader.IsDBNull(columnIndex))
            {
                // SpecifyKind only relabels the value read from the column. The clock time is
                // unchanged and Kind becomes Utc, with no conversion, so the column must already
                // hold UTC values; a local time stored there would be marked UTC as is.
                o.EntryDate = DateTime.SpecifyKind(reader.GetDateTime(columnIndex), DateTimeKind.Utc);
            }

            columnIndex = reader.GetOrdinal("LogLevel");
            if (!reader.IsDBNull(columnIndex))
            {
                o.LogLevel = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("EventIndividualNumber");
            if (!reader.IsDBNull(columnIndex))
            {
                o.EventIndividualNumber = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("EventType");
            if (!reader.IsDBNull(columnIndex))
            {
                // EventType here and in EventHistory uses the same EventHistoryNumberType enum,
                // with the stored integer passed through unchecked.
                o.EventType = (EventHistoryNumberType)Enum.ToObject(typeof(EventHistoryNumberType), reader.GetInt32(columnIndex));
            }

            columnIndex = reader.GetOrdinal("EventIndex");
            if (!reader.IsDBNull(columnIndex))
            {
                o.EventIndex = reader.GetInt32(columnIndex);
            }

            columnIndex = reader.GetOrdinal("EventReferenceNumber");
            if (!reader.IsDBNull(columnIndex))
            {
                o.EventReferenceNumber = reader.GetInt32(columnIndex);
            }

            columnIndex = reader.GetOrdinal("TargetId");
            if (!reader.IsDBNull(columnIndex))
            {
                o.TargetId = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("TargetInformation");
            if (!reader.IsDBNull(columnIndex))
            {
                o.TargetInformation = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Uuid");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Uuid = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("JobNumber");
            if (!reader.IsDBNull(columnIndex))
            {
                o.JobNumber = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("JobIndexNumber");
            if (!reader.IsDBNull(columnIndex))
            {
                // JobIndexNumber and JobSubIndexNumber are two independent nullable ints; one can
                // be set while the other keeps its default.
                o.JobIndexNumber = reader.GetInt32(columnIndex);
            }

            columnIndex = reader.GetOrdinal("JobSubIndexNumber");
            if (!reader.IsDBNull(columnIndex))
            {
                o.JobSubIndexNumber = reader.GetInt32(columnIndex);
            }

            columnIndex = reader.GetOrdinal("RoleKey");
            if (!reader.IsDBNull(columnIndex))
            {
                o.RoleKey = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("CertificationNumber");
            if (!reader.IsDBNull(columnIndex))
            {
                o.CertificationNumber = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Message");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Message = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("TargetIPAddress");
            if (!reader.IsDBNull(columnIndex))
            {
                // IPAddress.Parse accepts IPv4 or IPv6 text and throws FormatException otherwise.
                // That exception escapes this method, so one malformed value fails the whole row
                // and no object is returned.
                o.TargetIPAddress = IPAddress.Parse(reader.GetString(columnIndex));
            }

            if (epDao != null)
            {
                epDao.Enumerate(o);
            }

            o.SetIgnoreDiff(false);
            return o;
        }

        /// <summary>
        /// Reads one event history row, the widest record read in this file. Three date columns are
        /// labelled UTC, five integer columns are cast to enums, and TargetIPAddress is parsed from
        /// text; every other column is a direct typed read.
        /// </summary>
        internal static EventHistory EventHistory(SqlDataReader reader, ExtendedParameter epDao)
        {
            var o = new EventHistory();
            o.SetIgnoreDiff(true);
            var columnIndex = 0;

            columnIndex = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Identifier = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("EventNumber");
            if (!reader.IsDBNull(columnIndex))
            {
                o.EventNumber = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("EventType");
            if (!reader.IsDBNull(columnIndex))
            {
                o.EventType = (EventHistoryNumberType)Enum.ToObject(typeof(EventHistoryNumberType), reader.GetInt32(columnIndex));
            }

            columnIndex = reader.GetOrdinal("EventIndex");
            if (!reader.IsDBNull(columnIndex))
            {
                o.EventIndex = reader.GetInt32(columnIndex);
            }

            columnIndex = reader.GetOrdinal("TargetId");
            if (!reader.IsDBNull(columnIndex))
            {
                o.TargetId = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("TargetInformation");
            if (!reader.IsDBNull(columnIndex))
            {
                o.TargetInformation = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Uuid");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Uuid = reader.GetGuid(columnIndex);
            }

            columnIndex = reader.GetOrdinal("ProviderId");
            if (!reader.IsDBNull(columnIndex))
            {
                o.ProviderId = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("ProviderType");
            if (!reader.IsDBNull(columnIndex))
            {
                // ProviderType is cast to an enum while ProviderId above is a plain string; both
                // come straight from their own columns and are not cross-checked.
                o.ProviderType = (EventHistoryProviderIdType)Enum.ToObject(typeof(EventHistoryProviderIdType), reader.GetInt32(columnIndex));
            }

            columnIndex = reader.GetOrdinal("DetailId");
            if (!reader.IsDBNull(columnIndex))
            {
                o.DetailId = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("EventCategory");
            if (!reader.IsDBNull(columnIndex))
            {
                o.EventCategory = (EventCategory)Enum.ToObject(typeof(EventCategory), reader.GetInt32(columnIndex));
            }

            columnIndex = reader.GetOrdinal("AlertType");
            if (!reader.IsDBNull(columnIndex))
            {
                // AlertType and Severity stay plain ints. Unlike EventCategory above, they are not
                // cast to an enum, so no named meaning is attached to their values here.
                o.AlertType = reader.GetInt32(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Severity");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Severity = reader.GetInt32(columnIndex);
            }

            columnIndex = reader.GetOrdinal("ProviderName");
            if (!reader.IsDBNull(columnIndex))
            {
                o.ProviderName = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("OwningName");
            if (!reader.IsDBNull(columnIndex))
            {
                o.OwningName = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Resulted");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Resulted = reader.GetInt32(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Message");
            if (!reader.IsDBNull(columnIndex))
            {
                o.Message = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("JobNumber");
            if (!reader.IsDBNull(columnIndex))
            {
                o.JobNumber = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("JobIndexNumber");
            if (!reader.IsDBNull(columnIndex))
            {
                o.JobIndexNumber = reader.GetInt32(columnIndex);
            }

            columnIndex = reader.GetOrdinal("JobSubIndexNumber");
            if (!reader.IsDBNull(columnIndex))
            {
                o.JobSubIndexNumber = reader.GetInt32(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Situation");
            if (!reader.IsDBNull(columnIndex))
            {
                // Situation is kept as free text, while JobStatus below holds a numeric column
                // cast into EventHistorySituation; the two are read independently and never
                // compared.
                o.Situation = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("JobStatus");
            if (!reader.IsDBNull(columnIndex))
            {
                o.JobStatus = (EventHistorySituation)Enum.ToObject(typeof(EventHistorySituation), reader.GetInt32(columnIndex));
            }

            columnIndex = reader.GetOrdinal("OccurredDate");
            if (!reader.IsDBNull(columnIndex))
            {
                // OccurredDate, AcceptDate and JobUpdateDate are all relabelled UTC the same way
                // as EntryDate in ManagementLogHistory, with the stored clock time left unchanged.
                o.OccurredDate = DateTime.SpecifyKind(reader.GetDateTime(columnIndex), DateTimeKind.Utc);
            }

            columnIndex = reader.GetOrdinal("AcceptDate");
            if (!reader.IsDBNull(columnIndex))
            {
                o.AcceptDate = DateTime.SpecifyKind(reader.GetDateTime(columnIndex), DateTimeKind.Utc);
            }

            columnIndex = reader.GetOrdinal("JobUpdateDate");
            if (!reader.IsDBNull(columnIndex))
            {
                o.JobUpdateDate = DateTime.SpecifyKind(reader.GetDateTime(columnIndex), DateTimeKind.Utc);
            }

            columnIndex = reader.GetOrdinal("CertificationNumber");
            if (!reader.IsDBNull(columnIndex))
            {
                o.CertificationNumber = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("RoleKey");
            if (!reader.IsDBNull(columnIndex))
            {
                o.RoleKey = reader.GetString(columnIndex);
            }

            columnIndex = reader.GetOrdinal("Confirmed");
            if (!reader.IsDBNull(columnIndex))
            {
                // Confirmed must be a bit column; a null leaves the constructor default rather
                // than forcing false.
                o.Confirmed = reader.GetBoolean(columnIndex);
            }

            columnIndex = reader.GetOrdinal("TargetIPAddress");
            if (!reader.IsDBNull(columnIndex))
            {
                // Parsed exactly as in ManagementLogHistory. Text that isn't valid IPv4 or IPv6
                // throws FormatException and aborts reading this row.
                o.TargetIPAddress = IPAddress.Parse(reader.GetString(columnIndex));
            }

            columnIndex = reader.GetOrdinal("TargetType");
            if (!reader.IsDBNull(columnIndex))
            {
                // TargetType uses the same unchecked ElementType cast as Tag.ParentType, so any
                // stored integer becomes an ElementType value.
                o.TargetType = (ElementType)Enum.ToObject(typeof(ElementType), reader.GetInt32(columnIndex));
            }

            if (epDao != null)
            {
                // Enumerate receives the object only after every column has been assigned,
                // including the parsed address and the UTC dates, and while the diff flag is still
                // on.
                epDao.Enumerate(o);
            }

            o.SetIgnoreDiff(false);
            return o;
        }

        #endregion "Adapter"
    }
}
