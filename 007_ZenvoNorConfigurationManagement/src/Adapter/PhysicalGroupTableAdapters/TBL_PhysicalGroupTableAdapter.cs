namespace ZenvoNor.ConfigurationManagement.Adapter.PhysicalGroupTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    internal partial class TBL_PhysicalGroupTableAdapter :
        ElementTableAdapterBase<ZenvoNor.Model.PhysicalGroup>,
        IElementTableAdapter<ZenvoNor.Model.PhysicalGroup>,
        ITableAdapter<ZenvoNor.Model.PhysicalGroup> {

        /// <summary>
        /// Creates every command from scratch and assigns a brand-new array, so calling it again
        /// discards any parameter values set on the previous command objects. Slots are only
        /// populated here, so it has to run before any slot is read.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private void InitCommandCollection() {
            // The array length limits the slots to indexes 0 through 28. Every literal index and
            // every QueryIndex_ constant used below must fall in that range or the assignment
            // throws IndexOutOfRangeException, so adding a command means raising this number as
            // well.
            this._commandCollection = new global::System.Data.SqlClient.SqlCommand[29];
            this._commandCollection[0] = new global::System.Data.SqlClient.SqlCommand();
            // All commands share this one connection object, so when executed they run on the same
            // SQL Server connection rather than each opening its own.
            this._commandCollection[0].Connection = this.Connection;
            // Slot 0 reads all 13 columns of every row with no filter and no ORDER BY, so row
            // order is whatever SQL Server returns, and an empty table yields an empty result
            // rather than an error.
            this._commandCollection[0].CommandText = "SELECT Identifier, Uuid, Name, Type, SerialNo, Capacity, Description, ManagedStat" +
                "us, SubstanceFlag, NodeType, NodeCapability, ThreadId, LastUpdateDate FROM TBL_P" +
                "hysicalGroup";
            // Every command in this method is ad hoc text, so the full SQL and its parameter list
            // live here, and a change to a TBL_PhysicalGroup column must be mirrored in each
            // statement that names it.
            this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[1] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[1].Connection = this.Connection;
            // Slot 1 removes the row with the given Identifier, and the statement names no other
            // table. If no row matches, it affects zero rows without raising an error, so a caller
            // that needs to know must check the affected-row count.
            this._commandCollection[1].CommandText = "DELETE FROM TBL_PhysicalGroup\r\nWHERE           (Identifier = @Identifier)";
            this._commandCollection[1].CommandType = global::System.Data.CommandType.Text;
            // SourceVersion Original means that when a DataAdapter drives this command from a
            // DataRow, the key comes from the row's original value, so a row whose Identifier was
            // edited in memory still targets the stored record. A value set directly on the
            // parameter ignores this setting.
            this._commandCollection[1].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._commandCollection[2] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[2].Connection = this.Connection;
            // Slot 2 walks the group tree downward from @identifier. The anchor yields the start
            // group at HierarchyNo 1, whatever its type, and only if its row exists. Each
            // recursive step follows relation rows from PhysicalGroupId to TargetId and keeps a
            // child only if its Type equals one of the three type parameters, so a branch ends at
            // the first child of any other type. The depth cap applies after recursion, not during
            // it. Example: with @maxHierarchyNo 2 and a chain A→B→C of matching types, the CTE
            // builds A(1), B(2), C(3) and returns A and B sorted by Identifier.
            this._commandCollection[2].CommandText = "WITH cte(Identifier, HierarchyNo) AS \r\n(\r\n    SELECT pg.Identifier, \r\n           1 AS HierarchyNo \r\n" +
                "    FROM TBL_PhysicalGroup AS pg\r\n    WHERE pg.Identifier = @identifier\r\n\r\n    UNION ALL\r\n\r\n" +
                "    SELECT pg_2.Identifier, \r\n           cte.HierarchyNo + 1 AS HierarchyNo \r\n    FROM cte INNER JOIN \r\n" +
                "         TBL_PhysicalGroupRelation AS pgr ON \r\n             cte.Identifier = pgr.PhysicalGroupId INNER JOIN \r\n" +
                "         TBL_PhysicalGroup AS pg_2 ON \r\n             pgr.TargetId = pg_2.Identifier \r\n" +
                "    WHERE pg_2.Type = @typeUsersetting\r\n    OR    pg_2.Type = @typeRack\r\n    OR    pg_2.Type = @typeSmartGroup\r\n" +
                ")\r\nSELECT Identifier \r\nFROM cte \r\nWHERE HierarchyNo <= @maxHierarchyNo\r\nORDER BY Identifier\r\n";
            this._commandCollection[2].CommandType = global::System.Data.CommandType.Text;
            // @maxHierarchyNo is typed Decimal although HierarchyNo is a whole-number count. SQL
            // Server converts during the comparison, so a value such as 2.5 keeps levels 1 and 2.
            this._commandCollection[2].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@maxHierarchyNo", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 0, 0, "HierarchyNo", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Because SqlClient binds parameters by name, adding @identifier after
            // @maxHierarchyNo, in a different order from the SQL text, does not change which value
            // lands where.
            this._commandCollection[2].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@identifier", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // The three type parameters have an empty source column, so they are never filled from
            // a DataRow and need explicit values. Giving the same value to more than one of them
            // narrows the walk to fewer types.
            this._commandCollection[2].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@typeUsersetting", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[2].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@typeRack", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[2].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@typeSmartGroup", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[3] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[3].Connection = this.Connection;
            // Slot 3 returns the names of a group's siblings, including the group's own name. It
            // finds every parent whose relation row names @Identifier as TargetId, then every
            // child of those parents, sorted by name. Example: if parent P has children A and B,
            // passing A returns the names of A and B. A child shared by two such parents appears
            // twice because there is no DISTINCT, and a group with no parent returns nothing.
            this._commandCollection[3].CommandText = "SELECT phygrp_grp.Name AS Name \r\nFROM TBL_PhysicalGroup AS phygrp_sma INNER JOIN \r\n" +
                "   TBL_PhysicalGroupRelation AS phygrprel_parent ON \r\n       phygrp_sma.Identifier = phygrprel_parent.TargetId INNER JOIN \r\n" +
                "   TBL_PhysicalGroupRelation AS phygrprel_children ON \r\n       phygrprel_parent.PhysicalGroupId = phygrprel_children.PhysicalGroupId INNER JOIN \r\n" +
                "   TBL_PhysicalGroup AS phygrp_grp ON \r\n       phygrprel_children.TargetId = phygrp_grp.Identifier \r\n" +
                "WHERE phygrp_sma.Identifier = @Identifier\r\nORDER BY phygrp_grp.Name\r\n";
            this._commandCollection[3].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[3].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[4] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[4].Connection = this.Connection;
            // Slot 4 fetches groups by key, and an unknown Identifier gives an empty result. The
            // column list here is alphabetical rather than in slot 0's order, so code that reads
            // columns by position rather than by name would see different fields at the same
            // index.
            this._commandCollection[4].CommandText = "SELECT Capacity, Description, Identifier, LastUpdateDate, ManagedStatus, Name, No" +
                "deCapability, NodeType, SerialNo, SubstanceFlag, ThreadId, Type, Uuid FROM TBL_" +
                "PhysicalGroup WHERE (Identifier = @Identifier)";
            this._commandCollection[4].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[4].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[5] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[5].Connection = this.Connection;
            // Slot 5 returns the groups a manager links to. Rows in TBL_ManagerRelation whose
            // ManagerId matches supply TargetId values, which are then matched to group
            // identifiers. A group linked twice to the same manager appears twice, since nothing
            // removes duplicates.
            this._commandCollection[5].CommandText = "SELECT TBL_PhysicalGroup.Capacity, TBL_PhysicalGroup.Description, TBL_PhysicalGro" +
                "up.Identifier, TBL_PhysicalGroup.LastUpdateDate, TBL_PhysicalGroup.ManagedStatus" +
                ", TBL_PhysicalGroup.Name, TBL_PhysicalGroup.NodeCapability, TBL_PhysicalGroup.No" +
                "deType, TBL_PhysicalGroup.SerialNo, TBL_PhysicalGroup.SubstanceFlag, TBL_Physica" +
                "lGroup.ThreadId, TBL_PhysicalGroup.Type, TBL_PhysicalGroup.Uuid FROM TBL_Physica" +
                "lGroup INNER JOIN TBL_ManagerRelation ON TBL_PhysicalGroup.Identifier = TBL_Mana" +
                "gerRelation.TargetId WHERE (TBL_ManagerRelation.ManagerId = @ManagerId)";
            this._commandCollection[5].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[5].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ManagerId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "ManagerId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[6] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[6].Connection = this.Connection;
            // Slot 6 is slot 5 narrowed to one Type value. Both parameters must be set, and a type
            // with no match simply returns no rows.
            this._commandCollection[6].CommandText = "SELECT \r\n\tTBL_PhysicalGroup.Capacity, \r\n\tTBL_PhysicalGroup.Description, \r\n\tTBL_PhysicalGroup.Identifier, \r\n" +
                "\tTBL_PhysicalGroup.LastUpdateDate, \r\n\tTBL_PhysicalGroup.ManagedStatus, \r\n\tTBL_PhysicalGroup.Name, \r\n" +
                "\tTBL_PhysicalGroup.NodeCapability, \r\n\tTBL_PhysicalGroup.NodeType, \r\n\tTBL_PhysicalGroup.SerialNo, \r\n" +
                "\tTBL_PhysicalGroup.SubstanceFlag, \r\n\tTBL_PhysicalGroup.ThreadId, \r\n\tTBL_PhysicalGroup.Type, \r\n" +
                "\tTBL_PhysicalGroup.Uuid \r\nFROM \r\n\tTBL_PhysicalGroup INNER JOIN \r\n\tTBL_ManagerRelation ON \r\n" +
                "\t\tTBL_PhysicalGroup.Identifier = TBL_ManagerRelation.TargetId \r\nWHERE \r\n" +
                "\tTBL_ManagerRelation.ManagerId = @ManagerId \r\nAND\tTBL_PhysicalGroup.Type = @Type \r\n";
            this._commandCollection[6].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[6].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ManagerId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "ManagerId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[6].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[7] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[7].Connection = this.Connection;
            // Slot 7 looks one step upward. It returns every group that has a relation row naming
            // @identifier as its TargetId, so a group with several parents yields several rows and
            // a top-level group yields none. It selects the same rows as the
            // QueryIndex_GetDataByTargetId command, in a different column order.
            this._commandCollection[7].CommandText = "SELECT\r\n    pg.Identifier\r\n    ,pg.Uuid\r\n    ,pg.Name\r\n    ,pg.Type\r\n    ,pg.SerialNo\r\n" +
                "    ,pg.Capacity\r\n    ,pg.Description\r\n    ,pg.ManagedStatus\r\n    ,pg.SubstanceFlag\r\n" +
                "    ,pg.NodeType\r\n    ,pg.NodeCapability\r\n    ,pg.ThreadId\r\n    ,pg.LastUpdateDate\r\n" +
                "FROM TBL_PhysicalGroup pg INNER JOIN\r\n     TBL_PhysicalGroupRelation pgr ON\r\n" +
                "         pg.Identifier = pgr.PhysicalGroupId\r\nWHERE pgr.TargetId = @identifier";
            this._commandCollection[7].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[7].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@identifier", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "TargetId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[8] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[8].Connection = this.Connection;
            // Slot 8 collects every relation row reachable downward from @PhysicalGroupId, then
            // returns the distinct groups found in the PhysicalGroupId column of those rows.
            // Because only the parent side is joined, leaf groups with no outgoing relation rows
            // are left out. Example: with A→B and B→C, starting at A the CTE holds (A,B) and
            // (B,C), so A and B come back but C does not. A start group with no relation rows
            // returns nothing. A cycle among relation rows keeps recursing until SQL Server's
            // default limit of 100 levels aborts the statement.
            this._commandCollection[8].CommandText = "WITH PhysicalGroupEntries(PhysicalGroupId, TargetId) AS (SELECT          PhysicalGroupId, \r\n" +
                "                                                                                                                          TargetId\r\n" +
                "                                                                                                    FROM             TBL_PhysicalGroupRelation\r\n" +
                "                                                                                                                           AS PhysicalGroupRelation\r\n" +
                "                                                                                                    WHERE           (PhysicalGroupId = @PhysicalGroupId)\r\n" +
                "                                                                                                    UNION ALL\r\n" +
                "                                                                                                    SELECT          PhysicalGroupRelation.PhysicalGroupId,\r\n" +
                "                                                                                                                           PhysicalGroupRelation.TargetId\r\n" +
                "                                                                                                    FROM            TBL_PhysicalGroupRelation\r\n" +
                "                                                                                                                           AS PhysicalGroupRelation\r\n" +
                "                                                                                                                           INNER JOIN\r\n" +
                "                                                                                                                          PhysicalGroupEntries AS\r\n" +
                "                                                                                                                           Child ON \r\n" +
                "                                                                                                                          PhysicalGroupRelation.PhysicalGroupId\r\n" +
                "                                                                                                                           = Child.TargetId)\r\n" +
                "    SELECT DISTINCT \r\n" +
                "                            PG.Identifier, PG.Uuid, PG.Name, PG.Type, PG.SerialNo, PG.Capacity, \r\n" +
                "                            PG.Description, PG.ManagedStatus, PG.SubstanceFlag, \r\n" +
                "                            PG.NodeType, PG.NodeCapability, PG.ThreadId, PG.LastUpdateDate\r\n" +
                "      FROM            TBL_PhysicalGroup AS PG INNER JOIN\r\n" +
                "                            PhysicalGroupEntries AS PhysicalGroupInfo ON \r\n" +
                "                            PG.Identifier = PhysicalGroupInfo.PhysicalGroupId";
            this._commandCollection[8].CommandType = global::System.Data.CommandType.Text;
            // An empty source column means this value is never taken from a DataRow and has to be
            // set directly before execution.
            this._commandCollection[8].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PhysicalGroupId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[9] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[9].Connection = this.Connection;
            // Slot 9 runs the same downward walk as slot 8 but returns only the distinct
            // identifiers of the parent-side groups, sorted. Like slot 8, it leaves out leaf
            // groups that have no relation rows of their own.
            this._commandCollection[9].CommandText = "WITH PhysicalGroupEntries(PhysicalGroupId, TargetId) AS \r\n" +
                "(SELECT PhysicalGroupId, TargetId FROM TBL_PhysicalGroupRelation AS PhysicalGroupRelation\r\n" +
                "WHERE (PhysicalGroupId = @PhysicalGroupId) \r\nUNION ALL\r\n" +
                "SELECT PhysicalGroupRelation.PhysicalGroupId, PhysicalGroupRelation.TargetId\r\n" +
                "FROM TBL_PhysicalGroupRelation AS PhysicalGroupRelation\r\n" +
                "INNER JOIN PhysicalGroupEntries AS Child ON \r\n" +
                "PhysicalGroupRelation.PhysicalGroupId = Child.TargetId)\r\n" +
                "SELECT DISTINCT PG.Identifier\r\n" +
                "FROM TBL_PhysicalGroup AS PG INNER JOIN\r\n" +
                "PhysicalGroupEntries AS PhysicalGroupInfo ON \r\n" +
                "PG.Identifier = PhysicalGroupInfo.PhysicalGroupId\r\n" +
                "ORDER BY PG.Identifier";
            this._commandCollection[9].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[9].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PhysicalGroupId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // From here on, each slot is addressed by a QueryIndex_ constant instead of a literal.
            // If two constants shared a value, or one fell in 0 through 9, the later assignment
            // would silently replace an earlier command.
            this._commandCollection[QueryIndex_GetDataByPhysicalGroupId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByPhysicalGroupId].Connection = this.Connection;
            // Returns the direct children of @Identifier. Relation rows whose PhysicalGroupId
            // matches supply TargetId values, and the inner join keeps only targets that exist in
            // TBL_PhysicalGroup, so links to other kinds of element, such as virtual network
            // scopes, drop out.
            this._commandCollection[QueryIndex_GetDataByPhysicalGroupId].CommandText = "SELECT TBL_PhysicalGroup.Capacity, TBL_PhysicalGroup.Description, TBL_PhysicalGro" +
                "up.Identifier, TBL_PhysicalGroup.LastUpdateDate, TBL_PhysicalGroup.ManagedStatus" +
                ", TBL_PhysicalGroup.Name, TBL_PhysicalGroup.NodeCapability, TBL_PhysicalGroup.No" +
                "deType, TBL_PhysicalGroup.SerialNo, TBL_PhysicalGroup.SubstanceFlag, TBL_Physica" +
                "lGroup.ThreadId, TBL_PhysicalGroup.Type, TBL_PhysicalGroup.Uuid FROM TBL_Physica" +
                "lGroup INNER JOIN TBL_PhysicalGroupRelation ON TBL_PhysicalGroup.Identifier = TB" +
                "L_PhysicalGroupRelation.TargetId WHERE (TBL_PhysicalGroupRelation.PhysicalGroupI" +
                "d = @Identifier)";
            this._commandCollection[QueryIndex_GetDataByPhysicalGroupId].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByPhysicalGroupId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "PhysicalGroupId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByPhysicalGroupIdAndType] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByPhysicalGroupIdAndType].Connection = this.Connection;
            // Returns direct children of @PhysicalGroupId restricted to one Type. The two
            // conditions are combined with AND, so both parameters need a value, and a child of
            // another type is skipped even when linked.
            this._commandCollection[QueryIndex_GetDataByPhysicalGroupIdAndType].CommandText = "SELECT TBL_PhysicalGroup.Capacity, TBL_PhysicalGroup.Description, TBL_PhysicalGro" +
                "up.Identifier, TBL_PhysicalGroup.LastUpdateDate, TBL_PhysicalGroup.ManagedStatus" +
                ", TBL_PhysicalGroup.Name, TBL_PhysicalGroup.NodeCapability, TBL_PhysicalGroup.No" +
                "deType, TBL_PhysicalGroup.SerialNo, TBL_PhysicalGroup.SubstanceFlag, TBL_Physica" +
                "lGroup.ThreadId, TBL_PhysicalGroup.Type, TBL_PhysicalGroup.Uuid FROM TBL_Physica" +
                "lGroup INNER JOIN TBL_PhysicalGroupRelation ON TBL_PhysicalGroup.Identifier = TB" +
                "L_PhysicalGroupRelation.TargetId WHERE (TBL_PhysicalGroupRelation.PhysicalGroupI" +
                "d = @PhysicalGroupId) AND (TBL_PhysicalGroup.Type = @Type)";
            this._commandCollection[QueryIndex_GetDataByPhysicalGroupIdAndType].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByPhysicalGroupIdAndType].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PhysicalGroupId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "PhysicalGroupId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByPhysicalGroupIdAndType].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByReverse] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByReverse].Connection = this.Connection;
            // Returns a group's neighbours in both directions. The first half selects parents,
            // from relation rows where @GroupId is the TargetId, and the second half selects
            // children, from rows where it is the PhysicalGroupId. UNION rather than UNION ALL
            // drops rows identical in every column, so a group that is both parent and child of
            // @GroupId appears once.
            this._commandCollection[QueryIndex_GetDataByReverse].CommandText = "SELECT          TBL_PhysicalGroup.Identifier, TBL_PhysicalGroup.Uuid, TBL_PhysicalGroup.Name, \r\n" +
                "                      TBL_PhysicalGroup.Type, TBL_PhysicalGroup.SerialNo, \r\n" +
                "                      TBL_PhysicalGroup.Capacity, TBL_PhysicalGroup.Description, \r\n" +
                "                      TBL_PhysicalGroup.ManagedStatus, TBL_PhysicalGroup.SubstanceFlag, \r\n" +
                "                      TBL_PhysicalGroup.NodeType, TBL_PhysicalGroup.NodeCapability, \r\n" +
                "                      TBL_PhysicalGroup.ThreadId, TBL_PhysicalGroup.LastUpdateDate\r\n" +
                "FROM            TBL_PhysicalGroup INNER JOIN\r\n" +
                "                      TBL_PhysicalGroupRelation ON \r\n" +
                "                      TBL_PhysicalGroup.Identifier = TBL_PhysicalGroupRelation.PhysicalGroupId\r\n" +
                "WHERE           (TBL_PhysicalGroupRelation.TargetId = @GroupId)\r\n" +
                "UNION\r\n" +
                "SELECT          TBL_PhysicalGroup_1.Identifier, TBL_PhysicalGroup_1.Uuid, \r\n" +
                "                      TBL_PhysicalGroup_1.Name, TBL_PhysicalGroup_1.Type, \r\n" +
                "                      TBL_PhysicalGroup_1.SerialNo, TBL_PhysicalGroup_1.Capacity, \r\n" +
                "                      TBL_PhysicalGroup_1.Description, TBL_PhysicalGroup_1.ManagedStatus, \r\n" +
                "                      TBL_PhysicalGroup_1.SubstanceFlag, \r\n" +
                "                      TBL_PhysicalGroup_1.NodeType, TBL_PhysicalGroup_1.NodeCapability, \r\n" +
                "                      TBL_PhysicalGroup_1.ThreadId, TBL_PhysicalGroup_1.LastUpdateDate\r\n" +
                "FROM            TBL_PhysicalGroup AS TBL_PhysicalGroup_1 INNER JOIN\r\n" +
                "                      TBL_PhysicalGroupRelation AS TBL_PhysicalGroupRelation_1 ON \r\n" +
                "                      TBL_PhysicalGroup_1.Identifier = TBL_PhysicalGroupRelation_1.TargetId\r\n" +
                "WHERE           (TBL_PhysicalGroupRelation_1.PhysicalGroupId = @GroupId)\r\n";
            this._commandCollection[QueryIndex_GetDataByReverse].CommandType = global::System.Data.CommandType.Text;
            // The single @GroupId parameter feeds both halves of the UNION, so one value drives
            // the upward and the downward lookup together.
            this._commandCollection[QueryIndex_GetDataByReverse].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@GroupId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByReverseWithType] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByReverseWithType].Connection = this.Connection;
            // Same two-way neighbour lookup, with the Type filter repeated in each half. If only
            // one half were filtered, neighbours of other types would still come through the other
            // half.
            this._commandCollection[QueryIndex_GetDataByReverseWithType].CommandText = "SELECT          TBL_PhysicalGroup.Identifier, TBL_PhysicalGroup.Uuid, TBL_PhysicalGroup.Name, \r\n" +
                "                      TBL_PhysicalGroup.Type, TBL_PhysicalGroup.SerialNo, \r\n" +
                "                      TBL_PhysicalGroup.Capacity, TBL_PhysicalGroup.Description, \r\n" +
                "                      TBL_PhysicalGroup.ManagedStatus, TBL_PhysicalGroup.SubstanceFlag, \r\n" +
                "                      TBL_PhysicalGroup.NodeType, TBL_PhysicalGroup.NodeCapability, \r\n" +
                "                      TBL_PhysicalGroup.ThreadId, TBL_PhysicalGroup.LastUpdateDate\r\n" +
                "FROM            TBL_PhysicalGroup INNER JOIN\r\n" +
                "                      TBL_PhysicalGroupRelation ON \r\n" +
                "                      TBL_PhysicalGroup.Identifier = TBL_PhysicalGroupRelation.PhysicalGroupId\r\n" +
                "WHERE           (TBL_PhysicalGroupRelation.TargetId = @GroupId) AND \r\n" +
                "                      (TBL_PhysicalGroup.Type = @Type)\r\n" +
                "UNION\r\n" +
                "SELECT          TBL_PhysicalGroup_1.Identifier, TBL_PhysicalGroup_1.Uuid, \r\n" +
                "                      TBL_PhysicalGroup_1.Name, TBL_PhysicalGroup_1.Type, \r\n" +
                "                      TBL_PhysicalGroup_1.SerialNo, TBL_PhysicalGroup_1.Capacity, \r\n" +
                "                      TBL_PhysicalGroup_1.Description, TBL_PhysicalGroup_1.ManagedStatus, \r\n" +
                "                      TBL_PhysicalGroup_1.SubstanceFlag, \r\n" +
                "                      TBL_PhysicalGroup_1.NodeType, TBL_PhysicalGroup_1.NodeCapability, \r\n" +
                "                      TBL_PhysicalGroup_1.ThreadId, TBL_PhysicalGroup_1.LastUpdateDate\r\n" +
                "FROM            TBL_PhysicalGroup AS TBL_PhysicalGroup_1 INNER JOIN\r\n" +
                "                      TBL_PhysicalGroupRelation AS TBL_PhysicalGroupRelation_1 ON \r\n" +
                "                      TBL_PhysicalGroup_1.Identifier = TBL_PhysicalGroupRelation_1.TargetId\r\n" +
                "WHERE           (TBL_PhysicalGroupRelation_1.PhysicalGroupId = @GroupId) AND \r\n" +
                "                      (TBL_PhysicalGroup_1.Type = @Type)";
            this._commandCollection[QueryIndex_GetDataByReverseWithType].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByReverseWithType].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@GroupId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByReverseWithType].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByServerGroupIdAndType] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByServerGroupIdAndType].Connection = this.Connection;
            // Returns groups of one Type linked from the server group @ServerGroupId through
            // TBL_GroupRelation. This is a separate table from TBL_PhysicalGroupRelation, so
            // group-to-group links do not count here.
            this._commandCollection[QueryIndex_GetDataByServerGroupIdAndType].CommandText = "SELECT \r\n\tTBL_PhysicalGroup.Capacity, \r\n\tTBL_PhysicalGroup.Description, \r\n\tTBL_PhysicalGroup.Identifier, \r\n" +
                "\tTBL_PhysicalGroup.LastUpdateDate, \r\n\tTBL_PhysicalGroup.ManagedStatus, \r\n\tTBL_PhysicalGroup.Name, \r\n" +
                "\tTBL_PhysicalGroup.NodeCapability, \r\n\tTBL_PhysicalGroup.NodeType, \r\n\tTBL_PhysicalGroup.SerialNo, \r\n" +
                "\tTBL_PhysicalGroup.SubstanceFlag, \r\n\tTBL_PhysicalGroup.ThreadId, \r\n\tTBL_PhysicalGroup.Type, \r\n" +
                "\tTBL_PhysicalGroup.Uuid \r\nFROM \r\n\tTBL_PhysicalGroup INNER JOIN \r\n\tTBL_GroupRelation ON \r\n" +
                "\t\tTBL_PhysicalGroup.Identifier = TBL_GroupRelation.TargetId \r\nWHERE \r\n" +
                "\tTBL_GroupRelation.GroupId = @ServerGroupId \r\nAND\tTBL_PhysicalGroup.Type = @Type\r\n";
            this._commandCollection[QueryIndex_GetDataByServerGroupIdAndType].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByServerGroupIdAndType].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ServerGroupId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "GroupId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByServerGroupIdAndType].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataBySmartGroupPath] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataBySmartGroupPath].Connection = this.Connection;
            // Builds a slash-separated name path for every group below any group whose NodeType is
            // 6. The anchor starts at each child of such a group with path '/' plus its name at
            // HierarchyNo 1, leaving the top group's own name out. Each recursive step appends '/'
            // plus a child's name, following all relation rows with no type filter. The query
            // returns only rows with Type 6 whose path matches @GroupPath under LIKE, so the
            // caller supplies any wildcards. Example: top T → 'east' → 'rack1' gives '/east' and
            // '/east/rack1', and '/east/%' matches the second.
            this._commandCollection[QueryIndex_GetDataBySmartGroupPath].CommandText = "WITH GroupTbl (NodePath, HierarchyNo, ElementType, Identifier, Type, Name) AS \r\n( \r\n" +
                "    SELECT '/' + phy.Name AS NodePath, \r\n           1 AS HierarchyNo, \r\n           32 AS ElementType, \r\n" +
                "           phy.Identifier AS Identifier, \r\n           phy.Type AS Type, \r\n           phy.Name AS Name \r\n" +
                "    FROM TBL_PhysicalGroup AS phy INNER JOIN \r\n         TBL_PhysicalGroupRelation AS phyrel ON \r\n" +
                "             phy.Identifier = phyrel.TargetId INNER JOIN \r\n         TBL_PhysicalGroup AS phy_parent ON \r\n" +
                "             phyrel.PhysicalGroupId = phy_parent.Identifier \r\n    WHERE phy_parent.NodeType = 6 \r\n    UNION ALL \r\n" +
                "    SELECT GroupTbl.NodePath + '/' + phy.Name AS NodePath, \r\n           GroupTbl.HierarchyNo + 1 AS HierarchyNo, \r\n" +
                "           32 AS ElementType, \r\n           phy.Identifier AS Identifier, \r\n           phy.Type AS Type, \r\n" +
                "           phy.Name AS Name \r\n    FROM TBL_PhysicalGroup AS phy INNER JOIN \r\n" +
                "         TBL_PhysicalGroupRelation AS phyrel ON \r\n             phy.Identifier = phyrel.TargetId INNER JOIN \r\n" +
                "         GroupTbl ON \r\n             phyrel.PhysicalGroupId = GroupTbl.Identifier \r\n) \r\n" +
                "SELECT GroupTbl.Identifier, GroupTbl.Name, GroupTbl.NodePath \r\nFROM GroupTbl \r\n" +
                "WHERE GroupTbl.ElementType = 32 \r\nAND   GroupTbl.Type = 6  \r\nAND   GroupTbl.NodePath LIKE @GroupPath \r\n" +
                "ORDER BY GroupTbl.NodePath, GroupTbl.HierarchyNo\r\n";
            // Under SQL Server's default null-concatenation behaviour, a NULL Name makes that
            // group's path NULL. The NULL then carries down to every group below it, so none of
            // them can match the pattern.
            this._commandCollection[QueryIndex_GetDataBySmartGroupPath].CommandType = global::System.Data.CommandType.Text;
            // The path is sent as VarChar with Size 1024, so SqlClient cuts longer strings to 1024
            // characters before the LIKE runs, and the comparison sees only that prefix.
            this._commandCollection[QueryIndex_GetDataBySmartGroupPath].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@GroupPath", global::System.Data.SqlDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "NodePath", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByTargetId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByTargetId].Connection = this.Connection;
            // Returns the parents of @TargetId, one row per relation row that names it as
            // TargetId. These are the same rows as slot 7, with the alphabetical column order.
            this._commandCollection[QueryIndex_GetDataByTargetId].CommandText = "SELECT TBL_PhysicalGroup.Capacity, TBL_PhysicalGroup.Description, TBL_PhysicalGro" +
                "up.Identifier, TBL_PhysicalGroup.LastUpdateDate, TBL_PhysicalGroup.ManagedStatus" +
                ", TBL_PhysicalGroup.Name, TBL_PhysicalGroup.NodeCapability, TBL_PhysicalGroup.No" +
                "deType, TBL_PhysicalGroup.SerialNo, TBL_PhysicalGroup.SubstanceFlag, TBL_Physica" +
                "lGroup.ThreadId, TBL_PhysicalGroup.Type, TBL_PhysicalGroup.Uuid FROM TBL_Physica" +
                "lGroup INNER JOIN TBL_PhysicalGroupRelation ON TBL_PhysicalGroup.Identifier = TB" +
                "L_PhysicalGroupRelation.PhysicalGroupId WHERE (TBL_PhysicalGroupRelation.TargetI" +
                "d = @TargetId)";
            this._commandCollection[QueryIndex_GetDataByTargetId].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByTargetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@TargetId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "TargetId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByTargetIdWithType] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByTargetIdWithType].Connection = this.Connection;
            // Returns parents of @TargetId limited to one Type. Unlike the two-way reverse query,
            // it never includes children.
            this._commandCollection[QueryIndex_GetDataByTargetIdWithType].CommandText = "SELECT TBL_PhysicalGroup.Capacity, TBL_PhysicalGroup.Description, TBL_PhysicalGro" +
                "up.Identifier, TBL_PhysicalGroup.LastUpdateDate, TBL_PhysicalGroup.ManagedStatus" +
                ", TBL_PhysicalGroup.Name, TBL_PhysicalGroup.NodeCapability, TBL_PhysicalGroup.No" +
                "deType, TBL_PhysicalGroup.SerialNo, TBL_PhysicalGroup.SubstanceFlag, TBL_Physica" +
                "lGroup.ThreadId, TBL_PhysicalGroup.Type, TBL_PhysicalGroup.Uuid FROM TBL_Physica" +
                "lGroup INNER JOIN TBL_PhysicalGroupRelation ON TBL_PhysicalGroup.Identifier = TB" +
                "L_PhysicalGroupRelation.PhysicalGroupId WHERE (TBL_PhysicalGroupRelation.TargetI" +
                "d = @TargetId) AND (TBL_PhysicalGroup.Type = @Type)";
            this._commandCollection[QueryIndex_GetDataByTargetIdWithType].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByTargetIdWithType].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@TargetId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "TargetId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByTargetIdWithType].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByTopId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByTopId].Connection = this.Connection;
            // Returns the top-level groups. The correlated subquery yields the outer row's own
            // Identifier whenever any TBL_PhysicalGroupRelation row names it as TargetId, so NOT
            // IN excludes every group that is a child of another. Manager and server-group
            // relation tables are not consulted, so a group attached only that way still counts as
            // top-level. An empty relation table makes every group top-level.
            this._commandCollection[QueryIndex_GetDataByTopId].CommandText = "SELECT Capacity, Description, Identifier, LastUpdateDate, ManagedStatus, Name, No" +
                "deCapability, NodeType, SerialNo, SubstanceFlag, ThreadId, Type, Uuid FROM TBL_" +
                "PhysicalGroup WHERE (Identifier NOT IN (SELECT TBL_PhysicalGroup.Identifier FROM" +
                " TBL_PhysicalGroupRelation AS PhysicalGroupRelation WHERE (TBL_PhysicalGroup.Ide" +
                "ntifier = TargetId)))";
            // No parameters are added because this statement takes none.
            this._commandCollection[QueryIndex_GetDataByTopId].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByType] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByType].Connection = this.Connection;
            // Returns every group whose Type equals @Type. The integer is passed through
            // unchanged, so an unused value just gives an empty result.
            this._commandCollection[QueryIndex_GetDataByType].CommandText = "SELECT Capacity, Description, Identifier, LastUpdateDate, ManagedStatus, Name, No" +
                "deCapability, NodeType, SerialNo, SubstanceFlag, ThreadId, Type, Uuid FROM TBL_" +
                "PhysicalGroup WHERE (Type = @Type)";
            this._commandCollection[QueryIndex_GetDataByType].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByType].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetDataByVirtualNetworkScope] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByVirtualNetworkScope].Connection = this.Connection;
            // Returns the groups that list the virtual network scope @Identifier as a TargetId in
            // TBL_PhysicalGroupRelation. The join starts from TBL_VirtualNetworkScope, so nothing
            // comes back unless that scope row exists, even when relation rows name the
            // identifier.
            this._commandCollection[QueryIndex_GetDataByVirtualNetworkScope].CommandText = "SELECT TBL_PhysicalGroup.Identifier,\r\n       TBL_PhysicalGroup.Uuid,\r\n\t   TBL_PhysicalGroup.Name,\r\n" +
                "\t   TBL_PhysicalGroup.Type,\r\n\t   TBL_PhysicalGroup.SerialNo,\r\n\t   TBL_PhysicalGroup.Capacity,\r\n" +
                "\t   TBL_PhysicalGroup.Description,\r\n\t   TBL_PhysicalGroup.ManagedStatus,\r\n\t   TBL_PhysicalGroup.SubstanceFlag,\r\n" +
                "\t   TBL_PhysicalGroup.NodeType,\r\n\t   TBL_PhysicalGroup.NodeCapability,\r\n\t   TBL_PhysicalGroup.ThreadId,\r\n" +
                "\t   TBL_PhysicalGroup.LastUpdateDate\r\n" +
                "FROM   TBL_VirtualNetworkScope JOIN TBL_PhysicalGroupRelation ON\r\n" +
                "       TBL_VirtualNetworkScope.Identifier = TBL_PhysicalGroupRelation.TargetId INNER JOIN\r\n" +
                "\t   TBL_PhysicalGroup ON\r\n\t   TBL_PhysicalGroupRelation.PhysicalGroupId = TBL_PhysicalGroup.Identifier\r\n" +
                "WHERE\r\n       TBL_VirtualNetworkScope.Identifier = @Identifier";
            this._commandCollection[QueryIndex_GetDataByVirtualNetworkScope].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByVirtualNetworkScope].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetNameByPhysicalGroupType] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetNameByPhysicalGroupType].Connection = this.Connection;
            // Returns the names of groups of Type @smartGroup that are children of a group of Type
            // @viewType, where parent and child must both have ManagedStatus @managed. The derived
            // table wk gathers the TargetId of every relation row leaving a qualifying parent, and
            // the outer query keeps the matching children sorted by name. A child under two
            // qualifying parents is listed twice.
            this._commandCollection[QueryIndex_GetNameByPhysicalGroupType].CommandText = "SELECT\r\n   pg.Name\r\nFROM TBL_PhysicalGroup AS pg INNER JOIN\r\n        (\r\n            SELECT\r\n" +
                "                pgr.TargetId \r\n            FROM TBL_PhysicalGroup AS pg INNER JOIN\r\n" +
                "                 TBL_PhysicalGroupRelation AS pgr\r\n              ON pg.Type = @viewType\r\n" +
                "             AND pg.ManagedStatus = @managed\r\n             AND pg.Identifier = pgr.PhysicalGroupId\r\n" +
                "         ) AS wk\r\n  ON pg.Identifier = wk.TargetId\r\nWHERE  pg.Type = @smartGroup\r\n" +
                "AND    pg.ManagedStatus = @managed\r\nORDER BY pg.Name";
            this._commandCollection[QueryIndex_GetNameByPhysicalGroupType].CommandType = global::System.Data.CommandType.Text;
            // @managed is declared once but used in both the inner and the outer filter, so one
            // value constrains parent and child alike.
            this._commandCollection[QueryIndex_GetNameByPhysicalGroupType].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@smartGroup", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetNameByPhysicalGroupType].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@managed", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ManagedStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetNameByPhysicalGroupType].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@viewType", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_InsertAndGetId].Connection = this.Connection;
            // Inserts one group and returns its new Identifier through OUTPUT Inserted.Identifier.
            // The command must therefore run through ExecuteScalar or a reader to see the key,
            // because ExecuteNonQuery would insert the row and discard the value. Identifier is
            // absent from the column list, so its value comes from the table's own definition.
            this._commandCollection[QueryIndex_InsertAndGetId].CommandText = "INSERT INTO [TBL_PhysicalGroup] ([Uuid], [Name], [Type], [SerialNo], [Capacity]," +
                " [Description], [ManagedStatus], [SubstanceFlag], [NodeType], [NodeCapability], " +
                "[ThreadId], [LastUpdateDate]) \r\nOUTPUT Inserted.Identifier \r\nVALUES (@Uuid, @Name" +
                ", @Type, @SerialNo, @Capacity, @Description, @ManagedStatus, @SubstanceFlag, @No" +
                "deType, @NodeCapability, @ThreadId, @LastUpdateDate)";
            this._commandCollection[QueryIndex_InsertAndGetId].CommandType = global::System.Data.CommandType.Text;
            // Each column except Identifier has a matching parameter, and each needs a value, with
            // DBNull.Value for SQL NULL. A parameter whose Value is left null counts as not
            // supplied, and the statement fails.
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Uuid", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "Uuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Size 2147483647 is int.MaxValue, the max-length setting for NVarChar, so string
            // values are sent whole rather than truncated.
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Name", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SerialNo", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "SerialNo", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Capacity", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Capacity", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Description", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Description", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ManagedStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ManagedStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // SubstanceFlag is sent as Bit, so a .NET bool maps directly to 0 or 1.
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SubstanceFlag", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "SubstanceFlag", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@NodeType", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "NodeType", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@NodeCapability", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "NodeCapability", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ThreadId", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "ThreadId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // This is SQL Server's datetime type, whose range begins well after DateTime.MinValue.
            // An unset DateTime field fails with an overflow error instead of being stored.
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@LastUpdateDate", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "LastUpdateDate", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_ScalarByPhysicalGroupTypeAndName] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_ScalarByPhysicalGroupTypeAndName].Connection = this.Connection;
            // Counts children named @Name with status @managed that sit under any parent of Type
            // @Type. It counts join rows, not distinct children, so a child under two such parents
            // adds 2. A result of 0 means no such name exists under any parent of that type.
            this._commandCollection[QueryIndex_ScalarByPhysicalGroupTypeAndName].CommandText = "SELECT COUNT(*)\r\nFROM TBL_PhysicalGroup INNER JOIN\r\n     TBL_PhysicalGroupRelation ON\r\n" +
                "         TBL_PhysicalGroup.Identifier =\r\nTBL_PhysicalGroupRelation.PhysicalGroupId INNER JOIN\r\n" +
                "     TBL_PhysicalGroup AS TBL_PhysicalGroup_1 ON\r\n         TBL_PhysicalGroupRelation.TargetId =\r\n" +
                "TBL_PhysicalGroup_1.Identifier\r\nWHERE TBL_PhysicalGroup.Type = @Type\r\n" +
                "AND   TBL_PhysicalGroup_1.Name = @Name\r\nAND   TBL_PhysicalGroup_1.ManagedStatus = @managed";
            this._commandCollection[QueryIndex_ScalarByPhysicalGroupTypeAndName].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_ScalarByPhysicalGroupTypeAndName].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_ScalarByPhysicalGroupTypeAndName].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Name", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_ScalarByPhysicalGroupTypeAndName].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@managed", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ManagedStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_ScalarGroupIdByPath] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_ScalarGroupIdByPath].Connection = this.Connection;
            // Uses the same path-building CTE as the smart-group path query but returns only the
            // Identifier whose path equals @groupPath exactly, with no Type filter. Run as a
            // scalar, it yields the first row. When two groups share a path, such as two
            // same-named children of one parent, both rows have equal path and level, so the ORDER
            // BY leaves their order open. No match gives null from ExecuteScalar.
            this._commandCollection[QueryIndex_ScalarGroupIdByPath].CommandText = "WITH GroupTbl (NodePath, HierarchyNo, ElementType, Identifier, Type, Name) AS \r\n( \r\n" +
                "    SELECT '/' + phy.Name AS NodePath, \r\n           1 AS HierarchyNo, 32 AS ElementType, \r\n" +
                "           phy.Identifier, phy.Type, phy.Name \r\n    FROM TBL_PhysicalGroup AS phy INNER JOIN \r\n" +
                "         TBL_PhysicalGroupRelation AS phyrel ON \r\n             phy.Identifier = phyrel.TargetId INNER JOIN \r\n" +
                "         TBL_PhysicalGroup AS phy_parent ON \r\n             phyrel.PhysicalGroupId = phy_parent.Identifier \r\n" +
                "    WHERE phy_parent.NodeType = 6 \r\n\r\n    UNION ALL \r\n\r\n" +
                "    SELECT GroupTbl.NodePath + '/' + phy.Name AS NodePath, \r\n" +
                "           GroupTbl.HierarchyNo + 1 AS HierarchyNo, 32 AS ElementType, \r\n" +
                "           phy.Identifier, phy.Type, phy.Name \r\n    FROM TBL_PhysicalGroup AS phy INNER JOIN \r\n" +
                "         TBL_PhysicalGroupRelation AS phyrel ON \r\n             phy.Identifier = phyrel.TargetId INNER JOIN \r\n" +
                "         GroupTbl ON \r\n             phyrel.PhysicalGroupId = GroupTbl.Identifier \r\n) \r\n" +
                "SELECT GroupTbl.Identifier\r\nFROM GroupTbl \r\nWHERE GroupTbl.NodePath = @groupPath\r\n" +
                "ORDER BY GroupTbl.NodePath, GroupTbl.HierarchyNo\r\n";
            this._commandCollection[QueryIndex_ScalarGroupIdByPath].CommandType = global::System.Data.CommandType.Text;
            // The path is compared with = rather than LIKE, so '%' and '_' in @groupPath are
            // literal characters. The same 1024-character truncation applies.
            this._commandCollection[QueryIndex_ScalarGroupIdByPath].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@groupPath", global::System.Data.SqlDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "NodePath", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_ScalarGroupTypeForSmartGroup] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_ScalarGroupTypeForSmartGroup].Connection = this.Connection;
            // Classifies @Identifier by probing several tables. Each UNION ALL branch emits a
            // constant code when its condition holds, and TOP 1 with ascending ORDER BY returns
            // the smallest code that applies. Example: a physical group with NodeType 6 and Type 3
            // matches the branches for 1 and 8, so 1 is returned. A server-group identifier yields
            // 5, and a manager yields 7. A group of Type 2 or 5 with another NodeType yields 4,
            // and Type 6 with another NodeType yields 99999. An identifier found nowhere gives no
            // row, so ExecuteScalar returns null.
            this._commandCollection[QueryIndex_ScalarGroupTypeForSmartGroup].CommandText = "SELECT TOP 1 wk1.GroupType\r\nFROM(\r\n\tSELECT 1 AS GroupType\r\n\tFROM TBL_PhysicalGroup as phygrp \r\n" +
                "\tWHERE phygrp.Identifier = @Identifier \r\n\tAND   phygrp.NodeType = 6\r\n\tUNION ALL\r\n" +
                "\tSELECT 4 AS GroupType\r\n\tFROM TBL_PhysicalGroup as phygrp \r\n\tWHERE phygrp.Identifier = @Identifier \r\n" +
                "\tAND   ( phygrp.Type = 2 \r\n\tOR      phygrp.Type = 5 ) \r\n\tAND   phygrp.NodeType != 6\r\n\tUNION ALL\r\n" +
                "\tSELECT 5 AS GroupType\r\n\tFROM TBL_ServerGroup as svrgrp \r\n\tWHERE svrgrp.Identifier = @Identifier \r\n\tUNION ALL\r\n" +
                "\tSELECT 6 AS GroupType\r\n\tFROM TBL_ServerGroup as svrgrp \r\n\tWHERE svrgrp.Identifier = @Identifier \r\n\tUNION ALL\r\n" +
                "\tSELECT 7 AS GroupType\r\n\tFROM TBL_Manager as mgr \r\n\tWHERE mgr.Identifier = @Identifier \r\n\tUNION ALL\r\n" +
                "\tSELECT 8 AS GroupType\r\n\tFROM TBL_PhysicalGroup as phygrp \r\n\tWHERE phygrp.Identifier = @Identifier \r\n" +
                "\tAND   phygrp.Type = 3 \r\n\tUNION ALL\r\n" +
                "\tSELECT 99999 AS GroupType\r\n\tFROM TBL_PhysicalGroup as phygrp \r\n\tWHERE phygrp.Identifier = @Identifier \r\n" +
                "\tAND   phygrp.Type = 6 \r\n) wk1\r\nORDER BY wk1.GroupType\r\n";
            this._commandCollection[QueryIndex_ScalarGroupTypeForSmartGroup].CommandType = global::System.Data.CommandType.Text;
            // One @Identifier parameter is read by every branch, so a single value is probed
            // against physical groups, server groups and managers alike.
            this._commandCollection[QueryIndex_ScalarGroupTypeForSmartGroup].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_ScalarParentGroupId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_ScalarParentGroupId].Connection = this.Connection;
            // Returns one parent of @Identifier drawn from three link tables:
            // TBL_PhysicalGroupRelation, TBL_GroupRelation and TBL_ManagerRelation. UNION removes
            // repeated ids, and TOP 1 with ORDER BY ParentId picks the lowest id in SQL Server's
            // uniqueidentifier sort order rather than any preferred kind of parent. A group with
            // both a group parent and a manager therefore gets whichever id sorts first. No
            // parent, or no TBL_PhysicalGroup row for @Identifier, gives null from ExecuteScalar.
            this._commandCollection[QueryIndex_ScalarParentGroupId].CommandText = "SELECT TOP 1 wk1.ParentId\r\nFROM(\r\n\tSELECT phygrprel.PhysicalGroupId AS ParentId \r\n" +
                "\tFROM TBL_PhysicalGroup AS phygrp INNER JOIN \r\n         TBL_PhysicalGroupRelation AS phygrprel ON \r\n" +
                "             phygrp.Identifier = phygrprel.TargetId \r\n\tWHERE phygrp.Identifier = @Identifier \r\n\tUNION\r\n" +
                "\tSELECT grprel.GroupId AS ParentId\r\n\tFROM TBL_PhysicalGroup AS phygrp INNER JOIN \r\n" +
                "         TBL_GroupRelation AS grprel ON \r\n             phygrp.Identifier = grprel.TargetId \r\n" +
                "\tWHERE phygrp.Identifier = @Identifier \r\n\tUNION\r\n" +
                "\tSELECT mgrrel.ManagerId AS ParentId\r\n\tFROM TBL_PhysicalGroup AS phygrp INNER JOIN \r\n" +
                "         TBL_ManagerRelation AS mgrrel ON \r\n             phygrp.Identifier = mgrrel.TargetId \r\n" +
                "\tWHERE phygrp.Identifier = @Identifier \r\n) wk1\r\nORDER BY wk1.ParentId\r\n";
            this._commandCollection[QueryIndex_ScalarParentGroupId].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_ScalarParentGroupId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_ScalarSameNameCountInParent] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_ScalarSameNameCountInParent].Connection = this.Connection;
            // Counts the children of parent @identifier named @name, leaving out the row whose
            // Identifier is @selfId, so a rename check ignores the group being renamed. Example:
            // parent P with children A and B both named 'x' and @selfId = A gives 1. A DBNull
            // @selfId makes the != test unknown for every row, so the count is 0. An identifier
            // that matches no child counts all of them. Whether names match regardless of case
            // depends on the column collation.
            this._commandCollection[QueryIndex_ScalarSameNameCountInParent].CommandText = "SELECT COUNT(*) AS Count\r\nFROM TBL_PhysicalGroupRelation AS pgr INNER JOIN\r\n" +
                "     TBL_PhysicalGroup AS children ON\r\n     pgr.TargetId = children.Identifier\r\n" +
                "WHERE pgr.PhysicalGroupId = @identifier\r\nAND   children.Name = @name\r\n" +
                "AND   children.Identifier != @selfId \r\n";
            this._commandCollection[QueryIndex_ScalarSameNameCountInParent].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_ScalarSameNameCountInParent].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@identifier", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "PhysicalGroupId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_ScalarSameNameCountInParent].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@name", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // @selfId maps to source column Identifier and @identifier to PhysicalGroupId. Despite
            // the similar names, the first is the child to exclude and the second is the parent to
            // search under.
            this._commandCollection[QueryIndex_ScalarSameNameCountInParent].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@selfId", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_UpdateById].Connection = this.Connection;
            // Overwrites every non-key column of the row whose Identifier matches, so each
            // parameter must carry the full desired value. An unset parameter fails the call, and
            // a stale value reverts that column. The WHERE clause tests only Identifier:
            // LastUpdateDate is written, not compared, and an unknown Identifier updates zero rows
            // without error.
            this._commandCollection[QueryIndex_UpdateById].CommandText = "UPDATE         TBL_PhysicalGroup\r\n" +
                "SET                Uuid = @Uuid, Name = @Name, Type = @Type, SerialNo = @SerialNo, \r\n" +
                "                      Capacity = @Capacity, Description = @Description, \r\n" +
                "                      ManagedStatus = @ManagedStatus, SubstanceFlag = @SubstanceFlag, \r\n" +
                "                      NodeType = @NodeType, NodeCapability = @NodeCapability, \r\n" +
                "                      ThreadId = @ThreadId, LastUpdateDate = @LastUpdateDate\r\n" +
                "WHERE           (Identifier = @Identifier)";
            this._commandCollection[QueryIndex_UpdateById].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Uuid", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "Uuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Name", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SerialNo", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "SerialNo", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Capacity", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Capacity", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Description", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Description", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ManagedStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ManagedStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SubstanceFlag", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "SubstanceFlag", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@NodeType", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "NodeType", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@NodeCapability", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "NodeCapability", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ThreadId", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "ThreadId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@LastUpdateDate", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "LastUpdateDate", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // As with the delete command, the key uses the Original row version when a DataAdapter
            // drives the command, so editing Identifier in a DataRow does not redirect the update.
            // The new key value is never written, because Identifier is absent from the SET list.
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, QueryIndex_GetDataByTargetId, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
        }
    }
}
