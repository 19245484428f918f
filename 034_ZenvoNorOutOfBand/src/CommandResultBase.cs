using System;

namespace ZenvoNor.OutOfBand
{
	/// <summary>
	/// DataClass of execution result.  
	/// </summary>
	/// <para>
	/// At the execution of each function in of ISdrCommand, IChassisCommand, IStorageCommand interface, 
	/// it is possible to acquire the following classes.
	/// </para>
	public abstract class CommandResultBase
	{
		/// <summary>
		/// Receive data
		/// </summary>
		protected byte[] receiveBytes;

		/// <summary>
		/// receied raw data
		/// </summary> 
		public byte[] ReceiveBytes
		{
			set
			{
				// An empty array is ignored and the previous contents are kept; a null value
				// throws on the Length access.
				if( value.Length >= 1 )
				{
					// The data is copied so that later changes to the caller's array do not affect
					// the stored reply.
					receiveBytes = new byte[value.Length];
					Array.Copy( value, 0, receiveBytes, 0, value.Length );
				}
			}
			get { return receiveBytes; }
		}

		internal CommandResultBase()
		{
		}

		/// <summary>
		/// Initializes a new instance of the CommandResultBase class.
		/// </summary>
		/// <param name="dumpData">command reply datum</param>
		public CommandResultBase( byte[] dumpData )
		{
			if( dumpData == null )
			{
				throw new PimIpmiArgumentException( "dumpData is null" );
			}
			try
			{
				// The data is logged before it is stored, and any failure in either step is
				// rewrapped as a system exception.
				Logging.Write( Loglevel.Debug, ToString() + ":" + string.Format( "ReceiveData = " + Utility.BytesToString( dumpData ) ) );

				ReceiveBytes = dumpData;
			}
			catch( Exception e )
			{
				Logging.Error( Utility.GetMethodName(), e );
				throw new PimIpmiSystemException( "Exception", e );
			}
		}
	}
}
