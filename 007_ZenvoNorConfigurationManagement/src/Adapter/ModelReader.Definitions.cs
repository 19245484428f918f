/*
 * Turns the current row of a SqlDataReader into one filled model object for each entity kind:
 * server, IP address, domain, virtual network, name server, scenario, scenario image, duplicate,
 * user account and general parameter. Every reader method takes the same path: create the model,
 * switch ignore-diff on, look up each column by name, assign it only when it is not DBNull, pass
 * the model to the optional ExtendedParameter DAO's Enumerate, switch ignore-diff off and return.
 * The caller owns the reader and must already have moved it onto a row with Read. None of these
 * methods advances or closes it. Integer columns become enums through Enum.ToObject, address text
 * becomes IPAddress through IPAddress.Parse, and datetime columns are marked as UTC. The using
 * alias makes ExtendedParameter mean the Dao type in every signature here.
 */
using ExtendedParameter = ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter;
using ZenvoNor.Model;
using System;
using System.Data.SqlClient;
using System.Text;



namespace ZenvoNor.ConfigurationManagement.Adapter
{
    /// <summary>
    ///モデルの読込
    /// <summary>
    internal partial class ModelReader
    {
        /// <summary>
        ///サーバー情報
        /// <summary>
        internal static ServerDefinition ServerDefinition(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Builds a ServerDefinition from the reader's current row. Reading column values
            // before Read has returned true throws InvalidOperationException, so the reader must
            // already be on a row. Any column that is DBNull leaves its property at whatever
            // default the model's constructor gives it.
            ServerDefinition model = new ServerDefinition();
            // Ignore-diff is switched on before any property is assigned and stays on through the
            // extended-parameter step below. Every assignment in this method therefore happens
            // under that setting, and it is switched off only just before the model is returned.
            model.SetIgnoreDiff(true);

            int ordinal = 0;

            // GetOrdinal resolves columns by name, so the select list may put them in any order.
            // Each name looked up here must still be present in the result set even when its value
            // is null, because every lookup runs unconditionally and a missing name makes
            // GetOrdinal throw IndexOutOfRangeException.
            ordinal = reader.GetOrdinal("Identifier");
            // A DBNull value is skipped rather than read, because SqlDataReader's typed getters
            // such as GetGuid throw SqlNullValueException on a null column.
            if (reader.IsDBNull(ordinal) == false)
            {
                // GetGuid needs a uniqueidentifier column; a column of any other SQL type throws
                // InvalidCastException instead of being converted.
                model.Identifier = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("OwnerGroupId");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.OwnerGroupId = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("RunningGroupId");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.RunningGroupId = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("DedicatedGroupId");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.DedicatedGroupId = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("MachineId");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.MachineId = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("HostName");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.HostName = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("OperatingSystem");
            if (reader.IsDBNull(ordinal) == false)
            {
                // Enum.ToObject does not check the stored integer against the enum's members. A
                // stored 7 becomes (OperatingSystemType)7 whether or not a member with that value
                // exists, so an undefined code passes through unchanged.
                model.OperatingSystem = (OperatingSystemType)(Enum.ToObject(typeof(OperatingSystemType), reader.GetInt32(ordinal)));
            }

            ordinal = reader.GetOrdinal("ProductKey");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.ProductKey = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("UsedFlag");
            if (reader.IsDBNull(ordinal) == false)
            {
                // GetBoolean expects a bit column: a stored 1 reads as true and 0 as false.
                model.UsedFlag = reader.GetBoolean(ordinal);
            }

            ordinal = reader.GetOrdinal("Account");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Account = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("Password");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Password = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("Priority");
            if (reader.IsDBNull(ordinal) == false)
            {
                // SqlDataReader does not widen or narrow here, so Priority must come from an int
                // column; a smallint or bigint column throws InvalidCastException.
                model.Priority = reader.GetInt32(ordinal);
            }

            ordinal = reader.GetOrdinal("TimezoneCustomCode");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.TimezoneCustomCode = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("Description");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Description = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("RequestType");
            if (reader.IsDBNull(ordinal) == false)
            {
                // RequestType and PendingRequestType use the same enum but are read from separate
                // columns. A null pending column leaves PendingRequestType at its default and has
                // no effect on RequestType.
                model.RequestType = (RequestType)(Enum.ToObject(typeof(RequestType), reader.GetInt32(ordinal)));
            }

            ordinal = reader.GetOrdinal("PendingRequestType");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.PendingRequestType = (RequestType)(Enum.ToObject(typeof(RequestType), reader.GetInt32(ordinal)));
            }

            ordinal = reader.GetOrdinal("RequestStatus");
            if (reader.IsDBNull(ordinal) == false)
            {
                // RequestStatus and PendingRequestStatus follow the same pairing as the request
                // types above. Each is converted from its own integer on its own.
                model.RequestStatus = (RequestStatus)(Enum.ToObject(typeof(RequestStatus), reader.GetInt32(ordinal)));
            }

            ordinal = reader.GetOrdinal("PendingRequestStatus");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.PendingRequestStatus = (RequestStatus)(Enum.ToObject(typeof(RequestStatus), reader.GetInt32(ordinal)));
            }

            ordinal = reader.GetOrdinal("AutoAssignFlag");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.AutoAssignFlag = reader.GetBoolean(ordinal);
            }

            ordinal = reader.GetOrdinal("OptimizedPlacementFlag");
            if (reader.IsDBNull(ordinal) == false)
            {
                // OptimizedPlacementFlag is converted to an enum from an int column.
                // AutoAssignFlag above, by contrast, is a bit read with GetBoolean, so the two
                // columns need different SQL types.
                model.OptimizedPlacementFlag = (OptimizedPlacementFlag)(Enum.ToObject(typeof(OptimizedPlacementFlag), reader.GetInt32(ordinal)));
            }

            // The extended-parameter DAO is optional; with null, the model holds only the columns
            // above. Otherwise Enumerate receives the model after every column has been assigned
            // and while ignore-diff is still on.
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }
            // No try/finally wraps the body. If any getter, parse or Enumerate throws, execution
            // stops before this line and the exception leaves the method, so the half-filled model
            // never reaches the caller.
            model.SetIgnoreDiff(false);

            return model;
        }

        /// <summary>
        ///IPアドレス情報
        /// <summary>
        internal static IpAddressDefinition IpAddressDefinition(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Reads one IP address row in the same sequence as ServerDefinition.
            // ServerDefinitionId is copied as stored, and nothing in this method checks that it
            // matches a loaded ServerDefinition.
            IpAddressDefinition model = new IpAddressDefinition();
            model.SetIgnoreDiff(true);

            int ordinal = 0;

            ordinal = reader.GetOrdinal("Identifier");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Identifier = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("ServerDefinitionId");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.ServerDefinitionId = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("NicNumber");
            if (reader.IsDBNull(ordinal) == false)
            {
                // NicNumber and NicIndex are two separate int columns, each read on its own;
                // neither is derived from the other here.
                model.NicNumber = reader.GetInt32(ordinal);
            }

            ordinal = reader.GetOrdinal("NicIndex");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.NicIndex = reader.GetInt32(ordinal);
            }

            ordinal = reader.GetOrdinal("IpAddress");
            if (reader.IsDBNull(ordinal) == false)
            {
                // IPAddress.Parse accepts IPv4 dotted text and IPv6 text. Any other text throws
                // FormatException and aborts the whole row. An empty string is not DBNull, so it
                // too reaches Parse and throws.
                model.IpAddress = System.Net.IPAddress.Parse(reader.GetString(ordinal));
            }

            ordinal = reader.GetOrdinal("NetMask");
            if (reader.IsDBNull(ordinal) == false)
            {
                // NetMask, Gateway and NetworkAddress are parsed the same way, so each column must
                // hold address text, with the mask written in address form rather than as a prefix
                // length.
                model.NetMask = System.Net.IPAddress.Parse(reader.GetString(ordinal));
            }

            ordinal = reader.GetOrdinal("Gateway");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Gateway = System.Net.IPAddress.Parse(reader.GetString(ordinal));
            }

            ordinal = reader.GetOrdinal("NetworkAddress");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.NetworkAddress = System.Net.IPAddress.Parse(reader.GetString(ordinal));
            }

            ordinal = reader.GetOrdinal("Monitoring");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Monitoring = reader.GetBoolean(ordinal);
            }

            ordinal = reader.GetOrdinal("IpVersion");
            if (reader.IsDBNull(ordinal) == false)
            {
                // IpVersion comes from the stored integer, not from the address family of the
                // parsed IpAddress, and the two are not compared here.
                model.IpVersion = (IpVersionType)(Enum.ToObject(typeof(IpVersionType), reader.GetInt32(ordinal)));
            }

            ordinal = reader.GetOrdinal("Description");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Description = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("AutoAssignFlag");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.AutoAssignFlag = reader.GetBoolean(ordinal);
            }

            ordinal = reader.GetOrdinal("IpAddressPoolId");
            if (reader.IsDBNull(ordinal) == false)
            {
                // IpAddressPoolId is copied as a Guid; a null column leaves the model's default in
                // place rather than linking the address to any pool.
                model.IpAddressPoolId = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("SubnetPrefixLength");
            if (reader.IsDBNull(ordinal) == false)
            {
                // SubnetPrefixLength and NetMask are loaded independently. For example, a row with
                // prefix 24 and a null mask column yields SubnetPrefixLength 24 with NetMask left
                // at its default.
                model.SubnetPrefixLength = reader.GetInt32(ordinal);
            }

            if (epDao != null)
            {
                // Runs after the IP columns so that Enumerate sees the parsed addresses, not raw
                // strings.
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);

            return model;
        }

        /// <summary>
        ///ドメイン情報
        /// <summary>
        internal static DomainDefinition DomainDefinition(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Reads a domain row. WorkgroupName and DomainName are separate nullable columns, so a
            // row may fill either, both or neither, and the model keeps its defaults for whichever
            // are missing.
            DomainDefinition model = new DomainDefinition();
            model.SetIgnoreDiff(true);

            int ordinal = 0;

            ordinal = reader.GetOrdinal("Identifier");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Identifier = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("ParentId");
            if (reader.IsDBNull(ordinal) == false)
            {
                // ParentId is copied as stored; a null ParentId leaves the property at the model's
                // default rather than reading any Guid.
                model.ParentId = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("WorkgroupName");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.WorkgroupName = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("DomainName");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.DomainName = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("Account");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Account = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("Password");
            if (reader.IsDBNull(ordinal) == false)
            {
                // The Password column is assigned exactly as GetString returns it, with no
                // conversion in this method.
                model.Password = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("Suffix");
            if (reader.IsDBNull(ordinal) == false)
            {
                // Suffix is kept separate from DomainName; this method does not join or compare
                // them.
                model.Suffix = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("Description");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Description = reader.GetString(ordinal);
            }

            if (epDao != null)
            {
                // Called only after the domain columns are set, under the same ignore-diff window
                // as the other readers.
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);

            return model;
        }

        /// <summary>
        ///仮想ネットワーク情報
        /// <summary>
        internal static VirtualNetworkDefinition VirtualNetworkDefinition(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Reads a virtual network row, with the same null-skip and ignore-diff sequence as the
            // readers above.
            VirtualNetworkDefinition model = new VirtualNetworkDefinition();
            model.SetIgnoreDiff(true);

            int ordinal = 0;

            ordinal = reader.GetOrdinal("Identifier");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Identifier = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("ParentId");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.ParentId = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("NicIndex");
            if (reader.IsDBNull(ordinal) == false)
            {
                // NicIndex is read directly from this row's own int column; this method does not
                // look up any IpAddressDefinition row to obtain it.
                model.NicIndex = reader.GetInt32(ordinal);
            }

            ordinal = reader.GetOrdinal("VirtualNetworkName");
            if (reader.IsDBNull(ordinal) == false)
            {
                // A null VirtualNetworkName leaves the model's default name in place instead of
                // storing an empty string.
                model.VirtualNetworkName = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("Description");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Description = reader.GetString(ordinal);
            }

            if (epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);

            return model;
        }

        /// <summary>
        ///ネームサーバー情報
        /// <summary>
        internal static NameServerDefinition NameServerDefinition(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Reads a name server row. Type selects a NameServerType from the stored integer, and
            // up to three addresses are parsed from text columns.
            NameServerDefinition model = new NameServerDefinition();
            model.SetIgnoreDiff(true);

            int ordinal = 0;

            ordinal = reader.GetOrdinal("Identifier");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Identifier = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("ParentId");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.ParentId = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("Type");
            if (reader.IsDBNull(ordinal) == false)
            {
                // As with the other enum columns, an undefined stored integer becomes an unnamed
                // NameServerType value and raises no error.
                model.Type = (NameServerType)(Enum.ToObject(typeof(NameServerType), reader.GetInt32(ordinal)));
            }

            ordinal = reader.GetOrdinal("NicNumber");
            if (reader.IsDBNull(ordinal) == false)
            {
                // NicNumber is a plain int copied from the row; it is not checked against any
                // IpAddressDefinition's NicNumber here.
                model.NicNumber = reader.GetInt32(ordinal);
            }

            ordinal = reader.GetOrdinal("PrimaryIpAddress");
            if (reader.IsDBNull(ordinal) == false)
            {
                // The three address columns are checked and parsed independently. A row can carry
                // a primary address with null secondary and tertiary columns, and a filled
                // tertiary column is not rejected when the secondary one is null.
                model.PrimaryIpAddress = System.Net.IPAddress.Parse(reader.GetString(ordinal));
            }

            ordinal = reader.GetOrdinal("SecondaryIpAddress");
            if (reader.IsDBNull(ordinal) == false)
            {
                // Bad text in any one of the three address columns throws FormatException and
                // loses the whole row, even when the primary address parsed correctly.
                model.SecondaryIpAddress = System.Net.IPAddress.Parse(reader.GetString(ordinal));
            }

            ordinal = reader.GetOrdinal("TertiaryIpAddress");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.TertiaryIpAddress = System.Net.IPAddress.Parse(reader.GetString(ordinal));
            }

            ordinal = reader.GetOrdinal("Description");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Description = reader.GetString(ordinal);
            }

            if (epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);

            return model;
        }

        /// <summary>
        ///シナリオ情報
        /// <summary>
        internal static Scenario Scenario(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Reads a scenario row. Identifier, Uuid and UniversalIdentifier are three separate
            // Guid columns, each read on its own and none computed from another.
            Scenario model = new Scenario();
            model.SetIgnoreDiff(true);

            int ordinal = 0;

            ordinal = reader.GetOrdinal("Identifier");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Identifier = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("Uuid");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Uuid = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("Name");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Name = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("Location");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Location = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("Type");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Type = (ScenarioType)(Enum.ToObject(typeof(ScenarioType), reader.GetInt32(ordinal)));
            }

            ordinal = reader.GetOrdinal("DuplicateId");
            if (reader.IsDBNull(ordinal) == false)
            {
                // DuplicateId and ScenarioImageId hold Guids as stored. This method does not load
                // the Duplicate or ScenarioImage rows they name.
                model.DuplicateId = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("Cost");
            if (reader.IsDBNull(ordinal) == false)
            {
                // Cost is a 32-bit int column; a null leaves the model's default Cost rather than
                // zero being read.
                model.Cost = reader.GetInt32(ordinal);
            }

            ordinal = reader.GetOrdinal("ManagedName");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.ManagedName = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("Description");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Description = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("ManagedStatus");
            if (reader.IsDBNull(ordinal) == false)
            {
                // ManagedStatus and ManagedSubStatus are separate enum columns, so a null
                // sub-status leaves ManagedSubStatus at its default even when ManagedStatus is
                // set.
                model.ManagedStatus = (ManagedStatus)(Enum.ToObject(typeof(ManagedStatus), reader.GetInt32(ordinal)));
            }

            ordinal = reader.GetOrdinal("TargetScope");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.TargetScope = (TargetScope)(Enum.ToObject(typeof(TargetScope), reader.GetInt32(ordinal)));
            }

            ordinal = reader.GetOrdinal("ScenarioPolicy");
            if (reader.IsDBNull(ordinal) == false)
            {
                // TargetScope and ScenarioPolicy are each converted from their own integer, with
                // no check that the pair of values is consistent.
                model.ScenarioPolicy = (ScenarioPolicy)(Enum.ToObject(typeof(ScenarioPolicy), reader.GetInt32(ordinal)));
            }

            ordinal = reader.GetOrdinal("MachineId");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.MachineId = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("ScenarioImageId");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.ScenarioImageId = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("Path");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Path = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("ManagedSubStatus");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.ManagedSubStatus = (ManagedSubStatus)(Enum.ToObject(typeof(ManagedSubStatus), reader.GetInt32(ordinal)));
            }

            ordinal = reader.GetOrdinal("ResourcePoolType");
            if (reader.IsDBNull(ordinal) == false)
            {
                // ResourcePoolType is likewise an int-to-enum conversion, and undefined values
                // pass through unchanged.
                model.ResourcePoolType = (ResourcePoolType)(Enum.ToObject(typeof(ResourcePoolType), reader.GetInt32(ordinal)));
            }

            ordinal = reader.GetOrdinal("TenantId");
            if (reader.IsDBNull(ordinal) == false)
            {
                // TenantId is read with GetString, unlike the Guid columns around it, so the
                // column must be a character type; a uniqueidentifier column here throws
                // InvalidCastException.
                model.TenantId = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("UniversalIdentifier");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.UniversalIdentifier = reader.GetGuid(ordinal);
            }

            if (epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);

            return model;
        }

        /// <summary>
        ///シナリオイメージ情報
        /// <summary>
        internal static ScenarioImage ScenarioImage(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Reads a scenario image row. ScenarioId is copied as stored and is not checked
            // against any loaded Scenario.
            ScenarioImage model = new ScenarioImage();
            model.SetIgnoreDiff(true);

            int ordinal = 0;

            ordinal = reader.GetOrdinal("Identifier");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Identifier = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("ScenarioId");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.ScenarioId = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("Name");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Name = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("Size");
            if (reader.IsDBNull(ordinal) == false)
            {
                // Size and Usage must be int columns; a bigint column throws InvalidCastException
                // rather than being truncated to fit.
                model.Size = reader.GetInt32(ordinal);
            }

            ordinal = reader.GetOrdinal("Usage");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Usage = reader.GetInt32(ordinal);
            }

            ordinal = reader.GetOrdinal("FormatType");
            if (reader.IsDBNull(ordinal) == false)
            {
                // FormatType and, further down, BackupImageType are int-to-enum conversions with
                // no validation of the stored code.
                model.FormatType = (FormatType)(Enum.ToObject(typeof(FormatType), reader.GetInt32(ordinal)));
            }

            ordinal = reader.GetOrdinal("HostName");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.HostName = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("Location");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Location = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("Path");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Path = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("GenerationNumber");
            if (reader.IsDBNull(ordinal) == false)
            {
                // GenerationNumber is copied as stored; nothing here computes or increments it.
                model.GenerationNumber = reader.GetInt32(ordinal);
            }

            ordinal = reader.GetOrdinal("MasterMachineName");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.MasterMachineName = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("SnapshotName");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.SnapshotName = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("CreateTime");
            if (reader.IsDBNull(ordinal) == false)
            {
                // SpecifyKind only relabels the value. The database's clock reading is kept and
                // its Kind becomes Utc, so a stored 09:00 stays 09:00 and is treated as 09:00 UTC
                // by later ToLocalTime or ToUniversalTime calls.
                model.CreateTime = System.DateTime.SpecifyKind(reader.GetDateTime(ordinal), DateTimeKind.Utc);
            }

            ordinal = reader.GetOrdinal("Description");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Description = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("FixedReplicaFlag");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.FixedReplicaFlag = reader.GetBoolean(ordinal);
            }

            ordinal = reader.GetOrdinal("MasterMachinePassword");
            if (reader.IsDBNull(ordinal) == false)
            {
                // MasterMachinePassword is assigned exactly as the column returns it, with no
                // conversion in this method.
                model.MasterMachinePassword = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("VmMode");
            if (reader.IsDBNull(ordinal) == false)
            {
                // FixedReplicaFlag and VmMode are both bit columns read as bool.
                model.VmMode = reader.GetBoolean(ordinal);
            }

            ordinal = reader.GetOrdinal("UniversalIdentifier");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.UniversalIdentifier = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("BackupImageType");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.BackupImageType = (BackupImageType)(Enum.ToObject(typeof(BackupImageType), reader.GetInt32(ordinal)));
            }

            if (epDao != null)
            {
                // Enumerate sees the image with CreateTime already marked as UTC.
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);

            return model;
        }

        /// <summary>
        ///複製情報
        /// <summary>
        internal static Duplicate Duplicate(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Reads a duplicate row with the same column handling as the other readers.
            Duplicate model = new Duplicate();
            model.SetIgnoreDiff(true);

            int ordinal = 0;

            ordinal = reader.GetOrdinal("Identifier");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Identifier = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("Name");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Name = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("OperatingSystem");
            if (reader.IsDBNull(ordinal) == false)
            {
                // Uses the same OperatingSystemType enum as ServerDefinition, so both tables must
                // store the same integer codes for a value to mean the same member.
                model.OperatingSystem = (OperatingSystemType)(Enum.ToObject(typeof(OperatingSystemType), reader.GetInt32(ordinal)));
            }

            ordinal = reader.GetOrdinal("Owner");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Owner = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("Organization");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Organization = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("ProductId");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.ProductId = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("LicenseMode");
            if (reader.IsDBNull(ordinal) == false)
            {
                // LicenseMode is converted from its stored integer; MaxConnection just below is an
                // int copied as stored, with no range check here.
                model.LicenseMode = (LicenseMode)(Enum.ToObject(typeof(LicenseMode), reader.GetInt32(ordinal)));
            }

            ordinal = reader.GetOrdinal("MaxConnection");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.MaxConnection = reader.GetInt32(ordinal);
            }

            ordinal = reader.GetOrdinal("TimezoneCustomCode");
            if (reader.IsDBNull(ordinal) == false)
            {
                // TimezoneCustomCode is kept as the raw string, as in ServerDefinition, and is not
                // resolved to a time zone here.
                model.TimezoneCustomCode = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("Description");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Description = reader.GetString(ordinal);
            }

            if (epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);

            return model;
        }
        /// <summary>
        ///ユーザアカウント情報
        /// <summary>
        internal static UserAccount UserAccount(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Reads a user account row. Three columns get special handling: LoginDate and
            // CertificatedDate are marked as UTC, and LoginIPAddress is parsed into an IPAddress.
            UserAccount model = new UserAccount();
            model.SetIgnoreDiff(true);

            int ordinal = 0;

            ordinal = reader.GetOrdinal("Identifier");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Identifier = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("Name");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Name = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("Password");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Password = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("Authority");
            if (reader.IsDBNull(ordinal) == false)
            {
                // The Authority column maps to UserAccountType, while Type further down maps to
                // UserType: two different enums from two int columns.
                model.Authority = (UserAccountType)(Enum.ToObject(typeof(UserAccountType), reader.GetInt32(ordinal)));
            }

            ordinal = reader.GetOrdinal("ParentId");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.ParentId = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("Description");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Description = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("Disabled");
            if (reader.IsDBNull(ordinal) == false)
            {
                // Disabled, a bit, and DisabledType, an enum, are separate columns. This method
                // stores both as read and does not make one depend on the other.
                model.Disabled = reader.GetBoolean(ordinal);
            }

            ordinal = reader.GetOrdinal("EmailAddress");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.EmailAddress = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("LoginDate");
            if (reader.IsDBNull(ordinal) == false)
            {
                // LoginDate and CertificatedDate are marked UTC in the same way as
                // ScenarioImage.CreateTime; the stored clock value is kept without any shift.
                model.LoginDate = System.DateTime.SpecifyKind(reader.GetDateTime(ordinal), DateTimeKind.Utc);
            }

            ordinal = reader.GetOrdinal("CertificationType");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.CertificationType = (CertificationType)(Enum.ToObject(typeof(CertificationType), reader.GetInt32(ordinal)));
            }

            ordinal = reader.GetOrdinal("CertificatedDate");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.CertificatedDate = System.DateTime.SpecifyKind(reader.GetDateTime(ordinal), DateTimeKind.Utc);
            }

            ordinal = reader.GetOrdinal("DomainName");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.DomainName = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("Type");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Type = (UserType)(Enum.ToObject(typeof(UserType), reader.GetInt32(ordinal)));
            }

            ordinal = reader.GetOrdinal("InvalidLoginAttempts");
            if (reader.IsDBNull(ordinal) == false)
            {
                // InvalidLoginAttempts is copied as stored; nothing in this method increments or
                // resets it.
                model.InvalidLoginAttempts = reader.GetInt32(ordinal);
            }

            ordinal = reader.GetOrdinal("DisabledType");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.DisabledType = (UserDisabledType)(Enum.ToObject(typeof(UserDisabledType), reader.GetInt32(ordinal)));
            }

            ordinal = reader.GetOrdinal("LoginIPAddress");
            if (reader.IsDBNull(ordinal) == false)
            {
                // A non-null LoginIPAddress that is not valid address text throws FormatException,
                // so the user row fails to load at all rather than loading with an empty address.
                model.LoginIPAddress = System.Net.IPAddress.Parse(reader.GetString(ordinal));
            }

            if (epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);

            return model;
        }

        /// <summary>
        ///汎用パラメータ情報
        /// <summary>
        internal static GeneralParameter GeneralParameter(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Reads a key/value row. Value stays a string, and no conversion to a typed value
            // happens here.
            GeneralParameter model = new GeneralParameter();
            model.SetIgnoreDiff(true);

            int ordinal = 0;

            ordinal = reader.GetOrdinal("Identifier");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Identifier = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("ParameterKey");
            if (reader.IsDBNull(ordinal) == false)
            {
                // Each call reads one row, so rows that share a ParameterKey produce separate
                // models; nothing here merges or rejects duplicates.
                model.ParameterKey = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("Value");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Value = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("Description");
            if (reader.IsDBNull(ordinal) == false)
            {
                model.Description = reader.GetString(ordinal);
            }

            if (epDao != null)
            {
                // As in every reader here, Enumerate is skipped when epDao is null.
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);

            return model;
        }

    }
}
