/*
 * Each method copies the current row of a SqlDataReader into one newly built model object, with
 * one method per entity kind in this part of ModelReader. Every method follows the same sequence:
 * construct the object, call SetIgnoreDiff(true), look up each column by name, and copy each
 * non-NULL value with a typed getter. It then hands the object to the ExtendedParameter helper
 * when one is supplied, calls SetIgnoreDiff(false) and returns the object. The methods are static
 * and share no state. The caller owns the reader, must have advanced it onto a row, and calls a
 * method once for each row it wants converted. On the way in, datetime columns are labelled as UTC
 * and integer codes are cast to enum types.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Xml.Serialization;
using System.Security;

using ZenvoNor.ConfigurationManagement.Dao;


namespace ZenvoNor.ConfigurationManagement.Adapter
{
    using Model = ZenvoNor.Model;

    partial class ModelReader
    {
        /// <summary>
        /// Builds a MachineAccessHistory from the row the reader currently sits on. The reader must
        /// already be positioned by Read, or the getters throw InvalidOperationException. Every
        /// column named below must exist in the result set, because GetOrdinal throws
        /// IndexOutOfRangeException for an unknown name even when all its values would be NULL.
        /// Column order does not matter, since each position is found by name. A NULL column is
        /// simply skipped, so that property keeps whatever value the newly constructed object had.
        /// </summary>
        internal static Model.MachineAccessHistory MachineAccessHistory(SqlDataReader reader, ExtendedParameter epDao)
        {
            Model.MachineAccessHistory mptr = new Model.MachineAccessHistory();
            // The flag is switched on before any property is assigned and switched off only just
            // before the return. Every assignment below, including any made through epDao,
            // therefore happens while the flag is true. An early return added between the two
            // calls would hand back an object with the flag still on.
            mptr.SetIgnoreDiff(true);

            int idx = 0;
            idx = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(idx))
            {
                mptr.Identifier = reader.GetGuid(idx);
            }
            // MachineId, MachineUuid and the later id columns use GetGuid, which needs a
            // uniqueidentifier column. It does not parse text, so a char column holding a Guid
            // string throws InvalidCastException.
            idx = reader.GetOrdinal("MachineId");
            if (!reader.IsDBNull(idx))
            {
                mptr.MachineId = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("MachineUuid");
            if (!reader.IsDBNull(idx))
            {
                mptr.MachineUuid = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("MachineName");
            if (!reader.IsDBNull(idx))
            {
                mptr.MachineName = reader.GetString(idx);
            }
            idx = reader.GetOrdinal("Entry");
            if (!reader.IsDBNull(idx))
            {
                // SpecifyKind only changes the Kind label and leaves the clock value untouched. A
                // stored 09:30 comes back as 09:30 marked UTC, with no offset applied. The column
                // is thus read as if it already holds UTC, and every datetime column in this file
                // is handled this way.
                mptr.Entry = DateTime.SpecifyKind(reader.GetDateTime(idx), DateTimeKind.Utc);
            }
            idx = reader.GetOrdinal("Revision");
            if (!reader.IsDBNull(idx))
            {
                // GetInt32 performs no numeric conversion. The column must be a SQL int, and a
                // smallint or bigint column throws InvalidCastException rather than being widened
                // or narrowed.
                mptr.Revision = reader.GetInt32(idx);
            }
            idx = reader.GetOrdinal("RevisionStart");
            if (!reader.IsDBNull(idx))
            {
                mptr.RevisionStart = DateTime.SpecifyKind(reader.GetDateTime(idx), DateTimeKind.Utc);
            }
            idx = reader.GetOrdinal("RevisionEnd");
            if (!reader.IsDBNull(idx))
            {
                mptr.RevisionEnd = DateTime.SpecifyKind(reader.GetDateTime(idx), DateTimeKind.Utc);
            }
            idx = reader.GetOrdinal("MachineProfileId");
            if (!reader.IsDBNull(idx))
            {
                mptr.MachineProfileId = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("ResourcePoolCompoundId");
            if (!reader.IsDBNull(idx))
            {
                mptr.ResourcePoolCompoundId = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("ServiceStart");
            if (!reader.IsDBNull(idx))
            {
                mptr.ServiceStart = DateTime.SpecifyKind(reader.GetDateTime(idx), DateTimeKind.Utc);
            }
            idx = reader.GetOrdinal("ServiceEnd");
            if (!reader.IsDBNull(idx))
            {
                mptr.ServiceEnd = DateTime.SpecifyKind(reader.GetDateTime(idx), DateTimeKind.Utc);
            }
            idx = reader.GetOrdinal("PowerOn");
            if (!reader.IsDBNull(idx))
            {
                mptr.PowerOn = DateTime.SpecifyKind(reader.GetDateTime(idx), DateTimeKind.Utc);
            }
            idx = reader.GetOrdinal("PowerOff");
            if (!reader.IsDBNull(idx))
            {
                mptr.PowerOff = DateTime.SpecifyKind(reader.GetDateTime(idx), DateTimeKind.Utc);
            }
            idx = reader.GetOrdinal("Suspend");
            if (!reader.IsDBNull(idx))
            {
                mptr.Suspend = DateTime.SpecifyKind(reader.GetDateTime(idx), DateTimeKind.Utc);
            }
            idx = reader.GetOrdinal("Running");
            if (!reader.IsDBNull(idx))
            {
                mptr.Running = DateTime.SpecifyKind(reader.GetDateTime(idx), DateTimeKind.Utc);
            }
            idx = reader.GetOrdinal("Pool");
            if (!reader.IsDBNull(idx))
            {
                mptr.Pool = DateTime.SpecifyKind(reader.GetDateTime(idx), DateTimeKind.Utc);
            }
            idx = reader.GetOrdinal("CollectSoftware");
            if (!reader.IsDBNull(idx))
            {
                mptr.CollectSoftware = DateTime.SpecifyKind(reader.GetDateTime(idx), DateTimeKind.Utc);
            }
            idx = reader.GetOrdinal("RevisionPowerOnMinutes");
            if (!reader.IsDBNull(idx))
            {
                // The four minute counters come from int columns, so each holds at most
                // 2,147,483,647 minutes.
                mptr.RevisionPowerOnMinutes = reader.GetInt32(idx);
            }
            idx = reader.GetOrdinal("TotalPowerOnMinutes");
            if (!reader.IsDBNull(idx))
            {
                mptr.TotalPowerOnMinutes = reader.GetInt32(idx);
            }
            idx = reader.GetOrdinal("RevisionRunningMinutes");
            if (!reader.IsDBNull(idx))
            {
                mptr.RevisionRunningMinutes = reader.GetInt32(idx);
            }
            idx = reader.GetOrdinal("TotalRunningMinutes");
            if (!reader.IsDBNull(idx))
            {
                mptr.TotalRunningMinutes = reader.GetInt32(idx);
            }
            idx = reader.GetOrdinal("Charged");
            if (!reader.IsDBNull(idx))
            {
                mptr.Charged = DateTime.SpecifyKind(reader.GetDateTime(idx), DateTimeKind.Utc);
            }
            idx = reader.GetOrdinal("Reconstruct");
            if (!reader.IsDBNull(idx))
            {
                mptr.Reconstruct = DateTime.SpecifyKind(reader.GetDateTime(idx), DateTimeKind.Utc);
            }
            idx = reader.GetOrdinal("Gathered");
            if (!reader.IsDBNull(idx))
            {
                mptr.Gathered = DateTime.SpecifyKind(reader.GetDateTime(idx), DateTimeKind.Utc);
            }
            idx = reader.GetOrdinal("DeleteMachine");
            if (!reader.IsDBNull(idx))
            {
                mptr.DeleteMachine = DateTime.SpecifyKind(reader.GetDateTime(idx), DateTimeKind.Utc);
            }
            idx = reader.GetOrdinal("GroupPath");
            if (!reader.IsDBNull(idx))
            {
                // GroupPath, ProfileName and ResourcePoolName are copied as plain strings. They
                // are not checked against the id columns above, so the names and ids can disagree
                // if the query returns them that way.
                mptr.GroupPath = reader.GetString(idx);
            }
            idx = reader.GetOrdinal("ProfileName");
            if (!reader.IsDBNull(idx))
            {
                mptr.ProfileName = reader.GetString(idx);
            }
            idx = reader.GetOrdinal("ResourcePoolName");
            if (!reader.IsDBNull(idx))
            {
                mptr.ResourcePoolName = reader.GetString(idx);
            }


            // 拡張パラメータの設定
            if (null != epDao)
            {
                // Extended parameters are applied after every column above has been read.
                // Enumerate therefore receives an object whose column-backed properties are
                // already filled in. When epDao is null, the object carries only the column
                // values.
                epDao.Enumerate(mptr);
            }


            mptr.SetIgnoreDiff(false);

            return mptr;
        }
        
        
        /// <summary>
        /// Builds a TrafficShapingPolicy through the same construct, read, extend and return
        /// sequence. TargetId is read as a Guid, so it links to another record by uniqueidentifier,
        /// and a NULL there leaves it unset.
        /// </summary>
        internal static Model.TrafficShapingPolicy TrafficShapingPolicy(SqlDataReader reader, ExtendedParameter epDao)
        {
            Model.TrafficShapingPolicy mptr = new Model.TrafficShapingPolicy();
            mptr.SetIgnoreDiff(true);

            int idx = 0;
            idx = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(idx))
            {
                mptr.Identifier = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("TargetId");
            if (!reader.IsDBNull(idx))
            {
                mptr.TargetId = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(idx))
            {
                // Enum.ToObject does not check that the integer is a defined member. A stored 2
                // becomes the member whose value is 2 if one exists; otherwise it becomes an
                // unnamed TrafficShapingType value of 2 that no named-member comparison will
                // match.
                mptr.Type = (TrafficShapingType)Enum.ToObject(typeof(TrafficShapingType), reader.GetInt32(idx));
            }
            idx = reader.GetOrdinal("AverageBandwidth");
            if (!reader.IsDBNull(idx))
            {
                // AverageBandwidth, PeakBandwidth and BurstSize use GetInt64 and so need SQL
                // bigint columns. An int column here throws InvalidCastException instead of being
                // widened.
                mptr.AverageBandwidth = reader.GetInt64(idx);
            }
            idx = reader.GetOrdinal("PeakBandwidth");
            if (!reader.IsDBNull(idx))
            {
                mptr.PeakBandwidth = reader.GetInt64(idx);
            }
            idx = reader.GetOrdinal("BurstSize");
            if (!reader.IsDBNull(idx))
            {
                mptr.BurstSize = reader.GetInt64(idx);
            }


            // 拡張パラメータの設定
            if (null != epDao)
            {
                epDao.Enumerate(mptr);
            }


            mptr.SetIgnoreDiff(false);

            return mptr;
        }
        
        
        /// <summary>
        /// Builds a MonitoringThreshold, which carries three separate enum-coded columns, a
        /// floating-point threshold, two event identifiers and two bit flags.
        /// </summary>
        internal static Model.MonitoringThreshold MonitoringThreshold(SqlDataReader reader, ExtendedParameter epDao)
        {
            Model.MonitoringThreshold mptr = new Model.MonitoringThreshold();
            mptr.SetIgnoreDiff(true);

            int idx = 0;
            idx = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(idx))
            {
                mptr.Identifier = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("MonitoringSettingId");
            if (!reader.IsDBNull(idx))
            {
                mptr.MonitoringSettingId = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("Enabled");
            if (!reader.IsDBNull(idx))
            {
                // GetBoolean requires a bit column. When the value is NULL, Enabled is not forced
                // to false here; it stays at its constructed value.
                mptr.Enabled = reader.GetBoolean(idx);
            }
            idx = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(idx))
            {
                // Type, TargetNodeType and StatisticalMethod are each cast from a stored int with
                // Enum.ToObject. Like every enum column in this file, an undefined code is
                // accepted without error.
                mptr.Type = (ThresholdType)Enum.ToObject(typeof(ThresholdType), reader.GetInt32(idx));
            }
            idx = reader.GetOrdinal("TargetNodeType");
            if (!reader.IsDBNull(idx))
            {
                mptr.TargetNodeType = (TargetNodeType)Enum.ToObject(typeof(TargetNodeType), reader.GetInt32(idx));
            }
            idx = reader.GetOrdinal("StatisticalMethod");
            if (!reader.IsDBNull(idx))
            {
                mptr.StatisticalMethod = (StatisticalMethod)Enum.ToObject(typeof(StatisticalMethod), reader.GetInt32(idx));
            }
            idx = reader.GetOrdinal("ThresholdValue");
            if (!reader.IsDBNull(idx))
            {
                // GetFloat returns a 32-bit float and needs a SQL real column; a float(53) column
                // would throw InvalidCastException. A real keeps about seven significant digits,
                // so a threshold written as 1234567.8 is stored and read back as 1234567.75.
                mptr.ThresholdValue = reader.GetFloat(idx);
            }
            idx = reader.GetOrdinal("ExceededEventId");
            if (!reader.IsDBNull(idx))
            {
                // Both event identifiers are read as strings, not Guids, and are taken as stored
                // with no format check.
                mptr.ExceededEventId = reader.GetString(idx);
            }
            idx = reader.GetOrdinal("RecoveryEventId");
            if (!reader.IsDBNull(idx))
            {
                mptr.RecoveryEventId = reader.GetString(idx);
            }
            idx = reader.GetOrdinal("ConsecutivePeriod");
            if (!reader.IsDBNull(idx))
            {
                // ConsecutivePeriod is a 32-bit count copied as stored. Zero or negative values
                // are not rejected here.
                mptr.ConsecutivePeriod = reader.GetInt32(idx);
            }
            idx = reader.GetOrdinal("Renotify");
            if (!reader.IsDBNull(idx))
            {
                mptr.Renotify = reader.GetBoolean(idx);
            }


            // 拡張パラメータの設定
            if (null != epDao)
            {
                epDao.Enumerate(mptr);
            }


            mptr.SetIgnoreDiff(false);

            return mptr;
        }
        
        
        /// <summary>
        /// Builds a StoragePool. PoolId is a string column, while Identifier and DiskArrayId are
        /// Guids, so the two kinds of identifier cannot be swapped without changing the getter.
        /// </summary>
        internal static Model.StoragePool StoragePool(SqlDataReader reader, ExtendedParameter epDao)
        {
            Model.StoragePool mptr = new Model.StoragePool();
            mptr.SetIgnoreDiff(true);

            int idx = 0;
            idx = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(idx))
            {
                mptr.Identifier = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("DiskArrayId");
            if (!reader.IsDBNull(idx))
            {
                mptr.DiskArrayId = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("PoolId");
            if (!reader.IsDBNull(idx))
            {
                mptr.PoolId = reader.GetString(idx);
            }
            idx = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(idx))
            {
                mptr.Name = reader.GetString(idx);
            }
            idx = reader.GetOrdinal("RaidType");
            if (!reader.IsDBNull(idx))
            {
                mptr.RaidType = reader.GetString(idx);
            }
            idx = reader.GetOrdinal("DiskStandardType");
            if (!reader.IsDBNull(idx))
            {
                mptr.DiskStandardType = reader.GetString(idx);
            }
            idx = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(idx))
            {
                mptr.Type = (StoragePoolType)Enum.ToObject(typeof(StoragePoolType), reader.GetInt32(idx));
            }
            idx = reader.GetOrdinal("PhysicalSize");
            if (!reader.IsDBNull(idx))
            {
                // PhysicalSize, Size, Usage, ConsumedSize, IOPSGuide, TotalLimit,
                // TotalReservation, LimitDefault and ReservationDefault are all read as 64-bit
                // values from bigint columns. ReservationControlThreshold and DiskVolumeCount
                // below use the 32-bit GetInt32 instead, so each column's SQL type must match its
                // getter.
                mptr.PhysicalSize = reader.GetInt64(idx);
            }
            idx = reader.GetOrdinal("Size");
            if (!reader.IsDBNull(idx))
            {
                mptr.Size = reader.GetInt64(idx);
            }
            idx = reader.GetOrdinal("Usage");
            if (!reader.IsDBNull(idx))
            {
                mptr.Usage = reader.GetInt64(idx);
            }
            idx = reader.GetOrdinal("ConsumedSize");
            if (!reader.IsDBNull(idx))
            {
                mptr.ConsumedSize = reader.GetInt64(idx);
            }
            idx = reader.GetOrdinal("ExclusionStatus");
            if (!reader.IsDBNull(idx))
            {
                // ExclusionStatus, LimitEnable and ReservationEnable are bit columns. Each is read
                // independently, so no relation between a flag and its matching limit or
                // reservation figure is enforced here.
                mptr.ExclusionStatus = reader.GetBoolean(idx);
            }
            idx = reader.GetOrdinal("IOPSGuide");
            if (!reader.IsDBNull(idx))
            {
                mptr.IOPSGuide = reader.GetInt64(idx);
            }
            idx = reader.GetOrdinal("LimitEnable");
            if (!reader.IsDBNull(idx))
            {
                mptr.LimitEnable = reader.GetBoolean(idx);
            }
            idx = reader.GetOrdinal("ReservationEnable");
            if (!reader.IsDBNull(idx))
            {
                mptr.ReservationEnable = reader.GetBoolean(idx);
            }
            idx = reader.GetOrdinal("TotalLimit");
            if (!reader.IsDBNull(idx))
            {
                mptr.TotalLimit = reader.GetInt64(idx);
            }
            idx = reader.GetOrdinal("TotalReservation");
            if (!reader.IsDBNull(idx))
            {
                mptr.TotalReservation = reader.GetInt64(idx);
            }
            idx = reader.GetOrdinal("ReservationControlThreshold");
            if (!reader.IsDBNull(idx))
            {
                mptr.ReservationControlThreshold = reader.GetInt32(idx);
            }
            idx = reader.GetOrdinal("LimitDefault");
            if (!reader.IsDBNull(idx))
            {
                mptr.LimitDefault = reader.GetInt64(idx);
            }
            idx = reader.GetOrdinal("ReservationDefault");
            if (!reader.IsDBNull(idx))
            {
                mptr.ReservationDefault = reader.GetInt64(idx);
            }
            idx = reader.GetOrdinal("HardwareStatus");
            if (!reader.IsDBNull(idx))
            {
                // HardwareStatus is cast from its stored int code with no range check, like the
                // other enum columns.
                mptr.HardwareStatus = (HardwareStatus)Enum.ToObject(typeof(HardwareStatus), reader.GetInt32(idx));
            }
            idx = reader.GetOrdinal("DiskVolumeCount");
            if (!reader.IsDBNull(idx))
            {
                mptr.DiskVolumeCount = reader.GetInt32(idx);
            }


            // 拡張パラメータの設定
            if (null != epDao)
            {
                epDao.Enumerate(mptr);
            }


            mptr.SetIgnoreDiff(false);

            return mptr;
        }
        
        
        /// <summary>
        /// Builds a DatastoreFile, which has three timestamps and keeps ActualSize separate from
        /// Size. Both sizes are read as bigint, and neither is compared with the other.
        /// </summary>
        internal static Model.DatastoreFile DatastoreFile(SqlDataReader reader, ExtendedParameter epDao)
        {
            Model.DatastoreFile mptr = new Model.DatastoreFile();
            mptr.SetIgnoreDiff(true);

            int idx = 0;
            idx = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(idx))
            {
                mptr.Identifier = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(idx))
            {
                mptr.Name = reader.GetString(idx);
            }
            idx = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(idx))
            {
                mptr.Type = (DatastoreFileType)Enum.ToObject(typeof(DatastoreFileType), reader.GetInt32(idx));
            }
            idx = reader.GetOrdinal("Size");
            if (!reader.IsDBNull(idx))
            {
                mptr.Size = reader.GetInt64(idx);
            }
            idx = reader.GetOrdinal("CreationTime");
            if (!reader.IsDBNull(idx))
            {
                // CreationTime, LastAccessTime and LastUpdateTime receive the UTC label only, in
                // the same way as the history timestamps, with no time-zone conversion.
                mptr.CreationTime = DateTime.SpecifyKind(reader.GetDateTime(idx), DateTimeKind.Utc);
            }
            idx = reader.GetOrdinal("LastAccessTime");
            if (!reader.IsDBNull(idx))
            {
                mptr.LastAccessTime = DateTime.SpecifyKind(reader.GetDateTime(idx), DateTimeKind.Utc);
            }
            idx = reader.GetOrdinal("LastUpdateTime");
            if (!reader.IsDBNull(idx))
            {
                mptr.LastUpdateTime = DateTime.SpecifyKind(reader.GetDateTime(idx), DateTimeKind.Utc);
            }
            idx = reader.GetOrdinal("ActualSize");
            if (!reader.IsDBNull(idx))
            {
                mptr.ActualSize = reader.GetInt64(idx);
            }
            idx = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(idx))
            {
                mptr.Description = reader.GetString(idx);
            }
            idx = reader.GetOrdinal("RelatedName");
            if (!reader.IsDBNull(idx))
            {
                mptr.RelatedName = reader.GetString(idx);
            }
            idx = reader.GetOrdinal("SnapshotFlag");
            if (!reader.IsDBNull(idx))
            {
                mptr.SnapshotFlag = reader.GetBoolean(idx);
            }
            idx = reader.GetOrdinal("VirtualDiskType");
            if (!reader.IsDBNull(idx))
            {
                // The VirtualDiskType property is filled from a code cast to the DiskType enum.
                // The property name and the enum name differ, so a search by one name will not
                // find the other.
                mptr.VirtualDiskType = (DiskType)Enum.ToObject(typeof(DiskType), reader.GetInt32(idx));
            }


            // 拡張パラメータの設定
            if (null != epDao)
            {
                epDao.Enumerate(mptr);
            }


            mptr.SetIgnoreDiff(false);

            return mptr;
        }
        
        
        /// <summary>
        /// Builds a RestrictionGroup. When ParentGroupId is NULL, no parent id is read and the
        /// property keeps its constructed value.
        /// </summary>
        internal static Model.RestrictionGroup RestrictionGroup(SqlDataReader reader, ExtendedParameter epDao)
        {
            Model.RestrictionGroup mptr = new Model.RestrictionGroup();
            mptr.SetIgnoreDiff(true);

            int idx = 0;
            idx = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(idx))
            {
                mptr.Identifier = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(idx))
            {
                mptr.Name = reader.GetString(idx);
            }
            idx = reader.GetOrdinal("ParentGroupId");
            if (!reader.IsDBNull(idx))
            {
                mptr.ParentGroupId = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(idx))
            {
                mptr.Type = (RestrictionGroupType)Enum.ToObject(typeof(RestrictionGroupType), reader.GetInt32(idx));
            }
            idx = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(idx))
            {
                mptr.Description = reader.GetString(idx);
            }


            // 拡張パラメータの設定
            if (null != epDao)
            {
                epDao.Enumerate(mptr);
            }


            mptr.SetIgnoreDiff(false);

            return mptr;
        }
        
        
        /// <summary>
        /// Builds a MachineConfiguration. The Data column is copied as a single string; nothing
        /// here parses or validates its contents, and its meaning is selected by the
        /// MachineConfigrationType code read just before it.
        /// </summary>
        internal static Model.MachineConfiguration MachineConfiguration(SqlDataReader reader, ExtendedParameter epDao)
        {
            Model.MachineConfiguration mptr = new Model.MachineConfiguration();
            mptr.SetIgnoreDiff(true);

            int idx = 0;
            idx = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(idx))
            {
                mptr.Identifier = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(idx))
            {
                mptr.Name = reader.GetString(idx);
            }
            idx = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(idx))
            {
                mptr.Type = (MachineConfigrationType)Enum.ToObject(typeof(MachineConfigrationType), reader.GetInt32(idx));
            }
            idx = reader.GetOrdinal("Data");
            if (!reader.IsDBNull(idx))
            {
                mptr.Data = reader.GetString(idx);
            }
            idx = reader.GetOrdinal("MachineId");
            if (!reader.IsDBNull(idx))
            {
                mptr.MachineId = reader.GetGuid(idx);
            }


            // 拡張パラメータの設定
            if (null != epDao)
            {
                epDao.Enumerate(mptr);
            }


            mptr.SetIgnoreDiff(false);

            return mptr;
        }
        
        
        /// <summary>
        /// Builds a FirewallSetting tied to a network through NetworkId, with EnableFlag and
        /// AddressTranslationFlag read as bit columns through GetBoolean.
        /// </summary>
        internal static Model.FirewallSetting FirewallSetting(SqlDataReader reader, ExtendedParameter epDao)
        {
            Model.FirewallSetting mptr = new Model.FirewallSetting();
            mptr.SetIgnoreDiff(true);

            int idx = 0;
            idx = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(idx))
            {
                mptr.Identifier = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("NetworkId");
            if (!reader.IsDBNull(idx))
            {
                mptr.NetworkId = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("EnableFlag");
            if (!reader.IsDBNull(idx))
            {
                mptr.EnableFlag = reader.GetBoolean(idx);
            }
            idx = reader.GetOrdinal("FirewallName");
            if (!reader.IsDBNull(idx))
            {
                mptr.FirewallName = reader.GetString(idx);
            }
            idx = reader.GetOrdinal("AddressTranslationFlag");
            if (!reader.IsDBNull(idx))
            {
                mptr.AddressTranslationFlag = reader.GetBoolean(idx);
            }


            // 拡張パラメータの設定
            if (null != epDao)
            {
                epDao.Enumerate(mptr);
            }


            mptr.SetIgnoreDiff(false);

            return mptr;
        }
        
        
        /// <summary>
        /// Builds a FirewallProfile with only a name, a description and the DirectFlag bit. Child
        /// entries refer back to it through FirewallProfileId in PacketFilteringProfile.
        /// </summary>
        internal static Model.FirewallProfile FirewallProfile(SqlDataReader reader, ExtendedParameter epDao)
        {
            Model.FirewallProfile mptr = new Model.FirewallProfile();
            mptr.SetIgnoreDiff(true);

            int idx = 0;
            idx = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(idx))
            {
                mptr.Identifier = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(idx))
            {
                mptr.Name = reader.GetString(idx);
            }
            idx = reader.GetOrdinal("DirectFlag");
            if (!reader.IsDBNull(idx))
            {
                mptr.DirectFlag = reader.GetBoolean(idx);
            }
            idx = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(idx))
            {
                mptr.Description = reader.GetString(idx);
            }


            // 拡張パラメータの設定
            if (null != epDao)
            {
                epDao.Enumerate(mptr);
            }


            mptr.SetIgnoreDiff(false);

            return mptr;
        }
        
        
        /// <summary>
        /// Builds one numbered packet-filtering entry that belongs to a FirewallProfile through
        /// FirewallProfileId. Its other columns match PacketFilteringRule below, which refers to a
        /// NetworkId instead. The two readers are separate copies, so a column added to one is not
        /// picked up by the other.
        /// </summary>
        internal static Model.PacketFilteringProfile PacketFilteringProfile(SqlDataReader reader, ExtendedParameter epDao)
        {
            Model.PacketFilteringProfile mptr = new Model.PacketFilteringProfile();
            mptr.SetIgnoreDiff(true);

            int idx = 0;
            idx = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(idx))
            {
                mptr.Identifier = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("FirewallProfileId");
            if (!reader.IsDBNull(idx))
            {
                mptr.FirewallProfileId = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("Number");
            if (!reader.IsDBNull(idx))
            {
                // Number is copied as stored. Each call reads a single row, so the order of
                // several entries depends entirely on how the caller's query sorts its rows.
                mptr.Number = reader.GetInt32(idx);
            }
            idx = reader.GetOrdinal("IpVersion");
            if (!reader.IsDBNull(idx))
            {
                // IpVersion, Protocol and Handling are cast from int codes with Enum.ToObject,
                // which accepts codes that have no named member.
                mptr.IpVersion = (IpVersionType)Enum.ToObject(typeof(IpVersionType), reader.GetInt32(idx));
            }
            idx = reader.GetOrdinal("Protocol");
            if (!reader.IsDBNull(idx))
            {
                mptr.Protocol = (ProtocolType)Enum.ToObject(typeof(ProtocolType), reader.GetInt32(idx));
            }
            idx = reader.GetOrdinal("SourceIpAddress");
            if (!reader.IsDBNull(idx))
            {
                // Addresses are kept as strings. No parsing or check against IpVersion happens
                // here, so a mismatch between an address and its version code passes through
                // unchanged.
                mptr.SourceIpAddress = reader.GetString(idx);
            }
            idx = reader.GetOrdinal("SourcePort");
            if (!reader.IsDBNull(idx))
            {
                // Ports are read with GetInt32, so the columns must be int even though port
                // numbers are small; a smallint column would throw InvalidCastException. Values
                // outside the usual port range are not rejected.
                mptr.SourcePort = reader.GetInt32(idx);
            }
            idx = reader.GetOrdinal("DestinationIpAddress");
            if (!reader.IsDBNull(idx))
            {
                mptr.DestinationIpAddress = reader.GetString(idx);
            }
            idx = reader.GetOrdinal("DestinationPort");
            if (!reader.IsDBNull(idx))
            {
                mptr.DestinationPort = reader.GetInt32(idx);
            }
            idx = reader.GetOrdinal("Handling");
            if (!reader.IsDBNull(idx))
            {
                mptr.Handling = (TrafficHandlingType)Enum.ToObject(typeof(TrafficHandlingType), reader.GetInt32(idx));
            }


            // 拡張パラメータの設定
            if (null != epDao)
            {
                epDao.Enumerate(mptr);
            }


            mptr.SetIgnoreDiff(false);

            return mptr;
        }
        
        
        /// <summary>
        /// Builds a PacketFilteringRule attached directly to a network through NetworkId. It reads
        /// the same ten columns as PacketFilteringProfile, with NetworkId in place of
        /// FirewallProfileId.
        /// </summary>
        internal static Model.PacketFilteringRule PacketFilteringRule(SqlDataReader reader, ExtendedParameter epDao)
        {
            Model.PacketFilteringRule mptr = new Model.PacketFilteringRule();
            mptr.SetIgnoreDiff(true);

            int idx = 0;
            idx = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(idx))
            {
                mptr.Identifier = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("NetworkId");
            if (!reader.IsDBNull(idx))
            {
                mptr.NetworkId = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("Number");
            if (!reader.IsDBNull(idx))
            {
                mptr.Number = reader.GetInt32(idx);
            }
            idx = reader.GetOrdinal("IpVersion");
            if (!reader.IsDBNull(idx))
            {
                mptr.IpVersion = (IpVersionType)Enum.ToObject(typeof(IpVersionType), reader.GetInt32(idx));
            }
            idx = reader.GetOrdinal("Protocol");
            if (!reader.IsDBNull(idx))
            {
                mptr.Protocol = (ProtocolType)Enum.ToObject(typeof(ProtocolType), reader.GetInt32(idx));
            }
            idx = reader.GetOrdinal("SourceIpAddress");
            if (!reader.IsDBNull(idx))
            {
                mptr.SourceIpAddress = reader.GetString(idx);
            }
            idx = reader.GetOrdinal("SourcePort");
            if (!reader.IsDBNull(idx))
            {
                mptr.SourcePort = reader.GetInt32(idx);
            }
            idx = reader.GetOrdinal("DestinationIpAddress");
            if (!reader.IsDBNull(idx))
            {
                mptr.DestinationIpAddress = reader.GetString(idx);
            }
            idx = reader.GetOrdinal("DestinationPort");
            if (!reader.IsDBNull(idx))
            {
                mptr.DestinationPort = reader.GetInt32(idx);
            }
            idx = reader.GetOrdinal("Handling");
            if (!reader.IsDBNull(idx))
            {
                mptr.Handling = (TrafficHandlingType)Enum.ToObject(typeof(TrafficHandlingType), reader.GetInt32(idx));
            }


            // 拡張パラメータの設定
            if (null != epDao)
            {
                epDao.Enumerate(mptr);
            }


            mptr.SetIgnoreDiff(false);

            return mptr;
        }
        
        
        /// <summary>
        /// Builds an AddressTranslationRule that pairs a private address with a public one under a
        /// network. Both addresses are strings, copied without parsing, and Number is copied as
        /// stored.
        /// </summary>
        internal static Model.AddressTranslationRule AddressTranslationRule(SqlDataReader reader, ExtendedParameter epDao)
        {
            Model.AddressTranslationRule mptr = new Model.AddressTranslationRule();
            mptr.SetIgnoreDiff(true);

            int idx = 0;
            idx = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(idx))
            {
                mptr.Identifier = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("NetworkId");
            if (!reader.IsDBNull(idx))
            {
                mptr.NetworkId = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("Number");
            if (!reader.IsDBNull(idx))
            {
                mptr.Number = reader.GetInt32(idx);
            }
            idx = reader.GetOrdinal("PrivateIpAddress");
            if (!reader.IsDBNull(idx))
            {
                mptr.PrivateIpAddress = reader.GetString(idx);
            }
            idx = reader.GetOrdinal("PublicIpAddress");
            if (!reader.IsDBNull(idx))
            {
                mptr.PublicIpAddress = reader.GetString(idx);
            }


            // 拡張パラメータの設定
            if (null != epDao)
            {
                epDao.Enumerate(mptr);
            }


            mptr.SetIgnoreDiff(false);

            return mptr;
        }
        
        
        /// <summary>
        /// Builds a ServerDependency that links a SourceId to a DestinationId under a
        /// DependencySettingId. All four columns are Guids, so each must be uniqueidentifier, and a
        /// source equal to its destination is not rejected here.
        /// </summary>
        internal static Model.ServerDependency ServerDependency(SqlDataReader reader, ExtendedParameter epDao)
        {
            Model.ServerDependency mptr = new Model.ServerDependency();
            mptr.SetIgnoreDiff(true);

            int idx = 0;
            idx = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(idx))
            {
                mptr.Identifier = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("DependencySettingId");
            if (!reader.IsDBNull(idx))
            {
                mptr.DependencySettingId = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("SourceId");
            if (!reader.IsDBNull(idx))
            {
                mptr.SourceId = reader.GetGuid(idx);
            }
            idx = reader.GetOrdinal("DestinationId");
            if (!reader.IsDBNull(idx))
            {
                mptr.DestinationId = reader.GetGuid(idx);
            }


            // 拡張パラメータの設定
            if (null != epDao)
            {
                epDao.Enumerate(mptr);
            }


            // After this call returns, the object holds the column values followed by any extended
            // parameters. Calling the method again on the same row builds a separate object.
            mptr.SetIgnoreDiff(false);

            return mptr;
        }
    }
}
