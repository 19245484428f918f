using System.Diagnostics;

namespace ZenvoNor.OutOfBand
{
	/// <summary>
	/// コマンドベース
	/// </summary>
	/// <remarks>
	/// Ipmiクライアントに依存しないコマンドは、ここからコマンドを実装する顔に拡張する
	/// </remarks>
	public class CommandBase
	{
		/// <summary>
		/// Ipmi通信クラス
		/// </summary>
		protected IRmcpClientControl _rmcpClient;
		
		/// <summary>
		/// インスタンスを初期化する
		/// </summary>
		/// <param name="rmcp"></param>
		public CommandBase( IRmcpClientControl rmcp )
		{
			// A null rmcp is accepted here and only fails later, in SendCommandWithLogging.
			this._rmcpClient = rmcp;
		}
		
		/// <summary>
		/// Ipmiコマンド発行 Netfn列挙型
		/// </summary>
		/// <param name="netfn"></param>
		/// <param name="cmd"></param>
		/// <param name="requestData"></param>
		/// <returns></returns>
		public byte[] SendCommand( Netfn netfn, byte cmd, byte[] requestData )
		{
			// The enum is cast to its raw byte, so both overloads produce the same request.
			return this.SendCommandWithLogging( (byte)netfn, cmd, requestData );
		}

		/// <summary>
		/// Ipmiコマンド発行 byte値
		/// </summary>
		/// <param name="netfn"></param>
		/// <param name="cmd"></param>
		/// <param name="requestData"></param>
		/// <returns></returns>
		public byte[] SendCommand( Netfn netfn, byte cmd )
		{
			// A command without request data.
			return this.SendCommandWithLogging( (byte)netfn, cmd, null );
		}

		public byte[] SendCommand( byte netfn, byte cmd )
		{
			return this.SendCommandWithLogging( netfn, cmd, null );
		}

		public byte[] SendCommand( byte netfn, byte cmd, byte[] requestData )
		{
			return this.SendCommandWithLogging( netfn, cmd, requestData );
		}

		/// <summary>
		/// Ipmi通信処理
		/// </summary>
		/// <param name="netfn"></param>
		/// <param name="cmd"></param>
		/// <param name="requestData"></param>
		/// <returns></returns>
		internal byte[] SendCommandWithLogging( byte netfn, byte cmd, byte[] requestData )
		{

			StackTrace st = new StackTrace();
			// Frame 2 skips this method and the public SendCommand overload, so the log names the
			// command method that called them. Calling this method directly shifts the frame by
			// one.
			string name = st.GetFrame( 2 ).GetMethod().Name + "()";

			// リクエストデータの詳細をログ
			Logging.Write( name, Loglevel.Debug, string.Format( " : Called SendCommand(netfn={0} cmd={1:X2} req={2})", netfn, cmd, Utility.BytesToString( requestData ) ) );
			// Only the request is logged here; the reply and any exception go back to the caller
			// unlogged.
			return this._rmcpClient.SendCommand( netfn, cmd, requestData );
		}
	}
}
