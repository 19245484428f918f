
namespace ZenvoNor.Provider.Storage
{
	/// <summary>
	/// Log class for Storage Provider
	/// </summary>
	public static class StorageProviderLog
	{
		#region Fields
		private const string COMMON_LOGFILENAME = "PvmStorage%d.log";

		private static DebugLog debugLogInstance;
		private static UsualLog usualLogInstance;
		#endregion

		#region Constructor
		/// <summary>
		/// Each logger is created separately. A failed one stays null and its messages are dropped,
		/// so logging never stops this class from loading.
		/// </summary>
		static StorageProviderLog()
		{
			try
			{
				debugLogInstance = new DebugLog(null, ProcID.StorageProvider, COMMON_LOGFILENAME);
			}
			catch
			{
			}

			try
			{
				usualLogInstance = new UsualLog(ProcID.StorageProvider);
			}
			catch
			{
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Debug Log
		/// </summary>
		/// <param name="methodName">Method Name</param>
		/// <param name="level">Debug Level</param>
		/// <param name="msg">Log Message</param>
		public static void DebugLog(string methodName, DLevel level, string msg)
		{
			if (debugLogInstance != null)
			{
				// The lock serializes writes from concurrent callers. Write errors are swallowed
				// so logging never breaks the caller.
				lock (debugLogInstance)
				{
					try
					{
						debugLogInstance.PutDebugLog(methodName, level, true, msg);
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// Usual Log
		/// </summary>
		/// <param name="level">Usual Level</param>
		/// <param name="msg">Log Message</param>
		public static void UsualLog(ULevel level, string msg)
		{
			if (usualLogInstance != null)
			{
				lock (usualLogInstance)
				{
					try
					{
						usualLogInstance.PutUsualLog(level, msg);
					}
					catch
					{
					}
				}
			}
		}
		#endregion
	}
}
