using System;

namespace ESMPro.Interface
{
	/// <summary>
	/// This has the same get/set members as ICustomConfigManager. Each getter takes a section and
	/// key and receives a default value as its third argument.
	/// </summary>
	internal interface IIntegratedTopologyConfigManager
	{
		#region " Public Functions "

		// Get Strings
		String GetStringValue(String section, String key, String defaultValue);
		// Get ints
		int GetIntValue(String section, String key, int defaultValue);
		// Get longs
		long GetLongValue(String section, String key, long defaultValue);
		// Get doubles
		double GetDoubleValue(String section, String key, double defaultValue);

		// Set Strings
		void AddStringValue(String section, String key, string value);
		// Set Int
		void AddIntValue(String section, String key, int value);
		// Set Long
		void AddLongValue(String section, String key, long value);
		// Set Double
		void AddDoubleValue(String section, String key, double value);

		#endregion
	}
}
