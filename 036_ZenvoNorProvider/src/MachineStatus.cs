using System;

namespace ZenvoNor.Provider
{
	/// <summary>
	/// Physical Machine status
	/// </summary>
	public class MachineStatus
	{
		// Physical Machine Power Status
		private PowerStatus powerStatus;

		// OS Status
		private OperatingSystemStatus operatingSystemStatus;

		// CPU quantity
		private int cpuCount;

		// CPU Usage
		private int cpuUsage;

		// Memory Usage
		private int memoryUsage = -1;

		// Shutdown possible
		private bool allowShutdown = true;

		// Master Machine or not
		private bool master = false;

		/// <summary>
		/// Physical Machine Power Status
		/// </summary>
		public PowerStatus PowerStatus
		{
			// No range is enforced on any property of this class; values are stored as given.
			set { powerStatus = value; }
			get { return powerStatus; }
		}

		/// <summary>
		/// OS Status
		/// </summary>
		public OperatingSystemStatus OperatingSystemStatus
		{
			set { operatingSystemStatus = value; }
			get { return operatingSystemStatus; }
		}

		/// <summary>
		/// CPU quantity
		/// </summary>
		public int CpuCount
		{
			set { cpuCount = value; }
			get { return cpuCount; }
		}

		/// <summary>
		/// CPU usage rate
		/// </summary>
		public int CpuUsage
		{
			set { cpuUsage = value; }
			get { return cpuUsage; }
		}

		/// <summary>
		/// Memory Usage
		/// </summary>
		public int MemoryUsage
		{
			// Starts at -1, unlike CpuUsage which starts at 0, so -1 is the value seen until a
			// caller sets it.
			set { memoryUsage = value; }
			get { return memoryUsage; }
		}

		/// <summary>
		/// Shutdown possible or not
		/// </summary>
		public bool AllowShutdown
		{
			// Defaults to true, so a new status allows shutdown until a caller sets it to false.
			set { allowShutdown = value; }
			get { return allowShutdown; }
		}

		/// <summary>
		/// Master Machine or not
		/// </summary>
		public bool Master
		{
			set { master = value; }
			get { return master; }
		}
	}
}
