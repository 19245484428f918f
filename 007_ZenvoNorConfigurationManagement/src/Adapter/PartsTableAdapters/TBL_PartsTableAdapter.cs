/*
 * Reads and writes Parts records through a prebuilt, index-ordered collection of SQL commands.
 * Most query methods pick a command from CommandCollection by a numeric index or a named
 * QueryIndex constant. They bind arguments with Utility.GetCommand or Utility.GetCommandById, then
 * hand the command, a ModelReader.Parts callback and ExtendedParameterDao to Utility.ReadModel or
 * Utility.EnumerateModel. Update and Delete only forward model fields to UpdateById and
 * DeleteById. Every index must match the order in which the commands sit in CommandCollection, so
 * reordering that collection silently changes which query each method runs.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ZenvoNor;
using ZenvoNor.Model;
namespace ZenvoNor.ConfigurationManagement.Adapter.PartsTableAdapters {
	partial class TBL_PartsTableAdapter : ElementTableAdapterBase<Parts>, IElementTableAdapter<Parts> {

		public int Update(Parts model) {
			// Enum fields are cast to int because the command takes their numeric values. The
			// current thread id and DateTime.Now (local time) are added before model.Identifier,
			// which goes last as the row key. Uuid is sent as an ordinary column value, not as the
			// key. The return value is whatever UpdateById reports.
			return UpdateById(model.Uuid, model.Name, model.Description, model.ShareValue, model.Product, model.Version, (int)model.HardwareStatus, (int)model.ManagedStatus, (int)model.Type, model.Spec, model.Location, model.Address, model.ExpandedAddress, model.VirtualFlag, model.Quantity, model.Limit, model.ConnectedDevice, model.Reservation, (int)model.ManagedSubStatus, model.Disabled, Utility.GetThreadID(), DateTime.Now, model.Identifier);
		}

		public int Delete(Parts model) {
			// Rows are matched on Identifier only, so any other field of the model, Uuid included,
			// has no effect on which row is removed.
			return DeleteById(model.Identifier);
		}

		public Parts Read(Guid ElementId) {
			// Command 2 takes the element id as its single parameter, and ReadModel turns its
			// result into one Parts object.
			SqlCommand cmd = Utility.GetCommandById(CommandCollection[2], ElementId);
			// Each method in this class passes the same callback, which turns the current reader
			// row into a Parts and uses epDao for the extended parameters.
			return Utility.ReadModel<Parts>(delegate(SqlDataReader reader, ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter epDao) {
				return ModelReader.Parts(reader, epDao);
			}
			, cmd, ExtendedParameterDao);
		}

		public IEnumerable<Parts> Enumerate() {
			// Command 0 is used as-is with no parameters bound, so its result set depends only on
			// that command's own SQL.
			return Utility.EnumerateModel<Parts>(delegate(SqlDataReader reader, ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter epDao) {
				return ModelReader.Parts(reader, epDao);
			}
			, CommandCollection[0], ExtendedParameterDao);
		}

		internal IEnumerable<Parts> Find(string address) {
			// The address string is bound as the only parameter of command 3, so the rows that
			// come back are the ones that command matches by address.
			SqlCommand cmd = Utility.GetCommand(CommandCollection[3], address);
			return Utility.EnumerateModel<Parts>(delegate(SqlDataReader reader, ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter epDao) {
				return ModelReader.Parts(reader, epDao);
			}
			, cmd, ExtendedParameterDao);
		}

		internal IEnumerable<Parts> Enumerate(PartsType eType) {
			// Command 9 filters on the numeric value of the type, so it depends on the PartsType
			// values staying unchanged.
			SqlCommand cmd = Utility.GetCommand(CommandCollection[9], (int)eType);
			return Utility.EnumerateModel<Parts>(delegate(SqlDataReader reader, ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter epDao) {
				return ModelReader.Parts(reader, epDao);
			}
			, cmd, ExtendedParameterDao);
		}

		internal IEnumerable<Parts> Enumerate(PartsGroup model) {
			// Command 8 is keyed on the group's Identifier.
			SqlCommand cmd = Utility.GetCommandById(CommandCollection[8], model.Identifier);
			return Utility.EnumerateModel<Parts>(delegate(SqlDataReader reader, ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter epDao) {
				return ModelReader.Parts(reader, epDao);
			}
			, cmd, ExtendedParameterDao);
		}

		internal IEnumerable<Parts> Enumerate(PartsGroup model, PartsType eType) {
			// Parameters are bound in the order group id, then type, and must match the order the
			// named command expects.
			SqlCommand cmd = Utility.GetCommandById(CommandCollection[QueryIndex_GetDataByTypeAndPartsGroupId], model.Identifier, (int)eType);
			return Utility.EnumerateModel<Parts>(delegate(SqlDataReader reader, ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter epDao) {
				return ModelReader.Parts(reader, epDao);
			}
			, cmd, ExtendedParameterDao);
		}

		internal IEnumerable<Parts> Enumerate(Machine model) {
			// Command 6 is keyed on the machine's Identifier.
			SqlCommand cmd = Utility.GetCommandById(CommandCollection[6], model.Identifier);
			return Utility.EnumerateModel<Parts>(delegate(SqlDataReader reader, ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter epDao) {
				return ModelReader.Parts(reader, epDao);
			}
			, cmd, ExtendedParameterDao);
		}

		internal IEnumerable<Parts> Enumerate(Machine model, PartsType eType) {
			SqlCommand cmd = Utility.GetCommandById(CommandCollection[QueryIndex_GetDataByTypeAndMachineId], model.Identifier, (int)eType);
			return Utility.EnumerateModel<Parts>(delegate(SqlDataReader reader, ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter epDao) {
				return ModelReader.Parts(reader, epDao);
			}
			, cmd, ExtendedParameterDao);
		}

		internal IEnumerable<Parts> Enumerate(DevicePort model) {
			// The port's Identifier is the only parameter.
			SqlCommand cmd = Utility.GetCommandById(CommandCollection[QueryIndex_GetDataByPortId], model.Identifier);
			return Utility.EnumerateModel<Parts>(delegate(SqlDataReader reader, ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter epDao) {
				return ModelReader.Parts(reader, epDao);
			}
			, cmd, ExtendedParameterDao);
		}

		internal IEnumerable<Parts> Enumerate(DiskController model) {
			// Command 4 is keyed on the disk controller's Identifier.
			SqlCommand cmd = Utility.GetCommandById(CommandCollection[4], model.Identifier);
			return Utility.EnumerateModel<Parts>(delegate(SqlDataReader reader, ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter epDao) {
				return ModelReader.Parts(reader, epDao);
			}
			, cmd, ExtendedParameterDao);
		}

		internal IEnumerable<Parts> EnumerateUnknown(Machine model) {
			// The machine id is followed by a fixed second argument of 1, so callers cannot choose
			// that filter value.
			SqlCommand cmd = Utility.GetCommandById(CommandCollection[QueryIndex_GetDataByUnknownMachineId], model.Identifier, 1);
			return Utility.EnumerateModel<Parts>(delegate(SqlDataReader reader, ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter epDao) {
				return ModelReader.Parts(reader, epDao);
			}
			, cmd, ExtendedParameterDao);
		}

		internal IEnumerable<Parts> Enumerate(NicTeaming model) {
			// Command 7 is keyed on the teaming record's own Identifier.
			SqlCommand cmd = Utility.GetCommandById(CommandCollection[7], model.Identifier);
			return Utility.EnumerateModel<Parts>(delegate(SqlDataReader reader, ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter epDao) {
				return ModelReader.Parts(reader, epDao);
			}
			, cmd, ExtendedParameterDao);
		}

		internal Parts Read(NicTeaming model) {
			// Unlike the enumeration above, this binds model.PartsId, so it reads the single part
			// that the teaming record points at.
			SqlCommand cmd = Utility.GetCommandById(CommandCollection[QueryIndex_GetDataByVirtualNicId], model.PartsId);
			return Utility.ReadModel<Parts>(delegate(SqlDataReader reader, ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter epDao) {
				return ModelReader.Parts(reader, epDao);
			}
			, cmd, ExtendedParameterDao);
		}

		internal IEnumerable<Parts> Enumerate(Machine model, PartsType eType, bool virtualFlag) {
			// virtualFlag is bound as a bool after the machine id and type.
			SqlCommand cmd = Utility.GetCommandById(CommandCollection[QueryIndex_GetDataByRelatedMachineId], model.Identifier, (int)eType, virtualFlag);
			return Utility.EnumerateModel<Parts>(delegate(SqlDataReader reader, ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter epDao) {
				return ModelReader.Parts(reader, epDao);
			}
			, cmd, ExtendedParameterDao);
		}

		internal IEnumerable<Parts> Enumerate(PartsGroup model, PartsType eType, bool virtualFlag) {
			SqlCommand cmd = Utility.GetCommandById(CommandCollection[QueryIndex_GetDataByRelatedPartsGroupId], model.Identifier, (int)eType, virtualFlag);
			return Utility.EnumerateModel<Parts>(delegate(SqlDataReader reader, ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter epDao) {
				return ModelReader.Parts(reader, epDao);
			}
			, cmd, ExtendedParameterDao);
		}

		internal IEnumerable<Parts> Enumerate(PartsType eType, bool virtualFlag) {
			// No owner id is involved here, so GetCommand is used instead of GetCommandById.
			SqlCommand cmd = Utility.GetCommand(CommandCollection[QueryIndex_GetDataByType], (int)eType, virtualFlag);
			return Utility.EnumerateModel<Parts>(delegate(SqlDataReader reader, ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter epDao) {
				return ModelReader.Parts(reader, epDao);
			}
			, cmd, ExtendedParameterDao);
		}

		internal IEnumerable<Parts> EnumerateGeneral(Machine model, PartsType eType) {
			// Same machine id and type pair as the non-General overload, but run against a
			// different named command.
			SqlCommand cmd = Utility.GetCommandById(CommandCollection[QueryIndex_GetDataByRelatedMachineIdForGeneral], model.Identifier, (int)eType);
			return Utility.EnumerateModel<Parts>(delegate(SqlDataReader reader, ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter epDao) {
				return ModelReader.Parts(reader, epDao);
			}
			, cmd, ExtendedParameterDao);
		}

		internal IEnumerable<Parts> EnumerateGeneral(PartsGroup model, PartsType eType) {
			// Group id and type are bound against the General variant of the related-group
			// command.
			SqlCommand cmd = Utility.GetCommandById(CommandCollection[QueryIndex_GetDataByRelatedPartsGroupIdForGeneral], model.Identifier, (int)eType);
			return Utility.EnumerateModel<Parts>(delegate(SqlDataReader reader, ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter epDao) {
				return ModelReader.Parts(reader, epDao);
			}
			, cmd, ExtendedParameterDao);
		}

		// MACアドレスの列挙
		internal IEnumerable<string> EnumerateMacAddress() {
			// Command 5 is filtered to PartsType.NETWORK. Because this is an iterator, nothing
			// runs until the caller starts enumerating. The using blocks close the reader and
			// command when the loop ends or the caller stops early.
			using (SqlCommand cmd = Utility.GetCommand(CommandCollection[5], (int)PartsType.NETWORK))
			using (SqlDataReader reader = Utility.ExecuteReader(cmd)) {
				
				while (reader.Read()) {
					Int32 index;

					// The column ordinal is looked up again for every row. GetString is typed, so
					// the Address column must hold a non-null string.
					index = reader.GetOrdinal("Address");
					yield return (reader.GetString(index));
				}
			}
		}
				
		internal string GetPrimaryMacAddress(Machine model, PartsType eType) {
			// Binds the machine id and type followed by two string "1" values. ExecuteScalar
			// returns the first column of the first row, and it returns null when there are no
			// rows, so callers can receive null. The command is not placed in a using block here.
			SqlCommand cmd = Utility.GetCommandById(CommandCollection[QueryIndex_GetDataByTypeAndMachineIdAndLocation], model.Identifier, (int)eType, "1","1");
			string result = (string)cmd.ExecuteScalar();
			return result;
		}
	}
}
