/*
 * Maps disk volume models to and from a SQL Server store through a table adapter bound to a
 * session. Writes go through UpdateById, which fills a prepared command by position and runs it,
 * and through Create, Update and Delete, which unpack a DiskVolume model into those calls. Reads
 * pick a prepared command from CommandCollection, bind one or more keys through Utility, and let
 * Utility build models with ModelReader.DiskVolume and ExtendedParameterDao. One enumeration
 * instead builds its SQL at run time for a list of parent ids. Construct the adapter with the
 * session before use, because that constructor binds the session to every command.
 */
namespace ZenvoNor.ConfigurationManagement.Adapter.DiskVolumeTableAdapters {
    
    
    internal partial class TBL_DiskVolumeTableAdapter : ZenvoNor.ConfigurationManagement.Adapter.ElementTableAdapterBase<ZenvoNor.Model.DiskVolume>, ZenvoNor.ConfigurationManagement.Adapter.IElementTableAdapter<ZenvoNor.Model.DiskVolume> {
        /// <summary>
        /// Runs the prepared update command for one volume row and returns the count
        /// ExecuteNonQuery reports. For an UPDATE that count is the number of rows affected, so it
        /// can be zero when no row carries the given Identifier.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateById(System.Guid Identifier, string Name, System.Nullable<int> Type, System.Nullable<bool> SharedFlag, System.Nullable<int> Size, System.Nullable<int> Usage, System.Nullable<int> Number, System.Nullable<System.Guid> DiskArrayId, string Description, System.Nullable<System.Guid> DiskControllerId, System.Nullable<int> ManagedStatus, System.Nullable<int> ManagedSubStatus, string UniqueId, System.Nullable<System.Guid> StoragePoolId, System.Nullable<long> ConsumedSize, string ExtendedUniqueId, System.Nullable<long> Limit, System.Nullable<long> Reservation, System.Nullable<bool> LimitReport, System.Nullable<int> HardwareStatus, string ThreadId, System.Nullable<global::System.DateTime> LastUpdateDate) {
            // Parameters are filled by position, so the argument order below must match the order
            // of the parameters in this command; changing one without the other shifts every value
            // into the wrong column.
            global::System.Data.SqlClient.SqlCommand command = this.CommandCollection[QueryIndex_UpdateById];
            // Identifier is a non-nullable Guid, so it is always sent as a value and never as
            // DBNull.
            command.Parameters[0].Value = ((System.Guid)(Identifier));
            // String arguments map null to DBNull. An empty string is not null, so "" is stored as
            // an empty string rather than as NULL.
            if ((Name == null)) {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[1].Value = ((string)(Name));
            }
            // Nullable value arguments send their value when HasValue is true and DBNull
            // otherwise. A Type of null therefore writes NULL to the column, while a Type of 0
            // writes 0.
            if ((Type.HasValue == true)) {
                command.Parameters[2].Value = ((int)(Type.Value));
            }
            else {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            if ((SharedFlag.HasValue == true)) {
                command.Parameters[3].Value = ((bool)(SharedFlag.Value));
            }
            else {
                command.Parameters[3].Value = global::System.DBNull.Value;
            }
            if ((Size.HasValue == true)) {
                command.Parameters[4].Value = ((int)(Size.Value));
            }
            else {
                command.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((Usage.HasValue == true)) {
                command.Parameters[5].Value = ((int)(Usage.Value));
            }
            else {
                command.Parameters[5].Value = global::System.DBNull.Value;
            }
            if ((Number.HasValue == true)) {
                command.Parameters[6].Value = ((int)(Number.Value));
            }
            else {
                command.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((DiskArrayId.HasValue == true)) {
                command.Parameters[7].Value = ((System.Guid)(DiskArrayId.Value));
            }
            else {
                command.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((Description == null)) {
                command.Parameters[8].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[8].Value = ((string)(Description));
            }
            if ((DiskControllerId.HasValue == true)) {
                command.Parameters[9].Value = ((System.Guid)(DiskControllerId.Value));
            }
            else {
                command.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((ManagedStatus.HasValue == true)) {
                command.Parameters[10].Value = ((int)(ManagedStatus.Value));
            }
            else {
                command.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((ManagedSubStatus.HasValue == true)) {
                command.Parameters[11].Value = ((int)(ManagedSubStatus.Value));
            }
            else {
                command.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((UniqueId == null)) {
                command.Parameters[12].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[12].Value = ((string)(UniqueId));
            }
            if ((StoragePoolId.HasValue == true)) {
                command.Parameters[13].Value = ((System.Guid)(StoragePoolId.Value));
            }
            else {
                command.Parameters[13].Value = global::System.DBNull.Value;
            }
            if ((ConsumedSize.HasValue == true)) {
                command.Parameters[14].Value = ((long)(ConsumedSize.Value));
            }
            else {
                command.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((ExtendedUniqueId == null)) {
                command.Parameters[15].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[15].Value = ((string)(ExtendedUniqueId));
            }
            if ((Limit.HasValue == true)) {
                command.Parameters[16].Value = ((long)(Limit.Value));
            }
            else {
                command.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((Reservation.HasValue == true)) {
                command.Parameters[17].Value = ((long)(Reservation.Value));
            }
            else {
                command.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((LimitReport.HasValue == true)) {
                command.Parameters[18].Value = ((bool)(LimitReport.Value));
            }
            else {
                command.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((HardwareStatus.HasValue == true)) {
                command.Parameters[19].Value = ((int)(HardwareStatus.Value));
            }
            else {
                command.Parameters[19].Value = global::System.DBNull.Value;
            }
            if ((ThreadId == null)) {
                command.Parameters[20].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[20].Value = ((string)(ThreadId));
            }
            if ((LastUpdateDate.HasValue == true)) {
                command.Parameters[21].Value = ((System.DateTime)(LastUpdateDate.Value));
            }
            else {
                command.Parameters[21].Value = global::System.DBNull.Value;
            }
            // The state is saved before opening so that the finally block can restore the
            // connection to how the caller left it.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            // State is tested with a bitwise AND against Open, so the connection is opened only
            // when the Open flag is not already set.
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // If ExecuteNonQuery throws, the exception passes to the caller after the finally
                // block has run.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                // The connection is closed only if it was Closed on entry. A connection the caller
                // had already opened, for example inside a session, stays open after this call.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

#region Additional code
        /// <summary>
        /// Runs the parameterless constructor first and then binds this adapter to the given
        /// session. Each query method below depends on that binding being in place.
        /// </summary>
        internal TBL_DiskVolumeTableAdapter(Transaction session) : this()
        {
            this.m_Session = session;

            // This sort key is passed to Utility.EnumerateModelCommand by EnumerateMultiData and
            // orders its results by the Name column.
            m_SortKey = "Name";

            // Pushes the session into the data adapter and every prepared command, so the queries
            // below run through that session instead of a connection of their own.
            SetSessionToCommand(session, this.Adapter, this.CommandCollection);

            // The table name comes from the first table mapping, so the adapter's first mapping
            // must be the disk volume table.
            this.m_TableName = this.Adapter.TableMappings[0].DataSetTable;
        }

        /// <summary>
        /// Dispose can be called more than once. The disposed flag makes each later call do
        /// nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // Adapter, connection and commands are released before base.Dispose runs, and the
                // flag is set only after both steps finish.
                DisposeTableAdapter(this.Adapter, this.Connection, this.CommandCollection);
                base.Dispose(disposing);
                this.disposed = true;
            }
        }

        /// <summary>
        /// Inserts the model as a new row and writes the returned Guid back into model.Identifier,
        /// so the caller's object carries its new key afterwards.
        /// </summary>
        public int Create(ZenvoNor.Model.DiskVolume model)
        {
            // The result of InsertAndGetId is cast directly to Guid, so a result that is not a
            // Guid makes this cast throw before Identifier is changed. Type, ManagedStatus,
            // ManagedSubStatus and HardwareStatus are cast to int, so those columns always receive
            // a value and never NULL.
            model.Identifier = (System.Guid)this.InsertAndGetId
                (
                      model.Name,
                      (int)model.Type,
                      model.SharedFlag,
                      model.Size,
                      model.Usage,
                      model.Number,
                      model.DiskArrayId,
                      model.Description,
                      model.DiskControllerId,
                      (int)model.ManagedStatus,
                      (int)model.ManagedSubStatus,
                      model.UniqueId,
                      model.StoragePoolId,
                      model.ConsumedSize,
                      model.ExtendedUniqueId,
                      model.Limit,
                      model.Reservation,
                      model.LimitReport,
                      (int)model.HardwareStatus,
                      Utility.GetThreadID(),
                      System.DateTime.Now
                );

            // The return value is always 1 and does not come from a row count reported by the
            // database.
            return 1;
        }

        /// <summary>
        /// Writes every field of the model to the row whose Identifier matches model.Identifier.
        /// ThreadId and LastUpdateDate are not taken from the model but are stamped with the
        /// current thread id and the local time, DateTime.Now, on each call.
        /// </summary>
        public int Update(ZenvoNor.Model.DiskVolume model)
        {
            // The int casts mean parameters 2, 10, 11 and 19 of UpdateById never receive DBNull
            // from this path, even though UpdateById accepts null for them.
            return this.UpdateById
                (
                      model.Identifier,
                      model.Name,
                      (int)model.Type,
                      model.SharedFlag,
                      model.Size,
                      model.Usage,
                      model.Number,
                      model.DiskArrayId,
                      model.Description,
                      model.DiskControllerId,
                      (int)model.ManagedStatus,
                      (int)model.ManagedSubStatus,
                      model.UniqueId,
                      model.StoragePoolId,
                      model.ConsumedSize,
                      model.ExtendedUniqueId,
                      model.Limit,
                      model.Reservation,
                      model.LimitReport,
                      (int)model.HardwareStatus,
                      Utility.GetThreadID(),
                      System.DateTime.Now
                );
        }

        public int Delete(ZenvoNor.Model.DiskVolume model)
        {
            // Only the Identifier of the model is used to delete the row; its other fields are
            // ignored.
            return this.DeleteById(model.Identifier);
        }

        public ZenvoNor.Model.DiskVolume Read(System.Guid ElementId)
        {
            // Command 8 takes the element id as its single key. ReadModel turns the command's
            // result into one DiskVolume.
            System.Data.SqlClient.SqlCommand command = Utility.GetCommandById(this.CommandCollection[8], ElementId);
            return Utility.ReadModel(ModelReader.DiskVolume, command, this.ExtendedParameterDao);
        }

        public System.Collections.Generic.IEnumerable<ZenvoNor.Model.DiskVolume> Enumerate()
        {
            // Command 0 runs with no bound key, and each row it returns becomes a DiskVolume.
            return Utility.EnumerateModel(ModelReader.DiskVolume, this.CommandCollection[0], this.ExtendedParameterDao);
        }

        /// <summary>
        /// ディスクアレイに属するvUSPボリューム列挙
        /// </summary>
        /// <param name="model">ディスクアレイ情報</param>
        /// <returns>vUSPボリューム情報</returns>
        internal System.Collections.Generic.IEnumerable<ZenvoNor.Model.DiskVolume> Enumerate(ZenvoNor.Model.DiskArray model)
        {
            // Command 5 is keyed by the disk array's Identifier.
            System.Data.SqlClient.SqlCommand command = Utility.GetCommandById(this.CommandCollection[5], model.Identifier);
            return Utility.EnumerateModel(ModelReader.DiskVolume, command, this.ExtendedParameterDao);
        }

        /// <summary>
        /// ディスクコントローラーに属するディスクボリューム列挙
        /// </summary>
        /// <param name="model">ディスクコントローラー情報</param>
        /// <returns>ディスクボリューム情報</returns>
        internal System.Collections.Generic.IEnumerable<ZenvoNor.Model.DiskVolume> Enumerate(ZenvoNor.Model.DiskController model)
        {
            // Command 6 is keyed by the disk controller's Identifier, the same key that
            // EnumerateBelong passes to command 3.
            System.Data.SqlClient.SqlCommand command = Utility.GetCommandById(this.CommandCollection[6], model.Identifier);
            return Utility.EnumerateModel(ModelReader.DiskVolume, command, this.ExtendedParameterDao);
        }

        /// <summary>
        /// ボリュームグループに属するディスクボリューム列挙
        /// </summary>
        /// <param name="model">ボリュームグループ情報</param>
        /// <returns>ディスクボリューム情報</returns>
        internal System.Collections.Generic.IEnumerable<ZenvoNor.Model.DiskVolume> Enumerate(ZenvoNor.Model.VolumeGroup model)
        {
            // The volume group's Identifier is the only value bound to this command.
            System.Data.SqlClient.SqlCommand command = Utility.GetCommandById(this.CommandCollection[QueryIndex_GetDataByVolumeGroupId], model.Identifier);
            return Utility.EnumerateModel(ModelReader.DiskVolume, command, this.ExtendedParameterDao);
        }

        /// <summary>
        /// 指定したIDが親となっている仮想ボリュームを列挙します。
        /// </summary>
        /// <param name="parentId">親IDとなるId</param>
        /// <returns>親IDが指定したIDを持つ仮想ボリュームの列挙</returns>
        internal System.Collections.Generic.IEnumerable<ZenvoNor.Model.DiskVolume> Enumerate(System.Guid parentId)
        {
            // The raw Guid is bound directly, so no model object is needed to call this overload.
            System.Data.SqlClient.SqlCommand command = Utility.GetCommandById(this.CommandCollection[QueryIndex_GetDataByParentId], parentId);
            return Utility.EnumerateModel(ModelReader.DiskVolume, command, this.ExtendedParameterDao);
        }

        /// <summary>
        /// ディスクパーティションに属するディスクボリューム列挙
        /// </summary>
        /// <param name="model">ディスクパーティション情報</param>
        /// <returns>ディスクボリューム情報</returns>
        internal System.Collections.Generic.IEnumerable<ZenvoNor.Model.DiskVolume> Enumerate(ZenvoNor.Model.DiskPartition model)
        {
            // Command 7 is keyed by the disk partition's Identifier.
            System.Data.SqlClient.SqlCommand command = Utility.GetCommandById(this.CommandCollection[7], model.Identifier);
            return Utility.EnumerateModel(ModelReader.DiskVolume, command, this.ExtendedParameterDao);
        }

        /// <summary>
        /// 仮想ボリューム未割り当て一括割当て対象列挙
        /// </summary>
        /// <param name="model">ディスクコントローラー情報</param>
        /// <returns>仮想ボリューム情報</returns>
        internal System.Collections.Generic.IEnumerable<ZenvoNor.Model.DiskVolume> EnumerateBelong(ZenvoNor.Model.DiskController model)
        {
            // Uses command 3 with the controller's Identifier, which is a different command from
            // the one the Enumerate(DiskController) overload uses.
            System.Data.SqlClient.SqlCommand command = Utility.GetCommandById(this.CommandCollection[3], model.Identifier);
            return Utility.EnumerateModel(ModelReader.DiskVolume, command, this.ExtendedParameterDao);
        }

        /// <summary>
        /// iSCSI仮想ボリューム列挙
        /// </summary>
        /// <param name="model">論理サーバモデル</param>
        /// <returns>ディスクボリューム列挙</returns>
        internal System.Collections.Generic.IEnumerable<ZenvoNor.Model.DiskVolume> Enumerate(ZenvoNor.Model.Machine model)
        {
            // Command 9 is keyed by the machine's Identifier.
            System.Data.SqlClient.SqlCommand command = Utility.GetCommandById(this.CommandCollection[9], model.Identifier);
            return Utility.EnumerateModel(ModelReader.DiskVolume, command, this.ExtendedParameterDao);
        }

        /// <summary>
        /// ディスクアレイの未使用中ボリューム列挙
        /// </summary>
        /// <param name="model">ディスクアレイ情報</param>
        /// <returns>ディスクボリューム情報</returns>
        internal System.Collections.Generic.IEnumerable<ZenvoNor.Model.DiskVolume> EnumerateUsedRunning(ZenvoNor.Model.DiskArray model)
        {
            // The disk array's Identifier is bound as the only key of this command.
            System.Data.SqlClient.SqlCommand command = Utility.GetCommandById(this.CommandCollection[QueryIndex_GetDataByUsedRunning], model.Identifier);
            return Utility.EnumerateModel(ModelReader.DiskVolume, command, this.ExtendedParameterDao);
        }

        /// <summary>
        /// 列挙
        /// </summary>
        /// <param name="ids">親ID一覧</param>
        /// <returns>ディスクボリューム情報</returns>
        internal System.Collections.Generic.IEnumerable<ZenvoNor.Model.DiskVolume> Enumerate(System.Collections.Generic.List<string> ids)
        {
            // The command is created for this adapter's session, and its SQL text is assembled
            // below rather than taken from CommandCollection.
            System.Data.SqlClient.SqlCommand command = Utility.CreateQuery(this.Session);
            System.Text.StringBuilder wherein = new System.Text.StringBuilder("(");
            // A null or empty list produces "(NULL)". Because a comparison with NULL is never true
            // in SQL, "ParentId IN (NULL)" matches no rows and the enumeration is empty.
            if (ids == null || ids.Count == 0)
            {
                wherein.Append("NULL");
            }
            else
            {
                // Each id becomes its own numbered parameter. For ids ["a", "b"] the list becomes
                // "(@ParentId0, @ParentId1)", with "a" bound to @ParentId0 and "b" bound to
                // @ParentId1. Only parameter names enter the SQL text; the id values do not.
                for (int i = 0; i < ids.Count; i++)
                {
                    string parameterName = "@ParentId" + i;
                    if (i > 0)
                    {
                        wherein.Append(", ");
                    }
                    wherein.Append(parameterName);
                    // A null element is sent as DBNull, so it matches no row, for the same reason
                    // that the empty list matches none.
                    command.Parameters.AddWithValue(parameterName, (object)ids[i] ?? System.DBNull.Value);
                }
            }
            wherein.Append(")");

            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            // DISTINCT covers the whole selected row, including DiskIndex. A volume linked through
            // relations that have different DiskIndex values therefore appears once for each
            // distinct index.
            sql.AppendFormat("SELECT DISTINCT TBL_DiskVolume.*, TBL_LogicalDiskRelation.DiskIndex ");
            sql.AppendFormat("FROM ");
            // The joins go from volume to partition by DiskVolumeId, and from partition to logical
            // disk relation by DiskPartitionId. A volume with no partition, or a partition with no
            // relation, is left out.
            sql.AppendFormat("TBL_DiskVolume INNER JOIN ");
            sql.AppendFormat("TBL_DiskPartition ON ");
            sql.AppendFormat("TBL_DiskVolume.Identifier = TBL_DiskPartition.DiskVolumeId INNER JOIN ");
            sql.AppendFormat("TBL_LogicalDiskRelation ON ");
            sql.AppendFormat("TBL_DiskPartition.Identifier = TBL_LogicalDiskRelation.DiskPartitionId ");
            sql.AppendFormat("WHERE ");
            // The StringBuilder holding the parameter list is formatted through its ToString,
            // which inserts text such as "(@ParentId0, @ParentId1)" here.
            sql.AppendFormat("TBL_LogicalDiskRelation.ParentId IN {0} ", wherein);
            // The rows come back in ascending DiskIndex order.
            sql.AppendFormat("ORDER BY TBL_LogicalDiskRelation.DiskIndex");

            command.CommandText = sql.ToString();
            return Utility.EnumerateModel(ModelReader.DiskVolume, command, this.ExtendedParameterDao);
        }

        /// <summary>
        /// ボリューム検索[データストアID指定]
        /// </summary>
        /// <param name="datastoreId">データストアID</param>
        /// <returns>ディスクボリューム情報</returns>
        internal ZenvoNor.Model.DiskVolume ReadOfStorageVolumeByDatastoreId(System.Guid datastoreId)
        {
            // The datastore id is bound as the only key, and at most the one model built by
            // ReadModel is returned.
            System.Data.SqlClient.SqlCommand command = Utility.GetCommandById(this.CommandCollection[QueryIndex_GetDataOfStorageVolumeByDatastoreId], datastoreId);
            return Utility.ReadModel(ModelReader.DiskVolume, command, this.ExtendedParameterDao);
        }

        /// <summary>
        /// ボリューム検索[ユニークID指定]
        /// </summary>
        /// <param name="uniqueId">ユニークID</param>
        /// <returns>ディスクボリューム情報</returns>
        internal ZenvoNor.Model.DiskVolume ReadOfStorageVolumeByUniqueId(string uniqueId)
        {
            // Utility.GetCommand binds the unique id string, instead of a Guid through
            // GetCommandById.
            System.Data.SqlClient.SqlCommand command = Utility.GetCommand(this.CommandCollection[QueryIndex_GetDataOfStorageVolumeByUniqueId], uniqueId);
            return Utility.ReadModel(ModelReader.DiskVolume, command, this.ExtendedParameterDao);
        }

        /// <summary>
        /// ボリューム検索[IPアドレスとマウントポイント指定]
        /// </summary>
        /// <param name="ipAddress">IPアドレス</param>
        /// <param name="mountPoint">マウントポイント</param>
        /// <returns>ディスクボリューム情報</returns>
        internal ZenvoNor.Model.DiskVolume ReadOfStorageVolumeByIpAndMountPoint(string ipAddress, string mountPoint)
        {
            // The IP address and mount point are passed to GetCommand in that order, which must
            // match the parameter order of this command.
            System.Data.SqlClient.SqlCommand command = Utility.GetCommand(this.CommandCollection[QueryIndex_GetDataOfStorageVolumeByIpAndMountPoint], ipAddress, mountPoint);
            return Utility.ReadModel(ModelReader.DiskVolume, command, this.ExtendedParameterDao);
        }


        /// <summary>
        /// ボリューム検索[マシンID、HBA番号とLUN指定]
        /// </summary>
        /// <param name="machineId">マシンID</param>
        /// <param name="hbaNo">HBA番号</param>
        /// <param name="lun">LUN</param>
        /// <returns>ディスクボリューム情報</returns>
        internal ZenvoNor.Model.DiskVolume ReadOfStorageVolumeByHbaNoAndLun(System.Guid machineId, string hbaNo, int lun)
        {
            // Machine id, HBA number and LUN are bound positionally in the order shown.
            System.Data.SqlClient.SqlCommand command = Utility.GetCommand(this.CommandCollection[QueryIndex_GetDataOfStorageVolumeByHbaNoAndLun], machineId, hbaNo, lun);
            return Utility.ReadModel(ModelReader.DiskVolume, command, this.ExtendedParameterDao);
        }

        /// <summary>
        /// 仮想ボリューム取得
        /// </summary>
        /// <param name="arrayId">配列のID</param>
        /// <param name="number">Number</param>
        /// <returns>仮想ボリューム情報</returns>
        internal ZenvoNor.Model.DiskVolume ReadByNumber(System.Guid arrayId, int number)
        {
            // The array id and the volume number together select one volume.
            System.Data.SqlClient.SqlCommand command = Utility.GetCommand(this.CommandCollection[QueryIndex_GetDataByNumber], arrayId, number);
            return Utility.ReadModel(ModelReader.DiskVolume, command, this.ExtendedParameterDao);
        }

        /// <summary>
        /// ボリューム取得[ディスクアレイIDと名称指定]
        /// </summary>
        /// <param name="arrayId">ディスクアレイＩＤ</param>
        /// <param name="name">ディスク名称</param>
        /// <returns>ディスク情報</returns>
        internal ZenvoNor.Model.DiskVolume ReadByName(System.Guid arrayId, string name)
        {
            // The array id and the name are bound in that order to the name lookup command.
            System.Data.SqlClient.SqlCommand command = Utility.GetCommand(this.CommandCollection[QueryIndex_GetDataByName], arrayId, name);
            return Utility.ReadModel(ModelReader.DiskVolume, command, this.ExtendedParameterDao);
        }

        /// <summary>
        /// ボリュームの名前を照合順序で取得[ディスクアレイIDと名称指定]
        /// </summary>
        /// <param name="arrayId">ディスクアレイＩＤ</param>
        /// <param name="name">ディスク名称</param>
        /// <returns>ディスク情報</returns>
        internal ZenvoNor.Model.DiskVolume ReadByCollateName(System.Guid arrayId, string name)
        {
            // Uses command 4, which is a different command from the one ReadByName uses, with the
            // same array id and name arguments.
            System.Data.SqlClient.SqlCommand command = Utility.GetCommand(this.CommandCollection[4], arrayId, name);
            return Utility.ReadModel(ModelReader.DiskVolume, command, this.ExtendedParameterDao);
        }

        /// <summary>
        /// Returns the volumes of one disk array that match a managed status. The enum value is
        /// handed to GetCommand unconverted, together with the array id.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<ZenvoNor.Model.DiskVolume> EnumerateByArrayId(System.Guid arrayId, ZenvoNor.ManagedStatus managedStatus)
        {
            System.Data.SqlClient.SqlCommand command = Utility.GetCommand(this.CommandCollection[2], arrayId, managedStatus);
            return Utility.EnumerateModel(ModelReader.DiskVolume, command, this.ExtendedParameterDao);
        }

        internal System.Collections.Generic.IEnumerable<ZenvoNor.Model.DiskVolume> EnumerateMultiData(System.Collections.Generic.IEnumerable<System.Guid> ids)
        {
            // The command is built from the table name, the given ids and m_SortKey, which the
            // session constructor sets to "Name".
            System.Data.SqlClient.SqlCommand command = Utility.EnumerateModelCommand(this.Session, "TBL_DiskVolume", ids, m_SortKey);
            return Utility.EnumerateModel(ModelReader.DiskVolume, command, this.ExtendedParameterDao);
        }
#endregion
    }
}
#pragma warning restore 1591
