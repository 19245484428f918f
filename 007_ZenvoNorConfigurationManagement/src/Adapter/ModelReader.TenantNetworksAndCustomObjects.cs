/*
 * Turns the current row of a SqlDataReader into a new model object, with one static factory method
 * per model type in this part of the partial ModelReader class. Every factory runs the same
 * sequence: create the model, call SetIgnoreDiff(true), and copy each named column that is not
 * NULL through a typed getter, converting to an enum, an IPAddress or a UTC-kind DateTime where
 * the property needs it. It then hands the model to epDao.Enumerate when epDao is not null, calls
 * SetIgnoreDiff(false) and returns. The methods share no state between calls. They only read the
 * row the reader is already positioned on, and never call Read or close it, so the caller owns
 * iteration and disposal.
 */
using System;
using ExtendedParameter = ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter;
using ZenvoNor.Model;
using System.Data.SqlClient;
using System.Data;


namespace ZenvoNor.ConfigurationManagement.Adapter
{
    /// <summary>
    /// モデルリーダ
    /// </summary>
    internal partial class ModelReader
    {
        /// <summary>
        /// VirtualTenantNetworkSettingリーダ
        /// </summary>
        /// <param name="reader">リーダ</param>
        /// <param name="epDao">拡張パラメータDAOオブジェクト</param>
        /// <returns>VirtualTenantNetworkSettingオブジェクト</returns>
        internal static VirtualTenantNetworkSetting VirtualTenantNetworkSetting(SqlDataReader reader, ExtendedParameter epDao)
        {
            // A fresh instance is built on every call, so the returned object is never the one
            // handed out for an earlier row and the caller owns it outright.
            VirtualTenantNetworkSetting model = new VirtualTenantNetworkSetting();
            // Set to true before the first property is assigned and back to false just before
            // returning. Every column assignment below, and the epDao.Enumerate call, therefore
            // run while it is true.
            model.SetIgnoreDiff(true);
            int iOrdinal = 0;
            // Columns are found by name, so the SELECT may list them in any order. Each name must
            // still be present in the result set, because SqlDataReader.GetOrdinal throws
            // IndexOutOfRangeException for an unknown name, and the whole read then fails instead
            // of leaving one property unset.
            iOrdinal = reader.GetOrdinal("Identifier");
            // A NULL column skips the assignment, so Identifier keeps whatever the constructor
            // gave it. A non-NULL value must be a uniqueidentifier, because GetGuid does not
            // convert and throws InvalidCastException on any other SQL type.
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Identifier = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("NetworkId");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.NetworkId = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("ControllerName");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // GetString returns the text exactly as stored, including the blank padding a
                // fixed-length char column adds; no trimming happens here.
                model.ControllerName = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("VirtualTenantNetworkName");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.VirtualTenantNetworkName = reader.GetString(iOrdinal);
            }
            // With a null epDao the model carries only the columns read above. Otherwise Enumerate
            // receives the model after every standard column has been set, so Identifier and the
            // other values are already in place when it runs.
            if(epDao != null)
            {
                epDao.Enumerate(model);
            }
            // Reached only when every getter above succeeded. If one throws, the exception leaves
            // the method and the half-filled model is dropped with the local variable, so no
            // caller ever sees it with the flag still on.
            model.SetIgnoreDiff(false);
            return model;
        }


        /// <summary>
        /// VirtualBridgeDefinitionリーダ
        /// </summary>
        /// <param name="reader">リーダ</param>
        /// <param name="epDao">拡張パラメータDAOオブジェクト</param>
        /// <returns>VirtualBridgeDefinitionオブジェクト</returns>
        internal static VirtualBridgeDefinition VirtualBridgeDefinition(SqlDataReader reader, ExtendedParameter epDao)
        {
            // One bridge row. VirtualTenantNetworkDefinitionId is copied as a bare Guid; nothing
            // is looked up or checked against another table here.
            VirtualBridgeDefinition model = new VirtualBridgeDefinition();
            model.SetIgnoreDiff(true);
            int iOrdinal = 0;
            iOrdinal = reader.GetOrdinal("Identifier");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Identifier = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("VirtualTenantNetworkDefinitionId");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.VirtualTenantNetworkDefinitionId = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("Name");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Name = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("MappingMode");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // Enum.ToObject wraps the stored int without checking it against the declared
                // members. A stored 7 yields (NetworkResourceMappingType)7 even if no member has
                // that value. The column must be a plain int, since GetInt32 throws
                // InvalidCastException on a smallint or tinyint column.
                model.MappingMode = (NetworkResourceMappingType)Enum.ToObject(typeof(NetworkResourceMappingType), reader.GetInt32(iOrdinal));
            }
            iOrdinal = reader.GetOrdinal("VlanId");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // VlanId is copied as any int with no range check, so a stored 5000 or -1 reaches
                // the model unchanged.
                model.VlanId = reader.GetInt32(iOrdinal);
            }
            if(epDao != null)
            {
                epDao.Enumerate(model);
            }
            // Same closing pair as every reader here: extended parameters first, then the flag is
            // cleared, so anything Enumerate assigns also happens while the flag is true.
            model.SetIgnoreDiff(false);
            return model;
        }


        /// <summary>
        /// VirtualTenantNetworkリーダ
        /// </summary>
        /// <param name="reader">リーダ</param>
        /// <param name="epDao">拡張パラメータDAOオブジェクト</param>
        /// <returns>VirtualTenantNetworkオブジェクト</returns>
        internal static VirtualTenantNetwork VirtualTenantNetwork(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Only Identifier and Name come from the row. A query that feeds this reader needs
            // just those two columns, and any extra columns in the result set are ignored.
            VirtualTenantNetwork model = new VirtualTenantNetwork();
            model.SetIgnoreDiff(true);
            int iOrdinal = 0;
            iOrdinal = reader.GetOrdinal("Identifier");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Identifier = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("Name");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Name = reader.GetString(iOrdinal);
            }
            if(epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);
            return model;
        }


        /// <summary>
        /// CustomPropertyリーダ
        /// </summary>
        /// <param name="reader">リーダ</param>
        /// <param name="epDao">拡張パラメータDAOオブジェクト</param>
        /// <returns>CustomPropertyオブジェクト</returns>
        internal static CustomProperty CustomProperty(SqlDataReader reader, ExtendedParameter epDao)
        {
            // A CustomProperty row refers to another element through the pair TargetId and
            // TargetType. Both are copied as stored, and nothing checks that the two agree.
            CustomProperty model = new CustomProperty();
            model.SetIgnoreDiff(true);
            int iOrdinal = 0;
            iOrdinal = reader.GetOrdinal("Identifier");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Identifier = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("TargetId");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.TargetId = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("TargetType");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // TargetType goes through Enum.ToObject, so an int with no ElementType member
                // still produces a value. For example, 42 becomes (ElementType)42, and comparisons
                // with named members simply fail to match.
                model.TargetType = (ElementType)Enum.ToObject(typeof(ElementType), reader.GetInt32(iOrdinal));
            }
            iOrdinal = reader.GetOrdinal("Name");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Name = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("Value");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // Value is always kept as text, whatever the Type column read next says.
                // Converting Value according to Type is not done in this reader.
                model.Value = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("Type");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // Type is fetched after Value, but each column uses its own ordinal, so the order
                // of these reads has no effect on the result.
                model.Type = (CustomPropertyType)Enum.ToObject(typeof(CustomPropertyType), reader.GetInt32(iOrdinal));
            }
            iOrdinal = reader.GetOrdinal("Description");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Description = reader.GetString(iOrdinal);
            }
            if(epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);
            return model;
        }


        /// <summary>
        /// DependencySettingリーダ
        /// </summary>
        /// <param name="reader">リーダ</param>
        /// <param name="epDao">拡張パラメータDAOオブジェクト</param>
        /// <returns>DependencySettingオブジェクト</returns>
        internal static DependencySetting DependencySetting(SqlDataReader reader, ExtendedParameter epDao)
        {
            // All three flags below use the DependencyOperationType enum rather than bool, so each
            // column must hold an int; a bit column makes GetInt32 throw InvalidCastException.
            DependencySetting model = new DependencySetting();
            model.SetIgnoreDiff(true);
            int iOrdinal = 0;
            iOrdinal = reader.GetOrdinal("Identifier");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Identifier = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("Name");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Name = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("Enabled");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // Worked case: Enabled=1, AutoDependency=NULL, WeakDependency=0 gives
                // Enabled=(DependencyOperationType)1. AutoDependency keeps its constructor value
                // and WeakDependency becomes (DependencyOperationType)0. Each flag is tested for
                // NULL on its own, so one missing value does not affect the others.
                model.Enabled = (DependencyOperationType)Enum.ToObject(typeof(DependencyOperationType), reader.GetInt32(iOrdinal));
            }
            iOrdinal = reader.GetOrdinal("AutoDependency");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.AutoDependency = (DependencyOperationType)Enum.ToObject(typeof(DependencyOperationType), reader.GetInt32(iOrdinal));
            }
            iOrdinal = reader.GetOrdinal("WeakDependency");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.WeakDependency = (DependencyOperationType)Enum.ToObject(typeof(DependencyOperationType), reader.GetInt32(iOrdinal));
            }
            if(epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);
            return model;
        }


        /// <summary>
        /// LogicalDeviceInfoリーダ
        /// </summary>
        /// <param name="reader">リーダ</param>
        /// <param name="epDao">拡張パラメータDAOオブジェクト</param>
        /// <returns>LogicalDeviceInfoオブジェクト</returns>
        internal static LogicalDeviceInfo LogicalDeviceInfo(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Three columns only: Identifier, ParentId and Name. A NULL ParentId skips the
            // assignment entirely rather than writing any placeholder Guid.
            LogicalDeviceInfo model = new LogicalDeviceInfo();
            model.SetIgnoreDiff(true);
            int iOrdinal = 0;
            iOrdinal = reader.GetOrdinal("Identifier");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Identifier = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("ParentId");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.ParentId = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("Name");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Name = reader.GetString(iOrdinal);
            }
            if(epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);
            return model;
        }


        /// <summary>
        /// DeployFilePermissionリーダ
        /// </summary>
        /// <param name="reader">リーダ</param>
        /// <param name="epDao">拡張パラメータDAOオブジェクト</param>
        /// <returns>DeployFilePermissionオブジェクト</returns>
        internal static DeployFilePermission DeployFilePermission(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Eleven columns feed this model: three Guids, three enums, two strings and three
            // ints. Each must have the exact SQL type its getter expects, because the typed
            // SqlDataReader getters do not convert between types.
            DeployFilePermission model = new DeployFilePermission();
            model.SetIgnoreDiff(true);
            int iOrdinal = 0;
            iOrdinal = reader.GetOrdinal("Identifier");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Identifier = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("ScenarioImageId");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // ScenarioImageId and TargetId are both copied as raw Guids; neither is resolved
                // against another record here.
                model.ScenarioImageId = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("TargetId");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.TargetId = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("ScenarioPoint");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // ScenarioPoint is cast from int through Enum.ToObject, so undefined numbers pass
                // through as unnamed enum values instead of raising an error.
                model.ScenarioPoint = (ScenarioPoint)Enum.ToObject(typeof(ScenarioPoint), reader.GetInt32(iOrdinal));
            }
            iOrdinal = reader.GetOrdinal("Priority");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // Priority is copied as a plain int; no sorting or validation by it happens in
                // this reader.
                model.Priority = reader.GetInt32(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("DeployPath");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // DeployPath is kept as the stored text. No path normalization, separator change
                // or existence check is applied.
                model.DeployPath = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("OperationType");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.OperationType = (DeployFileType)Enum.ToObject(typeof(DeployFileType), reader.GetInt32(iOrdinal));
            }
            iOrdinal = reader.GetOrdinal("OperatingSystemType");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // The two enum columns are read independently; nothing here checks that
                // OperationType fits the given OperatingSystemType.
                model.OperatingSystemType = (OperatingSystemType)Enum.ToObject(typeof(OperatingSystemType), reader.GetInt32(iOrdinal));
            }
            iOrdinal = reader.GetOrdinal("UserName");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.UserName = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("FilePermission");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // FilePermission and DirectoryPermission are copied as the stored int with no
                // masking or reformatting, so the model holds exactly the number in the column.
                model.FilePermission = reader.GetInt32(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("DirectoryPermission");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.DirectoryPermission = reader.GetInt32(iOrdinal);
            }
            if(epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);
            return model;
        }


        /// <summary>
        /// RouterDefinitionリーダ
        /// </summary>
        /// <param name="reader">リーダ</param>
        /// <param name="epDao">拡張パラメータDAOオブジェクト</param>
        /// <returns>RouterDefinitionオブジェクト</returns>
        internal static RouterDefinition RouterDefinition(SqlDataReader reader, ExtendedParameter epDao)
        {
            // RouterDefinition adds one parsed address, DefaultGateway, to the Identifier,
            // ParentId and Name shape used by several readers here.
            RouterDefinition model = new RouterDefinition();
            model.SetIgnoreDiff(true);
            int iOrdinal = 0;
            iOrdinal = reader.GetOrdinal("Identifier");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Identifier = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("ParentId");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.ParentId = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("Name");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Name = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("DefaultGateway");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.DefaultGateway = System.Net.IPAddress.Parse(reader.GetString(iOrdinal));
            }
            if(epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);
            return model;
        }


        /// <summary>
        /// RoutingDefinitionリーダ
        /// </summary>
        /// <param name="reader">リーダ</param>
        /// <param name="epDao">拡張パラメータDAOオブジェクト</param>
        /// <returns>RoutingDefinitionオブジェクト</returns>
        internal static RoutingDefinition RoutingDefinition(SqlDataReader reader, ExtendedParameter epDao)
        {
            // RoutingDefinition is the reader here that parses the most addresses: four separate
            // IPAddress columns plus an int Metric.
            RoutingDefinition model = new RoutingDefinition();
            model.SetIgnoreDiff(true);
            int iOrdinal = 0;
            iOrdinal = reader.GetOrdinal("Identifier");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Identifier = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("ParentId");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.ParentId = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("SourceAddress");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // The addresses are parsed in sequence. If DestinationAddress holds bad text,
                // SourceAddress has already been assigned, but the exception leaves the method and
                // that partly filled model is discarded.
                model.SourceAddress = System.Net.IPAddress.Parse(reader.GetString(iOrdinal));
            }
            iOrdinal = reader.GetOrdinal("DestinationAddress");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.DestinationAddress = System.Net.IPAddress.Parse(reader.GetString(iOrdinal));
            }
            iOrdinal = reader.GetOrdinal("Netmask");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // Netmask is parsed like any other address, for example 255.255.255.0. It is not
                // checked for being a contiguous mask, nor for belonging to the same address
                // family as DestinationAddress.
                model.Netmask = System.Net.IPAddress.Parse(reader.GetString(iOrdinal));
            }
            iOrdinal = reader.GetOrdinal("NextHopAddress");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.NextHopAddress = System.Net.IPAddress.Parse(reader.GetString(iOrdinal));
            }
            iOrdinal = reader.GetOrdinal("Metric");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // Metric is copied as stored; nothing in this method compares or orders routes by
                // it.
                model.Metric = reader.GetInt32(iOrdinal);
            }
            if(epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);
            return model;
        }


        /// <summary>
        /// VirtualNetworkScopeリーダ
        /// </summary>
        /// <param name="reader">リーダ</param>
        /// <param name="epDao">拡張パラメータDAOオブジェクト</param>
        /// <returns>VirtualNetworkScopeオブジェクト</returns>
        internal static VirtualNetworkScope VirtualNetworkScope(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Identifier, Name and Description only. A NULL Description skips the assignment
            // instead of turning it into an empty string.
            VirtualNetworkScope model = new VirtualNetworkScope();
            model.SetIgnoreDiff(true);
            int iOrdinal = 0;
            iOrdinal = reader.GetOrdinal("Identifier");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Identifier = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("Name");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Name = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("Description");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Description = reader.GetString(iOrdinal);
            }
            if(epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);
            return model;
        }


        /// <summary>
        /// OverlayVlanSettingリーダ
        /// </summary>
        /// <param name="reader">リーダ</param>
        /// <param name="epDao">拡張パラメータDAOオブジェクト</param>
        /// <returns>OverlayVlanSettingオブジェクト</returns>
        internal static OverlayVlanSetting OverlayVlanSetting(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Mixes four column kinds that each need their own getter: Guids, strings, an enum, a
            // 64-bit integer and a parsed address.
            OverlayVlanSetting model = new OverlayVlanSetting();
            model.SetIgnoreDiff(true);
            int iOrdinal = 0;
            iOrdinal = reader.GetOrdinal("Identifier");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Identifier = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("TargetId");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.TargetId = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("Name");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Name = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("Type");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // Type is converted through Enum.ToObject into OverlayVlanType; undefined numbers
                // are kept rather than rejected.
                model.Type = (OverlayVlanType)Enum.ToObject(typeof(OverlayVlanType), reader.GetInt32(iOrdinal));
            }
            iOrdinal = reader.GetOrdinal("Description");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Description = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("ExtendId");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // ExtendId is read with GetInt64, so the column must be bigint. An int column
                // makes GetInt64 throw InvalidCastException, because SqlDataReader does not widen
                // between integer types.
                model.ExtendId = reader.GetInt64(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("MulticastAddress");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.MulticastAddress = System.Net.IPAddress.Parse(reader.GetString(iOrdinal));
            }
            if(epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);
            return model;
        }


        /// <summary>
        /// OsServiceSettingリーダ
        /// </summary>
        /// <param name="reader">リーダ</param>
        /// <param name="epDao">拡張パラメータDAOオブジェクト</param>
        /// <returns>OsServiceSettingオブジェクト</returns>
        internal static OsServiceSetting OsServiceSetting(SqlDataReader reader, ExtendedParameter epDao)
        {
            // MachineId is copied as a Guid with no lookup; the model just carries the reference.
            OsServiceSetting model = new OsServiceSetting();
            model.SetIgnoreDiff(true);
            int iOrdinal = 0;
            iOrdinal = reader.GetOrdinal("Identifier");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Identifier = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("MachineId");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.MachineId = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("Name");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Name = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("DisplayName");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.DisplayName = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("StartupType");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // StartupType is taken from an int column and wrapped as ServiceStartupType
                // without checking that a member with that value exists.
                model.StartupType = (ServiceStartupType)Enum.ToObject(typeof(ServiceStartupType), reader.GetInt32(iOrdinal));
            }
            iOrdinal = reader.GetOrdinal("WaitForStartup");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // WaitForStartup uses GetBoolean, so the column must be bit. A stored 1 becomes
                // true and 0 becomes false, while an int column throws InvalidCastException.
                model.WaitForStartup = reader.GetBoolean(iOrdinal);
            }
            if(epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);
            return model;
        }


        /// <summary>
        /// OsServiceProfileリーダ
        /// </summary>
        /// <param name="reader">リーダ</param>
        /// <param name="epDao">拡張パラメータDAOオブジェクト</param>
        /// <returns>OsServiceProfileオブジェクト</returns>
        internal static OsServiceProfile OsServiceProfile(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Same three-column shape as LogicalDeviceInfo: Identifier, ParentId and Name,
            // followed by the optional epDao step.
            OsServiceProfile model = new OsServiceProfile();
            model.SetIgnoreDiff(true);
            int iOrdinal = 0;
            iOrdinal = reader.GetOrdinal("Identifier");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Identifier = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("ParentId");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.ParentId = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("Name");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Name = reader.GetString(iOrdinal);
            }
            if(epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);
            return model;
        }


        /// <summary>
        /// AccountProfileリーダ
        /// </summary>
        /// <param name="reader">リーダ</param>
        /// <param name="epDao">拡張パラメータDAOオブジェクト</param>
        /// <returns>AccountProfileオブジェクト</returns>
        internal static AccountProfile AccountProfile(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Seven columns, combining two Guids, three strings, an enum and a bit flag.
            AccountProfile model = new AccountProfile();
            model.SetIgnoreDiff(true);
            int iOrdinal = 0;
            iOrdinal = reader.GetOrdinal("Identifier");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Identifier = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("ParentId");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.ParentId = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("Name");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Name = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("Password");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // Password is copied exactly as the column holds it; this method applies no
                // transformation of its own.
                model.Password = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("GroupNames");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // GroupNames arrives as one string and is stored as one string. Any splitting into
                // separate names is not done here.
                model.GroupNames = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("RoleType");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // RoleType is cast from int into AccountRoleType through Enum.ToObject, so
                // undefined values survive as unnamed enum values.
                model.RoleType = (AccountRoleType)Enum.ToObject(typeof(AccountRoleType), reader.GetInt32(iOrdinal));
            }
            iOrdinal = reader.GetOrdinal("Builtin");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // Builtin needs a bit column for GetBoolean, just like WaitForStartup in
                // OsServiceSetting.
                model.Builtin = reader.GetBoolean(iOrdinal);
            }
            if(epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);
            return model;
        }


        /// <summary>
        /// CustomObjectリーダ
        /// </summary>
        /// <param name="reader">リーダ</param>
        /// <param name="epDao">拡張パラメータDAOオブジェクト</param>
        /// <returns>CustomObjectオブジェクト</returns>
        internal static CustomObject CustomObject(SqlDataReader reader, ExtendedParameter epDao)
        {
            // The widest reader in this group, with fifteen columns: two Guids, five strings, six
            // different enum types, one parsed IPAddress and one DateTime. Any one of them with a
            // wrong SQL type or unparsable text makes the whole read throw.
            CustomObject model = new CustomObject();
            model.SetIgnoreDiff(true);
            int iOrdinal = 0;
            iOrdinal = reader.GetOrdinal("Identifier");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Identifier = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("Version");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // Version is kept as text; no parsing into a numeric version happens here.
                model.Version = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("Name");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Name = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("ProductName");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.ProductName = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("Type");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // Type maps to IntegratedTopologyNodeType through Enum.ToObject, with no check
                // that the number is a defined member.
                model.Type = (IntegratedTopologyNodeType)Enum.ToObject(typeof(IntegratedTopologyNodeType), reader.GetInt32(iOrdinal));
            }
            iOrdinal = reader.GetOrdinal("Description");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Description = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("IPAddress");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // IPAddress text that does not parse throws FormatException. By then the earlier
                // columns are already on the model, but that model is discarded with the
                // exception.
                model.IPAddress = System.Net.IPAddress.Parse(reader.GetString(iOrdinal));
            }
            iOrdinal = reader.GetOrdinal("ManagedStatus");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // The five status columns from here on each use a separate enum type. Each is
                // tested for NULL independently, so a row can carry some statuses and leave others
                // at their constructor values.
                model.ManagedStatus = (ManagedStatus)Enum.ToObject(typeof(ManagedStatus), reader.GetInt32(iOrdinal));
            }
            iOrdinal = reader.GetOrdinal("MaintenanceStatus");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.MaintenanceStatus = (MaintenanceStatus)Enum.ToObject(typeof(MaintenanceStatus), reader.GetInt32(iOrdinal));
            }
            iOrdinal = reader.GetOrdinal("SummaryStatus");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.SummaryStatus = (SummaryStatus)Enum.ToObject(typeof(SummaryStatus), reader.GetInt32(iOrdinal));
            }
            iOrdinal = reader.GetOrdinal("HardwareStatus");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.HardwareStatus = (HardwareStatus)Enum.ToObject(typeof(HardwareStatus), reader.GetInt32(iOrdinal));
            }
            iOrdinal = reader.GetOrdinal("EventPolicyStatus");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.EventPolicyStatus = (EventPolicyStatus)Enum.ToObject(typeof(EventPolicyStatus), reader.GetInt32(iOrdinal));
            }
            iOrdinal = reader.GetOrdinal("DeviceId");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // DeviceId is another bare Guid reference, copied without lookup.
                model.DeviceId = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("Entry");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // SpecifyKind only relabels the value and does not convert it. A stored 09:30
                // comes back as 09:30 with Kind Utc, never shifted by a local offset, so every
                // stored value is treated as UTC whether or not it was written that way.
                model.Entry = DateTime.SpecifyKind(reader.GetDateTime(iOrdinal), DateTimeKind.Utc);
            }
            iOrdinal = reader.GetOrdinal("EntryName");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.EntryName = reader.GetString(iOrdinal);
            }
            if(epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);
            return model;
        }


        /// <summary>
        /// CustomObjectNodeリーダ
        /// </summary>
        /// <param name="reader">リーダ</param>
        /// <param name="epDao">拡張パラメータDAOオブジェクト</param>
        /// <returns>CustomObjectNodeオブジェクト</returns>
        internal static CustomObjectNode CustomObjectNode(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Five columns, including a lower-case path column and the same HardwareStatus enum
            // that CustomObject uses.
            CustomObjectNode model = new CustomObjectNode();
            model.SetIgnoreDiff(true);
            int iOrdinal = 0;
            iOrdinal = reader.GetOrdinal("Identifier");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Identifier = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("ParentId");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.ParentId = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("Name");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Name = reader.GetString(iOrdinal);
            }
            // The column and the property are both the lower-case path. SqlDataReader.GetOrdinal
            // tries a case-sensitive match first and then falls back to a case-insensitive one, so
            // a column named Path would also be found.
            iOrdinal = reader.GetOrdinal("path");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.path = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("HardwareStatus");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // HardwareStatus is cast from int exactly as in CustomObject, so the same stored
                // number produces the same enum value in both models.
                model.HardwareStatus = (HardwareStatus)Enum.ToObject(typeof(HardwareStatus), reader.GetInt32(iOrdinal));
            }
            if(epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);
            return model;
        }


        /// <summary>
        /// CustomObjectParamリーダ
        /// </summary>
        /// <param name="reader">リーダ</param>
        /// <param name="epDao">拡張パラメータDAOオブジェクト</param>
        /// <returns>CustomObjectParamオブジェクト</returns>
        internal static CustomObjectParam CustomObjectParam(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Only strings and Guids are read here, so no enum or parse step can fail. Only
            // missing columns or wrong SQL types can throw.
            CustomObjectParam model = new CustomObjectParam();
            model.SetIgnoreDiff(true);
            int iOrdinal = 0;
            iOrdinal = reader.GetOrdinal("Identifier");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Identifier = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("ParentId");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.ParentId = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("ParameterKey");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // ParameterKey, ParameterValue and ParameterStruct are each copied as raw text.
                // None is parsed, so a structured value in ParameterStruct stays a string on the
                // model.
                model.ParameterKey = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("ParameterValue");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.ParameterValue = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("ParameterStruct");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.ParameterStruct = reader.GetString(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("path");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // Uses the same lower-case path lookup as CustomObjectNode, so the same
                // case-insensitive fallback applies.
                model.path = reader.GetString(iOrdinal);
            }
            if(epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);
            return model;
        }


        /// <summary>
        /// BackupRestoreOptionDetailリーダ
        /// </summary>
        /// <param name="reader">リーダ</param>
        /// <param name="epDao">拡張パラメータDAOオブジェクト</param>
        /// <returns>BackupRestoreOptionDetailオブジェクト</returns>
        internal static BackupRestoreOptionDetail BackupRestoreOptionDetail(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Three Guid references sit beside the row's own Identifier: TargetId, SoftWareId and
            // BackupImageId. All are copied unresolved.
            BackupRestoreOptionDetail model = new BackupRestoreOptionDetail();
            model.SetIgnoreDiff(true);
            int iOrdinal = 0;
            iOrdinal = reader.GetOrdinal("Identifier");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.Identifier = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("TargetId");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.TargetId = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("SoftWareId");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // The lookup uses the name SoftWareId exactly as written. The case-insensitive
                // fallback of GetOrdinal would still find a column whose letters differ only in
                // case.
                model.SoftWareId = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("ScenarioPoint");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // ScenarioPoint uses the same enum and the same int conversion as
                // DeployFilePermission, so a given stored number means the same value in both
                // models.
                model.ScenarioPoint = (ScenarioPoint)Enum.ToObject(typeof(ScenarioPoint), reader.GetInt32(iOrdinal));
            }
            iOrdinal = reader.GetOrdinal("BackupImageId");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                model.BackupImageId = reader.GetGuid(iOrdinal);
            }
            iOrdinal = reader.GetOrdinal("BackupDescription");
            if (iOrdinal >= 0 && reader.IsDBNull(iOrdinal) == false)
            {
                // BackupDescription is kept as stored text; a NULL leaves the property unassigned
                // rather than empty.
                model.BackupDescription = reader.GetString(iOrdinal);
            }
            if(epDao != null)
            {
                // As in every reader here, Enumerate sees the fully populated standard columns
                // before the flag is cleared and the model is returned.
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);
            return model;
        }
    }
}
