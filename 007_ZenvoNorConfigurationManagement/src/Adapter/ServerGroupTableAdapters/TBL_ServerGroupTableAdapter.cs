/*
 * Builds the fixed table of SQL Server commands behind a table adapter for TBL_ServerGroup rows,
 * which the class exposes as ZenvoNor.Model.ServerGroup elements. InitCommandCollection creates
 * every command at once, with its text and its typed input parameters, and binds each to the
 * adapter's Connection. Callers reach a command by its slot: literal indexes 0 to 9, then the
 * QueryIndex_ constants for the rest. Before running a command they set its parameter values. The
 * commands cover plain lookups by column, lookups through relation tables, recursive walks of the
 * ParentGroupId tree, scalar counts and the insert, update and delete statements.
 */
namespace ZenvoNor.ConfigurationManagement.Adapter.ServerGroupTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    internal partial class TBL_ServerGroupTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.ServerGroup>, IElementTableAdapter<ZenvoNor.Model.ServerGroup>, ITableAdapter<ZenvoNor.Model.ServerGroup> {
        /// <summary>
        /// Fills _commandCollection with 44 ready-to-run text commands, each set up the same way:
        /// create the command, bind this.Connection, set the SQL text and CommandType.Text, then
        /// add its input parameters. SqlClient binds parameters by name, so the order of the Add
        /// calls only matters to callers that reach a parameter by position. Nothing here opens the
        /// connection or runs SQL. The method only builds objects, so calling it again replaces
        /// every command and any parameter values set on the old ones.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private void InitCommandCollection() {
            // Slots 0 to 9 use literal indexes and 34 slots use QueryIndex_ constants, which fills
            // all 44 entries only if every constant is distinct and lies between 10 and 43. A
            // constant equal to another slot would silently overwrite that command. One of 44 or
            // more would throw IndexOutOfRangeException here. Adding a command means growing this
            // size and giving it a new constant.
            this._commandCollection = new global::System.Data.SqlClient.SqlCommand[44];
            this._commandCollection[0] = new global::System.Data.SqlClient.SqlCommand();
            // Each command holds the connection object that Connection returns at the moment this
            // runs. Commands built here keep pointing at that instance until their Connection
            // property is assigned again.
            this._commandCollection[0].Connection = this.Connection;
            // Slot 0 reads every column of every row with no filter and no ORDER BY, so the order
            // of the returned rows is whatever the server produces. The column list matches the 27
            // columns the insert and update commands write. Changing it changes the shape of the
            // table this fills.
            this._commandCollection[0].CommandText = @"SELECT            Identifier, Name, ParentGroupId, OperatingSystemType, PoolServerSearchMode, Priority, DpmWebIpAddress, DpmManagerIpAddress, SanBootFlag, Description, Type, 
                        ResourceGroupId, DefaultAccount, DefaultPassword, SubType, MinRunningCount, MaxRunningCount, ScaleOutCount, ScaleInCount, TenantId, ScaleOutGroup, ScaleInMode, 
                        VmsLicenseMode, MailTo, UseHigherPolicy, ThreadId, LastUpdateDate
FROM              TBL_ServerGroup";
            // CommandType.Text makes SqlClient send the string as a batch with named parameters
            // rather than treating it as a stored procedure name.
            this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[1] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[1].Connection = this.Connection;
            // Slot 1 deletes the rows whose Identifier equals the argument. The statement touches
            // only TBL_ServerGroup. Whatever other rows reference the deleted group through
            // ParentGroupId or relation tables are not changed by it. ExecuteNonQuery reports 0
            // when no row matches.
            this._commandCollection[1].CommandText = @"DELETE FROM TBL_ServerGroup
WHERE           (Identifier = @Identifier)";
            this._commandCollection[1].CommandType = global::System.Data.CommandType.Text;
            // SourceVersion Original only takes effect when the parameter is filled from a
            // DataRow. Then the row is found by the Identifier as it was loaded, even if the
            // in-memory value was edited since.
            this._commandCollection[1].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._commandCollection[2] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[2].Connection = this.Connection;
            // Slot 2 walks down the ParentGroupId tree from @Identifier and numbers each level,
            // with the start group as 1, its children as 2, and so on. It then keeps the levels at
            // or below @maxHierarchyNo and returns only identifiers in ascending order. Example:
            // for A with child B and grandchild C, a limit of 2 gives A and B, and a limit of 0
            // gives nothing. The depth filter is applied after the recursion, so a ParentGroupId
            // cycle, or a tree deeper than SQL Server's default recursion limit of 100, still
            // makes the statement fail.
            this._commandCollection[2].CommandText = @"WITH cte(Identifier, HierarchyNo) AS 
(
    SELECT svrgrp.Identifier, 
           1 AS HierarchyNo 
    FROM TBL_ServerGroup AS svrgrp
    WHERE svrgrp.Identifier = @Identifier
    UNION ALL
    SELECT svrgrp2.Identifier, 
           cte.HierarchyNo + 1 AS HierarchyNo 
    FROM cte INNER JOIN 
         TBL_ServerGroup AS svrgrp2 ON 
             cte.Identifier = svrgrp2.ParentGroupId 
)
SELECT Identifier 
FROM cte 
WHERE HierarchyNo <= @maxHierarchyNo 
ORDER BY Identifier ";
            this._commandCollection[2].CommandType = global::System.Data.CommandType.Text;
            // The depth limit is added before @Identifier, so anyone setting values by position
            // must use index 0 for the depth and index 1 for the group. The depth is compared with
            // the integer HierarchyNo, so a fractional limit such as 2.5 behaves like 2.
            this._commandCollection[2].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@maxHierarchyNo", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 0, 0, "HierarchyNo", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[2].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[3] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[3].Connection = this.Connection;
            // Slot 3 returns the groups that own a TBL_ResourceAssignmentRelation row whose
            // TargetId is the argument, joined on OwnerId. There is no DISTINCT, so a group
            // holding two assignment rows for the same target comes back twice.
            this._commandCollection[3].CommandText = "SELECT TBL_ServerGroup.DefaultAccount, TBL_ServerGroup.DefaultPassword, TBL_ServerGro" +
                "up.Description, TBL_ServerGroup.DpmManagerIpAddress, TBL_ServerGroup.DpmWebIpAdd" +
                "ress, TBL_ServerGroup.Identifier, TBL_ServerGroup.LastUpdateDate, TBL_ServerGrou" +
                "p.MailTo, TBL_ServerGroup.MaxRunningCount, TBL_ServerGroup.MinRunningCount, TBL_" +
                "ServerGroup.Name, TBL_ServerGroup.OperatingSystemType, TBL_ServerGroup.ParentGrou" +
                "pId, TBL_ServerGroup.PoolServerSearchMode, TBL_ServerGroup.Priority, TBL_ServerGr" +
                "oup.ResourceGroupId, TBL_ServerGroup.SanBootFlag, TBL_ServerGroup.ScaleInCount, T" +
                "BL_ServerGroup.ScaleInMode, TBL_ServerGroup.ScaleOutCount, TBL_ServerGroup.ScaleO" +
                "utGroup, TBL_ServerGroup.SubType, TBL_ServerGroup.TenantId, TBL_ServerGroup.Threa" +
                "dId, TBL_ServerGroup.Type, TBL_ServerGroup.UseHigherPolicy, TBL_ServerGroup.VmsLi" +
                "censeMode FROM TBL_ServerGroup INNER JOIN TBL_ResourceAssignmentRelation ON TBL_S" +
                "erverGroup.Identifier = TBL_ResourceAssignmentRelation.OwnerId WHERE (TBL_Resource" +
                "AssignmentRelation.TargetId = @TargetId)";
            this._commandCollection[3].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[3].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@TargetId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "TargetId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[4] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[4].Connection = this.Connection;
            // Slot 4 finds the groups that use a disk volume. It goes from a group through
            // TBL_LogicalDiskRelation (ParentId) to TBL_DiskPartition, then filters on the
            // partition's DiskVolumeId. DISTINCT collapses the repeats that arise when one group
            // has several partitions on the same volume, so each group appears once.
            this._commandCollection[4].CommandText = @"SELECT DISTINCT 
                        TBL_ServerGroup.Identifier, TBL_ServerGroup.Name, TBL_ServerGroup.ParentGroupId, TBL_ServerGroup.OperatingSystemType, TBL_ServerGroup.PoolServerSearchMode, 
                        TBL_ServerGroup.Priority, TBL_ServerGroup.DpmWebIpAddress, TBL_ServerGroup.DpmManagerIpAddress, TBL_ServerGroup.SanBootFlag, TBL_ServerGroup.Description, 
                        TBL_ServerGroup.Type, TBL_ServerGroup.ResourceGroupId, TBL_ServerGroup.DefaultAccount, TBL_ServerGroup.DefaultPassword, TBL_ServerGroup.SubType, 
                        TBL_ServerGroup.MinRunningCount, TBL_ServerGroup.MaxRunningCount, TBL_ServerGroup.ScaleOutCount, TBL_ServerGroup.ScaleInCount, TBL_ServerGroup.TenantId, 
                        TBL_ServerGroup.ScaleOutGroup, TBL_ServerGroup.ScaleInMode, TBL_ServerGroup.ThreadId, TBL_ServerGroup.LastUpdateDate, TBL_ServerGroup.VmsLicenseMode, 
                        TBL_ServerGroup.MailTo, TBL_ServerGroup.UseHigherPolicy
FROM              TBL_ServerGroup INNER JOIN
                        TBL_LogicalDiskRelation ON TBL_ServerGroup.Identifier = TBL_LogicalDiskRelation.ParentId INNER JOIN
                        TBL_DiskPartition ON TBL_LogicalDiskRelation.DiskPartitionId = TBL_DiskPartition.Identifier
WHERE             (TBL_DiskPartition.DiskVolumeId = @diskVolumeId)";
            this._commandCollection[4].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[4].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@diskVolumeId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "DiskVolumeId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[5] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[5].Connection = this.Connection;
            // Slot 5 returns names only, drawn from two branches. The first lists every physical
            // group that shares a TBL_GroupRelation GroupId with the given physical group, which
            // includes the given group itself. The second lists the server groups whose
            // ParentGroupId is such a GroupId. UNION ALL keeps duplicates, so a name found twice
            // appears twice. The final ORDER BY sorts the combined list.
            this._commandCollection[5].CommandText = @"SELECT phygrp_grp.Name AS Name
FROM TBL_PhysicalGroup AS phygrp_sma INNER JOIN 
   TBL_GroupRelation AS grprel_parent ON 
       phygrp_sma.Identifier = grprel_parent.TargetId INNER JOIN 
   TBL_GroupRelation AS grprel_children ON 
       grprel_parent.GroupId = grprel_children.GroupId INNER JOIN 
   TBL_PhysicalGroup AS phygrp_grp ON 
       grprel_children.TargetId = phygrp_grp.Identifier 
WHERE phygrp_sma.Identifier = @Identifier 
UNION ALL
SELECT svrgrp_grp.Name AS Name
FROM TBL_PhysicalGroup AS phygrp_sma INNER JOIN 
   TBL_GroupRelation AS grprel_parent ON 
       phygrp_sma.Identifier = grprel_parent.TargetId  INNER JOIN 
   TBL_ServerGroup AS svrgrp_grp ON 
       grprel_parent.GroupId = svrgrp_grp.ParentGroupId 
WHERE phygrp_sma.Identifier = @Identifier 
ORDER BY phygrp_grp.Name
";
            this._commandCollection[5].CommandType = global::System.Data.CommandType.Text;
            // @Identifier appears in both WHERE clauses but is added once. SQL Server lets one
            // named parameter be referenced any number of times, so one value drives both
            // branches.
            this._commandCollection[5].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[6] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[6].Connection = this.Connection;
            // Slot 6 is the lookup of a single group by its Identifier, passed as @Id. An unknown
            // id yields an empty result rather than an error.
            this._commandCollection[6].CommandText = "SELECT DefaultAccount, DefaultPassword, Description, DpmManagerIpAddress, DpmWebIpAd" +
                "dress, Identifier, LastUpdateDate, MailTo, MaxRunningCount, MinRunningCount, Nam" +
                "e, OperatingSystemType, ParentGroupId, PoolServerSearchMode, Priority, ResourceG" +
                "roupId, SanBootFlag, ScaleInCount, ScaleInMode, ScaleOutCount, ScaleOutGroup, Sub" +
                "Type, TenantId, ThreadId, Type, UseHigherPolicy, VmsLicenseMode FROM TBL_ServerGr" +
                "oup WHERE (Identifier = @Id)";
            this._commandCollection[6].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[6].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Id", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[7] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[7].Connection = this.Connection;
            // Slot 7 traces a chain of joins from an IP address pool up to the groups that use it.
            // Pool goes to Network by NetworkId. Network goes to NetworkProfile, where the
            // profile's ConnectedDevice equals the network's Name. The profile's ParentId goes to
            // a computer-system profile relation. That relation's TargetId is the server group.
            // Because the network is matched on Name rather than an id, renaming a network changes
            // which groups this finds. DISTINCT removes the repeats that come from several
            // profiles or relations.
            this._commandCollection[7].CommandText = @"SELECT DISTINCT 
                        TBL_ServerGroup.Identifier, TBL_ServerGroup.Name, TBL_ServerGroup.ParentGroupId, TBL_ServerGroup.OperatingSystemType, TBL_ServerGroup.PoolServerSearchMode, 
                        TBL_ServerGroup.Priority, TBL_ServerGroup.DpmWebIpAddress, TBL_ServerGroup.DpmManagerIpAddress, TBL_ServerGroup.SanBootFlag, TBL_ServerGroup.Description, 
                        TBL_ServerGroup.Type, TBL_ServerGroup.ResourceGroupId, TBL_ServerGroup.DefaultAccount, TBL_ServerGroup.DefaultPassword, TBL_ServerGroup.SubType, 
                        TBL_ServerGroup.MinRunningCount, TBL_ServerGroup.MaxRunningCount, TBL_ServerGroup.ScaleOutCount, TBL_ServerGroup.ScaleInCount, TBL_ServerGroup.TenantId, 
                        TBL_ServerGroup.ScaleOutGroup, TBL_ServerGroup.ScaleInMode, TBL_ServerGroup.ThreadId, TBL_ServerGroup.LastUpdateDate, TBL_ServerGroup.VmsLicenseMode, 
                        TBL_ServerGroup.MailTo, TBL_ServerGroup.UseHigherPolicy
FROM              TBL_NetworkProfile INNER JOIN
                        TBL_Network ON TBL_NetworkProfile.ConnectedDevice = TBL_Network.Name INNER JOIN
                        TBL_IpAddressPool ON TBL_Network.Identifier = TBL_IpAddressPool.NetworkId INNER JOIN
                        TBL_ComputerSystemProfileRelation ON TBL_NetworkProfile.ParentId = TBL_ComputerSystemProfileRelation.ComputerSystemProfileId INNER JOIN
                        TBL_ServerGroup ON TBL_ComputerSystemProfileRelation.TargetId = TBL_ServerGroup.Identifier
WHERE             (TBL_IpAddressPool.Identifier = @IpAddressPoolId)";
            this._commandCollection[7].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[7].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@IpAddressPoolId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[8] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[8].Connection = this.Connection;
            // Slot 8 matches Name with plain equality, so it follows the column's collation for
            // case and accent rules. If several groups share a name, every one of them is
            // returned.
            this._commandCollection[8].CommandText = "SELECT DefaultAccount, DefaultPassword, Description, DpmManagerIpAddress, DpmWebIpAd" +
                "dress, Identifier, LastUpdateDate, MailTo, MaxRunningCount, MinRunningCount, Nam" +
                "e, OperatingSystemType, ParentGroupId, PoolServerSearchMode, Priority, ResourceG" +
                "roupId, SanBootFlag, ScaleInCount, ScaleInMode, ScaleOutCount, ScaleOutGroup, Sub" +
                "Type, TenantId, ThreadId, Type, UseHigherPolicy, VmsLicenseMode FROM TBL_ServerGr" +
                "oup WHERE (Name = @Name)";
            this._commandCollection[8].CommandType = global::System.Data.CommandType.Text;
            // A size of 2147483647, which is int.MaxValue, sets no practical length limit on the
            // string sent, so long names are not cut short on the client.
            this._commandCollection[8].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Name", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[9] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[9].Connection = this.Connection;
            // Slot 9 returns only the direct children of the given group, one level deep. For a
            // whole subtree, use the recursive commands in the GetDataByServerGroupAll family
            // instead.
            this._commandCollection[9].CommandText = "SELECT DefaultAccount, DefaultPassword, Description, DpmManagerIpAddress, DpmWebIpAd" +
                "dress, Identifier, LastUpdateDate, MailTo, MaxRunningCount, MinRunningCount, Nam" +
                "e, OperatingSystemType, ParentGroupId, PoolServerSearchMode, Priority, ResourceG" +
                "roupId, SanBootFlag, ScaleInCount, ScaleInMode, ScaleOutCount, ScaleOutGroup, Sub" +
                "Type, TenantId, ThreadId, Type, UseHigherPolicy, VmsLicenseMode FROM TBL_ServerGr" +
                "oup WHERE (ParentGroupId = @Identifier)";
            this._commandCollection[9].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[9].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "ParentGroupId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByPoolMachineId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByPoolMachineId].Connection = this.Connection;
            // Lists the groups that have a TBL_PoolMachineRelation row for the machine, joined on
            // ServerGroupId. A machine linked to a group by two relation rows makes that group
            // appear twice, because there is no DISTINCT.
            this._commandCollection[QueryIndex_GetDataByPoolMachineId].CommandText = @"SELECT TBL_ServerGroup.DefaultAccount, TBL_ServerGroup.DefaultPassword, TBL_ServerGroup.Description, TBL_ServerGroup.DpmManagerIpAddress, TBL_ServerGroup.DpmWebIpAddress, TBL_ServerGroup.Identifier, TBL_ServerGroup.LastUpdateDate, TBL_ServerGroup.MailTo, TBL_ServerGroup.MaxRunningCount, TBL_ServerGroup.MinRunningCount, TBL_ServerGroup.Name, TBL_ServerGroup.OperatingSystemType, TBL_ServerGroup.ParentGroupId, TBL_ServerGroup.PoolServerSearchMode, TBL_ServerGroup.Priority, TBL_ServerGroup.ResourceGroupId, TBL_ServerGroup.SanBootFlag, TBL_ServerGroup.ScaleInCount, TBL_ServerGroup.ScaleInMode, TBL_ServerGroup.ScaleOutCount, TBL_ServerGroup.ScaleOutGroup, TBL_ServerGroup.SubType, TBL_ServerGroup.TenantId, TBL_ServerGroup.ThreadId, TBL_ServerGroup.Type, TBL_ServerGroup.UseHigherPolicy, TBL_ServerGroup.VmsLicenseMode FROM TBL_ServerGroup INNER JOIN TBL_PoolMachineRelation ON TBL_ServerGroup.Identifier = TBL_PoolMachineRelation.ServerGroupId WHERE (TBL_PoolMachineRelation.MachineId = @MachineId)";
            this._commandCollection[QueryIndex_GetDataByPoolMachineId].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByPoolMachineId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "MachineId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByResource] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByResource].Connection = this.Connection;
            // This filter reads the group's own ResourceGroupId column. The next slot instead goes
            // through a relation table, so the two can return different sets for the same id.
            this._commandCollection[QueryIndex_GetDataByResource].CommandText = "SELECT DefaultAccount, DefaultPassword, Description, DpmManagerIpAddress, DpmWebIpAd" +
                "dress, Identifier, LastUpdateDate, MailTo, MaxRunningCount, MinRunningCount, Nam" +
                "e, OperatingSystemType, ParentGroupId, PoolServerSearchMode, Priority, ResourceG" +
                "roupId, SanBootFlag, ScaleInCount, ScaleInMode, ScaleOutCount, ScaleOutGroup, Sub" +
                "Type, TenantId, ThreadId, Type, UseHigherPolicy, VmsLicenseMode FROM TBL_ServerG" +
                "roup WHERE (ResourceGroupId = @resourceGroupId)";
            this._commandCollection[QueryIndex_GetDataByResource].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByResource].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@resourceGroupId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "ResourceGroupId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByResourceId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByResourceId].Connection = this.Connection;
            // Returns the groups that appear as GroupId in TBL_ResourcePoolRelation rows whose
            // ResourceId is the argument. Each matching relation row yields one output row.
            this._commandCollection[QueryIndex_GetDataByResourceId].CommandText = @"SELECT TBL_ServerGroup.DefaultAccount, TBL_ServerGroup.DefaultPassword, TBL_ServerGroup.Description, TBL_ServerGroup.DpmManagerIpAddress, TBL_ServerGroup.DpmWebIpAddress, TBL_ServerGroup.Identifier, TBL_ServerGroup.LastUpdateDate, TBL_ServerGroup.MailTo, TBL_ServerGroup.MaxRunningCount, TBL_ServerGroup.MinRunningCount, TBL_ServerGroup.Name, TBL_ServerGroup.OperatingSystemType, TBL_ServerGroup.ParentGroupId, TBL_ServerGroup.PoolServerSearchMode, TBL_ServerGroup.Priority, TBL_ServerGroup.ResourceGroupId, TBL_ServerGroup.SanBootFlag, TBL_ServerGroup.ScaleInCount, TBL_ServerGroup.ScaleInMode, TBL_ServerGroup.ScaleOutCount, TBL_ServerGroup.ScaleOutGroup, TBL_ServerGroup.SubType, TBL_ServerGroup.TenantId, TBL_ServerGroup.ThreadId, TBL_ServerGroup.Type, TBL_ServerGroup.UseHigherPolicy, TBL_ServerGroup.VmsLicenseMode FROM TBL_ServerGroup INNER JOIN TBL_ResourcePoolRelation ON TBL_ServerGroup.Identifier = TBL_ResourcePoolRelation.GroupId WHERE (TBL_ResourcePoolRelation.ResourceId = @ResourceId)";
            this._commandCollection[QueryIndex_GetDataByResourceId].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByResourceId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ResourceId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "ResourceId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByRunningMachineId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByRunningMachineId].Connection = this.Connection;
            // Finds the group a machine is running in. It goes from TBL_ServerDefinition rows with
            // that MachineId through their RunningGroupId. If a machine has several definitions
            // pointing at groups, each produces a row, and if none does the result is empty.
            this._commandCollection[QueryIndex_GetDataByRunningMachineId].CommandText = @"SELECT TBL_ServerGroup.DefaultAccount, TBL_ServerGroup.DefaultPassword, TBL_ServerGroup.Description, TBL_ServerGroup.DpmManagerIpAddress, TBL_ServerGroup.DpmWebIpAddress, TBL_ServerGroup.Identifier, TBL_ServerGroup.LastUpdateDate, TBL_ServerGroup.MailTo, TBL_ServerGroup.MaxRunningCount, TBL_ServerGroup.MinRunningCount, TBL_ServerGroup.Name, TBL_ServerGroup.OperatingSystemType, TBL_ServerGroup.ParentGroupId, TBL_ServerGroup.PoolServerSearchMode, TBL_ServerGroup.Priority, TBL_ServerGroup.ResourceGroupId, TBL_ServerGroup.SanBootFlag, TBL_ServerGroup.ScaleInCount, TBL_ServerGroup.ScaleInMode, TBL_ServerGroup.ScaleOutCount, TBL_ServerGroup.ScaleOutGroup, TBL_ServerGroup.SubType, TBL_ServerGroup.TenantId, TBL_ServerGroup.ThreadId, TBL_ServerGroup.Type, TBL_ServerGroup.UseHigherPolicy, TBL_ServerGroup.VmsLicenseMode FROM TBL_ServerDefinition INNER JOIN TBL_ServerGroup ON TBL_ServerDefinition.RunningGroupId = TBL_ServerGroup.Identifier WHERE (TBL_ServerDefinition.MachineId = @MachineId)";
            this._commandCollection[QueryIndex_GetDataByRunningMachineId].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByRunningMachineId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "MachineId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByScenarioId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByScenarioId].Connection = this.Connection;
            // Slot for a scenario step: returns the groups related to @ScenarioId at one
            // @ScenarioPoint, ordered by the relation's Priority. That priority is selected under
            // the alias Expr1 so that ORDER BY can name it. This is the only read in the list that
            // returns an extra column beyond the group's own, so whatever table it fills must
            // accept or ignore Expr1.
            this._commandCollection[QueryIndex_GetDataByScenarioId].CommandText = @"SELECT            TBL_ServerGroup.Identifier, TBL_ServerGroup.Name, TBL_ServerGroup.ParentGroupId, TBL_ServerGroup.OperatingSystemType, TBL_ServerGroup.PoolServerSearchMode, 
                        TBL_ServerGroup.Priority, TBL_ServerGroup.DpmWebIpAddress, TBL_ServerGroup.DpmManagerIpAddress, TBL_ServerGroup.SanBootFlag, TBL_ServerGroup.Description, 
                        TBL_ServerGroup.Type, TBL_ServerGroup.ResourceGroupId, TBL_ServerGroup.ThreadId, TBL_ServerGroup.LastUpdateDate, TBL_ScenarioRelation.Priority AS Expr1, 
                        TBL_ServerGroup.DefaultAccount, TBL_ServerGroup.DefaultPassword, TBL_ServerGroup.SubType, TBL_ServerGroup.MinRunningCount, TBL_ServerGroup.MaxRunningCount, 
                        TBL_ServerGroup.ScaleOutCount, TBL_ServerGroup.ScaleInCount, TBL_ServerGroup.TenantId, TBL_ServerGroup.ScaleOutGroup, TBL_ServerGroup.ScaleInMode, 
                        TBL_ServerGroup.VmsLicenseMode, TBL_ServerGroup.MailTo, TBL_ServerGroup.UseHigherPolicy
FROM              TBL_ServerGroup INNER JOIN
                        TBL_ScenarioRelation ON TBL_ServerGroup.Identifier = TBL_ScenarioRelation.TargetId
WHERE             (TBL_ScenarioRelation.ScenarioId = @ScenarioId) AND (TBL_ScenarioRelation.ScenarioPoint = @ScenarioPoint)
ORDER BY       Expr1";
            this._commandCollection[QueryIndex_GetDataByScenarioId].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByScenarioId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScenarioId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "ScenarioId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // ScenarioPoint is an exact Int match. Passing a point with no relations gives an
            // empty result, not the whole scenario.
            this._commandCollection[QueryIndex_GetDataByScenarioId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScenarioPoint", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ScenarioPoint", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByScenarioIdAll] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByScenarioIdAll].Connection = this.Connection;
            // Same join as the previous slot but without the point filter. It returns the groups
            // of every point of the scenario, ordered by relation Priority. Rows with equal
            // priority have no defined order between them, and a group related at two points
            // appears twice.
            this._commandCollection[QueryIndex_GetDataByScenarioIdAll].CommandText = @"SELECT TBL_ServerGroup.DefaultAccount, TBL_ServerGroup.DefaultPassword, TBL_ServerGroup.Description, TBL_ServerGroup.DpmManagerIpAddress, TBL_ServerGroup.DpmWebIpAddress, TBL_ServerGroup.Identifier, TBL_ServerGroup.LastUpdateDate, TBL_ServerGroup.MailTo, TBL_ServerGroup.MaxRunningCount, TBL_ServerGroup.MinRunningCount, TBL_ServerGroup.Name, TBL_ServerGroup.OperatingSystemType, TBL_ServerGroup.ParentGroupId, TBL_ServerGroup.PoolServerSearchMode, TBL_ServerGroup.Priority, TBL_ServerGroup.ResourceGroupId, TBL_ServerGroup.SanBootFlag, TBL_ServerGroup.ScaleInCount, TBL_ServerGroup.ScaleInMode, TBL_ServerGroup.ScaleOutCount, TBL_ServerGroup.ScaleOutGroup, TBL_ServerGroup.SubType, TBL_ServerGroup.TenantId, TBL_ServerGroup.ThreadId, TBL_ServerGroup.Type, TBL_ServerGroup.UseHigherPolicy, TBL_ServerGroup.VmsLicenseMode FROM TBL_ServerGroup INNER JOIN TBL_ScenarioRelation ON TBL_ServerGroup.Identifier = TBL_ScenarioRelation.TargetId WHERE (TBL_ScenarioRelation.ScenarioId = @ScenarioId) ORDER BY TBL_ScenarioRelation.Priority";
            this._commandCollection[QueryIndex_GetDataByScenarioIdAll].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByScenarioIdAll].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScenarioId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "ScenarioId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByServerGroupAll] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByServerGroupAll].Connection = this.Connection;
            // Returns the full row of the given group and of every group below it. The anchor
            // selects @ServerGroupId itself. The recursive part adds any group whose ParentGroupId
            // is already in the set. Example: for A, then B under A, then C under B, passing A
            // gives A, B and C, and passing C gives only C. An unknown id gives no rows. DISTINCT
            // guards against repeated ids. With no ORDER BY, the row order is unspecified.
            this._commandCollection[QueryIndex_GetDataByServerGroupAll].CommandText = @"WITH ServerGroupEntries AS (SELECT          Identifier, ParentGroupId
                                                    FROM             TBL_ServerGroup AS ServerGroup
                                                    WHERE            (Identifier = @ServerGroupId)
                                                    UNION ALL
                                                    SELECT          ServerGroup.Identifier, 
                                                                          ServerGroup.ParentGroupId
                                                    FROM            TBL_ServerGroup AS ServerGroup INNER JOIN
                                                                          ServerGroupEntries AS Child ON 
                                                                          ServerGroup.ParentGroupId = Child.Identifier)
    SELECT DISTINCT SG.*
      FROM            TBL_ServerGroup AS SG INNER JOIN
                            ServerGroupEntries AS ServerGroupInfo ON 
                            SG.Identifier = ServerGroupInfo.Identifier
";
            this._commandCollection[QueryIndex_GetDataByServerGroupAll].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByServerGroupAll].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ServerGroupId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByServerGroupAllIdentifier] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByServerGroupAllIdentifier].Connection = this.Connection;
            // Walks the same subtree as the previous slot but returns only Identifier, sorted
            // ascending. A caller can therefore compare or merge two results without sorting them
            // again.
            this._commandCollection[QueryIndex_GetDataByServerGroupAllIdentifier].CommandText = @"WITH ServerGroupEntries AS (SELECT Identifier, ParentGroupId
  FROM TBL_ServerGroup AS ServerGroup
  WHERE (Identifier = @ServerGroupId)
UNION ALL
  SELECT ServerGroup.Identifier, 
  ServerGroup.ParentGroupId
  FROM TBL_ServerGroup AS ServerGroup INNER JOIN
  ServerGroupEntries AS Child ON 
  ServerGroup.ParentGroupId = Child.Identifier)
SELECT DISTINCT SG.Identifier
FROM TBL_ServerGroup AS SG INNER JOIN
  ServerGroupEntries AS ServerGroupInfo ON 
  SG.Identifier = ServerGroupInfo.Identifier
  ORDER BY SG.Identifier
";
            this._commandCollection[QueryIndex_GetDataByServerGroupAllIdentifier].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByServerGroupAllIdentifier].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ServerGroupId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataBySmartGroupPath] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataBySmartGroupPath].Connection = this.Connection;
            // Builds slash-separated paths and returns the physical groups whose path matches a
            // LIKE pattern. The roots are of two kinds. The first is server groups of Type 1 or 2
            // whose ParentGroupId matches no server group row. The second is Type 6 physical
            // groups whose relation's GroupId matches no server group. Each recursion step appends
            // a child name. Example: Root, then Sub, then physical P gives /Root, /Root/Sub and
            // /Root/Sub/P. Only rows with ElementType 32 and Type 6 survive the final filter. A
            // physical group with no TBL_GroupRelation row never enters the tree.
            this._commandCollection[QueryIndex_GetDataBySmartGroupPath].CommandText = @"WITH GroupTbl (NodePath, HierarchyNo, ElementType, Identifier, Type, Name) AS 
( 
    SELECT 
        '/' + svrgrp.Name AS NodePath, 
        1 AS HierarchyNo, 
        40 AS ElementType, 
        svrgrp.Identifier AS Identifier, 
        svrgrp.Type AS Type, 
        svrgrp.Name AS Name 
    FROM TBL_ServerGroup AS svrgrp LEFT JOIN 
         TBL_ServerGroup AS parentGrp ON 
             svrgrp.ParentGroupId = parentGrp.Identifier 
    WHERE parentGrp.Identifier IS NULL 
    AND  (svrgrp.Type = 1 
    OR    svrgrp.Type = 2) 
    UNION ALL 
    SELECT 
        '/' + phygrp.Name AS NodePath, 
        1 AS HierarchyNo, 
        32 AS ElementType, 
        phygrp.Identifier AS Identifier, 
        phygrp.Type AS Type, 
        phygrp.Name AS Name 
    FROM TBL_PhysicalGroup AS phygrp INNER JOIN 
         TBL_GroupRelation AS grprel ON 
             phygrp.Identifier = grprel.TargetId LEFT JOIN 
         TBL_ServerGroup AS svrgrp ON 
             grprel.GroupId = svrgrp.Identifier 
    WHERE svrgrp.Identifier IS NULL 
    AND   phygrp.Type = 6 

    UNION ALL 

    SELECT 
        GroupTbl.NodePath + '/' + svrgrp.Name AS NodePath, 
        GroupTbl.HierarchyNo + 1 AS HierarchyNo, 
        40 AS ElementType, 
        svrgrp.Identifier AS Identifier, 
        svrgrp.Type AS Type, 
        svrgrp.Name AS Name 
    FROM TBL_ServerGroup AS svrgrp INNER JOIN 
         GroupTbl ON 
             svrgrp.ParentGroupId = GroupTbl.Identifier 
    WHERE (svrgrp.Type = 1 
    OR     svrgrp.Type = 2) 
    UNION ALL 
    SELECT 
        GroupTbl.NodePath + '/' + phygrp.Name AS NodePath, 
        GroupTbl.HierarchyNo + 1 AS HierarchyNo, 
        32 AS ElementType, 
        phygrp.Identifier AS Identifier, 
        phygrp.Type AS Type, 
        phygrp.Name AS Name 
    FROM TBL_PhysicalGroup AS phygrp INNER JOIN 
         TBL_GroupRelation AS grprel ON 
             phygrp.Identifier = grprel.TargetId INNER JOIN 
         GroupTbl ON 
             grprel.GroupId = GroupTbl.Identifier 
) 
SELECT GroupTbl.Identifier, GroupTbl.Name, GroupTbl.NodePath 
FROM GroupTbl 
WHERE GroupTbl.ElementType = 32 
AND   GroupTbl.Type = 6  
AND   GroupTbl.NodePath LIKE @GroupPath 
ORDER BY GroupTbl.NodePath, GroupTbl.HierarchyNo
";
            this._commandCollection[QueryIndex_GetDataBySmartGroupPath].CommandType = global::System.Data.CommandType.Text;
            // The pattern goes straight into LIKE, so the caller supplies any wildcards, for
            // example '/Root/%'. A '%' or '_' inside a group name also acts as a wildcard. The
            // parameter is VarChar(1024), so a pattern longer than 1024 characters is cut to that
            // size by the parameter.
            this._commandCollection[QueryIndex_GetDataBySmartGroupPath].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@GroupPath", global::System.Data.SqlDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "NodePath", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataBySubType] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataBySubType].Connection = this.Connection;
            // Slot filtering on SubType with an exact integer match. It returns groups anywhere in
            // the tree, whatever their parent.
            this._commandCollection[QueryIndex_GetDataBySubType].CommandText = "SELECT DefaultAccount, DefaultPassword, Description, DpmManagerIpAddress, DpmWebIpAd" +
                "dress, Identifier, LastUpdateDate, MailTo, MaxRunningCount, MinRunningCount, Nam" +
                "e, OperatingSystemType, ParentGroupId, PoolServerSearchMode, Priority, ResourceG" +
                "roupId, SanBootFlag, ScaleInCount, ScaleInMode, ScaleOutCount, ScaleOutGroup, Sub" +
                "Type, TenantId, ThreadId, Type, UseHigherPolicy, VmsLicenseMode FROM TBL_ServerGr" +
                "oup WHERE (SubType = @SubType)";
            this._commandCollection[QueryIndex_GetDataBySubType].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataBySubType].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SubType", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "SubType", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByTargetId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByTargetId].Connection = this.Connection;
            // Returns the server groups that have a TBL_GroupRelation row targeting the argument,
            // joined on GroupId. DISTINCT keeps each group once when it relates to the same target
            // more than once.
            this._commandCollection[QueryIndex_GetDataByTargetId].CommandText = @"SELECT DISTINCT 
                        TBL_ServerGroup.DefaultAccount, TBL_ServerGroup.DefaultPassword, TBL_ServerGroup.Description, TBL_ServerGroup.DpmManagerIpAddress, TBL_ServerGroup.DpmWebIpAddress, 
                        TBL_ServerGroup.Identifier, TBL_ServerGroup.LastUpdateDate, TBL_ServerGroup.Name, TBL_ServerGroup.OperatingSystemType, TBL_ServerGroup.ParentGroupId, 
                        TBL_ServerGroup.PoolServerSearchMode, TBL_ServerGroup.Priority, TBL_ServerGroup.ResourceGroupId, TBL_ServerGroup.SanBootFlag, TBL_ServerGroup.ThreadId, 
                        TBL_ServerGroup.Type, TBL_ServerGroup.SubType, TBL_ServerGroup.MinRunningCount, TBL_ServerGroup.MaxRunningCount, TBL_ServerGroup.ScaleOutCount, 
                        TBL_ServerGroup.ScaleInCount, TBL_ServerGroup.TenantId, TBL_ServerGroup.ScaleOutGroup, TBL_ServerGroup.ScaleInMode, TBL_ServerGroup.VmsLicenseMode, 
                        TBL_ServerGroup.MailTo, TBL_ServerGroup.UseHigherPolicy
FROM              TBL_ServerGroup INNER JOIN
                        TBL_GroupRelation ON TBL_ServerGroup.Identifier = TBL_GroupRelation.GroupId
WHERE             (TBL_GroupRelation.TargetId = @TargetId)";
            this._commandCollection[QueryIndex_GetDataByTargetId].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByTargetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@TargetId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "TargetId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByTenantByCustomProfileId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByTenantByCustomProfileId].Connection = this.Connection;
            // Finds the groups that own an assignment to an OS custom setting. It joins through
            // TBL_ResourceAssignmentRelation (OwnerId to group, TargetId to setting) and requires
            // both the setting's Identifier and its ResourcePoolType to match. A right id with a
            // different @Type returns nothing. This slot and the next three differ only in the
            // target table.
            this._commandCollection[QueryIndex_GetDataByTenantByCustomProfileId].CommandText = @"SELECT TBL_ServerGroup.DefaultAccount, TBL_ServerGroup.DefaultPassword, TBL_ServerGroup.Description, TBL_ServerGroup.DpmManagerIpAddress, TBL_ServerGroup.DpmWebIpAddress, TBL_ServerGroup.Identifier, TBL_ServerGroup.LastUpdateDate, TBL_ServerGroup.MailTo, TBL_ServerGroup.MaxRunningCount, TBL_ServerGroup.MinRunningCount, TBL_ServerGroup.Name, TBL_ServerGroup.OperatingSystemType, TBL_ServerGroup.ParentGroupId, TBL_ServerGroup.PoolServerSearchMode, TBL_ServerGroup.Priority, TBL_ServerGroup.ResourceGroupId, TBL_ServerGroup.SanBootFlag, TBL_ServerGroup.ScaleInCount, TBL_ServerGroup.ScaleInMode, TBL_ServerGroup.ScaleOutCount, TBL_ServerGroup.ScaleOutGroup, TBL_ServerGroup.SubType, TBL_ServerGroup.TenantId, TBL_ServerGroup.ThreadId, TBL_ServerGroup.Type, TBL_ServerGroup.UseHigherPolicy, TBL_ServerGroup.VmsLicenseMode FROM TBL_ServerGroup INNER JOIN TBL_ResourceAssignmentRelation ON TBL_ServerGroup.Identifier = TBL_ResourceAssignmentRelation.OwnerId INNER JOIN TBL_OsCustomSetting ON TBL_ResourceAssignmentRelation.TargetId = TBL_OsCustomSetting.Identifier WHERE (TBL_OsCustomSetting.Identifier = @ResourceId) AND (TBL_OsCustomSetting.ResourcePoolType = @Type)";
            this._commandCollection[QueryIndex_GetDataByTenantByCustomProfileId].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByTenantByCustomProfileId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ResourceId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByTenantByCustomProfileId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ResourcePoolType", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByTenantByMachineProfileId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByTenantByMachineProfileId].Connection = this.Connection;
            // Same pattern as the custom-setting slot, but the assignment target is a
            // TBL_ComputerSystemProfile row. Both @ResourceId and @Type must match that profile.
            this._commandCollection[QueryIndex_GetDataByTenantByMachineProfileId].CommandText = @"SELECT TBL_ServerGroup.DefaultAccount, TBL_ServerGroup.DefaultPassword, TBL_ServerGroup.Description, TBL_ServerGroup.DpmManagerIpAddress, TBL_ServerGroup.DpmWebIpAddress, TBL_ServerGroup.Identifier, TBL_ServerGroup.LastUpdateDate, TBL_ServerGroup.MailTo, TBL_ServerGroup.MaxRunningCount, TBL_ServerGroup.MinRunningCount, TBL_ServerGroup.Name, TBL_ServerGroup.OperatingSystemType, TBL_ServerGroup.ParentGroupId, TBL_ServerGroup.PoolServerSearchMode, TBL_ServerGroup.Priority, TBL_ServerGroup.ResourceGroupId, TBL_ServerGroup.SanBootFlag, TBL_ServerGroup.ScaleInCount, TBL_ServerGroup.ScaleInMode, TBL_ServerGroup.ScaleOutCount, TBL_ServerGroup.ScaleOutGroup, TBL_ServerGroup.SubType, TBL_ServerGroup.TenantId, TBL_ServerGroup.ThreadId, TBL_ServerGroup.Type, TBL_ServerGroup.UseHigherPolicy, TBL_ServerGroup.VmsLicenseMode FROM TBL_ServerGroup INNER JOIN TBL_ResourceAssignmentRelation ON TBL_ServerGroup.Identifier = TBL_ResourceAssignmentRelation.OwnerId INNER JOIN TBL_ComputerSystemProfile ON TBL_ResourceAssignmentRelation.TargetId = TBL_ComputerSystemProfile.Identifier WHERE (TBL_ComputerSystemProfile.Identifier = @ResourceId) AND (TBL_ComputerSystemProfile.ResourcePoolType = @Type)";
            this._commandCollection[QueryIndex_GetDataByTenantByMachineProfileId].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByTenantByMachineProfileId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ResourceId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByTenantByMachineProfileId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ResourcePoolType", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByTenantByNetworkId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByTenantByNetworkId].Connection = this.Connection;
            // Same pattern with the assignment target in TBL_Network. Both @ResourceId and @Type
            // are checked against the network row.
            this._commandCollection[QueryIndex_GetDataByTenantByNetworkId].CommandText = @"SELECT TBL_ServerGroup.DefaultAccount, TBL_ServerGroup.DefaultPassword, TBL_ServerGroup.Description, TBL_ServerGroup.DpmManagerIpAddress, TBL_ServerGroup.DpmWebIpAddress, TBL_ServerGroup.Identifier, TBL_ServerGroup.LastUpdateDate, TBL_ServerGroup.MailTo, TBL_ServerGroup.MaxRunningCount, TBL_ServerGroup.MinRunningCount, TBL_ServerGroup.Name, TBL_ServerGroup.OperatingSystemType, TBL_ServerGroup.ParentGroupId, TBL_ServerGroup.PoolServerSearchMode, TBL_ServerGroup.Priority, TBL_ServerGroup.ResourceGroupId, TBL_ServerGroup.SanBootFlag, TBL_ServerGroup.ScaleInCount, TBL_ServerGroup.ScaleInMode, TBL_ServerGroup.ScaleOutCount, TBL_ServerGroup.ScaleOutGroup, TBL_ServerGroup.SubType, TBL_ServerGroup.TenantId, TBL_ServerGroup.ThreadId, TBL_ServerGroup.Type, TBL_ServerGroup.UseHigherPolicy, TBL_ServerGroup.VmsLicenseMode FROM TBL_ServerGroup INNER JOIN TBL_ResourceAssignmentRelation ON TBL_ServerGroup.Identifier = TBL_ResourceAssignmentRelation.OwnerId INNER JOIN TBL_Network ON TBL_ResourceAssignmentRelation.TargetId = TBL_Network.Identifier WHERE (TBL_Network.Identifier = @ResourceId) AND (TBL_Network.ResourcePoolType = @Type)";
            this._commandCollection[QueryIndex_GetDataByTenantByNetworkId].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByTenantByNetworkId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ResourceId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByTenantByNetworkId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ResourcePoolType", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByTenantByScenarioId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByTenantByScenarioId].Connection = this.Connection;
            // Same pattern with the assignment target in TBL_Scenario. Both @ResourceId and @Type
            // are checked against the scenario row.
            this._commandCollection[QueryIndex_GetDataByTenantByScenarioId].CommandText = @"SELECT TBL_ServerGroup.DefaultAccount, TBL_ServerGroup.DefaultPassword, TBL_ServerGroup.Description, TBL_ServerGroup.DpmManagerIpAddress, TBL_ServerGroup.DpmWebIpAddress, TBL_ServerGroup.Identifier, TBL_ServerGroup.LastUpdateDate, TBL_ServerGroup.MailTo, TBL_ServerGroup.MaxRunningCount, TBL_ServerGroup.MinRunningCount, TBL_ServerGroup.Name, TBL_ServerGroup.OperatingSystemType, TBL_ServerGroup.ParentGroupId, TBL_ServerGroup.PoolServerSearchMode, TBL_ServerGroup.Priority, TBL_ServerGroup.ResourceGroupId, TBL_ServerGroup.SanBootFlag, TBL_ServerGroup.ScaleInCount, TBL_ServerGroup.ScaleInMode, TBL_ServerGroup.ScaleOutCount, TBL_ServerGroup.ScaleOutGroup, TBL_ServerGroup.SubType, TBL_ServerGroup.TenantId, TBL_ServerGroup.ThreadId, TBL_ServerGroup.Type, TBL_ServerGroup.UseHigherPolicy, TBL_ServerGroup.VmsLicenseMode FROM TBL_ServerGroup INNER JOIN TBL_ResourceAssignmentRelation ON TBL_ServerGroup.Identifier = TBL_ResourceAssignmentRelation.OwnerId INNER JOIN TBL_Scenario ON TBL_ResourceAssignmentRelation.TargetId = TBL_Scenario.Identifier WHERE (TBL_Scenario.Identifier = @ResourceId) AND (TBL_Scenario.ResourcePoolType = @Type)";
            this._commandCollection[QueryIndex_GetDataByTenantByScenarioId].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByTenantByScenarioId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ResourceId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByTenantByScenarioId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ResourcePoolType", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByTenantId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByTenantId].Connection = this.Connection;
            // TenantId is compared as an NVarChar string here, not as a uniqueidentifier, so the
            // match follows the column's collation and the exact text stored.
            this._commandCollection[QueryIndex_GetDataByTenantId].CommandText = "SELECT DefaultAccount, DefaultPassword, Description, DpmManagerIpAddress, DpmWebIpAd" +
                "dress, Identifier, LastUpdateDate, MailTo, MaxRunningCount, MinRunningCount, Nam" +
                "e, OperatingSystemType, ParentGroupId, PoolServerSearchMode, Priority, ResourceG" +
                "roupId, SanBootFlag, ScaleInCount, ScaleInMode, ScaleOutCount, ScaleOutGroup, Sub" +
                "Type, TenantId, ThreadId, Type, UseHigherPolicy, VmsLicenseMode FROM TBL_ServerGr" +
                "oup WHERE (TenantId = @TenantId)";
            this._commandCollection[QueryIndex_GetDataByTenantId].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByTenantId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@TenantId", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "TenantId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByTopId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByTopId].Connection = this.Connection;
            // The parent value is written into the SQL as a literal. This command therefore has no
            // parameters, and every call returns the same set of groups whose ParentGroupId equals
            // that literal.
            this._commandCollection[QueryIndex_GetDataByTopId].CommandText = "SELECT DefaultAccount, DefaultPassword, Description, DpmManagerIpAddress, DpmWebIpAd" +
                "dress, Identifier, LastUpdateDate, MailTo, MaxRunningCount, MinRunningCount, Nam" +
                "e, OperatingSystemType, ParentGroupId, PoolServerSearchMode, Priority, ResourceG" +
                "roupId, SanBootFlag, ScaleInCount, ScaleInMode, ScaleOutCount, ScaleOutGroup, Sub" +
                "Type, TenantId, ThreadId, Type, UseHigherPolicy, VmsLicenseMode FROM TBL_ServerGr" +
                "oup WHERE (ParentGroupId = 0x00000000000000000000000000000000)";
            // No Parameters.Add follows, so a caller must not try to set a parameter on this
            // command; indexing its empty Parameters collection throws.
            this._commandCollection[QueryIndex_GetDataByTopId].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByTopResourceId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByTopResourceId].Connection = this.Connection;
            // Returns the groups named as OwnerId by the TBL_ResourcePoolCompound row whose
            // Identifier is the argument. The filter is on the compound row's own id, not on a
            // relation's target.
            this._commandCollection[QueryIndex_GetDataByTopResourceId].CommandText = @"SELECT TBL_ServerGroup.DefaultAccount, TBL_ServerGroup.DefaultPassword, TBL_ServerGroup.Description, TBL_ServerGroup.DpmManagerIpAddress, TBL_ServerGroup.DpmWebIpAddress, TBL_ServerGroup.Identifier, TBL_ServerGroup.LastUpdateDate, TBL_ServerGroup.MailTo, TBL_ServerGroup.MaxRunningCount, TBL_ServerGroup.MinRunningCount, TBL_ServerGroup.Name, TBL_ServerGroup.OperatingSystemType, TBL_ServerGroup.ParentGroupId, TBL_ServerGroup.PoolServerSearchMode, TBL_ServerGroup.Priority, TBL_ServerGroup.ResourceGroupId, TBL_ServerGroup.SanBootFlag, TBL_ServerGroup.ScaleInCount, TBL_ServerGroup.ScaleInMode, TBL_ServerGroup.ScaleOutCount, TBL_ServerGroup.ScaleOutGroup, TBL_ServerGroup.SubType, TBL_ServerGroup.TenantId, TBL_ServerGroup.ThreadId, TBL_ServerGroup.Type, TBL_ServerGroup.UseHigherPolicy, TBL_ServerGroup.VmsLicenseMode FROM TBL_ServerGroup INNER JOIN TBL_ResourcePoolCompound ON TBL_ServerGroup.Identifier = TBL_ResourcePoolCompound.OwnerId WHERE (TBL_ResourcePoolCompound.Identifier = @ResourceId)";
            this._commandCollection[QueryIndex_GetDataByTopResourceId].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByTopResourceId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ResourceId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByType] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByType].Connection = this.Connection;
            // Slot filtering on the Type column with an exact integer match.
            this._commandCollection[QueryIndex_GetDataByType].CommandText = "SELECT DefaultAccount, DefaultPassword, Description, DpmManagerIpAddress, DpmWebIpAd" +
                "dress, Identifier, LastUpdateDate, MailTo, MaxRunningCount, MinRunningCount, Nam" +
                "e, OperatingSystemType, ParentGroupId, PoolServerSearchMode, Priority, ResourceG" +
                "roupId, SanBootFlag, ScaleInCount, ScaleInMode, ScaleOutCount, ScaleOutGroup, Sub" +
                "Type, TenantId, ThreadId, Type, UseHigherPolicy, VmsLicenseMode FROM TBL_ServerGr" +
                "oup WHERE (Type = @Type)";
            this._commandCollection[QueryIndex_GetDataByType].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByType].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByVmModelGroupInParent] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByVmModelGroupInParent].Connection = this.Connection;
            // Walks down from @Identifier the same way the other descendant queries do. It keeps
            // only nodes with Type = 4, including the start node if it has that type. Unlike the
            // neighbouring reads, it returns just the Identifier and Type columns rather than full
            // group rows, so a caller expecting a complete ServerGroup row gets only these two.
            this._commandCollection[QueryIndex_GetDataByVmModelGroupInParent].CommandText = @"WITH cte(
	Identifier, Type
	)AS(
		SELECT
			svrgrp.Identifier, svrgrp.Type
		FROM TBL_ServerGroup AS svrgrp
		WHERE svrgrp.Identifier = @Identifier
		UNION ALL
		SELECT
			svrgrp2.Identifier, svrgrp2.Type
		FROM cte INNER JOIN 
			TBL_ServerGroup AS svrgrp2 ON 
			    cte.Identifier = svrgrp2.ParentGroupId 
)
SELECT * FROM cte
WHERE cte.Type = 4
ORDER BY Identifier";
            this._commandCollection[QueryIndex_GetDataByVmModelGroupInParent].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByVmModelGroupInParent].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDefaultModel] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDefaultModel].Connection = this.Connection;
            // Returns the direct children of @ParentId that also have the given SubType. Both
            // conditions must hold, and only one level is searched.
            this._commandCollection[QueryIndex_GetDefaultModel].CommandText = "SELECT DefaultAccount, DefaultPassword, Description, DpmManagerIpAddress, DpmWebIpAd" +
                "dress, Identifier, LastUpdateDate, MailTo, MaxRunningCount, MinRunningCount, Nam" +
                "e, OperatingSystemType, ParentGroupId, PoolServerSearchMode, Priority, ResourceG" +
                "roupId, SanBootFlag, ScaleInCount, ScaleInMode, ScaleOutCount, ScaleOutGroup, Sub" +
                "Type, TenantId, ThreadId, Type, UseHigherPolicy, VmsLicenseMode FROM TBL_ServerGr" +
                "oup WHERE (ParentGroupId = @ParentId) AND (SubType = @SubType)";
            this._commandCollection[QueryIndex_GetDefaultModel].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDefaultModel].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ParentId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "ParentGroupId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDefaultModel].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SubType", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "SubType", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetGroupAllByCategory] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetGroupAllByCategory].Connection = this.Connection;
            // Walks down from @ServerGroupId, including the start group, and returns the full rows
            // of the nodes with Type = 2, sorted by Name. The alias PARENT names the already-found
            // node whose child is being added. Example: if the start group has Type 2, it appears
            // in the result along with its Type 2 descendants.
            this._commandCollection[QueryIndex_GetGroupAllByCategory].CommandText = @"WITH ServerGroupEntries AS (
 SELECT Identifier, ParentGroupId, Type FROM TBL_ServerGroup AS ServerGroup
  WHERE Identifier = @ServerGroupId

 UNION ALL

 SELECT ServerGroup.Identifier, ServerGroup.ParentGroupId, ServerGroup.Type
  FROM TBL_ServerGroup AS ServerGroup 
  INNER JOIN ServerGroupEntries AS PARENT ON 
  ServerGroup.ParentGroupId = PARENT.Identifier
)

SELECT DISTINCT SG.* FROM TBL_ServerGroup AS SG 
 INNER JOIN ServerGroupEntries AS ServerGroupInfo ON 
 SG.Identifier = ServerGroupInfo.Identifier 
 AND ServerGroupInfo.Type = 2
 ORDER BY SG.Name
";
            this._commandCollection[QueryIndex_GetGroupAllByCategory].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetGroupAllByCategory].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ServerGroupId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetGroupAllByCategoryAndModelType] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetGroupAllByCategoryAndModelType].Connection = this.Connection;
            // Same downward walk as the previous slot, but it returns the Type 2 groups that are
            // the direct parent of some walked node with Type = @Type, sorted by Name. The walk
            // includes the start group, so if the start group itself has @Type, its own parent can
            // be returned even though that parent lies outside the subtree. Example: start group S
            // of type @Type under a Type 2 group P returns P.
            this._commandCollection[QueryIndex_GetGroupAllByCategoryAndModelType].CommandText = @"WITH ServerGroupEntries AS (
 SELECT Identifier, ParentGroupId, Type FROM TBL_ServerGroup AS ServerGroup
  WHERE Identifier = @ServerGroupId

 UNION ALL

 SELECT ServerGroup.Identifier, ServerGroup.ParentGroupId, ServerGroup.Type
  FROM TBL_ServerGroup AS ServerGroup 
  INNER JOIN ServerGroupEntries AS PARENT ON 
  ServerGroup.ParentGroupId = PARENT.Identifier
)

SELECT DISTINCT SG.* FROM TBL_ServerGroup AS SG 
 WHERE SG.Type = 2 
 AND SG.Identifier IN 
  (SELECT ParentGroupId FROM ServerGroupEntries WHERE Type = @Type)
 ORDER BY SG.Name
";
            this._commandCollection[QueryIndex_GetGroupAllByCategoryAndModelType].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetGroupAllByCategoryAndModelType].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ServerGroupId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetGroupAllByCategoryAndModelType].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetMonitoringModel] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetMonitoringModel].Connection = this.Connection;
            // Returns the groups recorded as PreviousGroupId of machines with RunningStatus 2,
            // found through either of two tests. In the first,
            // dbo.FN_FindMonitoringProfile(PreviousGroupId, 1) returns something other than the
            // literal in the query. In the second, the machine's PreviousDefinitionId is targeted
            // by an enabled monitoring profile with TakeOverFlag 0. UNION, not UNION ALL, removes
            // duplicates, so a group found by both tests or by several machines appears once.
            this._commandCollection[QueryIndex_GetMonitoringModel].CommandText = @"SELECT model.* FROM TBL_ServerGroup AS model 
INNER JOIN TBL_Machine AS machine ON model.Identifier = machine.PreviousGroupId 
WHERE (machine.RunningStatus = 2) AND 
                      (dbo.FN_FindMonitoringProfile(machine.PreviousGroupId,1) 
                      <> '00000000-0000-0000-0000-000000000000')
UNION
SELECT model.* FROM TBL_ServerGroup AS model INNER JOIN
                      TBL_Machine AS machine ON 
                      model.Identifier = machine.PreviousGroupId INNER JOIN
                      TBL_MonitoringProfile AS mprofile ON 
                      machine.PreviousDefinitionId = mprofile.TargetId
WHERE           (machine.RunningStatus = 2) AND (mprofile.TakeOverFlag = 0) AND 
                      (mprofile.Enabled = 1)";
            // No parameters are added: the result depends only on the current machine and profile
            // data.
            this._commandCollection[QueryIndex_GetMonitoringModel].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetTopGroup] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetTopGroup].Connection = this.Connection;
            // Climbs the tree upward from @GroupId. Each step adds the row whose Identifier is the
            // previous node's ParentGroupId. It returns the node on that chain whose ParentGroupId
            // equals the literal in the query, which is the group itself when it already meets
            // that test. If the chain stops at a parent id that has no row, nothing is returned.
            // SELECT * yields the group columns followed by the CTE's Identifier and ParentGroupId
            // again, so the result has duplicate column names.
            this._commandCollection[QueryIndex_GetTopGroup].CommandText = @"WITH Groups AS(
 SELECT myGroup.Identifier, myGroup.ParentGroupId FROM TBL_ServerGroup AS myGroup
  WHERE myGroup.Identifier = @GroupId

 UNION ALL
 
 SELECT parent.Identifier, parent.ParentGroupId FROM TBL_ServerGroup AS parent 
  INNER JOIN Groups AS child ON 
  parent.Identifier = child.ParentGroupId 
)
SELECT * FROM TBL_ServerGroup AS topGroup
 INNER JOIN Groups ON Groups.Identifier = topGroup.Identifier 
 WHERE Groups.ParentGroupId = '00000000-0000-0000-0000-000000000000'";
            this._commandCollection[QueryIndex_GetTopGroup].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetTopGroup].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@GroupId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetPoolGroupCountByMachineId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetPoolGroupCountByMachineId].Connection = this.Connection;
            // Counts the distinct server groups reachable in two ways. The first is pool relations
            // of @PhysicalMachineId directly. The second is pool relations of any physical machine
            // mapped to @LogicalMachineId. UNION deduplicates before counting. Example: the
            // physical machine is in G1 and G2, and the logical machine maps to a machine in G2
            // and G3; the union is G1, G2 and G3, so the count is 3. If neither matches, the count
            // is 0, not NULL.
            this._commandCollection[QueryIndex_GetPoolGroupCountByMachineId].CommandText = @"SELECT COUNT(ServerGroupId) FROM 
(
SELECT ServerGroupId FROM TBL_PoolMachineRelation
 WHERE MachineId = @PhysicalMachineId

UNION

SELECT TBL_PoolMachineRelation.ServerGroupId FROM TBL_PoolMachineRelation 
INNER JOIN
 TBL_LogicalMachineRelation ON 
 TBL_PoolMachineRelation.MachineId = TBL_LogicalMachineRelation.PhysicalMachineId
WHERE TBL_LogicalMachineRelation.LogicalMachineId = @LogicalMachineId
) AS PoolGroupCount
";
            this._commandCollection[QueryIndex_GetPoolGroupCountByMachineId].CommandType = global::System.Data.CommandType.Text;
            // The two ids are independent. Passing one that matches nothing simply drops its
            // branch from the union.
            this._commandCollection[QueryIndex_GetPoolGroupCountByMachineId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PhysicalMachineId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetPoolGroupCountByMachineId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@LogicalMachineId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_InsertAndGetId].Connection = this.Connection;
            // Inserts one group and returns its new key. Identifier is left out of the column
            // list, so it gets the table's default, and OUTPUT Inserted.Identifier sends that
            // value back as a one-row result that ExecuteScalar can read. SQL Server rejects an
            // OUTPUT clause without INTO when the target table has enabled triggers, so adding a
            // trigger to TBL_ServerGroup would make this insert fail.
            this._commandCollection[QueryIndex_InsertAndGetId].CommandText = @"INSERT INTO  TBL_ServerGroup
                        (Name, ParentGroupId, OperatingSystemType, PoolServerSearchMode, Priority, DpmWebIpAddress, DpmManagerIpAddress, SanBootFlag, Description, Type, ResourceGroupId, 
                        DefaultAccount, DefaultPassword, SubType, MinRunningCount, MaxRunningCount, ScaleOutCount, ScaleInCount, TenantId, ScaleOutGroup, ScaleInMode, VmsLicenseMode, MailTo, UseHigherPolicy, 
                        ThreadId, LastUpdateDate)
OUTPUT          Inserted.Identifier
VALUES          (@Name,@ParentGroupId,@OperatingSystemType,@PoolServerSearchMode,@Priority,@DpmWebIpAddress,@DpmManagerIpAddress,@SanBootFlag,@Description,@Type,@ResourceGroupId,@DefaultAccount,@DefaultPassword,@SubType,@MinRunningCount,@MaxRunningCount,@ScaleOutCount,@ScaleInCount,@TenantId,@ScaleOutGroup,@ScaleInMode,@VmsLicenseMode,@MailTo,@UseHigherPolicy,@ThreadId,@LastUpdateDate)";
            this._commandCollection[QueryIndex_InsertAndGetId].CommandType = global::System.Data.CommandType.Text;
            // The 26 parameters match the 26 listed columns by name. Strings are NVarChar with no
            // practical size limit, flags are Bit, modes and counts are Int, and ids are
            // UniqueIdentifier. A column added to the table needs an entry in both the SQL list
            // and this set, or it keeps its default.
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Name", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ParentGroupId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "ParentGroupId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@OperatingSystemType", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "OperatingSystemType", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PoolServerSearchMode", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "PoolServerSearchMode", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Priority", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Priority", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DpmWebIpAddress", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "DpmWebIpAddress", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DpmManagerIpAddress", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "DpmManagerIpAddress", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SanBootFlag", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "SanBootFlag", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Description", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Description", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ResourceGroupId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "ResourceGroupId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DefaultAccount", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "DefaultAccount", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DefaultPassword", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "DefaultPassword", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SubType", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "SubType", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MinRunningCount", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "MinRunningCount", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MaxRunningCount", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "MaxRunningCount", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScaleOutCount", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ScaleOutCount", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScaleInCount", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ScaleInCount", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@TenantId", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "TenantId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScaleOutGroup", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "ScaleOutGroup", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScaleInMode", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ScaleInMode", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@VmsLicenseMode", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "VmsLicenseMode", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MailTo", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "MailTo", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@UseHigherPolicy", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "UseHigherPolicy", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ThreadId", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "ThreadId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@LastUpdateDate", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "LastUpdateDate", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_ScalarDpmServerCount] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_ScalarDpmServerCount].Connection = this.Connection;
            // Counts links from Type 1 managers to machines whose PreviousGroupId is the group,
            // but only when that group has Type 4. Any other group type yields 0. COUNT is not
            // DISTINCT, so one manager linked to two machines in the group counts as 2.
            this._commandCollection[QueryIndex_ScalarDpmServerCount].CommandText = @"SELECT          COUNT(TBL_Manager.Identifier) AS managerCount
FROM            TBL_Machine INNER JOIN
                      TBL_ManagerRelation ON 
                      TBL_Machine.Identifier = TBL_ManagerRelation.TargetId INNER JOIN
                      TBL_Manager ON 
                      TBL_ManagerRelation.ManagerId = TBL_Manager.Identifier INNER JOIN
                      TBL_ServerGroup ON 
                      TBL_Machine.PreviousGroupId = TBL_ServerGroup.Identifier
WHERE           (TBL_Manager.Type = 1) AND (TBL_ServerGroup.Type = 4) AND 
                      (TBL_ServerGroup.Identifier = @ServerGroupId)";
            this._commandCollection[QueryIndex_ScalarDpmServerCount].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_ScalarDpmServerCount].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ServerGroupId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_ScalarGroupIdByPath] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_ScalarGroupIdByPath].Connection = this.Connection;
            // Resolves a full path to ids. It builds the same kind of path tree as the smart-group
            // query, but with looser rules: any server group whose parent row is missing is a
            // root, with no type filter; the recursive steps add children of any type; and
            // HierarchyNo starts at 0. It then keeps exact path matches. Example: '/Root/Sub'
            // returns Sub's Identifier. A server group and a physical group with the same name
            // under one parent share a path, and which of them comes first is unspecified.
            this._commandCollection[QueryIndex_ScalarGroupIdByPath].CommandText = @"WITH GroupTbl (NodePath, HierarchyNo, ElementType, Identifier, Type, Name) AS 
( 
    SELECT '/' + svrgrp.Name AS NodePath, 0 AS HierarchyNo, 40 AS ElementType, 
           svrgrp.Identifier, svrgrp.Type, svrgrp.Name 
    FROM TBL_ServerGroup AS svrgrp LEFT JOIN 
         TBL_ServerGroup AS parentGrp ON 
             svrgrp.ParentGroupId = parentGrp.Identifier 
    WHERE parentGrp.Identifier IS NULL 
    UNION ALL 
    SELECT '/' + phygrp.Name AS NodePath, 0 AS HierarchyNo, 32 AS ElementType, 
           phygrp.Identifier, phygrp.Type, phygrp.Name 
    FROM TBL_PhysicalGroup AS phygrp INNER JOIN 
         TBL_GroupRelation AS grprel ON 
             phygrp.Identifier = grprel.TargetId LEFT JOIN 
         TBL_ServerGroup AS svrgrp ON 
             grprel.GroupId = svrgrp.Identifier 
    WHERE svrgrp.Identifier IS NULL 
    AND   phygrp.Type = 6 

    UNION ALL 

    SELECT GroupTbl.NodePath + '/' + svrgrp.Name AS NodePath, 
           GroupTbl.HierarchyNo + 1 AS HierarchyNo, 40 AS ElementType, 
           svrgrp.Identifier, svrgrp.Type, svrgrp.Name 
    FROM TBL_ServerGroup AS svrgrp INNER JOIN 
         GroupTbl ON 
             svrgrp.ParentGroupId = GroupTbl.Identifier 
    UNION ALL 
    SELECT GroupTbl.NodePath + '/' + phygrp.Name AS NodePath, 
           GroupTbl.HierarchyNo + 1 AS HierarchyNo, 32 AS ElementType, 
           phygrp.Identifier, phygrp.Type, phygrp.Name 
    FROM TBL_PhysicalGroup AS phygrp INNER JOIN 
         TBL_GroupRelation AS grprel ON 
             phygrp.Identifier = grprel.TargetId INNER JOIN 
         GroupTbl ON 
             grprel.GroupId = GroupTbl.Identifier 
) 
SELECT GroupTbl.Identifier 
FROM GroupTbl
WHERE GroupTbl.NodePath = @groupPath
ORDER BY NodePath, HierarchyNo
";
            this._commandCollection[QueryIndex_ScalarGroupIdByPath].CommandType = global::System.Data.CommandType.Text;
            // Compared with =, not LIKE, so wildcards in the argument have no special meaning. The
            // argument must include the leading slash, because every built path starts with '/'.
            this._commandCollection[QueryIndex_ScalarGroupIdByPath].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@groupPath", global::System.Data.SqlDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "NodePath", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_ScalarGroupInDpmCount] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_ScalarGroupInDpmCount].Connection = this.Connection;
            // Counts the rows that the table-valued function dbo.FN_FindGroupInDpm returns for
            // @GroupId. COUNT(GroupPath) skips rows whose GroupPath is NULL, so those rows do not
            // add to the total.
            this._commandCollection[QueryIndex_ScalarGroupInDpmCount].CommandText = @"SELECT          COUNT(GroupPath) AS Expr1
FROM            dbo.FN_FindGroupInDpm(@GroupId) AS FN_FindGroupInDpm_1";
            this._commandCollection[QueryIndex_ScalarGroupInDpmCount].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_ScalarGroupInDpmCount].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@GroupId", global::System.Data.SqlDbType.UniqueIdentifier, 0, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_ScalarSameNameCountInParent] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_ScalarSameNameCountInParent].Connection = this.Connection;
            // Counts the name clashes under one parent by summing two counts. The first counts
            // server-group children of @identifier named @name. The second counts physical groups
            // related to @identifier with that name. Each excludes the row whose id is @selfId.
            // Example: a parent holds a server group Web and a physical group Web; checking Web
            // for a new item gives 2, and renaming the existing Web server group with its own id
            // as @selfId gives 1. SUM always sees two rows, so the result is never NULL.
            this._commandCollection[QueryIndex_ScalarSameNameCountInParent].CommandText = @"SELECT SUM(wk1.Count) AS Count
FROM (
      SELECT COUNT(*) AS Count
      FROM TBL_ServerGroup AS svrgrp_child
      WHERE svrgrp_child.ParentGroupId = @identifier 
      AND   svrgrp_child.Name = @name 
      AND   svrgrp_child.Identifier != @selfId 
      UNION ALL 
      SELECT COUNT(*) AS Count
      FROM TBL_GroupRelation AS svrgrprel INNER JOIN 
           TBL_PhysicalGroup AS phygrp ON 
               svrgrprel.TargetId = phygrp.Identifier
      WHERE svrgrprel.GroupId = @identifier 
      AND   phygrp.Name = @name 
      AND   phygrp.Identifier != @selfId 
     ) AS wk1 
";
            this._commandCollection[QueryIndex_ScalarSameNameCountInParent].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_ScalarSameNameCountInParent].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@identifier", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_ScalarSameNameCountInParent].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@name", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // With SQL Server's default ANSI_NULLS behaviour, a NULL @selfId makes every != test
            // unknown, so both counts become 0. When checking a new item, pass an id that matches
            // no row instead.
            this._commandCollection[QueryIndex_ScalarSameNameCountInParent].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@selfId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_UpdateById].Connection = this.Connection;
            // Overwrites all 26 writable columns of the group with this Identifier, including
            // DefaultPassword, so every parameter must carry the intended value. One left at its
            // default would write that default into the row. ExecuteNonQuery returns 0 when the id
            // matches no row.
            this._commandCollection[QueryIndex_UpdateById].CommandText = @"UPDATE          TBL_ServerGroup
SET                  Name = @Name, ParentGroupId = @ParentGroupId, OperatingSystemType = @OperatingSystemType, PoolServerSearchMode = @PoolServerSearchMode, Priority = @Priority, 
                        DpmWebIpAddress = @DpmWebIpAddress, DpmManagerIpAddress = @DpmManagerIpAddress, SanBootFlag = @SanBootFlag, Description = @Description, Type = @Type, 
                        ResourceGroupId = @ResourceGroupId, DefaultAccount = @DefaultAccount, DefaultPassword = @DefaultPassword, SubType = @SubType, MinRunningCount = @MinRunningCount, 
                        MaxRunningCount = @MaxRunningCount, ScaleOutCount = @ScaleOutCount, ScaleInCount = @ScaleInCount, TenantId = @TenantId, ScaleOutGroup = @ScaleOutGroup, 
                        ScaleInMode = @ScaleInMode, VmsLicenseMode = @VmsLicenseMode, MailTo = @MailTo, 
                        UseHigherPolicy = @UseHigherPolicy, ThreadId = @ThreadId, LastUpdateDate = @LastUpdateDate
WHERE             (Identifier = @Identifier)";
            this._commandCollection[QueryIndex_UpdateById].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Name", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ParentGroupId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "ParentGroupId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@OperatingSystemType", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "OperatingSystemType", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PoolServerSearchMode", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "PoolServerSearchMode", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Priority", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Priority", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DpmWebIpAddress", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "DpmWebIpAddress", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DpmManagerIpAddress", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "DpmManagerIpAddress", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SanBootFlag", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "SanBootFlag", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Description", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Description", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ResourceGroupId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "ResourceGroupId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DefaultAccount", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "DefaultAccount", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DefaultPassword", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "DefaultPassword", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SubType", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "SubType", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MinRunningCount", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "MinRunningCount", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MaxRunningCount", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "MaxRunningCount", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScaleOutCount", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ScaleOutCount", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScaleInCount", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ScaleInCount", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@TenantId", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "TenantId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScaleOutGroup", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "ScaleOutGroup", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScaleInMode", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ScaleInMode", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@VmsLicenseMode", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "VmsLicenseMode", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MailTo", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "MailTo", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@UseHigherPolicy", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "UseHigherPolicy", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ThreadId", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "ThreadId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@LastUpdateDate", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "LastUpdateDate", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // The key parameter is added last. When it is filled from a DataRow, it uses the
            // Original version, so the update targets the row as it was loaded.
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Connection = this.Connection;
            // Same update as the previous slot except that DefaultPassword is not in the SET list,
            // so the stored password stays as it is. The other 25 columns are still overwritten.
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].CommandText = @"UPDATE          TBL_ServerGroup
SET                  Name = @Name, ParentGroupId = @ParentGroupId, OperatingSystemType = @OperatingSystemType, PoolServerSearchMode = @PoolServerSearchMode, Priority = @Priority, 
                        DpmWebIpAddress = @DpmWebIpAddress, DpmManagerIpAddress = @DpmManagerIpAddress, SanBootFlag = @SanBootFlag, Description = @Description, Type = @Type, 
                        ResourceGroupId = @ResourceGroupId, DefaultAccount = @DefaultAccount, SubType = @SubType, MinRunningCount = @MinRunningCount, MaxRunningCount = @MaxRunningCount, 
                        ScaleOutCount = @ScaleOutCount, ScaleInCount = @ScaleInCount, TenantId = @TenantId, ScaleOutGroup = @ScaleOutGroup, ScaleInMode = @ScaleInMode, 
                        VmsLicenseMode = @VmsLicenseMode, MailTo = @MailTo, UseHigherPolicy = @UseHigherPolicy, ThreadId = @ThreadId, LastUpdateDate = @LastUpdateDate
WHERE             (Identifier = @Identifier)";
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Name", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ParentGroupId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "ParentGroupId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@OperatingSystemType", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "OperatingSystemType", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PoolServerSearchMode", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "PoolServerSearchMode", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Priority", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Priority", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DpmWebIpAddress", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "DpmWebIpAddress", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DpmManagerIpAddress", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "DpmManagerIpAddress", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SanBootFlag", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "SanBootFlag", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Description", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Description", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ResourceGroupId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "ResourceGroupId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // No DefaultPassword parameter exists on this command, so trying to set one by name
            // fails.
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DefaultAccount", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "DefaultAccount", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SubType", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "SubType", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MinRunningCount", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "MinRunningCount", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MaxRunningCount", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "MaxRunningCount", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScaleOutCount", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ScaleOutCount", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScaleInCount", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ScaleInCount", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@TenantId", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "TenantId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScaleOutGroup", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "ScaleOutGroup", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScaleInMode", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ScaleInMode", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@VmsLicenseMode", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "VmsLicenseMode", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MailTo", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "MailTo", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@UseHigherPolicy", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "UseHigherPolicy", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ThreadId", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "ThreadId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@LastUpdateDate", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "LastUpdateDate", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateResourceGroupId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_UpdateResourceGroupId].Connection = this.Connection;
            // Reassigns every group whose ResourceGroupId equals @oldId to @newId in one
            // statement, with no limit on the number of rows. Equal ids leave the data unchanged,
            // and an @oldId with no matching rows changes nothing and returns 0.
            this._commandCollection[QueryIndex_UpdateResourceGroupId].CommandText = @"UPDATE         TBL_ServerGroup
SET                ResourceGroupId = @newId
WHERE           (ResourceGroupId = @oldId)";
            this._commandCollection[QueryIndex_UpdateResourceGroupId].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_UpdateResourceGroupId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@newId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "ResourceGroupId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // The two parameters share the source column ResourceGroupId. @newId takes the Current
            // value and @oldId the Original, so when they are filled from an edited DataRow, the
            // update moves groups from the loaded value to the edited one.
            this._commandCollection[QueryIndex_UpdateResourceGroupId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@oldId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByServerGroupAll, global::System.Data.ParameterDirection.Input, 0, 0, "ResourceGroupId", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
        }
    }
}
