namespace ZenvoNor.Provider.Storage {
	/// <summary>Error classification.
	/// </summary>
	public enum ErrorCause {
		/// <summary>Network error
		/// </summary>
		Network = 0,
		/// <summary>Authentication/Authorization error
		/// </summary>
		Authority = 1,
		/// <summary>Session error
		/// </summary>
		Session = 2,
		/// <summary>Other errors
		/// </summary>
		Other = 3
	}
}
