using System;

namespace ZenvoNor.OutOfBand
{
	/// <summary>
	/// CMP CODE 例外
	/// </summary>
	public class PimIpmiCmpCodeException : PimIpmiClientException
	{
		/// <summary>CMP CODE</summary>
		byte __completionCode;
		/// <summary> CMP CODE</summary>
		public byte CompletionCode
		{
			get { return this.__completionCode; }
			internal set { this.__completionCode = value; }
		}


		/// <summary>
		/// Initializes a new instance of the PimIpmiCmpCodeException class with a specified error message and CmpCode.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="completionCode">The completion code.</param>
		public PimIpmiCmpCodeException( string message, byte completionCode )
			: base( message )
		{
			this.CompletionCode = completionCode;
		}

		/// <summary>
		/// Initializes a new instance of the PimIpmiCmpCodeException class with a specified error message, CmpCode and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="completionCode">The CMP CODE.</param>
		/// <param name="innerException">The exception that is the cause of the current exception.</param>
		public PimIpmiCmpCodeException( string message, byte completionCode, Exception innerException )
			: base( message, innerException )
		{
			this.CompletionCode = completionCode;
		}
	}

	/// <summary>
	/// RMCPエラーコード 例外
	/// </summary>
	public class PimRmcpClientException : PimIpmiClientException
	{
		/// <summary> createSession解析エラー</summary>
		private const int RmcpCreateSessionAnalyzeError = 10206503;
		/// <summary> 不正Integrity</summary>
		private const int RmcpInvalidIntegrityCode = 10206005;
		/// <summary> getSessionChallenge CMPCODE エラー</summary>
		private const int RmcpGetSessionChallengeCmpCodeError = 10306500;
		/// <summary> ActivateSessionタイムアウト</summary>
		private const int RmcpActivateSessionTimeout = 10403001;
		/// <summary> アカウントの超過</summary>
		private const int RmcpAccountInvalidLength = 10001125;
		/// <summary> 不正特権</summary>
		private const int RmcpAccountInvalidPrivilege15 = 10406502;
		/// <summary> 不正特権</summary>
		private const int RmcpAccountInvalidPrivilege20 = 10506502;
		/// <summary>Session.BMC session count used up</summary>
		private const int RmcpBmcSessionUsedup = 10206601;
		/// <summary>Account.Unauthorized User</summary>
		private const int UnauthorizedName = 10206613;
		/// <summary>Account.Invalid Role</summary>
		private const int InvalidRole = 10206609;

		/// <summary>RMCP Error Code</summary>
		int __rmcpErrorCode;
		/// <summary>RMCP Error Code</summary>
		public int RmcpErrorCode
		{
			get { return this.__rmcpErrorCode; }
			internal set { this.__rmcpErrorCode = value; }
		}

		/// <summary>ErrorCause</summary>
		public ErrorCause ErrorCause
		{
			// The cause is recomputed from RmcpErrorCode on every read, so changing the code
			// changes the cause.
			get { return this.ConvertErrorCode(this.RmcpErrorCode); } 
		}


		/// <summary>
		/// Initializes a new instance of the PimRmcpClientException class with a specified error message and rmcpErroCode.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="rmcpECode">The RMCP Error Code.</param>
		public PimRmcpClientException( string message, int rmcpECode )
			: base( message )
		{
			this.RmcpErrorCode = rmcpECode;
		}

		/// <summary>
		/// Initializes a new instance of the PimRmcpClientException class with a specified error message, rmcpErrorCode and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="rmcpECode">The RMCP Error Code.</param>
		/// <param name="innerException">The exception that is the cause of the current exception.</param>
		public PimRmcpClientException( string message, int rmcpECode, Exception innerException )
			: base( message, innerException )
		{
			this.RmcpErrorCode = rmcpECode;
		}

		/// <summary>
		/// RMCPエラーコードをErrorCauseに変換する
		/// </summary>
		/// <param name="rmcpErrorCode"></param>
		internal ErrorCause ConvertErrorCode( int rmcpErrorCode )
		{
			// The argument is unused; the mapping always reads this.RmcpErrorCode.
			if( this.RmcpErrorCode == RmcpCreateSessionAnalyzeError	||
				this.RmcpErrorCode == RmcpGetSessionChallengeCmpCodeError ||
				this.RmcpErrorCode == RmcpActivateSessionTimeout ||
				this.RmcpErrorCode == RmcpInvalidIntegrityCode ||
				this.RmcpErrorCode == RmcpAccountInvalidLength ||
				this.RmcpErrorCode == RmcpAccountInvalidPrivilege15 ||
				this.RmcpErrorCode == RmcpAccountInvalidPrivilege20 ||
				this.RmcpErrorCode == UnauthorizedName ||
				this.RmcpErrorCode == InvalidRole)
			{ return ErrorCause.Account; }
			if( this.RmcpErrorCode == RmcpBmcSessionUsedup )
			{ return ErrorCause.Session; }
			// (rmcpError / 1000) % 10: 3
			if( ( this.RmcpErrorCode / 1000 ) % 10 == 3 )
			{ return ErrorCause.Network; }
			// Any code not matched above, including 0, maps to Other.
			return ErrorCause.Other;
		}
	}
}
