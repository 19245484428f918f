/*
 * Builds model objects from the current row of a SqlDataReader, with one static factory per
 * entity: event actions and their parameters, machine accounts, protocols, placement restrictions,
 * deploy history, computer, network and storage profiles, smart-group conditions and sensor
 * groups. Each factory creates a fresh model and turns its diff flag on. It then copies each named
 * column that is not DBNull into the matching property, converting integers to enums and stamping
 * date-times as UTC. Next it passes the model to the optional extended-parameter DAO, turns the
 * flag off and returns the model. The caller owns the reader and must already have moved it onto a
 * row. These factories neither advance nor close it, and every column name they look up must exist
 * in the result set.
 */
using System;
using System.Text;
using System.Data.SqlClient;
using System.Net;
using ZenvoNor.Model;
using ExtendedParameter = ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter;

namespace ZenvoNor.ConfigurationManagement.Adapter
{
    internal partial class ModelReader
    {
        /// <summary>
        /// Maps the current row to a new EventAction and reads only that row. A caller looping over
        /// results calls Read, then this method, once per row. A DBNull column is skipped, so its
        /// property keeps whatever value the EventAction constructor gave it.
        /// </summary>
        internal static EventAction EventAction(SqlDataReader reader, ExtendedParameter epDao)
        {
            EventAction model = new EventAction();
            // The flag is turned on before any property is set and turned off only just before
            // return, so every assignment below and the Enumerate call run while it is set. If a
            // read throws, the method exits with the flag still on, but the model is local and is
            // never handed out.
            model.SetIgnoreDiff(true);
            int ordinal = 0;
            // GetOrdinal finds the column by name, so column order in the SELECT does not matter.
            // A column that is missing from the result set throws IndexOutOfRangeException instead
            // of being skipped. The IsDBNull test covers only columns that exist and hold null.
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                // GetGuid needs a uniqueidentifier column. Any other SQL type throws
                // InvalidCastException rather than being converted.
                model.Identifier = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("EventHistoryId");
            if (!reader.IsDBNull(ordinal))
            {
                model.EventHistoryId = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("EventNumber");
            if (!reader.IsDBNull(ordinal))
            {
                // Text columns are copied as stored. An empty string is kept as an empty string,
                // and only DBNull leaves the property untouched.
                model.EventNumber = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("ActionName");
            if (!reader.IsDBNull(ordinal))
            {
                model.ActionName = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("ActionOrder");
            if (!reader.IsDBNull(ordinal))
            {
                // GetInt32 needs an SQL int column. A smallint, bigint or decimal column throws
                // InvalidCastException instead of being widened or narrowed.
                model.ActionOrder = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("PracticeCondition");
            if (!reader.IsDBNull(ordinal))
            {
                model.PracticeCondition = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("Summary");
            if (!reader.IsDBNull(ordinal))
            {
                model.Summary = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("StartDate");
            if (!reader.IsDBNull(ordinal))
            {
                // SpecifyKind only relabels the value. SqlClient returns datetime values with Kind
                // Unspecified, and this marks them Utc without shifting the clock, so a stored
                // 09:30 stays 09:30. The column must therefore already hold UTC for later
                // conversions to local time to come out right.
                model.StartDate = DateTime.SpecifyKind(reader.GetDateTime(ordinal), DateTimeKind.Utc);
            }
            ordinal = reader.GetOrdinal("UpdateDate");
            if (!reader.IsDBNull(ordinal))
            {
                // UpdateDate gets the same UTC relabelling as StartDate. A null here leaves the
                // property untouched and does not affect the other two dates.
                model.UpdateDate = DateTime.SpecifyKind(reader.GetDateTime(ordinal), DateTimeKind.Utc);
            }
            ordinal = reader.GetOrdinal("EndDate");
            if (!reader.IsDBNull(ordinal))
            {
                // EndDate is read on its own, so a row can have a StartDate and no EndDate. In
                // that case EndDate keeps its constructor value.
                model.EndDate = DateTime.SpecifyKind(reader.GetDateTime(ordinal), DateTimeKind.Utc);
            }
            ordinal = reader.GetOrdinal("Information");
            if (!reader.IsDBNull(ordinal))
            {
                model.Information = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("ActionStatus");
            if (!reader.IsDBNull(ordinal))
            {
                // Enum.ToObject does not check the number against the named members. A stored 99
                // becomes an EventActionStatus holding 99 instead of throwing, so code reading
                // ActionStatus can meet values outside the defined names.
                model.ActionStatus = (EventActionStatus)Enum.ToObject(typeof(EventActionStatus), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("ProgressRate");
            if (!reader.IsDBNull(ordinal))
            {
                // ProgressRate is copied with no range check, so any int the column holds reaches
                // the model.
                model.ProgressRate = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("ExceptionType");
            if (!reader.IsDBNull(ordinal))
            {
                // The three exception columns are each tested for null on their own. A row can
                // carry a type without a source or message, and each null simply leaves its
                // property unset.
                model.ExceptionType = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("ExceptionSource");
            if (!reader.IsDBNull(ordinal))
            {
                model.ExceptionSource = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("ExceptionMessage");
            if (!reader.IsDBNull(ordinal))
            {
                model.ExceptionMessage = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("JobNumber");
            if (!reader.IsDBNull(ordinal))
            {
                model.JobNumber = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("JobIndexNumber");
            if (!reader.IsDBNull(ordinal))
            {
                // JobIndexNumber and JobSubIndexNumber are two separate int columns. Nothing here
                // checks that one is present when the other is.
                model.JobIndexNumber = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("JobSubIndexNumber");
            if (!reader.IsDBNull(ordinal))
            {
                model.JobSubIndexNumber = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("RoleKey");
            if (!reader.IsDBNull(ordinal))
            {
                model.RoleKey = reader.GetString(ordinal);
            }
            // The extended-parameter DAO is optional. With null, this step is skipped and the
            // model holds only the row's own columns. With a DAO, Enumerate runs after every
            // column has been copied and before the flag is cleared.
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }
            // The flag is cleared last, after Enumerate. Only changes made after the model is
            // returned happen with the flag off.
            model.SetIgnoreDiff(false);
            return model;
        }

        /// <summary>
        /// Follows the same pattern as EventAction but reads five columns. ParameterOrder is copied
        /// as stored and nothing here sorts parameters, so any ordering across rows comes from the
        /// query or the caller.
        /// </summary>
        internal static EventActionParameter EventActionParameter(SqlDataReader reader, ExtendedParameter epDao)
        {
            EventActionParameter model = new EventActionParameter();
            model.SetIgnoreDiff(true);
            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                model.Identifier = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("EventActionId");
            if (!reader.IsDBNull(ordinal))
            {
                // EventActionId is read with GetGuid like Identifier, so both columns must be
                // uniqueidentifier.
                model.EventActionId = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("ParameterOrder");
            if (!reader.IsDBNull(ordinal))
            {
                model.ParameterOrder = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("ParameterType");
            if (!reader.IsDBNull(ordinal))
            {
                // ParameterType is kept as raw text, not converted to an enum, so any string value
                // is accepted here unchanged.
                model.ParameterType = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("Information");
            if (!reader.IsDBNull(ordinal))
            {
                model.Information = reader.GetString(ordinal);
            }
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);
            return model;
        }

        /// <summary>
        /// Maps one account row. It reads two enum columns (Type and HostnameType), two bit columns
        /// (Enable and UrlAccess) and text columns that are copied as stored with no
        /// transformation.
        /// </summary>
        internal static MachineAccount MachineAccount(SqlDataReader reader, ExtendedParameter epDao)
        {
            MachineAccount model = new MachineAccount();
            model.SetIgnoreDiff(true);
            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                model.Identifier = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("ParentId");
            if (!reader.IsDBNull(ordinal))
            {
                model.ParentId = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(ordinal))
            {
                // Type goes through Enum.ToObject, so an integer outside ConnectType's named
                // members is kept rather than rejected.
                model.Type = (ConnectType)Enum.ToObject(typeof(ConnectType), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("UserName");
            if (!reader.IsDBNull(ordinal))
            {
                model.UserName = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("Password");
            if (!reader.IsDBNull(ordinal))
            {
                model.Password = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("Hostname");
            if (!reader.IsDBNull(ordinal))
            {
                model.Hostname = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("HostnameType");
            if (!reader.IsDBNull(ordinal))
            {
                // HostnameType is converted the same way, with no check that it agrees with the
                // form of the Hostname text.
                model.HostnameType = (HostnameType)Enum.ToObject(typeof(HostnameType), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("Enable");
            if (!reader.IsDBNull(ordinal))
            {
                // GetBoolean needs an SQL bit column. A null Enable or UrlAccess leaves the
                // property untouched rather than reading as false.
                model.Enable = reader.GetBoolean(ordinal);
            }
            ordinal = reader.GetOrdinal("UrlAccess");
            if (!reader.IsDBNull(ordinal))
            {
                model.UrlAccess = reader.GetBoolean(ordinal);
            }
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);
            return model;
        }

        /// <summary>
        /// Maps one protocol row. Five integer columns become enums (AccountProtocol, EndPointType,
        /// ConnectStatus, AuthType, Encryption) and three bit columns become booleans (Enable,
        /// Secure, MonitoringEnable). PortNo and ProtocolOption stay ints and Version stays text.
        /// </summary>
        internal static Protocol Protocol(SqlDataReader reader, ExtendedParameter epDao)
        {
            Protocol model = new Protocol();
            model.SetIgnoreDiff(true);
            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                model.Identifier = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("ParentId");
            if (!reader.IsDBNull(ordinal))
            {
                model.ParentId = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("AccountProtocol");
            if (!reader.IsDBNull(ordinal))
            {
                model.AccountProtocol = (AccountProtocolType)Enum.ToObject(typeof(AccountProtocolType), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("PortNo");
            if (!reader.IsDBNull(ordinal))
            {
                // PortNo is read as a plain int with no range check. A value outside 0 to 65535
                // passes through unchanged.
                model.PortNo = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("ProtocolOption");
            if (!reader.IsDBNull(ordinal))
            {
                // ProtocolOption stays an int rather than an enum, so its meaning is left to
                // whoever reads the model.
                model.ProtocolOption = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("EndPointType");
            if (!reader.IsDBNull(ordinal))
            {
                model.EndPointType = (EndPointType)Enum.ToObject(typeof(EndPointType), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("Version");
            if (!reader.IsDBNull(ordinal))
            {
                // Version is kept as text and not parsed into a version type, so any string the
                // column holds is accepted.
                model.Version = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("Enable");
            if (!reader.IsDBNull(ordinal))
            {
                model.Enable = reader.GetBoolean(ordinal);
            }
            ordinal = reader.GetOrdinal("ConnectStatus");
            if (!reader.IsDBNull(ordinal))
            {
                model.ConnectStatus = (ConnectionStatus)Enum.ToObject(typeof(ConnectionStatus), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("TimeOfLastChange");
            if (!reader.IsDBNull(ordinal))
            {
                // TimeOfLastChange gets the same UTC relabelling as the event dates, with no
                // offset applied to the clock value.
                model.TimeOfLastChange = DateTime.SpecifyKind(reader.GetDateTime(ordinal), DateTimeKind.Utc);
            }
            ordinal = reader.GetOrdinal("Secure");
            if (!reader.IsDBNull(ordinal))
            {
                model.Secure = reader.GetBoolean(ordinal);
            }
            ordinal = reader.GetOrdinal("AuthType");
            if (!reader.IsDBNull(ordinal))
            {
                // AuthType and Encryption both go through Enum.ToObject, which accepts any integer
                // without validation.
                model.AuthType = (AuthType)Enum.ToObject(typeof(AuthType), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("Encryption");
            if (!reader.IsDBNull(ordinal))
            {
                model.Encryption = (Encryption)Enum.ToObject(typeof(Encryption), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("MonitoringEnable");
            if (!reader.IsDBNull(ordinal))
            {
                model.MonitoringEnable = reader.GetBoolean(ordinal);
            }
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);
            return model;
        }

        /// <summary>
        /// Maps one placement-restriction row: three Guid references (GroupId, SourceId, TargetId),
        /// two enum columns and an int Priority.
        /// </summary>
        internal static PlacementRestriction PlacementRestriction(SqlDataReader reader, ExtendedParameter epDao)
        {
            PlacementRestriction model = new PlacementRestriction();
            model.SetIgnoreDiff(true);
            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                model.Identifier = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("GroupId");
            if (!reader.IsDBNull(ordinal))
            {
                // Each of the three Guid columns is tested for null separately, so a restriction
                // can be built with some of them unset.
                model.GroupId = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("SourceId");
            if (!reader.IsDBNull(ordinal))
            {
                model.SourceId = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("TargetId");
            if (!reader.IsDBNull(ordinal))
            {
                model.TargetId = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(ordinal))
            {
                // Type and Flag go through Enum.ToObject, so the stored integer is kept whole
                // whatever value it holds, and no undefined value is rejected.
                model.Type = (RestrictionType)Enum.ToObject(typeof(RestrictionType), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("Flag");
            if (!reader.IsDBNull(ordinal))
            {
                model.Flag = (RestrictionFlag)Enum.ToObject(typeof(RestrictionFlag), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("Priority");
            if (!reader.IsDBNull(ordinal))
            {
                // Priority is copied as stored. Comparing restrictions by it is left to the
                // consumer, and a null priority leaves the property untouched rather than zero.
                model.Priority = reader.GetInt32(ordinal);
            }
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);
            return model;
        }

        /// <summary>
        /// The widest mapper in this file. Machine, scenario and image values all come from one row
        /// into a single flat DeployHistory, with no nested objects built. It must run on a result
        /// set that supplies every one of these column names.
        /// </summary>
        internal static DeployHistory DeployHistory(SqlDataReader reader, ExtendedParameter epDao)
        {
            DeployHistory model = new DeployHistory();
            model.SetIgnoreDiff(true);
            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                model.Identifier = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("ScenarioPoint");
            if (!reader.IsDBNull(ordinal))
            {
                // ScenarioPoint is read first after Identifier and goes through Enum.ToObject,
                // which accepts undefined integers.
                model.ScenarioPoint = (ScenarioPoint)Enum.ToObject(typeof(ScenarioPoint), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("DeployDate");
            if (!reader.IsDBNull(ordinal))
            {
                model.DeployDate = DateTime.SpecifyKind(reader.GetDateTime(ordinal), DateTimeKind.Utc);
            }
            ordinal = reader.GetOrdinal("MachineId");
            if (!reader.IsDBNull(ordinal))
            {
                // MachineId and MachineUuid are separate Guid columns read independently, so one
                // may be null while the other is set. The same holds for ScenarioId and
                // ScenarioUuid below.
                model.MachineId = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("MachineUuid");
            if (!reader.IsDBNull(ordinal))
            {
                model.MachineUuid = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("MachineName");
            if (!reader.IsDBNull(ordinal))
            {
                model.MachineName = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("ScenarioId");
            if (!reader.IsDBNull(ordinal))
            {
                model.ScenarioId = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("ScenarioUuid");
            if (!reader.IsDBNull(ordinal))
            {
                model.ScenarioUuid = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("ScenarioName");
            if (!reader.IsDBNull(ordinal))
            {
                model.ScenarioName = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("Location");
            if (!reader.IsDBNull(ordinal))
            {
                model.Location = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("ScenarioPath");
            if (!reader.IsDBNull(ordinal))
            {
                model.ScenarioPath = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("ScenarioType");
            if (!reader.IsDBNull(ordinal))
            {
                // ScenarioType and FormatType below both use Enum.ToObject with no validation of
                // the stored number.
                model.ScenarioType = (ScenarioType)Enum.ToObject(typeof(ScenarioType), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("ManagedName");
            if (!reader.IsDBNull(ordinal))
            {
                model.ManagedName = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("ScenarioImageId");
            if (!reader.IsDBNull(ordinal))
            {
                model.ScenarioImageId = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("ScenarioImageName");
            if (!reader.IsDBNull(ordinal))
            {
                model.ScenarioImageName = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("Size");
            if (!reader.IsDBNull(ordinal))
            {
                // Size and Usage are read with GetInt32, so both columns must be SQL int. A bigint
                // column throws InvalidCastException rather than being narrowed.
                model.Size = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("Usage");
            if (!reader.IsDBNull(ordinal))
            {
                model.Usage = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("FormatType");
            if (!reader.IsDBNull(ordinal))
            {
                model.FormatType = (FormatType)Enum.ToObject(typeof(FormatType), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("HostName");
            if (!reader.IsDBNull(ordinal))
            {
                // This column is spelled HostName, while MachineAccount reads Hostname. GetOrdinal
                // tries a case-sensitive match first and then a case-insensitive one, so the names
                // only have to match apart from case.
                model.HostName = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("ImageLocation");
            if (!reader.IsDBNull(ordinal))
            {
                model.ImageLocation = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("ImagePath");
            if (!reader.IsDBNull(ordinal))
            {
                model.ImagePath = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("MasterMachineName");
            if (!reader.IsDBNull(ordinal))
            {
                model.MasterMachineName = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("SnapshotName");
            if (!reader.IsDBNull(ordinal))
            {
                model.SnapshotName = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("ImageUpdateDate");
            if (!reader.IsDBNull(ordinal))
            {
                // ImageUpdateDate is relabelled as UTC independently of DeployDate, so either may
                // be present without the other.
                model.ImageUpdateDate = DateTime.SpecifyKind(reader.GetDateTime(ordinal), DateTimeKind.Utc);
            }
            ordinal = reader.GetOrdinal("CurrentNumber");
            if (!reader.IsDBNull(ordinal))
            {
                model.CurrentNumber = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("GenerationNumber");
            if (!reader.IsDBNull(ordinal))
            {
                // CurrentNumber and GenerationNumber are plain ints copied as stored. No
                // relationship between them is checked here.
                model.GenerationNumber = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("ServerDefinitionId");
            if (!reader.IsDBNull(ordinal))
            {
                model.ServerDefinitionId = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("Priority");
            if (!reader.IsDBNull(ordinal))
            {
                model.Priority = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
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
        /// Maps one computer-profile row. Identifier and Uuid are Guids, Cost is an int, OsType and
        /// ResourcePoolType become enums, NamedFlag is a bit, and the rest are text.
        /// </summary>
        internal static ComputerSystemProfile ComputerSystemProfile(SqlDataReader reader, ExtendedParameter epDao)
        {
            ComputerSystemProfile model = new ComputerSystemProfile();
            model.SetIgnoreDiff(true);
            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                model.Identifier = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("Uuid");
            if (!reader.IsDBNull(ordinal))
            {
                model.Uuid = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("Name");
            if (!reader.IsDBNull(ordinal))
            {
                model.Name = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("Cost");
            if (!reader.IsDBNull(ordinal))
            {
                // Cost is read with GetInt32, so the column must be SQL int and any value,
                // including a negative one, is kept.
                model.Cost = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("OsType");
            if (!reader.IsDBNull(ordinal))
            {
                model.OsType = (OsType)Enum.ToObject(typeof(OsType), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("OperatingSystem");
            if (!reader.IsDBNull(ordinal))
            {
                model.OperatingSystem = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("ProfileName");
            if (!reader.IsDBNull(ordinal))
            {
                model.ProfileName = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("NamedFlag");
            if (!reader.IsDBNull(ordinal))
            {
                // NamedFlag needs an SQL bit column. When it is null the property is left
                // untouched.
                model.NamedFlag = reader.GetBoolean(ordinal);
            }
            ordinal = reader.GetOrdinal("ResourcePoolType");
            if (!reader.IsDBNull(ordinal))
            {
                model.ResourcePoolType = (ResourcePoolType)Enum.ToObject(typeof(ResourcePoolType), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("TenantId");
            if (!reader.IsDBNull(ordinal))
            {
                // TenantId is read as a string even though the ids beside it are Guids, so the
                // column must be a character type. A uniqueidentifier column here would throw
                // InvalidCastException on GetString.
                model.TenantId = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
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
        /// Maps one network-profile row. This is the only mapper here that parses text into
        /// objects: IpAddress and Netmask strings become IPAddress values.
        /// </summary>
        internal static NetworkProfile NetworkProfile(SqlDataReader reader, ExtendedParameter epDao)
        {
            NetworkProfile model = new NetworkProfile();
            model.SetIgnoreDiff(true);
            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                model.Identifier = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("ParentId");
            if (!reader.IsDBNull(ordinal))
            {
                model.ParentId = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("ResourceAllocationBaseId");
            if (!reader.IsDBNull(ordinal))
            {
                model.ResourceAllocationBaseId = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(ordinal))
            {
                model.Type = (NetworkType)Enum.ToObject(typeof(NetworkType), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("IndexId");
            if (!reader.IsDBNull(ordinal))
            {
                model.IndexId = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("IpAddress");
            if (!reader.IsDBNull(ordinal))
            {
                // IPAddress.Parse accepts IPv4 or IPv6 text but throws FormatException on text it
                // cannot read, including an empty string. A null column is skipped, but an empty
                // or malformed one aborts the whole mapping and no model is returned.
                model.IpAddress = IPAddress.Parse(reader.GetString(ordinal));
            }
            ordinal = reader.GetOrdinal("ConnectedDevice");
            if (!reader.IsDBNull(ordinal))
            {
                model.ConnectedDevice = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("VlanId");
            if (!reader.IsDBNull(ordinal))
            {
                // VlanId is a plain int with no range check, so whatever the column holds is kept.
                model.VlanId = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("TeamingType");
            if (!reader.IsDBNull(ordinal))
            {
                model.TeamingType = (TeamingType)Enum.ToObject(typeof(TeamingType), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("ActiveState");
            if (!reader.IsDBNull(ordinal))
            {
                // ActiveState needs an SQL bit column. A null leaves the property untouched.
                model.ActiveState = reader.GetBoolean(ordinal);
            }
            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
            {
                model.Description = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("Netmask");
            if (!reader.IsDBNull(ordinal))
            {
                // Netmask is parsed exactly like IpAddress, so malformed mask text also throws
                // FormatException and ends the mapping for this row.
                model.Netmask = IPAddress.Parse(reader.GetString(ordinal));
            }
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);
            return model;
        }

        /// <summary>
        /// Maps one storage-profile row. This is the second-widest mapper here: five enum columns
        /// (Type, DiskType, FileSystemType, ControllerType, CapabilityType), several ints, Guid
        /// references and many text columns, all read the same null-guarded way.
        /// </summary>
        internal static StorageProfile StorageProfile(SqlDataReader reader, ExtendedParameter epDao)
        {
            StorageProfile model = new StorageProfile();
            model.SetIgnoreDiff(true);
            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                model.Identifier = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("ParentId");
            if (!reader.IsDBNull(ordinal))
            {
                model.ParentId = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("ResourceAllocationBaseId");
            if (!reader.IsDBNull(ordinal))
            {
                model.ResourceAllocationBaseId = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("Type");
            if (!reader.IsDBNull(ordinal))
            {
                model.Type = (StorageType)Enum.ToObject(typeof(StorageType), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("DiskType");
            if (!reader.IsDBNull(ordinal))
            {
                model.DiskType = (DiskType)Enum.ToObject(typeof(DiskType), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("Size");
            if (!reader.IsDBNull(ordinal))
            {
                // Size and Usage use GetInt32, as in DeployHistory, so both tables must store them
                // as SQL int.
                model.Size = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("Usage");
            if (!reader.IsDBNull(ordinal))
            {
                model.Usage = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("Location");
            if (!reader.IsDBNull(ordinal))
            {
                model.Location = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("FileSystemType");
            if (!reader.IsDBNull(ordinal))
            {
                // FileSystemType goes through Enum.ToObject like the other enum columns, keeping
                // undefined integers rather than throwing.
                model.FileSystemType = (FileSystemType)Enum.ToObject(typeof(FileSystemType), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("MountPoint");
            if (!reader.IsDBNull(ordinal))
            {
                model.MountPoint = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("DevicePath");
            if (!reader.IsDBNull(ordinal))
            {
                model.DevicePath = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("IndexId");
            if (!reader.IsDBNull(ordinal))
            {
                model.IndexId = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("Number");
            if (!reader.IsDBNull(ordinal))
            {
                model.Number = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("ExtendedAddress");
            if (!reader.IsDBNull(ordinal))
            {
                model.ExtendedAddress = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("SerialNumber");
            if (!reader.IsDBNull(ordinal))
            {
                model.SerialNumber = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("PoolId");
            if (!reader.IsDBNull(ordinal))
            {
                // PoolId is text here, unlike the Guid ids around it, so GetString needs a
                // character column.
                model.PoolId = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("Condition");
            if (!reader.IsDBNull(ordinal))
            {
                model.Condition = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
            {
                model.Description = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("UniqueId");
            if (!reader.IsDBNull(ordinal))
            {
                model.UniqueId = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("RemoteHostName");
            if (!reader.IsDBNull(ordinal))
            {
                model.RemoteHostName = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("Position");
            if (!reader.IsDBNull(ordinal))
            {
                // Position and BusNumber are ints copied as stored. No check ties them to
                // ControllerType or ControllerId.
                model.Position = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("BusNumber");
            if (!reader.IsDBNull(ordinal))
            {
                model.BusNumber = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("ControllerType");
            if (!reader.IsDBNull(ordinal))
            {
                model.ControllerType = (ControllerType)Enum.ToObject(typeof(ControllerType), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("ControllerId");
            if (!reader.IsDBNull(ordinal))
            {
                // ControllerId and ControllerType are read independently, so a row may carry one
                // without the other.
                model.ControllerId = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("CapabilityType");
            if (!reader.IsDBNull(ordinal))
            {
                model.CapabilityType = (StorageCapabilityType)Enum.ToObject(typeof(StorageCapabilityType), reader.GetInt32(ordinal));
            }
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);
            return model;
        }

        /// <summary>
        /// Maps one smart-group condition. ConditionOrder is an int, JoinType, TargetType and
        /// FormulaType become enums, and FormulaValue stays text.
        /// </summary>
        internal static SmartGroupCondition SmartGroupCondition(SqlDataReader reader, ExtendedParameter epDao)
        {
            SmartGroupCondition model = new SmartGroupCondition();
            model.SetIgnoreDiff(true);
            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                model.Identifier = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("ParentId");
            if (!reader.IsDBNull(ordinal))
            {
                model.ParentId = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("ConditionOrder");
            if (!reader.IsDBNull(ordinal))
            {
                // ConditionOrder is copied as stored. Since this mapper sees one row at a time,
                // sorting the conditions under one parent is left to the query or the caller.
                model.ConditionOrder = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("JoinType");
            if (!reader.IsDBNull(ordinal))
            {
                model.JoinType = (ConditionJoinType)Enum.ToObject(typeof(ConditionJoinType), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("TargetType");
            if (!reader.IsDBNull(ordinal))
            {
                model.TargetType = (ConditionTargetType)Enum.ToObject(typeof(ConditionTargetType), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("FormulaType");
            if (!reader.IsDBNull(ordinal))
            {
                model.FormulaType = (ConditionFormulaType)Enum.ToObject(typeof(ConditionFormulaType), reader.GetInt32(ordinal));
            }
            ordinal = reader.GetOrdinal("FormulaValue");
            if (!reader.IsDBNull(ordinal))
            {
                // FormulaValue stays raw text and is not interpreted against FormulaType here, so
                // any string is accepted.
                model.FormulaValue = reader.GetString(ordinal);
            }
            if (epDao != null)
            {
                epDao.Enumerate(model);
            }
            model.SetIgnoreDiff(false);
            return model;
        }

        /// <summary>
        /// The smallest mapper in this file: two Guids, one int and a description, followed by the
        /// same DAO and flag steps as the others.
        /// </summary>
        internal static SensorGroup SensorGroup(SqlDataReader reader, ExtendedParameter epDao)
        {
            SensorGroup model = new SensorGroup();
            model.SetIgnoreDiff(true);
            int ordinal = 0;
            ordinal = reader.GetOrdinal("Identifier");
            if (!reader.IsDBNull(ordinal))
            {
                model.Identifier = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("MachineId");
            if (!reader.IsDBNull(ordinal))
            {
                model.MachineId = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("SensorTypeValue");
            if (!reader.IsDBNull(ordinal))
            {
                // SensorTypeValue is kept as a raw int and not cast to an enum, unlike the type
                // columns elsewhere in this file, so callers get the stored number unchanged.
                model.SensorTypeValue = reader.GetInt32(ordinal);
            }
            ordinal = reader.GetOrdinal("Description");
            if (!reader.IsDBNull(ordinal))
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
    }
}
