/*
 * Each static method turns the current row of an open SqlDataReader into a new model object. It
 * switches the model's diff tracking off with SetIgnoreDiff(true), then copies each named column
 * into the matching property, skipping any column that holds DBNull. Next it passes the filled
 * model to the optional extended-parameter object, and finally turns diff tracking back on before
 * returning the model. The methods share no state and never move, close or dispose the reader, so
 * the caller drives Read() and calls one method per row. Columns are found by name, so column
 * order in the query does not matter, but every listed name must be present.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ExtendedParameter = ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Adapter
{
    /// <summary>
    /// DBからモデルへの読み取り
    /// </summary>
    internal partial class ModelReader
    {
        /// <summary>
        /// センサーモデルの読み取り
        /// </summary>
        /// <param name="reader">対象読み取り</param>
        /// <param name="epDao">拡張パラメータ</param>
        /// <returns>センサーモデル</returns>
        internal static Model.Sensor Sensor(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Builds a Sensor from the row the reader is on now. The caller must already have
            // called Read() and got true, or the first value access throws
            // InvalidOperationException. The reader is left open and on the same row for the
            // caller.
            Model.Sensor target = new Model.Sensor();
            // Every property assignment and the extended-parameter step run between
            // SetIgnoreDiff(true) and SetIgnoreDiff(false). There is no try/finally, so if a
            // getter throws, the exception propagates, SetIgnoreDiff(false) is never reached and
            // the half-filled model is never returned.
            target.SetIgnoreDiff(true);
            int index = 0;
            // GetOrdinal resolves a column by name and throws IndexOutOfRangeException when the
            // result set lacks it, so the SELECT must return every column named below, nullable
            // ones included. The same index variable is reused for each column in turn.
            index = reader.GetOrdinal("Identifier");
            // A NULL column skips the assignment and leaves the property as the freshly
            // constructed model has it. Calling the typed getter on a NULL would throw
            // SqlNullValueException instead.
            if (!reader.IsDBNull(index))
            {
                // GetGuid needs a uniqueidentifier column; any other SQL type throws
                // InvalidCastException rather than being parsed.
                target.Identifier = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("SensorGroupId");
            if (!reader.IsDBNull(index))
            {
                target.SensorGroupId = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("SensorNumber");
            if (!reader.IsDBNull(index))
            {
                // GetInt32 does no conversion, so the column must be SQL int. A bigint or smallint
                // column throws InvalidCastException instead of being narrowed or widened.
                target.SensorNumber = reader.GetInt32(index);
            }
            index = reader.GetOrdinal("RecordID");
            if (!reader.IsDBNull(index))
            {
                target.RecordID = reader.GetInt32(index);
            }
            index = reader.GetOrdinal("IDStrings");
            if (!reader.IsDBNull(index))
            {
                target.IDStrings = reader.GetString(index);
            }
            index = reader.GetOrdinal("LowCritical");
            if (!reader.IsDBNull(index))
            {
                // The threshold columns are copied as raw strings with no numeric parsing or range
                // check here. A stored "12.5" reaches the model as the text "12.5", and an empty
                // string stays empty rather than being treated as NULL.
                target.LowCritical = reader.GetString(index);
            }
            index = reader.GetOrdinal("NonLowCritical");
            if (!reader.IsDBNull(index))
            {
                target.NonLowCritical = reader.GetString(index);
            }
            index = reader.GetOrdinal("NonUpperCritical");
            if (!reader.IsDBNull(index))
            {
                target.NonUpperCritical = reader.GetString(index);
            }
            index = reader.GetOrdinal("UpperCritical");
            if (!reader.IsDBNull(index))
            {
                target.UpperCritical = reader.GetString(index);
            }
            index = reader.GetOrdinal("SDRBytes");
            if (!reader.IsDBNull(index))
            {
                // SDRBytes is read with GetString, not GetBytes, so the column must be a character
                // type; a varbinary column throws InvalidCastException.
                target.SDRBytes = reader.GetString(index);
            }
            index = reader.GetOrdinal("SensorTypeValue");
            if (!reader.IsDBNull(index))
            {
                target.SensorTypeValue = reader.GetInt32(index);
            }
            index = reader.GetOrdinal("EventReading");
            if (!reader.IsDBNull(index))
            {
                target.EventReading = reader.GetInt32(index);
            }
            index = reader.GetOrdinal("BaseUnit");
            if (!reader.IsDBNull(index))
            {
                target.BaseUnit = reader.GetInt32(index);
            }
            index = reader.GetOrdinal("SensorUnit");
            if (!reader.IsDBNull(index))
            {
                // Enum.ToObject wraps the stored integer without checking that it names a defined
                // member. A stored 99 becomes (SensorUnitType)99 with no exception, so code that
                // switches on SensorUnit must expect undefined values.
                target.SensorUnit = (SensorUnitType)Enum.ToObject(typeof(SensorUnitType), reader.GetInt32(index));
            }
            index = reader.GetOrdinal("ModifierUnit");
            if (!reader.IsDBNull(index))
            {
                target.ModifierUnit = reader.GetInt32(index);
            }
            index = reader.GetOrdinal("Linearization");
            if (!reader.IsDBNull(index))
            {
                target.Linearization = reader.GetInt32(index);
            }
            index = reader.GetOrdinal("ReadingValue");
            if (!reader.IsDBNull(index))
            {
                target.ReadingValue = reader.GetString(index);
            }
            index = reader.GetOrdinal("ReadingState");
            if (!reader.IsDBNull(index))
            {
                target.ReadingState = reader.GetString(index);
            }
            index = reader.GetOrdinal("Status");
            if (!reader.IsDBNull(index))
            {
                // Status goes through the same unchecked integer-to-enum conversion as SensorUnit:
                // any int in the column is accepted, defined in SensorStatus or not.
                target.Status = (SensorStatus)Enum.ToObject(typeof(SensorStatus), reader.GetInt32(index));
            }
            index = reader.GetOrdinal("ExclusionStatus");
            if (!reader.IsDBNull(index))
            {
                // GetBoolean needs a SQL bit column: 1 maps to true and 0 to false. An int column
                // holding 0 or 1 still throws InvalidCastException.
                target.ExclusionStatus = reader.GetBoolean(index);
            }
            index = reader.GetOrdinal("LastReadingDate");
            if (!reader.IsDBNull(index))
            {
                // SpecifyKind only relabels the value as UTC and does not shift the clock, so a
                // stored 09:00 stays 09:00, now marked Utc. The column must therefore already hold
                // UTC times; a local time stored there would be off by the zone offset after any
                // later ToLocalTime.
                target.LastReadingDate = DateTime.SpecifyKind(reader.GetDateTime(index), DateTimeKind.Utc);
            }
            index = reader.GetOrdinal("UpperCriticalRearm");
            if (!reader.IsDBNull(index))
            {
                // The rearm and nonrecoverable columns follow the same pattern as the thresholds
                // above: plain strings, copied as stored, with NULL leaving the property
                // untouched.
                target.UpperCriticalRearm = reader.GetString(index);
            }
            index = reader.GetOrdinal("UpperWarningRearm");
            if (!reader.IsDBNull(index))
            {
                target.UpperWarningRearm = reader.GetString(index);
            }
            index = reader.GetOrdinal("LowerCriticalRearm");
            if (!reader.IsDBNull(index))
            {
                target.LowerCriticalRearm = reader.GetString(index);
            }
            index = reader.GetOrdinal("LowerWarningRearm");
            if (!reader.IsDBNull(index))
            {
                target.LowerWarningRearm = reader.GetString(index);
            }
            index = reader.GetOrdinal("UpperNonrecoverable");
            if (!reader.IsDBNull(index))
            {
                target.UpperNonrecoverable = reader.GetString(index);
            }
            index = reader.GetOrdinal("UpperNonrecoverableRearm");
            if (!reader.IsDBNull(index))
            {
                target.UpperNonrecoverableRearm = reader.GetString(index);
            }
            index = reader.GetOrdinal("LowerNonrecoverable");
            if (!reader.IsDBNull(index))
            {
                target.LowerNonrecoverable = reader.GetString(index);
            }
            index = reader.GetOrdinal("LowerNonrecoverableRearm");
            if (!reader.IsDBNull(index))
            {
                target.LowerNonrecoverableRearm = reader.GetString(index);
            }
            // Extended parameters are applied only after every column has been copied, so
            // Enumerate receives a model whose loaded values, Identifier included, are already
            // set. Passing null for epDao skips this step, and the model then carries column
            // values only.
            if (epDao != null)
            {
                epDao.Enumerate(target);
            }
            // Diff tracking is switched back on only after the extended-parameter step, so the
            // values Enumerate applies fall inside the same ignored window as the column values.
            target.SetIgnoreDiff(false);

            // Each call returns a new instance; nothing is cached, so reading the same row twice
            // yields two distinct objects.
            return target;
        }

        /// <summary>
        /// マシン設定値モデルの読み取り
        /// </summary>
        /// <param name="reader">対象読み取り</param>
        /// <param name="epDao">拡張パラメータ</param>
        /// <returns>マシン設定値モデル</returns>
        internal static Model.MachineSettings MachineSettings(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Builds a MachineSettings from the current row, using the same NULL-skipping,
            // diff-ignored pattern as Sensor. The reader must already be on a row, and all eight
            // named columns must exist in the result set.
            Model.MachineSettings target = new Model.MachineSettings();
            target.SetIgnoreDiff(true);
            int index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                target.Identifier = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("MachineId");
            if (!reader.IsDBNull(index))
            {
                // MachineId must be a uniqueidentifier column, as with Identifier; a NULL value
                // leaves it at the model's default.
                target.MachineId = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("NetworkName");
            if (!reader.IsDBNull(index))
            {
                // The name, asset and administrative columns are plain strings copied as stored;
                // an empty string is kept as empty, not mapped to NULL.
                target.NetworkName = reader.GetString(index);
            }
            index = reader.GetOrdinal("AssetNo");
            if (!reader.IsDBNull(index))
            {
                target.AssetNo = reader.GetString(index);
            }
            index = reader.GetOrdinal("Administrator");
            if (!reader.IsDBNull(index))
            {
                target.Administrator = reader.GetString(index);
            }
            index = reader.GetOrdinal("Department");
            if (!reader.IsDBNull(index))
            {
                target.Department = reader.GetString(index);
            }
            index = reader.GetOrdinal("ManufacturerId");
            if (!reader.IsDBNull(index))
            {
                // ManufacturerId and ProductId are read with GetInt32, so both columns must be SQL
                // int exactly.
                target.ManufacturerId = reader.GetInt32(index);
            }
            index = reader.GetOrdinal("ProductId");
            if (!reader.IsDBNull(index))
            {
                target.ProductId = reader.GetInt32(index);
            }
            if (epDao != null)
            {
                epDao.Enumerate(target);
            }
            target.SetIgnoreDiff(false);

            return target;
        }

        /// <summary>
        /// リソース割当ベースモデルの読み取り
        /// </summary>
        /// <param name="reader">対象読み取り</param>
        /// <param name="epDao">拡張パラメータ</param>
        /// <returns>リソース割当ベースモデル</returns>
        internal static Model.ResourceAllocationBase ResourceAllocationBase(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Builds a ResourceAllocationBase from the current row. ParentId is read as a Guid;
            // when it is NULL the assignment is skipped, so a root row and a row whose parent is
            // unknown look the same here.
            Model.ResourceAllocationBase target = new Model.ResourceAllocationBase();
            target.SetIgnoreDiff(true);
            int index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                target.Identifier = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("ParentId");
            if (!reader.IsDBNull(index))
            {
                target.ParentId = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(index))
            {
                target.Name = reader.GetString(index);
            }
            index = reader.GetOrdinal("ResourceType");
            if (!reader.IsDBNull(index))
            {
                // ResourceType is converted with the unchecked Enum.ToObject, so an integer
                // outside the enum's defined members still yields a ResourceType value.
                target.ResourceType = (ResourceType)Enum.ToObject(typeof(ResourceType), reader.GetInt32(index));
            }
            index = reader.GetOrdinal("ResourceSubType");
            if (!reader.IsDBNull(index))
            {
                target.ResourceSubType = reader.GetString(index);
            }
            index = reader.GetOrdinal("AllocationUnits");
            if (!reader.IsDBNull(index))
            {
                // AllocationUnits, Address and ResourceSubType are kept verbatim as text; no unit
                // parsing or normalisation happens in this method.
                target.AllocationUnits = reader.GetString(index);
            }
            index = reader.GetOrdinal("Address");
            if (!reader.IsDBNull(index))
            {
                target.Address = reader.GetString(index);
            }
            index = reader.GetOrdinal("VirtualQuantity");
            if (!reader.IsDBNull(index))
            {
                // VirtualQuantity, Weight, Limit and Reservation all use GetInt32, so these
                // columns must be SQL int. The quantity columns of the ResourcePool reader use
                // GetInt64 instead, so the two tables cannot share a bigint column type for them.
                target.VirtualQuantity = reader.GetInt32(index);
            }
            index = reader.GetOrdinal("Weight");
            if (!reader.IsDBNull(index))
            {
                target.Weight = reader.GetInt32(index);
            }
            index = reader.GetOrdinal("Limit");
            if (!reader.IsDBNull(index))
            {
                target.Limit = reader.GetInt32(index);
            }
            // Reservation and Limit are stored independently, with no comparison between them
            // here; a row whose Reservation exceeds its Limit is loaded unchanged.
            index = reader.GetOrdinal("Reservation");
            if (!reader.IsDBNull(index))
            {
                target.Reservation = reader.GetInt32(index);
            }
            index = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(index))
            {
                target.Description = reader.GetString(index);
            }
            if (epDao != null)
            {
                epDao.Enumerate(target);
            }
            target.SetIgnoreDiff(false);

            return target;
        }

        /// <summary>
        /// ハードウェア部品状態モデルの読み取り
        /// </summary>
        /// <param name="reader">対象読み取り</param>
        /// <param name="epDao">拡張パラメータ</param>
        /// <returns>ハードウェア部品状態モデル</returns>
        internal static Model.HardwarePartsStatus HardwarePartsStatus(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Builds a HardwarePartsStatus from the current row. Unlike Sensor, whose Status
            // column is an int converted to an enum, this Status column must be a character type
            // and is kept as a string.
            Model.HardwarePartsStatus target = new Model.HardwarePartsStatus();
            target.SetIgnoreDiff(true);
            int index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                target.Identifier = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("TargetId");
            if (!reader.IsDBNull(index))
            {
                // TargetId is a uniqueidentifier; a NULL value leaves the property at its default
                // rather than failing.
                target.TargetId = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("HardwarePartsName");
            if (!reader.IsDBNull(index))
            {
                target.HardwarePartsName = reader.GetString(index);
            }
            index = reader.GetOrdinal("Status");
            if (!reader.IsDBNull(index))
            {
                target.Status = reader.GetString(index);
            }
            index = reader.GetOrdinal("UpdateDate");
            if (!reader.IsDBNull(index))
            {
                // UpdateDate is relabelled as UTC without any clock shift, the same as
                // LastReadingDate in Sensor.
                target.UpdateDate = DateTime.SpecifyKind(reader.GetDateTime(index), DateTimeKind.Utc);
            }
            if (epDao != null)
            {
                epDao.Enumerate(target);
            }
            target.SetIgnoreDiff(false);

            return target;
        }

        /// <summary>
        /// ハードウェア部品状態履歴モデルの読み取り
        /// </summary>
        /// <param name="reader">対象読み取り</param>
        /// <param name="epDao">拡張パラメータ</param>
        /// <returns>ハードウェア部品状態履歴モデル</returns>
        internal static Model.HardwarePartsStatusHistory HardwarePartsStatusHistory(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Builds a HardwarePartsStatusHistory from the current row. PartsStatusId is read as a
            // Guid, matching the Identifier type that the HardwarePartsStatus reader loads.
            Model.HardwarePartsStatusHistory target = new Model.HardwarePartsStatusHistory();
            target.SetIgnoreDiff(true);
            int index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                target.Identifier = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("PartsStatusId");
            if (!reader.IsDBNull(index))
            {
                target.PartsStatusId = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("Status");
            if (!reader.IsDBNull(index))
            {
                target.Status = reader.GetString(index);
            }
            index = reader.GetOrdinal("EventNumber");
            if (!reader.IsDBNull(index))
            {
                // EventNumber is read as a string, not a number, so the column must be a character
                // type even if it holds digits.
                target.EventNumber = reader.GetString(index);
            }
            index = reader.GetOrdinal("Message");
            if (!reader.IsDBNull(index))
            {
                target.Message = reader.GetString(index);
            }
            index = reader.GetOrdinal("UpdateDate");
            if (!reader.IsDBNull(index))
            {
                // As in the other readers, the stored time is only marked as UTC, not converted.
                target.UpdateDate = DateTime.SpecifyKind(reader.GetDateTime(index), DateTimeKind.Utc);
            }
            if (epDao != null)
            {
                epDao.Enumerate(target);
            }
            target.SetIgnoreDiff(false);

            return target;
        }

        /// <summary>
        /// リソースプール複合モデルの読み取り
        /// </summary>
        /// <param name="reader">対象読み取り</param>
        /// <param name="epDao">拡張パラメータ</param>
        /// <returns>リソースプール複合モデル</returns>
        internal static Model.ResourcePoolCompound ResourcePoolCompound(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Builds a ResourcePoolCompound from the current row. It has the same diff-ignored
            // bracket and NULL skipping as the other readers; the blank line after SetIgnoreDiff
            // changes nothing.
            Model.ResourcePoolCompound target = new Model.ResourcePoolCompound();
            target.SetIgnoreDiff(true);

            int index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                target.Identifier = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("ParentId");
            if (!reader.IsDBNull(index))
            {
                target.ParentId = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(index))
            {
                target.Name = reader.GetString(index);
            }
            index = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(index))
            {
                target.Description = reader.GetString(index);
            }
            index = reader.GetOrdinal("ResourcePoolType");
            if (!reader.IsDBNull(index))
            {
                // ResourcePoolType uses the unchecked integer-to-enum conversion, so values the
                // enum does not define pass through.
                target.ResourcePoolType = (ResourcePoolType)Enum.ToObject(typeof(ResourcePoolType),
                    reader.GetInt32(index));
            }
            index = reader.GetOrdinal("OverCommit");
            if (!reader.IsDBNull(index))
            {
                // OverCommit needs a bit column; a NULL leaves the model's default in place rather
                // than forcing false.
                target.OverCommit = reader.GetBoolean(index);
            }
            index = reader.GetOrdinal("OwnerId");
            if (!reader.IsDBNull(index))
            {
                // OwnerId is a uniqueidentifier, unlike Network's TenantId, which is read as a
                // string.
                target.OwnerId = reader.GetGuid(index);
            }
            if (epDao != null)
            {
                epDao.Enumerate(target);
            }
            target.SetIgnoreDiff(false);

            return target;
        }

        /// <summary>
        /// リソースプールモデルの読み取り
        /// </summary>
        /// <param name="reader">対象読み取り</param>
        /// <param name="epDao">拡張パラメータ</param>
        /// <returns>リソースプールモデル</returns>
        internal static Model.ResourcePool ResourcePool(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Builds a ResourcePool from the current row. ResourcePoolCompoundId is a Guid, the
            // same type the ResourcePoolCompound reader loads for Identifier.
            Model.ResourcePool target = new Model.ResourcePool();
            target.SetIgnoreDiff(true);

            int index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                target.Identifier = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("ResourcePoolCompoundId");
            if (!reader.IsDBNull(index))
            {
                target.ResourcePoolCompoundId = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(index))
            {
                // The column here is named "Type" but is converted to ResourceType. The
                // ResourcePoolSetting reader converts its own "Type" column to VcpuAllocationType,
                // so the same column name maps to different enums per query.
                target.Type = (ResourceType)Enum.ToObject(typeof(ResourceType), reader.GetInt32(index));
            }
            index = reader.GetOrdinal("AllocationUnits");
            if (!reader.IsDBNull(index))
            {
                target.AllocationUnits = reader.GetString(index);
            }
            index = reader.GetOrdinal("Capacity");
            if (!reader.IsDBNull(index))
            {
                // The capacity and consumption columns use GetInt64, so each must be SQL bigint;
                // an int column throws InvalidCastException. Values up to
                // 9,223,372,036,854,775,807 load without overflow.
                target.Capacity = reader.GetInt64(index);
            }
            index = reader.GetOrdinal("CurrentlyConsumed");
            if (!reader.IsDBNull(index))
            {
                // Capacity, CurrentlyConsumed, MaxConsumableResource, Reserved and Used are copied
                // independently. Nothing here checks that Used stays within Capacity or derives
                // one value from another.
                target.CurrentlyConsumed = reader.GetInt64(index);
            }
            index = reader.GetOrdinal("MaxConsumableResource");
            if (!reader.IsDBNull(index))
            {
                target.MaxConsumableResource = reader.GetInt64(index);
            }
            index = reader.GetOrdinal("Reserved");
            if (!reader.IsDBNull(index))
            {
                target.Reserved = reader.GetInt64(index);
            }
            index = reader.GetOrdinal("Used");
            if (!reader.IsDBNull(index))
            {
                target.Used = reader.GetInt64(index);
            }
            index = reader.GetOrdinal("Excluded");
            if (!reader.IsDBNull(index))
            {
                // Excluded needs a bit column; NULL leaves it unset.
                target.Excluded = reader.GetBoolean(index);
            }
            index = reader.GetOrdinal("AllocationCondition");
            if (!reader.IsDBNull(index))
            {
                // AllocationCondition is kept as raw text; no condition is parsed or evaluated
                // when loading.
                target.AllocationCondition = reader.GetString(index);
            }
            if (epDao != null)
            {
                epDao.Enumerate(target);
            }
            target.SetIgnoreDiff(false);

            return target;
        }

        /// <summary>
        /// リソースプール設定モデルの読み取り
        /// </summary>
        /// <param name="reader">対象読み取り</param>
        /// <param name="epDao">拡張パラメータ</param>
        /// <returns>リソースプール設定モデル</returns>
        internal static Model.ResourcePoolSetting ResourcePoolSetting(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Builds a ResourcePoolSetting from the current row, with the usual NULL-skipping and
            // diff-ignored bracket.
            Model.ResourcePoolSetting target = new Model.ResourcePoolSetting();
            target.SetIgnoreDiff(true);
            int index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                target.Identifier = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("ResourcePoolCompoundId");
            if (!reader.IsDBNull(index))
            {
                target.ResourcePoolCompoundId = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(index))
            {
                // "Type" here becomes a VcpuAllocationType through the unchecked Enum.ToObject
                // conversion, so an undefined integer still loads.
                target.Type = (VcpuAllocationType)Enum.ToObject(typeof(VcpuAllocationType), reader.GetInt32(index));
            }
            index = reader.GetOrdinal("VcpuAllocationValue");
            if (!reader.IsDBNull(index))
            {
                // VcpuAllocationValue is SQL int and is stored without any check against the
                // allocation type.
                target.VcpuAllocationValue = reader.GetInt32(index);
            }
            if (epDao != null)
            {
                epDao.Enumerate(target);
            }
            target.SetIgnoreDiff(false);

            return target;
        }

        /// <summary>
        /// データストア設定モデルの読み取り
        /// </summary>
        /// <param name="reader">対象読み取り</param>
        /// <param name="epDao">拡張パラメータ</param>
        /// <returns>データストア設定モデル</returns>
        internal static Model.DatastoreSetting DatastoreSetting(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Builds a DatastoreSetting from the current row. TargetId is a Guid and Name is
            // copied as stored.
            Model.DatastoreSetting target = new Model.DatastoreSetting();
            target.SetIgnoreDiff(true);
            int index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                target.Identifier = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("TargetId");
            if (!reader.IsDBNull(index))
            {
                target.TargetId = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(index))
            {
                target.Name = reader.GetString(index);
            }
            index = reader.GetOrdinal("Priority");
            if (!reader.IsDBNull(index))
            {
                // Priority is a plain int copied as stored. No ordering, range or uniqueness is
                // enforced among rows here.
                target.Priority = reader.GetInt32(index);
            }
            index = reader.GetOrdinal("CandidateFlag");
            if (!reader.IsDBNull(index))
            {
                // CandidateFlag must be a bit column; a NULL keeps the model's default rather than
                // becoming false.
                target.CandidateFlag = reader.GetBoolean(index);
            }
            index = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(index))
            {
                target.Description = reader.GetString(index);
            }
            if (epDao != null)
            {
                epDao.Enumerate(target);
            }
            target.SetIgnoreDiff(false);

            return target;
        }

        /// <summary>
        /// ネットワークモデルの読み取り
        /// </summary>
        /// <param name="reader">対象読み取り</param>
        /// <param name="epDao">拡張パラメータ</param>
        /// <returns>ネットワークモデル</returns>
        internal static Model.Network Network(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Builds a Network from the current row, with the same diff-ignored bracket and
            // optional extended parameters.
            Model.Network target = new Model.Network();
            target.SetIgnoreDiff(true);
            int index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                target.Identifier = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(index))
            {
                target.Name = reader.GetString(index);
            }
            index = reader.GetOrdinal("DirectFlag");
            if (!reader.IsDBNull(index))
            {
                // DirectFlag needs a bit column, as with the other boolean flags in this class.
                target.DirectFlag = reader.GetBoolean(index);
            }
            index = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(index))
            {
                target.Description = reader.GetString(index);
            }
            index = reader.GetOrdinal("ResourcePoolType");
            if (!reader.IsDBNull(index))
            {
                target.ResourcePoolType = (ResourcePoolType)Enum.ToObject(typeof(ResourcePoolType),
                    reader.GetInt32(index));
            }
            index = reader.GetOrdinal("TenantId");
            if (!reader.IsDBNull(index))
            {
                // TenantId is read as a string, so the column must be a character type even if it
                // holds identifier-like text.
                target.TenantId = reader.GetString(index);
            }
            index = reader.GetOrdinal("NetworkVirtualizationType");
            if (!reader.IsDBNull(index))
            {
                // Both ResourcePoolType and NetworkVirtualizationType go through the unchecked
                // integer-to-enum conversion, so undefined stored integers still load.
                target.NetworkVirtualizationType = (NetworkVirtualizationType)Enum.ToObject(typeof(NetworkVirtualizationType),
                    reader.GetInt32(index));
            }
            if (epDao != null)
            {
                epDao.Enumerate(target);
            }
            target.SetIgnoreDiff(false);

            return target;
        }

        /// <summary>
        /// VLAN定義モデルの読み取り
        /// </summary>
        /// <param name="reader">対象読み取り</param>
        /// <param name="epDao">拡張パラメータ</param>
        /// <returns>VLAN定義モデル</returns>
        internal static Model.VlanDefinition VlanDefinition(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Builds a VlanDefinition from the current row. NetworkId is a Guid, the same type the
            // Network reader loads for Identifier.
            Model.VlanDefinition target = new Model.VlanDefinition();
            target.SetIgnoreDiff(true);
            int index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                target.Identifier = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("NetworkId");
            if (!reader.IsDBNull(index))
            {
                target.NetworkId = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(index))
            {
                target.Name = reader.GetString(index);
            }
            index = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(index))
            {
                // Type and PrivateType are separate int columns, each converted to its own enum.
                // Neither is checked against the other or against the enums' defined members.
                target.Type = (VlanType)Enum.ToObject(typeof(VlanType), reader.GetInt32(index));
            }
            index = reader.GetOrdinal("PrivateType");
            if (!reader.IsDBNull(index))
            {
                target.PrivateType = (PrivateVlanType)Enum.ToObject(typeof(PrivateVlanType),
                    reader.GetInt32(index));
            }
            index = reader.GetOrdinal("PrimaryId");
            if (!reader.IsDBNull(index))
            {
                // PrimaryId and SecondaryId are SQL int values copied as stored; no numeric range
                // is checked here.
                target.PrimaryId = reader.GetInt32(index);
            }
            index = reader.GetOrdinal("SecondaryId");
            if (!reader.IsDBNull(index))
            {
                target.SecondaryId = reader.GetInt32(index);
            }
            index = reader.GetOrdinal("PortGroupType");
            if (!reader.IsDBNull(index))
            {
                // The PortGroupType column converts to NetworkType, and SwitchType below converts
                // to NetworkDeviceType, so each enum is tied to a column by position in this code,
                // not by a shared name.
                target.PortGroupType = (NetworkType)Enum.ToObject(typeof(NetworkType),
                    reader.GetInt32(index));
            }
            index = reader.GetOrdinal("SwitchName");
            if (!reader.IsDBNull(index))
            {
                target.SwitchName = reader.GetString(index);
            }
            index = reader.GetOrdinal("SwitchType");
            if (!reader.IsDBNull(index))
            {
                target.SwitchType = (NetworkDeviceType)Enum.ToObject(typeof(NetworkDeviceType),
                    reader.GetInt32(index));
            }
            if (epDao != null)
            {
                epDao.Enumerate(target);
            }
            target.SetIgnoreDiff(false);

            return target;
        }

        /// <summary>
        /// プライベートVLANモデルの読み取り
        /// </summary>
        /// <param name="reader">対象読み取り</param>
        /// <param name="epDao">拡張パラメータ</param>
        /// <returns>プライベートVLANモデル</returns>
        internal static Model.PrivateVlan PrivateVlan(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Builds a PrivateVlan from the current row. It holds a NetworkDeviceId Guid where
            // VlanDefinition holds a NetworkId.
            Model.PrivateVlan target = new Model.PrivateVlan();
            target.SetIgnoreDiff(true);
            int index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                target.Identifier = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("NetworkDeviceId");
            if (!reader.IsDBNull(index))
            {
                target.NetworkDeviceId = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(index))
            {
                target.Name = reader.GetString(index);
            }
            index = reader.GetOrdinal("PrivateType");
            if (!reader.IsDBNull(index))
            {
                // PrivateType uses the same unchecked conversion as in VlanDefinition.
                target.PrivateType = (PrivateVlanType)Enum.ToObject(typeof(PrivateVlanType),
                    reader.GetInt32(index));
            }
            index = reader.GetOrdinal("PrimaryId");
            if (!reader.IsDBNull(index))
            {
                // PrimaryId and SecondaryId are read as SQL int, just as in the VlanDefinition
                // reader.
                target.PrimaryId = reader.GetInt32(index);
            }
            index = reader.GetOrdinal("SecondaryId");
            if (!reader.IsDBNull(index))
            {
                target.SecondaryId = reader.GetInt32(index);
            }
            if (epDao != null)
            {
                epDao.Enumerate(target);
            }
            target.SetIgnoreDiff(false);

            return target;
        }

        /// <summary>
        /// 操作対象モデルの読み取り
        /// </summary>
        /// <param name="reader">対象読み取り</param>
        /// <param name="epDao">拡張パラメータ</param>
        /// <returns>操作対象モデル</returns>
        internal static Model.OperationTarget OperationTarget(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Builds an OperationTarget from the current row, with the usual NULL skipping and
            // extended-parameter step.
            Model.OperationTarget target = new Model.OperationTarget();
            target.SetIgnoreDiff(true);
            int index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                target.Identifier = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("EventNumber");
            if (!reader.IsDBNull(index))
            {
                // EventNumber and JobNumber are character columns kept as strings, with no numeric
                // parsing.
                target.EventNumber = reader.GetString(index);
            }
            index = reader.GetOrdinal("JobNumber");
            if (!reader.IsDBNull(index))
            {
                target.JobNumber = reader.GetString(index);
            }
            index = reader.GetOrdinal("TargetId");
            if (!reader.IsDBNull(index))
            {
                target.TargetId = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("TargetInformation");
            if (!reader.IsDBNull(index))
            {
                target.TargetInformation = reader.GetString(index);
            }
            index = reader.GetOrdinal("TargetType");
            if (!reader.IsDBNull(index))
            {
                // TargetType, ExecuteStatus, HardwareStatus and ChangedStatusType are four
                // independent int-to-enum conversions. Each accepts undefined values, and none is
                // checked against the others.
                target.TargetType = (ElementType)Enum.ToObject(typeof(ElementType), reader.GetInt32(index));
            }
            index = reader.GetOrdinal("ExecuteStatus");
            if (!reader.IsDBNull(index))
            {
                target.ExecuteStatus = (ExecuteStatus)Enum.ToObject(typeof(ExecuteStatus), reader.GetInt32(index));
            }
            index = reader.GetOrdinal("HardwareStatus");
            if (!reader.IsDBNull(index))
            {
                target.HardwareStatus = (HardwareStatus)Enum.ToObject(typeof(HardwareStatus), reader.GetInt32(index));
            }
            index = reader.GetOrdinal("ChangedStatusType");
            if (!reader.IsDBNull(index))
            {
                target.ChangedStatusType = (StatusType)Enum.ToObject(typeof(StatusType), reader.GetInt32(index));
            }
            if (epDao != null)
            {
                epDao.Enumerate(target);
            }
            target.SetIgnoreDiff(false);

            return target;
        }
        
		/// <summary>
        /// OSカスタマイズ定義モデルの読み取り
        /// </summary>
        /// <param name="reader">対象読み取り</param>
        /// <param name="epDao">拡張パラメータ</param>
        /// <returns>OSカスタマイズ定義モデル</returns>
        internal static Model.OsCustomDefinition OsCustomDefinition(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Builds an OsCustomDefinition from the current row. ParentId is a Guid whose NULL
            // leaves the property unset, as in ResourceAllocationBase.
            Model.OsCustomDefinition target = new Model.OsCustomDefinition();
            target.SetIgnoreDiff(true);
            int index = 0;
            index = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(index))
            {
                target.Identifier = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("ParentId");
            if (!reader.IsDBNull(index))
            {
                target.ParentId = reader.GetGuid(index);
            }
            index = reader.GetOrdinal("DomainType");
            if (!reader.IsDBNull(index))
            {
                // DomainType uses the unchecked Enum.ToObject conversion.
                target.DomainType = (DomainType)Enum.ToObject(typeof(DomainType), reader.GetInt32(index));
            }
            index = reader.GetOrdinal("NetworkName");
            if (!reader.IsDBNull(index))
            {
                target.NetworkName = reader.GetString(index);
            }
            index = reader.GetOrdinal("DomainAccount");
            if (!reader.IsDBNull(index))
            {
                target.DomainAccount = reader.GetString(index);
            }
            index = reader.GetOrdinal("DomainPassword");
            if (!reader.IsDBNull(index))
            {
                // DomainPassword is copied from the column as the stored string; this method
                // applies no transformation to it.
                target.DomainPassword = reader.GetString(index);
            }
            index = reader.GetOrdinal("DomainSuffix");
            if (!reader.IsDBNull(index))
            {
                target.DomainSuffix = reader.GetString(index);
            }
            if (epDao != null)
            {
                epDao.Enumerate(target);
            }
            target.SetIgnoreDiff(false);

            // The model is returned only after diff tracking has been switched back on, as in
            // every reader in this class.
            return target;
        }
	}
}
