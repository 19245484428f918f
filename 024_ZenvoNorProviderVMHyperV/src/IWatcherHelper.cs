namespace ZenvoNor.Provider.VM.HyperV {
	/// <summary>
	/// Interface for help class.
	/// </summary>
	public interface IWatcherHelper {

		/// <summary>
		/// Perform status check.
		/// </summary>
		bool Check();
	}
}
