/*
 * Builds the fixed set of SQL Server commands used to read, insert, update and delete disk-volume
 * rows in TBL_DiskVolume. InitCommandCollection fills _commandCollection with 21 text commands:
 * plain and filtered SELECTs, SELECTs that reach volumes through relation tables, one DELETE, one
 * INSERT that returns the new key, and one UPDATE by key. Each command captures the Connection
 * value current at the moment it is built. Each parameter is declared with a name that matches a
 * placeholder in its text, plus a SQL type, size, source column and row version. A command is
 * ready to run once its parameter values are set.
 */
#pragma warning disable 1591

namespace ZenvoNor.ConfigurationManagement.Adapter.DiskVolumeTableAdapters
{
	[global::System.ComponentModel.DesignerCategoryAttribute("code")]
	[global::System.ComponentModel.ToolboxItem(true)]
	[global::System.ComponentModel.DataObjectAttribute(true)]
	[global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
		", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
	internal partial class TBL_DiskVolumeTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.DiskVolume>, IElementTableAdapter<ZenvoNor.Model.DiskVolume>, ITableAdapter<ZenvoNor.Model.DiskVolume>
	{
		/// <summary>
		/// Creates every command in a fresh array and replaces any earlier array, so commands built
		/// before a later call are no longer reachable through _commandCollection. Slots 0 to 9 are
		/// filled by literal index and the other eleven through the QueryIndex_ constants. Those
		/// constants must each resolve to a distinct index from 10 to 20. A duplicate silently
		/// overwrites an earlier command, and a value of 21 or more throws
		/// IndexOutOfRangeException. Connection is read once per command here, so it must already
		/// hold the intended SqlConnection when this runs.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
		private void InitCommandCollection()
		{
			// The length 21 is exactly the number of slots filled below, ten by number and eleven
			// by named constant; adding a command means growing this size and giving the new
			// constant an unused index.
			this._commandCollection = new global::System.Data.SqlClient.SqlCommand[21];
			this._commandCollection[0] = new global::System.Data.SqlClient.SqlCommand();
			// The connection reference is copied into the command now; replacing Connection
			// afterwards does not change this command unless it is assigned again.
			this._commandCollection[0].Connection = this.Connection;
			// Selects with * rather than a column list, so the returned columns follow the current
			// table definition; if columns are added to TBL_DiskVolume this result gains them,
			// while the other SELECTs keep their fixed 22-column list.
			this._commandCollection[0].CommandText = "SELECT            TBL_DiskVolume.*\r\nFROM              TBL_DiskVolume";
			this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
			this._commandCollection[1] = new global::System.Data.SqlClient.SqlCommand();
			this._commandCollection[1].Connection = this.Connection;
			// Removes at most the rows whose Identifier equals the argument; an unknown identifier
			// deletes nothing and affects zero rows.
			this._commandCollection[1].CommandText = "DELETE FROM TBL_DiskVolume\r\nWHERE           (Identifier = @Identifier)";
			this._commandCollection[1].CommandType = global::System.Data.CommandType.Text;
			// DataRowVersion.Original and source column Identifier only matter when a data adapter
			// fills the value from a DataRow: the row's original key is used, so a key edited in
			// memory still targets the stored row. When run directly, the caller sets Value
			// itself.
			this._commandCollection[1].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
			this._commandCollection[2] = new global::System.Data.SqlClient.SqlCommand();
			this._commandCollection[2].Connection = this.Connection;
			// Filters on both array id and ManagedStatus; ManagedStatus is sent as a 4-byte Int,
			// so the argument must fit Int32.
			this._commandCollection[2].CommandText = "SELECT ConsumedSize, Description, DiskArrayId, DiskControllerId, ExtendedUniqueId" +
				", HardwareStatus, Identifier, LastUpdateDate, Limit, LimitReport, ManagedStatus" +
				", ManagedSubStatus, Name, Number, Reservation, SharedFlag, Size, StoragePoolId" +
				", ThreadId, Type, UniqueId, Usage FROM TBL_DiskVolume WHERE (DiskArrayId = @Dis" +
				"kArrayId) AND (ManagedStatus = @ManagedStatus)";
			this._commandCollection[2].CommandType = global::System.Data.CommandType.Text;
			// Every parameter here is Input only, with precision and scale 0. Source column and
			// Current version only affect filling from a DataRow; direct callers must assign Value
			// before executing.
			this._commandCollection[2].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DiskArrayId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "DiskArrayId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[2].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ManagedStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ManagedStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[3] = new global::System.Data.SqlClient.SqlCommand();
			this._commandCollection[3].Connection = this.Connection;
			// Reads volumes by the DiskControllerId column stored on the volume row itself, unlike
			// slot 6, which finds them through TBL_DiskVolumeRelation.
			this._commandCollection[3].CommandText = "SELECT ConsumedSize, Description, DiskArrayId, DiskControllerId, ExtendedUniqueId" +
				", HardwareStatus, Identifier, LastUpdateDate, Limit, LimitReport, ManagedStatus" +
				", ManagedSubStatus, Name, Number, Reservation, SharedFlag, Size, StoragePoolId" +
				", ThreadId, Type, UniqueId, Usage FROM TBL_DiskVolume WHERE (DiskControllerId =" +
				" @DiskControllerId)";
			this._commandCollection[3].CommandType = global::System.Data.CommandType.Text;
			this._commandCollection[3].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DiskControllerId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "DiskControllerId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[4] = new global::System.Data.SqlClient.SqlCommand();
			this._commandCollection[4].Connection = this.Connection;
			// Compares Name under the explicit collation Japanese_CS_AS_KS_WS, which is case-,
			// accent-, kana- and width-sensitive. For example, "Vol1" and "vol1" do not match
			// here. The GetDataByName command below compares without a COLLATE clause and so uses
			// the column's own collation.
			this._commandCollection[4].CommandText = "SELECT ConsumedSize, Description, DiskArrayId, DiskControllerId, ExtendedUniqueId" +
				", HardwareStatus, Identifier, LastUpdateDate, Limit, LimitReport, ManagedStatus" +
				", ManagedSubStatus, Name, Number, Reservation, SharedFlag, Size, StoragePoolId" +
				", ThreadId, Type, UniqueId, Usage FROM TBL_DiskVolume WHERE (DiskArrayId = @Dis" +
				"kArrayId) AND (Name = @Name COLLATE Japanese_CS_AS_KS_WS)";
			this._commandCollection[4].CommandType = global::System.Data.CommandType.Text;
			this._commandCollection[4].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DiskArrayId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "DiskArrayId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			// The size is Int32.MaxValue, so a long name is not cut to a shorter length before it
			// is sent.
			this._commandCollection[4].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Name", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[5] = new global::System.Data.SqlClient.SqlCommand();
			this._commandCollection[5].Connection = this.Connection;
			// Returns every volume whose DiskArrayId equals the argument, in no guaranteed order
			// because there is no ORDER BY.
			this._commandCollection[5].CommandText = "SELECT ConsumedSize, Description, DiskArrayId, DiskControllerId, ExtendedUniqueId" +
				", HardwareStatus, Identifier, LastUpdateDate, Limit, LimitReport, ManagedStatus" +
				", ManagedSubStatus, Name, Number, Reservation, SharedFlag, Size, StoragePoolId" +
				", ThreadId, Type, UniqueId, Usage FROM TBL_DiskVolume WHERE (DiskArrayId = @Dis" +
				"kArrayId)";
			this._commandCollection[5].CommandType = global::System.Data.CommandType.Text;
			this._commandCollection[5].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DiskArrayId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "DiskArrayId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[6] = new global::System.Data.SqlClient.SqlCommand();
			this._commandCollection[6].Connection = this.Connection;
			// Walks TBL_DiskVolumeRelation from a target id to its volumes and orders them by that
			// relation's Lun. A volume linked to the same target twice appears twice, since there
			// is no DISTINCT.
			this._commandCollection[6].CommandText = "SELECT TBL_DiskVolume.ConsumedSize, TBL_DiskVolume.Description, TBL_DiskVolume.Di" +
				"skArrayId, TBL_DiskVolume.DiskControllerId, TBL_DiskVolume.ExtendedUniqueId, TBL" +
				"_DiskVolume.HardwareStatus, TBL_DiskVolume.Identifier, TBL_DiskVolume.LastUpdate" +
				"Date, TBL_DiskVolume.Limit, TBL_DiskVolume.LimitReport, TBL_DiskVolume.ManagedSt" +
				"atus, TBL_DiskVolume.ManagedSubStatus, TBL_DiskVolume.Name, TBL_DiskVolume.Numbe" +
				"r, TBL_DiskVolume.Reservation, TBL_DiskVolume.SharedFlag, TBL_DiskVolume.Size, T" +
				"BL_DiskVolume.StoragePoolId, TBL_DiskVolume.ThreadId, TBL_DiskVolume.Type, TBL_D" +
				"iskVolume.UniqueId, TBL_DiskVolume.Usage FROM TBL_DiskVolumeRelation INNER JOIN " +
				"TBL_DiskVolume ON TBL_DiskVolumeRelation.DiskVolumeId = TBL_DiskVolume.Identifie" +
				"r WHERE (TBL_DiskVolumeRelation.TargetId = @DiskControllerId) ORDER BY TBL_DiskV" +
				"olumeRelation.Lun";
			this._commandCollection[6].CommandType = global::System.Data.CommandType.Text;
			// The parameter is named @DiskControllerId but its source column is TargetId, matching
			// the relation column it is compared with in the WHERE clause.
			this._commandCollection[6].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DiskControllerId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "TargetId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[7] = new global::System.Data.SqlClient.SqlCommand();
			this._commandCollection[7].Connection = this.Connection;
			// Finds the volume that holds a given partition by joining
			// TBL_DiskPartition.DiskVolumeId to the volume key. DISTINCT collapses repeats, so one
			// partition identifier yields at most one row per volume.
			this._commandCollection[7].CommandText = @"SELECT DISTINCT 
                        TBL_DiskVolume.Identifier, TBL_DiskVolume.Name, TBL_DiskVolume.Type, TBL_DiskVolume.SharedFlag, TBL_DiskVolume.Size, TBL_DiskVolume.Usage, TBL_DiskVolume.Number, 
                        TBL_DiskVolume.DiskArrayId, TBL_DiskVolume.Description, TBL_DiskVolume.DiskControllerId, TBL_DiskVolume.ManagedStatus, TBL_DiskVolume.ManagedSubStatus, 
                        TBL_DiskVolume.UniqueId, TBL_DiskVolume.StoragePoolId, TBL_DiskVolume.ConsumedSize, TBL_DiskVolume.ExtendedUniqueId, TBL_DiskVolume.Limit, TBL_DiskVolume.Reservation, 
                        TBL_DiskVolume.LimitReport, TBL_DiskVolume.HardwareStatus, TBL_DiskVolume.ThreadId, TBL_DiskVolume.LastUpdateDate
FROM              TBL_DiskPartition INNER JOIN
                        TBL_DiskVolume ON TBL_DiskPartition.DiskVolumeId = TBL_DiskVolume.Identifier
WHERE             (TBL_DiskPartition.Identifier = @DiskPartitionId)";
			this._commandCollection[7].CommandType = global::System.Data.CommandType.Text;
			// The argument is a partition identifier, compared with TBL_DiskPartition.Identifier
			// rather than with any volume column.
			this._commandCollection[7].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DiskPartitionId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[8] = new global::System.Data.SqlClient.SqlCommand();
			this._commandCollection[8].Connection = this.Connection;
			// Single-row lookup by primary identifier; the placeholder is @Id, not @Identifier, so
			// the parameter name must match that spelling.
			this._commandCollection[8].CommandText = "SELECT ConsumedSize, Description, DiskArrayId, DiskControllerId, ExtendedUniqueId" +
				", HardwareStatus, Identifier, LastUpdateDate, Limit, LimitReport, ManagedStatus" +
				", ManagedSubStatus, Name, Number, Reservation, SharedFlag, Size, StoragePoolId" +
				", ThreadId, Type, UniqueId, Usage FROM TBL_DiskVolume WHERE (Identifier = @Id)";
			this._commandCollection[8].CommandType = global::System.Data.CommandType.Text;
			this._commandCollection[8].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Id", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[9] = new global::System.Data.SqlClient.SqlCommand();
			this._commandCollection[9].Connection = this.Connection;
			// Reaches volumes from a machine id through four joins: volume to volume relation, to
			// controller relation, to parts-group relation, then a second copy of
			// TBL_PartsGroupRelation that matches every member of the same parts group. Several
			// paths can lead to one volume, for example two controllers in the group both linked
			// to it, so DISTINCT keeps one row per volume.
			this._commandCollection[9].CommandText = @"SELECT DISTINCT 
                        TBL_DiskVolume.Identifier, TBL_DiskVolume.Name, TBL_DiskVolume.Type, TBL_DiskVolume.SharedFlag, TBL_DiskVolume.Size, TBL_DiskVolume.Usage, TBL_DiskVolume.Number, 
                        TBL_DiskVolume.DiskArrayId, TBL_DiskVolume.Description, TBL_DiskVolume.DiskControllerId, TBL_DiskVolume.ManagedStatus, TBL_DiskVolume.ManagedSubStatus, 
                        TBL_DiskVolume.UniqueId, TBL_DiskVolume.StoragePoolId, TBL_DiskVolume.ConsumedSize, TBL_DiskVolume.ExtendedUniqueId, TBL_DiskVolume.Limit, TBL_DiskVolume.Reservation, 
                        TBL_DiskVolume.LimitReport, TBL_DiskVolume.HardwareStatus, TBL_DiskVolume.ThreadId, TBL_DiskVolume.LastUpdateDate
FROM              TBL_DiskVolume INNER JOIN
                        TBL_DiskVolumeRelation ON TBL_DiskVolume.Identifier = TBL_DiskVolumeRelation.DiskVolumeId INNER JOIN
                        TBL_DiskControllerRelation ON TBL_DiskVolumeRelation.TargetId = TBL_DiskControllerRelation.DiskControllerId INNER JOIN
                        TBL_PartsGroupRelation ON TBL_DiskControllerRelation.TargetId = TBL_PartsGroupRelation.TargetId INNER JOIN
                        TBL_PartsGroupRelation AS TBL_PartsGroupRelation_1 ON TBL_PartsGroupRelation.PartsGroupId = TBL_PartsGroupRelation_1.PartsGroupId
WHERE             (TBL_PartsGroupRelation_1.TargetId = @MachineId)";
			this._commandCollection[9].CommandType = global::System.Data.CommandType.Text;
			// The machine id is compared with TargetId of the aliased second
			// TBL_PartsGroupRelation, which is why its source column is TargetId.
			this._commandCollection[9].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "TargetId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			// From here on slots are addressed through named constants rather than literal
			// numbers; each constant must name a slot not already used above.
			this._commandCollection[QueryIndex_GetDataByName] = new global::System.Data.SqlClient.SqlCommand();
			this._commandCollection[QueryIndex_GetDataByName].Connection = this.Connection;
			// Same filter as slot 4, but Name is compared under the column's default collation.
			// Results can therefore differ from slot 4 for names that differ only in case, accent,
			// kana type or width.
			this._commandCollection[QueryIndex_GetDataByName].CommandText = "SELECT ConsumedSize, Description, DiskArrayId, DiskControllerId, ExtendedUniqueId" +
				", HardwareStatus, Identifier, LastUpdateDate, Limit, LimitReport, ManagedStatus" +
				", ManagedSubStatus, Name, Number, Reservation, SharedFlag, Size, StoragePoolId" +
				", ThreadId, Type, UniqueId, Usage FROM TBL_DiskVolume WHERE (DiskArrayId = @Dis" +
				"kArrayId) AND (Name = @Name)";
			this._commandCollection[QueryIndex_GetDataByName].CommandType = global::System.Data.CommandType.Text;
			this._commandCollection[QueryIndex_GetDataByName].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DiskArrayId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "DiskArrayId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_GetDataByName].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Name", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			// Looks up volumes on one array by their integer Number.
			this._commandCollection[QueryIndex_GetDataByNumber] = new global::System.Data.SqlClient.SqlCommand();
			this._commandCollection[QueryIndex_GetDataByNumber].Connection = this.Connection;
			// Number is an Int parameter, so only values within Int32 range can be matched; the
			// pair of array id and number can return several rows if the table allows duplicates.
			this._commandCollection[QueryIndex_GetDataByNumber].CommandText = "SELECT ConsumedSize, Description, DiskArrayId, DiskControllerId, ExtendedUniqueId" +
				", HardwareStatus, Identifier, LastUpdateDate, Limit, LimitReport, ManagedStatus" +
				", ManagedSubStatus, Name, Number, Reservation, SharedFlag, Size, StoragePoolId" +
				", ThreadId, Type, UniqueId, Usage FROM TBL_DiskVolume WHERE (DiskArrayId = @Dis" +
				"kArrayId) AND (Number = @Number)";
			this._commandCollection[QueryIndex_GetDataByNumber].CommandType = global::System.Data.CommandType.Text;
			this._commandCollection[QueryIndex_GetDataByNumber].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DiskArrayId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "DiskArrayId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_GetDataByNumber].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Number", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Number", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			// Lists the volumes under a parent in TBL_LogicalDiskRelation, reached through the
			// partitions that the relation names.
			this._commandCollection[QueryIndex_GetDataByParentId] = new global::System.Data.SqlClient.SqlCommand();
			this._commandCollection[QueryIndex_GetDataByParentId].Connection = this.Connection;
			// This select list also includes TBL_LogicalDiskRelation.DiskIndex, so its shape
			// differs from the other SELECTs by one column. DISTINCT applies to that column too.
			// For example, if one volume is linked under the same parent with DiskIndex 0 and 1,
			// it returns two rows. Rows come back ordered by DiskIndex.
			this._commandCollection[QueryIndex_GetDataByParentId].CommandText = @"SELECT DISTINCT 
                        TBL_DiskVolume.Identifier, TBL_DiskVolume.Name, TBL_DiskVolume.Type, TBL_DiskVolume.SharedFlag, TBL_DiskVolume.Size, TBL_DiskVolume.Usage, TBL_DiskVolume.Number, 
                        TBL_DiskVolume.DiskArrayId, TBL_DiskVolume.Description, TBL_LogicalDiskRelation.DiskIndex, TBL_DiskVolume.DiskControllerId, TBL_DiskVolume.ManagedStatus, 
                        TBL_DiskVolume.ManagedSubStatus, TBL_DiskVolume.UniqueId, TBL_DiskVolume.StoragePoolId, TBL_DiskVolume.ConsumedSize, TBL_DiskVolume.ExtendedUniqueId, 
                        TBL_DiskVolume.Limit, TBL_DiskVolume.Reservation, TBL_DiskVolume.LimitReport, TBL_DiskVolume.HardwareStatus, TBL_DiskVolume.ThreadId, TBL_DiskVolume.LastUpdateDate
FROM              TBL_DiskVolume INNER JOIN
                        TBL_DiskPartition ON TBL_DiskVolume.Identifier = TBL_DiskPartition.DiskVolumeId INNER JOIN
                        TBL_LogicalDiskRelation ON TBL_DiskPartition.Identifier = TBL_LogicalDiskRelation.DiskPartitionId
WHERE             (TBL_LogicalDiskRelation.ParentId = @ParentId)
ORDER BY       TBL_LogicalDiskRelation.DiskIndex";
			this._commandCollection[QueryIndex_GetDataByParentId].CommandType = global::System.Data.CommandType.Text;
			this._commandCollection[QueryIndex_GetDataByParentId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ParentId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ParentId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			// Restricts volumes on one array to those reached through partitions and logical-disk
			// relations whose parent is a TBL_ServerDefinition row with UsedFlag = 1.
			this._commandCollection[QueryIndex_GetDataByUsedRunning] = new global::System.Data.SqlClient.SqlCommand();
			this._commandCollection[QueryIndex_GetDataByUsedRunning].Connection = this.Connection;
			// Uses inner joins all the way, so a volume with no partition, or whose partitions
			// have no logical-disk relation to a server definition, is excluded. DISTINCT removes
			// repeats when a volume reaches several such definitions.
			this._commandCollection[QueryIndex_GetDataByUsedRunning].CommandText = @"SELECT DISTINCT 
                        TBL_DiskVolume.Identifier, TBL_DiskVolume.Name, TBL_DiskVolume.Type, TBL_DiskVolume.SharedFlag, TBL_DiskVolume.Size, TBL_DiskVolume.Usage, TBL_DiskVolume.Number, 
                        TBL_DiskVolume.DiskArrayId, TBL_DiskVolume.Description, TBL_DiskVolume.DiskControllerId, TBL_DiskVolume.ManagedStatus, TBL_DiskVolume.ManagedSubStatus, 
                        TBL_DiskVolume.UniqueId, TBL_DiskVolume.StoragePoolId, TBL_DiskVolume.ConsumedSize, TBL_DiskVolume.ExtendedUniqueId, TBL_DiskVolume.Limit, TBL_DiskVolume.Reservation, 
                        TBL_DiskVolume.LimitReport, TBL_DiskVolume.HardwareStatus, TBL_DiskVolume.ThreadId, TBL_DiskVolume.LastUpdateDate
FROM              TBL_DiskVolume INNER JOIN
                        TBL_DiskArray ON TBL_DiskVolume.DiskArrayId = TBL_DiskArray.Identifier INNER JOIN
                        TBL_DiskPartition ON TBL_DiskVolume.Identifier = TBL_DiskPartition.DiskVolumeId INNER JOIN
                        TBL_LogicalDiskRelation ON TBL_DiskPartition.Identifier = TBL_LogicalDiskRelation.DiskPartitionId INNER JOIN
                        TBL_ServerDefinition ON TBL_LogicalDiskRelation.ParentId = TBL_ServerDefinition.Identifier
WHERE             (TBL_DiskArray.Identifier = @DiskArrayId) AND (TBL_ServerDefinition.UsedFlag = 1)";
			this._commandCollection[QueryIndex_GetDataByUsedRunning].CommandType = global::System.Data.CommandType.Text;
			// The parameter is named @DiskArrayId and compared with TBL_DiskArray.Identifier,
			// which is why its source column is Identifier.
			this._commandCollection[QueryIndex_GetDataByUsedRunning].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DiskArrayId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			// Lists the volumes that are members of a volume group through
			// TBL_VolumeGroupRelation.TargetId.
			this._commandCollection[QueryIndex_GetDataByVolumeGroupId] = new global::System.Data.SqlClient.SqlCommand();
			this._commandCollection[QueryIndex_GetDataByVolumeGroupId].Connection = this.Connection;
			// There is no DISTINCT, so a volume with two relation rows for the same group is
			// returned twice.
			this._commandCollection[QueryIndex_GetDataByVolumeGroupId].CommandText = "SELECT TBL_DiskVolume.ConsumedSize, TBL_DiskVolume.Description, TBL_DiskVolume.Di" +
				"skArrayId, TBL_DiskVolume.DiskControllerId, TBL_DiskVolume.ExtendedUniqueId, TBL" +
				"_DiskVolume.HardwareStatus, TBL_DiskVolume.Identifier, TBL_DiskVolume.LastUpdate" +
				"Date, TBL_DiskVolume.Limit, TBL_DiskVolume.LimitReport, TBL_DiskVolume.ManagedSt" +
				"atus, TBL_DiskVolume.ManagedSubStatus, TBL_DiskVolume.Name, TBL_DiskVolume.Numbe" +
				"r, TBL_DiskVolume.Reservation, TBL_DiskVolume.SharedFlag, TBL_DiskVolume.Size, T" +
				"BL_DiskVolume.StoragePoolId, TBL_DiskVolume.ThreadId, TBL_DiskVolume.Type, TBL_D" +
				"iskVolume.UniqueId, TBL_DiskVolume.Usage FROM TBL_DiskVolume INNER JOIN TBL_Volu" +
				"meGroupRelation ON TBL_DiskVolume.Identifier = TBL_VolumeGroupRelation.TargetId " +
				"WHERE (TBL_VolumeGroupRelation.VolumeGroupId = @VolumeGroupId)";
			this._commandCollection[QueryIndex_GetDataByVolumeGroupId].CommandType = global::System.Data.CommandType.Text;
			this._commandCollection[QueryIndex_GetDataByVolumeGroupId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@VolumeGroupId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "VolumeGroupId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			// Returns the rows with a non-zero DiskArrayId whose UniqueId matches a row with the
			// all-zero DiskArrayId. That zero-array row must own the partition given as the
			// datastore id.
			this._commandCollection[QueryIndex_GetDataOfStorageVolumeByDatastoreId] = new global::System.Data.SqlClient.SqlCommand();
			this._commandCollection[QueryIndex_GetDataOfStorageVolumeByDatastoreId].Connection = this.Connection;
			// The query splits TBL_DiskVolume into two derived sets by whether DiskArrayId is the
			// all-zero GUID, pairs them on UniqueId, and then joins the partitions of the
			// zero-array side. Although the joins are LEFT OUTER, the WHERE clause on
			// vm_pt.Identifier drops every row where a link is missing, because NULL never equals
			// the argument. If several zero-array rows share a UniqueId and each has a partition,
			// only those whose partition matches are kept.
			this._commandCollection[QueryIndex_GetDataOfStorageVolumeByDatastoreId].CommandText = @"SELECT            storage_vol.*
FROM              (SELECT            Identifier, Name, Type, SharedFlag, Size, Usage, Number, DiskArrayId, Description, DiskControllerId, ManagedStatus, ManagedSubStatus, UniqueId, StoragePoolId, 
                                                 ConsumedSize, ExtendedUniqueId, Limit, Reservation, LimitReport,HardwareStatus, ThreadId, LastUpdateDate
                         FROM              TBL_DiskVolume
                         WHERE             (DiskArrayId <> '00000000-0000-0000-0000-000000000000')) AS storage_vol LEFT OUTER JOIN
                            (SELECT            Identifier, UniqueId
                               FROM              TBL_DiskVolume AS TBL_DiskVolume_1
                               WHERE             (DiskArrayId = '00000000-0000-0000-0000-000000000000')) AS vm_vol ON storage_vol.UniqueId = vm_vol.UniqueId LEFT OUTER JOIN
                        TBL_DiskPartition AS vm_pt ON vm_vol.Identifier = vm_pt.DiskVolumeId
WHERE             (vm_pt.Identifier = @DatastoreId)";
			this._commandCollection[QueryIndex_GetDataOfStorageVolumeByDatastoreId].CommandType = global::System.Data.CommandType.Text;
			// The datastore argument is compared with a TBL_DiskPartition identifier, so callers
			// pass a partition key here.
			this._commandCollection[QueryIndex_GetDataOfStorageVolumeByDatastoreId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DatastoreId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			// Finds the volume that a machine sees through a given parts location and LUN, by
			// walking machine to parts group, to parts, to controller, to volume relation, to
			// volume.
			this._commandCollection[QueryIndex_GetDataOfStorageVolumeByHbaNoAndLun] = new global::System.Data.SqlClient.SqlCommand();
			this._commandCollection[QueryIndex_GetDataOfStorageVolumeByHbaNoAndLun].Connection = this.Connection;
			// Each step is a LEFT OUTER JOIN, but the WHERE conditions on parts.Type,
			// parts.Location, dvrel.Lun and dv.DiskArrayId all reject NULL. Only complete paths
			// survive, so the query behaves like an inner join. The constant 4 for parts.Type is
			// fixed in the text and is not a parameter. Rows whose volume has the all-zero
			// DiskArrayId are excluded.
			this._commandCollection[QueryIndex_GetDataOfStorageVolumeByHbaNoAndLun].CommandText = "SELECT dv.ConsumedSize, dv.Description, dv.DiskArrayId, dv.DiskControllerId, dv.E" +
				"xtendedUniqueId, dv.HardwareStatus, dv.Identifier, dv.LastUpdateDate, dv.Limit, d" +
				"v.LimitReport, dv.ManagedStatus, dv.ManagedSubStatus, dv.Name, dv.Number, dv.Rese" +
				"rvation, dv.SharedFlag, dv.Size, dv.StoragePoolId, dv.ThreadId, dv.Type, dv.Uniq" +
				"ueId, dv.Usage FROM TBL_Machine AS mac LEFT OUTER JOIN TBL_PartsGroupRelation AS " +
				"mac_pg ON mac.Identifier = mac_pg.TargetId LEFT OUTER JOIN TBL_PartsGroup AS par" +
				"tsgrp ON mac_pg.PartsGroupId = partsgrp.Identifier LEFT OUTER JOIN TBL_PartsGrou" +
				"pRelation AS pg_parts ON partsgrp.Identifier = pg_parts.PartsGroupId LEFT OUTER " +
				"JOIN TBL_Parts AS parts ON pg_parts.TargetId = parts.Identifier LEFT OUTER JOIN " +
				"TBL_DiskControllerRelation AS dcrel ON parts.Identifier = dcrel.TargetId LEFT OU" +
				"TER JOIN TBL_DiskController AS dc ON dcrel.DiskControllerId = dc.Identifier LEFT" +
				" OUTER JOIN TBL_DiskVolumeRelation AS dvrel ON dc.Identifier = dvrel.TargetId LE" +
				"FT OUTER JOIN TBL_DiskVolume AS dv ON dvrel.DiskVolumeId = dv.Identifier WHERE (m" +
				"ac.Identifier = @MachineId) AND (parts.Type = 4) AND (dv.DiskArrayId <> \'0000000" +
				"0-0000-0000-0000-000000000000\') AND (parts.Location = @HbaNo) AND (dvrel.Lun = @Lun)";
			this._commandCollection[QueryIndex_GetDataOfStorageVolumeByHbaNoAndLun].CommandType = global::System.Data.CommandType.Text;
			this._commandCollection[QueryIndex_GetDataOfStorageVolumeByHbaNoAndLun].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			// @HbaNo is text and is compared with parts.Location as a string, so callers must pass
			// the location in the same textual form stored there.
			this._commandCollection[QueryIndex_GetDataOfStorageVolumeByHbaNoAndLun].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@HbaNo", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Location", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			// @Lun is a 4-byte Int compared with TBL_DiskVolumeRelation.Lun.
			this._commandCollection[QueryIndex_GetDataOfStorageVolumeByHbaNoAndLun].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Lun", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Lun", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			// Finds volumes on an array whose extended parameters list a given address, and which
			// have a partition at a given mount point.
			this._commandCollection[QueryIndex_GetDataOfStorageVolumeByIpAndMountPoint] = new global::System.Data.SqlClient.SqlCommand();
			this._commandCollection[QueryIndex_GetDataOfStorageVolumeByIpAndMountPoint].Connection = this.Connection;
			// Only extended parameters named NasServerIpAddress or NasServerHostName are
			// considered. The LIKE pattern wraps the argument in commas, so the stored value must
			// hold comma-delimited entries with a comma on both sides. For example, ",A,B,"
			// matches argument B, but "B" alone or ",A,B" does not. A NULL argument makes the
			// pattern NULL and matches nothing. MountPoint is compared under the case-, accent-,
			// kana- and width-sensitive Japanese_CS_AS_KS_WS collation.
			this._commandCollection[QueryIndex_GetDataOfStorageVolumeByIpAndMountPoint].CommandText = "SELECT vol.ConsumedSize, vol.Description, vol.DiskArrayId, vol.DiskControllerId, v" +
				"ol.ExtendedUniqueId, vol.HardwareStatus, vol.Identifier, vol.LastUpdateDate, vol." +
				"Limit, vol.LimitReport, vol.ManagedStatus, vol.ManagedSubStatus, vol.Name, vol.Nu" +
				"mber, vol.Reservation, vol.SharedFlag, vol.Size, vol.StoragePoolId, vol.ThreadId," +
				" vol.Type, vol.UniqueId, vol.Usage FROM TBL_DiskVolume AS vol LEFT OUTER JOIN TBL" +
				"_DiskArray AS ary ON vol.DiskArrayId = ary.Identifier LEFT OUTER JOIN (SELECT ary" +
				".Identifier AS aryId, extparam.PropertyName, extparam.PropertyValue FROM TBL_Disk" +
				"Array AS ary INNER JOIN TBL_ExtendedParameter AS extparam ON ary.Identifier = ext" +
				"param.TargetId WHERE (extparam.PropertyName = \'NasServerIpAddress\') OR (extparam." +
				"PropertyName = \'NasServerHostName\')) AS extparam_1 ON ary.Identifier = extparam_1" +
				".aryId INNER JOIN TBL_DiskPartition AS partition ON vol.Identifier = partition.Di" +
				"skVolumeId WHERE (extparam_1.PropertyValue LIKE \'%,\' + @IpAddress + \',%\') AND (pa" +
				"rtition.MountPoint = @MountPoint COLLATE Japanese_CS_AS_KS_WS) AND (vol.DiskArray" +
				"Id <> \'00000000-0000-0000-0000-000000000000\')";
			this._commandCollection[QueryIndex_GetDataOfStorageVolumeByIpAndMountPoint].CommandType = global::System.Data.CommandType.Text;
			// The source column PropertyValue names the extended-parameter column the address is
			// matched against; the value is sent as unbounded NVarChar.
			this._commandCollection[QueryIndex_GetDataOfStorageVolumeByIpAndMountPoint].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@IpAddress", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "PropertyValue", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_GetDataOfStorageVolumeByIpAndMountPoint].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MountPoint", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "MountPoint", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			// Looks up volumes by their text UniqueId, skipping rows whose DiskArrayId is the
			// all-zero GUID.
			this._commandCollection[QueryIndex_GetDataOfStorageVolumeByUniqueId] = new global::System.Data.SqlClient.SqlCommand();
			this._commandCollection[QueryIndex_GetDataOfStorageVolumeByUniqueId].Connection = this.Connection;
			this._commandCollection[QueryIndex_GetDataOfStorageVolumeByUniqueId].CommandText = "SELECT ConsumedSize, Description, DiskArrayId, DiskControllerId, ExtendedUniqueId" +
				", HardwareStatus, Identifier, LastUpdateDate, Limit, LimitReport, ManagedStatus" +
				", ManagedSubStatus, Name, Number, Reservation, SharedFlag, Size, StoragePoolId" +
				", ThreadId, Type, UniqueId, Usage FROM TBL_DiskVolume WHERE (UniqueId = @UniqueI" +
				"d) AND (DiskArrayId <> \'00000000-0000-0000-0000-000000000000\')";
			this._commandCollection[QueryIndex_GetDataOfStorageVolumeByUniqueId].CommandType = global::System.Data.CommandType.Text;
			// UniqueId is compared as NVarChar, so an exact string match is required under the
			// column's default collation; several rows on different arrays can match.
			this._commandCollection[QueryIndex_GetDataOfStorageVolumeByUniqueId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@UniqueId", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "UniqueId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			// Inserts one volume row and returns the key the database assigned.
			this._commandCollection[QueryIndex_InsertAndGetId] = new global::System.Data.SqlClient.SqlCommand();
			this._commandCollection[QueryIndex_InsertAndGetId].Connection = this.Connection;
			// Identifier is not in the column list, so its value comes from the table's default.
			// The OUTPUT Inserted.[Identifier] clause sends that new key back as a one-row result,
			// so it must be run in a way that reads results, such as ExecuteScalar.
			// ExecuteNonQuery would discard the key. The 21 placeholders cover every other column.
			this._commandCollection[QueryIndex_InsertAndGetId].CommandText = "INSERT INTO  TBL_DiskVolume\r\n                        (Name, Type, SharedFlag, Size" +
				", Usage, Number, DiskArrayId, Description, DiskControllerId, ManagedStatus, Manag" +
				"edSubStatus, UniqueId, StoragePoolId, ConsumedSize, \r\n                        Ext" +
				"endedUniqueId, Limit, Reservation, LimitReport, HardwareStatus, ThreadId, LastUp" +
				"dateDate)\r\n" +
				"OUTPUT          Inserted.[Identifier]\r\nVALUES          (@Name,@Type,@SharedFla" +
				"g,@Size,@Usage,@Number,@DiskArrayId,@Description,@DiskControllerId,@ManagedStatu" +
				"s,@ManagedSubStatus,@UniqueId,@StoragePoolId,@ConsumedSize,@ExtendedUniqueId,@Lim" +
				"it,@Reservation,@LimitReport,@HardwareStatus, @ThreadId, @LastUpdateDate)";
			this._commandCollection[QueryIndex_InsertAndGetId].CommandType = global::System.Data.CommandType.Text;
			// SqlClient binds these parameters by name, so the order of the Add calls need not
			// follow the VALUES list. Each of the 21 names must still appear exactly as written in
			// the text.
			this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Name", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SharedFlag", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "SharedFlag", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			// Size, Usage and Number are 4-byte Int, so values above 2147483647 cannot be stored
			// in them.
			this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Size", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Size", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Usage", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Usage", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Number", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Number", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DiskArrayId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "DiskArrayId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Description", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Description", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DiskControllerId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "DiskControllerId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ManagedStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ManagedStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ManagedSubStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ManagedSubStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@UniqueId", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "UniqueId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@StoragePoolId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "StoragePoolId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			// ConsumedSize, Limit and Reservation are 8-byte BigInt, so unlike Size they accept
			// values beyond the Int32 range.
			this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ConsumedSize", global::System.Data.SqlDbType.BigInt, 8, global::System.Data.ParameterDirection.Input, 0, 0, "ConsumedSize", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ExtendedUniqueId", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "ExtendedUniqueId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Limit", global::System.Data.SqlDbType.BigInt, 8, global::System.Data.ParameterDirection.Input, 0, 0, "Limit", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Reservation", global::System.Data.SqlDbType.BigInt, 8, global::System.Data.ParameterDirection.Input, 0, 0, "Reservation", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			// LimitReport and SharedFlag are Bit, so a .NET bool maps to 0 or 1.
			this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@LimitReport", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "LimitReport", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@HardwareStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "HardwareStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ThreadId", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "ThreadId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			// LastUpdateDate is SQL DateTime, so values before the year 1753 or with finer than
			// about 3 ms precision are rejected or rounded by the server.
			this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@LastUpdateDate", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "LastUpdateDate", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			// Overwrites every column of one row, located by its Identifier.
			this._commandCollection[QueryIndex_UpdateById] = new global::System.Data.SqlClient.SqlCommand();
			this._commandCollection[QueryIndex_UpdateById].Connection = this.Connection;
			// Identifier appears in both SET and WHERE with the same parameter, so it is written
			// back unchanged and the key cannot be altered through this command. All other columns
			// are replaced. A caller that wants a column to become NULL must pass DBNull.Value; a
			// parameter left with a null Value is treated as not supplied and the command fails.
			// An unknown identifier updates zero rows.
			this._commandCollection[QueryIndex_UpdateById].CommandText = "UPDATE          TBL_DiskVolume\r\nSET                  Identifier = @Identifier" +
				", Name = @Name, Type = @Type, SharedFlag = @SharedFlag, Size = @Size, Usage = @U" +
				"sage, Number = @Number, DiskArrayId = @DiskArrayId, \r\n                        Des" +
				"cription = @Description, DiskControllerId = @DiskControllerId, ManagedStatus = @" +
				"ManagedStatus, ManagedSubStatus = @ManagedSubStatus, UniqueId = @UniqueId, \r\n  " +
				"                      StoragePoolId = @StoragePoolId, ConsumedSize = @Consume" +
				"dSize, ExtendedUniqueId = @ExtendedUniqueId, Limit = @Limit, Reservation = @Rese" +
				"rvation, LimitReport = @LimitReport,\r\n                         HardwareStatus =" +
				" @HardwareStatus, ThreadId = @ThreadId, LastUpdateDate = @LastUpdateDate\r\nWHERE " +
				"            (Identifier = @Identifier)";
			this._commandCollection[QueryIndex_UpdateById].CommandType = global::System.Data.CommandType.Text;
			// The one key parameter serves both the SET and the WHERE placeholder, so a single
			// value controls which row changes.
			this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Name", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SharedFlag", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "SharedFlag", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Size", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Size", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Usage", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Usage", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Number", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Number", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DiskArrayId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "DiskArrayId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Description", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Description", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DiskControllerId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "DiskControllerId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ManagedStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ManagedStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ManagedSubStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ManagedSubStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@UniqueId", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "UniqueId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@StoragePoolId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "StoragePoolId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ConsumedSize", global::System.Data.SqlDbType.BigInt, 8, global::System.Data.ParameterDirection.Input, 0, 0, "ConsumedSize", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ExtendedUniqueId", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "ExtendedUniqueId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Limit", global::System.Data.SqlDbType.BigInt, 8, global::System.Data.ParameterDirection.Input, 0, 0, "Limit", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Reservation", global::System.Data.SqlDbType.BigInt, 8, global::System.Data.ParameterDirection.Input, 0, 0, "Reservation", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@LimitReport", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "LimitReport", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@HardwareStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "HardwareStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ThreadId", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "ThreadId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
			// This last parameter completes the 21 that the UPDATE text names. The types and sizes
			// here match the INSERT's, so a volume that can be inserted can also be updated with
			// the same values.
			this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@LastUpdateDate", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "LastUpdateDate", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
		}
	}
}

#pragma warning restore 1591
