/*
 * Builds lists of LUN settings by running SQL text through Utility with the session, without a
 * table adapter. Enumerate collects LUNs for the server groups tied to a resource pool compound,
 * and the two machine methods collect LUNs for one machine through EnumerateLunSetting. Both paths
 * then fill TenantName for LUNs in use via GetVmGroupId and GetTenantName, and derive
 * AllocationUnits from Size and the LunSizeRange general parameter. Rows are read by position, so
 * the query column order must match the LunListColumn enum, and the public methods wrap
 * SqlException in DataAccessException.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.Model;
using LunSettingModel = ZenvoNor.Model.LunSetting;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// Unlike the other DAOs here, this class has no base class or TableAdapter; it keeps only the
    /// session it was created with.
    /// </summary>
    [HasAdapter( false )]
    public class LunSetting
    {
        /// <summary>
        /// This is the session given at construction, and every query and DAO lookup in this class
        /// goes through it.
        /// </summary>
        private Transaction m_Session;
        /// <summary>
        /// Backing field for ExtendedParameterFlag; because it is protected, subclasses can read it
        /// directly without going through the virtual property.
        /// </summary>
        protected bool m_ExtendedParameterFlag;

        /// <summary>
        /// The ordinals match the column positions of the final SELECT. RdmLunListInfo.* supplies
        /// the ten CTE columns, DiskPartitionId (0) to VmsVolumeName (9), then DiskVolumeName is 10
        /// and DiskArrayName is 11. Reordering either the enum or a SELECT list makes the reader
        /// read or cast values from the wrong column.
        /// </summary>
        enum LunListColumn
        {
            DiskPartitionId,
            ServerGroupId,
            MachineId,
            PartitionName,
            UniqueId,
            Type,
            Size,
            LunStatus,
            Keyword,
            VmsVolumeName,
            DiskVolumeName,
            DiskArrayName,
        };

        private Transaction Session
        {
            get { return m_Session; }
        }

        /// <summary>
        /// Whether to use the extended parameter value (initially false).
        /// </summary>
        public virtual bool ExtendedParameterFlag
        {
            get
            {
                return m_ExtendedParameterFlag;
            }
            set
            {
                m_ExtendedParameterFlag = value;
            }
        }

        /// <summary>
        /// Extended parameter Dao (If the flag ExtendedParameterFlag is false, it returns the null).
        /// </summary>
        public ExtendedParameter ExtendedParameterDao
        {
            get
            {
                // With the flag off, callers get null instead of a DAO, so they must check the
                // flag or the result before use. With the flag on, the DAO is fetched from the
                // session on each read.
                if ( !ExtendedParameterFlag ) return null;

                return Session.GetDao< ExtendedParameter >();
            }
        }

        internal LunSetting(Transaction session)
        {
            m_Session = session;
        }

        /// <summary>
        /// Obtain a list of LUN.
        /// </summary>
        /// <param name="resourcePoolCompoundId"></param>
        /// <returns></returns>
        public IEnumerable<LunSettingModel> Enumerate(Guid resourcePoolCompoundId)
        {
            // A SqlException from any query below, including those in GetRdmLunList, GetVmGroupId
            // and GetTenantName, is wrapped in DataAccessException with the SQL error number and
            // message. Other exceptions pass through unchanged.
            try
            {
                ResourcePoolCompound ResourcePoolCompoundDao = Session.GetDao<ResourcePoolCompound>();
                // GetModelGroupIds fills this list in place before it goes to GetRdmLunList; if it
                // stays empty, the method returns an empty list.
                List<Guid> ids = new List<Guid>();
                List<LunSettingModel> lunList = new List<LunSettingModel>();
                // index follows the foreach position, so lunList[index] is the lun being visited.
                int index = 0;
                Guid vmGroupId = Guid.Empty;

                //Resource pool id group => Resource pool ids
                ResourcePoolCompoundDao.GetModelGroupIds(resourcePoolCompoundId, ids);

                //Get LUN list.
                GetRdmLunList(lunList, ids);

                //Get TenantName
                foreach (LunSettingModel lun in lunList)
                {
                    // Reset on each pass so that a LUN not in use never inherits the group found
                    // for the previous LUN.
                    vmGroupId = Guid.Empty;

                    // Only LUNs with status Use are looked up. The rest, and LUNs in use that have
                    // no matching group, keep TenantName unset.
                    if (lun.LunStatus == LunStatus.Use)
                    {
                        vmGroupId = GetVmGroupId(lun.DiskPartitionId);
                    }

                    if (vmGroupId != Guid.Empty)
                    {
                        lunList[index].TenantName = GetTenantName(vmGroupId);
                    }
                    index++;
                }

                // LUN size of the selection
                int nSizeRangeNo = 10;
                // nSizeRangeNo is the rounding step in GB and MBUnit converts MB to GB. The value
                // 10 applies when LunSizeRange is missing or is not an integer.
                int MBUnit = 1024;

                // Search LUN size
                GeneralParameter generalParameterDao = Session.GetDao<GeneralParameter>();
                // When Read returns null, the default of 10 stays.
                var generalParameter = generalParameterDao.Read("LunSizeRange");

                // When parsing fails, TryParse writes 0 into nSizeRangeNo, so the conditional puts
                // 10 back; a null Value also fails the parse.
                if (generalParameter != null)
                {
                    //Read parameters.
                    nSizeRangeNo = int.TryParse(generalParameter.Value, out nSizeRangeNo)
                                    ? nSizeRangeNo
                                    : 10;
                }

                // Reset for the second pass over the same list.
                index = 0;
                foreach (LunSettingModel lun in lunList)
                {
                    int AllocationSize = 0;

                    // LUNs smaller than one step (10 × 1024 = 10240 MB with the default) get no
                    // AllocationUnits at all. With the default, Size 25000 MB becomes 25000 −
                    // (25000 % 10240) = 20480, then 20480 / 1024 = 20, then 20 − (20 % 10) = 20,
                    // so AllocationUnits is "20". Size 5000 MB is below 10240 and is skipped.
                    if (lun.Size >= (nSizeRangeNo * MBUnit))
                    {
                        // LUN capacity available for allocation
                        AllocationSize = lun.Size - (lun.Size % (nSizeRangeNo * MBUnit));
                        //Unit conversion MBunit -> GBunit.
                        AllocationSize = (AllocationSize) / MBUnit;

                        // Unit of the allocated capacity
                        AllocationSize = AllocationSize - (AllocationSize % nSizeRangeNo);

                        // Stored as a decimal string of whole GB.
                        lunList[index].AllocationUnits = string.Format("{0}", AllocationSize);
                    }
                    index++;
                }

                return lunList;
            }
            catch ( SqlException e )
            {
                throw new DataAccessException( Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, e.Number, e.Message );
            }
        }

        /// <summary>
        /// (For preparation of the virtual machine specified Rdm in pool compound )
        /// Get the list of the LUN to be allocated as Rdm.
        /// </summary>
        /// <param name="lunList"></param>
        /// <param name="ids">Server group identifier linked via a resource pool</param>
        private void GetRdmLunList(List<LunSettingModel> lunList, List<Guid> ids)
        {
            // An empty IN list is not valid SQL, so with no ids the method adds nothing and runs
            // no query.
            if (ids.Count == 0)
            {
                return;
            }

            //Tuned for the format that can be used by Where IN clause. 
            string[] conditionList = new string[ids.Count];
            int index = 0;
            foreach (Guid id in ids)
            {
                // Each id gets its own numbered parameter name, so three ids give the clause
                // (@ServerGroupId0,@ServerGroupId1,@ServerGroupId2) and the values stay out of the
                // SQL text.
                conditionList[index] = "@ServerGroupId" + index;
                index++;
            }

            string inClause = string.Format("({0})", string.Join(",", conditionList));

            //Command
            SqlCommand command = Utility.CreateQuery(Session);

            #region Preparing the SQL statement
            // Rdm LUN list
            StringBuilder sbCmd = new StringBuilder();

            //Rdm LUN list
            sbCmd.AppendFormat("WITH RdmLunList AS ");
            sbCmd.AppendFormat  ("(SELECT DiskPartitionId, ServerGroupId, MachineId, PartitionName, UniqueId, Type, Size, LunStatus, Keyword, VmsVolumeName FROM VIEW_RdmLunList ");
            // Only the generated parameter names are formatted into the text; the identifiers
            // themselves are bound below.
            sbCmd.AppendFormat  ("WHERE ServerGroupId IN {0} ",inClause);
            sbCmd.AppendFormat  ("AND RunningStatus = 2 ");
            sbCmd.AppendFormat  ("AND GroupType = 5 ");
            // Keeps only partitions whose Type has bit 9 set, which is value 512.
            sbCmd.AppendFormat  ("AND (Type & POWER(2, 9)) > 0 ");               //AccessibleRdm (1 << 9)
            sbCmd.AppendFormat  ("AND (HardwareStatus IN (1, 3)) ");
            sbCmd.AppendFormat  (") ");
            sbCmd.AppendFormat("SELECT DISTINCT ");
            sbCmd.AppendFormat  ("RdmLunListInfo.*, StorageLunList.DiskVolumeName, StorageLunList.DiskArrayName ");
            sbCmd.AppendFormat("FROM ");
            // The RIGHT OUTER JOIN keeps every Rdm LUN even when no storage row matches on
            // MachineId and UniqueId. In that case DiskVolumeName and DiskArrayName come back
            // NULL, and the reader handles that below. DISTINCT drops repeats the join may
            // produce.
            sbCmd.AppendFormat  ("VIEW_StorageLunList AS StorageLunList RIGHT OUTER JOIN ");
            sbCmd.AppendFormat  ("RdmLunList AS RdmLunListInfo ON StorageLunList.MachineId = RdmLunListInfo.MachineId AND ");
            sbCmd.AppendFormat  ("StorageLunList.UniqueId = RdmLunListInfo.UniqueId"); 
            #endregion

            command.CommandText = sbCmd.ToString();

            //Parameter.
            index = 0;
            foreach (Guid id in ids)
            {
                // conditionList[index] gives each id the same name it has in the IN clause,
                // because both loops walk ids in the same order.
                command.Parameters.Add(conditionList[index], SqlDbType.UniqueIdentifier, 16).Value = id;
                index++;
            }

            using (SqlDataReader reader = Utility.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    LunSettingModel lun = new LunSettingModel();

                    // Each column is read only when it is not NULL, so missing values leave the
                    // model's defaults in place.
                    if (!reader.IsDBNull((int)LunListColumn.DiskPartitionId))
                    {
                        lun.DiskPartitionId = reader.GetGuid((int)LunListColumn.DiskPartitionId);
                    }

                    if (!reader.IsDBNull((int)LunListColumn.ServerGroupId))
                    {
                        lun.ServerGroupId = reader.GetGuid((int)LunListColumn.ServerGroupId);
                    }

                    if (!reader.IsDBNull((int)LunListColumn.UniqueId))
                    {
                        lun.UniqueId = reader.GetString((int)LunListColumn.UniqueId);
                    }

                    if (!reader.IsDBNull((int)LunListColumn.Type))
                    {
                        // Type and LunStatus are read with GetInt32 and cast straight to the
                        // enums, so the view must return these columns as int.
                        lun.DiskType = (DiskType)reader.GetInt32((int)LunListColumn.Type);
                    }

                    if (!reader.IsDBNull((int)LunListColumn.Size))
                    {
                        lun.Size = reader.GetInt32((int)LunListColumn.Size);
                    }

                    if (!reader.IsDBNull((int)LunListColumn.LunStatus))
                    {
                        lun.LunStatus = (LunStatus)reader.GetInt32((int)LunListColumn.LunStatus);
                    }

                    if (!reader.IsDBNull((int)LunListColumn.Keyword))
                    {
                        string work = reader.GetString((int)LunListColumn.Keyword);
                        // Surrounding spaces are cut from the keyword, so padded column values do
                        // not reach TagName.
                        lun.TagName = work.Trim();
                    }

                    if (!reader.IsDBNull((int)LunListColumn.VmsVolumeName))
                    {
                        lun.DeviceName = reader.GetString((int)LunListColumn.VmsVolumeName);
                    }

                    // Name prefers the storage volume name and falls back to the partition name
                    // when the join found no storage row; if both are NULL, Name keeps its
                    // default.
                    if (!reader.IsDBNull((int)LunListColumn.DiskVolumeName))
                    {
                        lun.Name = reader.GetString((int)LunListColumn.DiskVolumeName);
                    }
                    else if (!reader.IsDBNull((int)LunListColumn.PartitionName))
                    {
                        lun.Name = reader.GetString((int)LunListColumn.PartitionName);
                    }

                    if (!reader.IsDBNull((int)LunListColumn.DiskArrayName))
                    {
                        lun.DiskArrayName = reader.GetString((int)LunListColumn.DiskArrayName);
                    }
                    else
                    {
                        // When no storage row matched, DiskArrayName becomes an empty string
                        // instead of staying at its default.
                        lun.DiskArrayName = "";
                    }


                    //Add to list.
                    lunList.Add(lun);
                }
            }
        }

        /// <summary>
        /// Get the list of LUN that to be assigned to the group of physical machines.
        /// </summary>
        /// <param name="lunList"></param>
        /// <param name="machineId"></param>
        /// <param name="rdmFlag"></param>
        private void GetLunList(List<LunSettingModel> lunList, Guid machineId, bool rdmFlag)
        {
            //Command
            SqlCommand command = Utility.CreateQuery(Session);

            #region Preparing the SQL statement
            // Rdm,PRCL LUN list
            StringBuilder sbCmd = new StringBuilder();

            //Rdm,PRCL LUN list
            sbCmd.AppendFormat("WITH RdmLunList AS ");
            sbCmd.AppendFormat  ("(SELECT DiskPartitionId, ServerGroupId, MachineId, PartitionName, UniqueId, Type, Size, LunStatus, Keyword, VmsVolumeName FROM VIEW_RdmLunList ");
            // Same query shape as GetRdmLunList, but limited to one machine by @MachineId and
            // without the RunningStatus, GroupType and HardwareStatus filters.
            sbCmd.AppendFormat  ("WHERE MachineId = @MachineId ");
            // false:Rdm,PRCL before extension, true:Rdm
            if (rdmFlag)
            { 
                // With rdmFlag false this bit test is left out, so LUNs of any Type on the machine
                // are returned.
                sbCmd.AppendFormat("AND (Type & POWER(2, 9)) > 0 ");               //AccessibleRdm (1 << 9)
            }
            sbCmd.AppendFormat  (") ");
            sbCmd.AppendFormat("SELECT DISTINCT ");
            sbCmd.AppendFormat  ("RdmLunListInfo.*, StorageLunList.DiskVolumeName, StorageLunList.DiskArrayName ");
            sbCmd.AppendFormat("FROM ");
            sbCmd.AppendFormat  ("VIEW_StorageLunList AS StorageLunList RIGHT OUTER JOIN ");
            sbCmd.AppendFormat  ("RdmLunList AS RdmLunListInfo ON StorageLunList.MachineId = RdmLunListInfo.MachineId AND ");
            sbCmd.AppendFormat  ("StorageLunList.UniqueId = RdmLunListInfo.UniqueId");
            #endregion

            command.CommandText = sbCmd.ToString();

            //Parameter.
            command.Parameters.Add("@MachineId", SqlDbType.UniqueIdentifier, 16).Value = machineId;

            // Rows map the same way as in GetRdmLunList, so both queries must keep the
            // LunListColumn order.
            using (SqlDataReader reader = Utility.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    LunSettingModel lun = new LunSettingModel();

                    if (!reader.IsDBNull((int)LunListColumn.DiskPartitionId))
                    {
                        lun.DiskPartitionId = reader.GetGuid((int)LunListColumn.DiskPartitionId);
                    }

                    if (!reader.IsDBNull((int)LunListColumn.ServerGroupId))
                    {
                        lun.ServerGroupId = reader.GetGuid((int)LunListColumn.ServerGroupId);
                    }

                    if (!reader.IsDBNull((int)LunListColumn.UniqueId))
                    {
                        lun.UniqueId = reader.GetString((int)LunListColumn.UniqueId);
                    }

                    if (!reader.IsDBNull((int)LunListColumn.Type))
                    {
                        lun.DiskType = (DiskType)reader.GetInt32((int)LunListColumn.Type);
                    }

                    if (!reader.IsDBNull((int)LunListColumn.Size))
                    {
                        lun.Size = reader.GetInt32((int)LunListColumn.Size);
                    }

                    if (!reader.IsDBNull((int)LunListColumn.LunStatus))
                    {
                        lun.LunStatus = (LunStatus)reader.GetInt32((int)LunListColumn.LunStatus);
                    }

                    if (!reader.IsDBNull((int)LunListColumn.Keyword))
                    {
                        string work = reader.GetString((int)LunListColumn.Keyword);
                        lun.TagName = work.Trim();
                    }

                    if (!reader.IsDBNull((int)LunListColumn.VmsVolumeName))
                    {
                        lun.DeviceName = reader.GetString((int)LunListColumn.VmsVolumeName);
                    }

                    if (!reader.IsDBNull((int)LunListColumn.DiskVolumeName))
                    {
                        lun.Name = reader.GetString((int)LunListColumn.DiskVolumeName);
                    }
                    else if (!reader.IsDBNull((int)LunListColumn.PartitionName))
                    {
                        lun.Name = reader.GetString((int)LunListColumn.PartitionName);
                    }

                    if (!reader.IsDBNull((int)LunListColumn.DiskArrayName))
                    {
                        lun.DiskArrayName = reader.GetString((int)LunListColumn.DiskArrayName);
                    }
                    else
                    {
                        lun.DiskArrayName = "";
                    }

                    //Add to list.
                    lunList.Add(lun);
                }
            }
        }

        /// <summary>
        /// Get the group of physical machine available Rdm.
        /// </summary>
        /// <param name="machineId"></param>
        /// <returns></returns>
        public IEnumerable<LunSettingModel> EnumerateByMachineId(Guid machineId)
        {
            try
            {
                // true applies the bit 9 filter in GetLunList.
                return EnumerateLunSetting(machineId, true);  //Rdm
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, e.Number, e.Message);
            }
        }

        /// <summary>
        /// Get a list of LUN that to be assigned to the licenses available device of the group of physical machines.
        /// </summary>
        /// <param name="machineId"></param>
        /// <returns></returns>
        public IEnumerable<LunSettingModel> EnumerateAvailableRdmByMachineId(Guid machineId)
        {
            try
            {
                // false drops the bit 9 filter, which widens the list to every LUN of the machine.
                return EnumerateLunSetting(machineId, false);  //Rdm,PRCL before extension
            }
            catch (SqlException e)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, e, e.Number, e.Message);
            }
        }

        /// <summary>
        /// Common process that acquires the LUN setting information to physical machines group.
        /// </summary>
        /// <param name="machineId">ID</param>
        /// <param name="rdmFlag">true:Rdm, false:Rdm,PRCL</param>
        /// <returns></returns>
        private IEnumerable<LunSettingModel> EnumerateLunSetting(Guid machineId, bool rdmFlag)
        {
            ResourcePoolCompound ResourcePoolCompoundDao = Session.GetDao<ResourcePoolCompound>();
            List<LunSettingModel> lunList = new List<LunSettingModel>();
            int index = 0;
            Guid vmGroupId = Guid.Empty;

            //Get LUN list.
            GetLunList(lunList, machineId, rdmFlag);

            //Get TenantName
            foreach (LunSettingModel lun in lunList)
            {
                // The tenant lookup and allocation sizing here repeat the steps in Enumerate, so a
                // change to one copy needs the same change in the other.
                vmGroupId = Guid.Empty;

                if (lun.LunStatus == LunStatus.Use)
                {
                    vmGroupId = GetVmGroupId(lun.DiskPartitionId);
                }

                if (vmGroupId != Guid.Empty)
                {
                    lunList[index].TenantName = GetTenantName(vmGroupId);
                }
                index++;
            }

            // LUN size of the selection
            int nSizeRangeNo = 10;
            int MBUnit = 1024;

            // LUNサイズの検索
            GeneralParameter generalParameterDao = Session.GetDao<GeneralParameter>();
            // Same fallback to 10 as in Enumerate when the parameter is missing or not an integer.
            var generalParameter = generalParameterDao.Read("LunSizeRange");
            if (generalParameter != null)
            {
                //Read parameters.
                nSizeRangeNo = int.TryParse(generalParameter.Value, out nSizeRangeNo) ? nSizeRangeNo : 10;
            }

            index = 0 ;
            foreach (LunSettingModel lun in lunList)
            {
                int AllocationSize = 0;

                // Same rounding as in Enumerate. With LunSizeRange 20, Size 50000 MB becomes 50000
                // − (50000 % 20480) = 40960, then 40 GB, then 40 − (40 % 20) = 40.
                if (lun.Size >= (nSizeRangeNo * MBUnit))
                {
                    // LUN capacity available for allocation
                    AllocationSize = lun.Size - (lun.Size % (nSizeRangeNo * MBUnit));
                    //Unit conversion MBunit -> GBunit.
                    AllocationSize = (AllocationSize) / MBUnit;

                    // Unit of the allocated capacity
                    AllocationSize = AllocationSize - ( AllocationSize % nSizeRangeNo );

                    lunList[index].AllocationUnits = string.Format("{0}", AllocationSize);
                }
                index++;
            }
            return lunList;
        }

        /// <summary>
        /// Get the group ID of the virtual machine to which belongs Rdm.
        /// </summary>
        /// <param name="vmsDiskPartitionId">VmsDiskPartitionID</param>
        /// <returns>Group identifier</returns>
        private Guid GetVmGroupId(Guid vmsDiskPartitionId)
        {
            // Guid.Empty is returned when no rows, or only NULL VmGroupId values, come back, and
            // callers then skip the tenant lookup.
            Guid vmGroupId = Guid.Empty;

            //Command
            SqlCommand command = Utility.CreateQuery(Session);

            #region Preparing the SQL statement
            //Rdm list
            StringBuilder sbCmd = new StringBuilder();

            //Rdm list
            sbCmd.AppendFormat("SELECT DISTINCT VmGroupId ");
            sbCmd.AppendFormat("FROM VIEW_VmModelWithVmsRdm ");
            sbCmd.AppendFormat("WHERE VmsDiskPartitionId = @VmsDiskPartitionId ");
            // Only VM partitions with bit 9 set count, which matches the filter used for the LUN
            // lists.
            sbCmd.AppendFormat("AND (VmsPartitionType & POWER(2, 9)) > 0");              //AccessibleRdm(1 << 9)
            #endregion

            command.CommandText = sbCmd.ToString();

            //Parameter.
            command.Parameters.Add("@VmsDiskPartitionId", SqlDbType.UniqueIdentifier, 16).Value = vmsDiskPartitionId;

            using (SqlDataReader reader = Utility.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    // The first non-NULL group ends the loop. Because the query has no ORDER BY,
                    // the database decides which group comes first when several match.
                    if (!reader.IsDBNull(0))
                    { // NOT NULL
                        vmGroupId = reader.GetGuid( 0 );
                        break;
                    }
                }
            }
            return vmGroupId;
        }

        /// <summary>
        /// Get the name of the tenant that to be allocated to Rdm.
        /// </summary>
        /// <param name="groupId">group identifier</param>
        /// <returns>Tenant name</returns>
        private string GetTenantName( Guid groupId )
        {
            // Stays null when the function returns no matching row, which leaves TenantName null
            // for the LUN.
            string tenantName = null;

            ServerGroup dao = Session.GetDao<ServerGroup>();

            #region Command build-up

            // Keeps only rows with GroupType 1 and SubType 1, ordered by ParentGroupId, and only
            // the first of them is read below.
            string _sql = @"SELECT * FROM dbo.FN_EnumerateParentGroupAndType(@GroupId) WHERE GroupType = 1 AND SubType = 1 ORDER BY ParentGroupId";

            SqlCommand command = Utility.CreateCommand( Session, _sql );

            //Parameter.
            command.Parameters.Add( "@GroupId", SqlDbType.UniqueIdentifier, 16 );
            // Index 0 is @GroupId, because it is the only parameter added.
            command.Parameters[0].Value = groupId;

            #endregion

            //Executes a SQL statement, and acquires the tenant name to variable tenantName.
            using ( SqlDataReader reader = Utility.ExecuteReader( command ) )
            {
                while ( reader.Read() )
                {
                    // Column 1 must not be NULL, because GetString throws on a NULL value.
                    tenantName = reader.GetString( 1 );     //Tenant Name
                    break;
                }
            }
            return tenantName;
        }

    }
}
