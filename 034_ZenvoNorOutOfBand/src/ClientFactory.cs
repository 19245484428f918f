/*
 * Chooses an IPMI client type to wrap an existing RMCP connection, based on the manufacturer ID in
 * the device info. A missing info object falls back to the standard PimIpmiClient.
 */
using System;

namespace ZenvoNor.OutOfBand
{
	/// <summary>
	/// Ipmi Client 生成クラス
	/// </summary>
	public class ClientFactory
	{
		/// <summary>
		/// Ipmi Client の生成
		/// </summary>
		/// <param name="rmcp"></param>
		/// <param name="info"></param>
		/// <returns></returns>
		public static IIpmiClient GetIpmiClient( IRmcpClientControl rmcp, DeviceIdInfo info )
		{
			// This check sits outside the try block, so the argument exception reaches the caller
			// unwrapped and unlogged.
			if( rmcp == null )
			{
				throw new PimIpmiArgumentException( "rmcp is null" );
			}
			try
			{
				if( info == null )
				{
					Logging.Write( Utility.GetMethodName(), Loglevel.Info, "Return Standard IPMIClient(PimIpmiClient) Instance." );
					return new PimIpmiClient( rmcp );
				}
				else if( info.ManufacturerId == 119 )
				{
					Logging.Write( Utility.GetMethodName(), Loglevel.Info, String.Format( "Return ExpressIpmiClient Instance for ManufacturerID {0}.", info.ManufacturerId ) );
					return new ExpressIpmiClient( rmcp );
				}
				else
				{
					string msg = string.Format( "Return PimIpmiClient Instance for ManufacturerID {0}, ProductID {1}.", info.ManufacturerId, info.ProductId );
					Logging.Write( Utility.GetMethodName(), Loglevel.Info, msg );
					return new PimIpmiClient( rmcp );
				}
			}
			catch( PimIpmiClientException e )
			{
				// Client exceptions are logged and rethrown unchanged; any other exception is
				// wrapped in PimIpmiSystemException below.
				Logging.Error( Utility.GetMethodName(), e );
				// Rethrows a ThreadAbortException found anywhere in the inner-exception chain
				// before the normal rethrow.
				Utility.CheckThreadAbortException( e );
				throw;
			}
			catch( Exception e )
			{
				Logging.Error( Utility.GetMethodName(), e );
				Utility.CheckThreadAbortException( e );
				throw new PimIpmiSystemException( Utility.GetMethodName() + " Error", e );
			}
		}
	}
}
