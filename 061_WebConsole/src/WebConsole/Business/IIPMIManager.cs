/*
 * Declares IPMI operations on one machine: reading and clearing its SEL, listing sensors by
 * category, and writing sensor configuration.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;

namespace WebConsole.Business
{
	public interface IIPMIManager
	{
		SELInformation GetSELInformation(Guid machineIdentifier);
		string ClearSELRecord(Guid machineIdentifier);
		SensorCategoryInformation[] EnumerateSensor(Guid machineIdentifier);
		void SetSensorConfiguration(Guid machineIdentifier, SensorConfiguration[] configuration);
	}
}
