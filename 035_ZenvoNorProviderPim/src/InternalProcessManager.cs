/*
 * Three polling watchers built on WatcherBase each wrap one operation object, which is created
 * once in the constructor with Owner set to the watcher's type name and is re-invoked on every
 * Check call. Check returns true to end monitoring once the observed erasure or power status
 * matches. Any failure, including an exception left on the operation, is logged as a warning and
 * yields false, the same result as a status that has not yet matched.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.OutOfBand;





namespace ZenvoNor.Provider.Pim
{
	public class ErasureStatusWatcher : WatcherBase
	{
		private ErasureProgress _targetStatus;
		private Machine _machine;

		private GetErasureStatus _operation;

		public ErasureStatusWatcher( Manager manager,
									 Machine machine,
									 ErasureProgress targetStatus,
									 int timeout)
			: base( manager, timeout )
		{
			if( machine == null ) throw new ArgumentNullException( "machine" );

			_operation = new GetErasureStatus( base.Manager, machine );
			_operation.Owner = GetType().Name;
			_machine = machine;
			_targetStatus = targetStatus;
		}

		protected override bool Check()
		{
			try
			{
				_operation.Invoke();

				// Invoke can leave a failure on the Exception property; rethrowing it sends that
				// case to the same warning log as a thrown error.
				if( _operation.Exception != null ) throw _operation.Exception;

				if( _operation.ErasureStatus == _targetStatus )
				{
					return true;		//true : MonitoringFinish
				}
			}
			catch( Exception e )
			{
				PimProviderLog.DebugLog(
					GetType().Name,
					DLevel.WARN,
					string.Format( Properties.Resources.TraceError,
									PimUtility.GetMethodName(),
									_operation.OperationName,
									_operation.TargetName,
									string.Format( "<<<< TargetStatus: {0}", _targetStatus ) ), e );
			}

			return false;
		}
	}



	public class PowerCycleWatcher : WatcherBase
	{
		/// <summary>
		/// False while waiting for power to drop to Off, and set true after an Off reading; the
		/// next On reading then ends monitoring. For example, readings On, Off, On give false,
		/// false (phase switches), true.
		/// </summary>
		private bool _powerOnPhase;
		private Machine _machine;
		private GetPowerStatus _operation;

		public PowerCycleWatcher( Manager manager,
								  Machine machine,
								  int timeout)
			: base( manager, timeout )
		{
			if( machine == null ) throw new ArgumentNullException( "machine" );

			_operation = new GetPowerStatus( base.Manager, machine );
			_operation.Owner = GetType().Name;
			_machine = machine;
			_powerOnPhase = false;
		}

		protected override bool Check()
		{
			try
			{
				_operation.Invoke();

				if( _operation.Exception != null ) throw _operation.Exception;

				if( _powerOnPhase )
				{
					//on=>off=>on
					if( _operation.PowerStatus == PowerStatus.On )
					{
						return true;					//true : MonitoringFinish
					}
				}
				else
				{
					//on=>off
					if( _operation.PowerStatus == PowerStatus.Off )
					{
						// The Off reading itself still returns false; the cycle completes only on
						// a later On poll.
						_powerOnPhase = true;
					}
				}
			}
			catch( Exception e )
			{
				// The log records which leg of the cycle was awaited: ON->OFF before any Off
				// reading, and OFF->ON after one.
				PimProviderLog.DebugLog(
					GetType().Name,
					DLevel.WARN,
					string.Format( Properties.Resources.TraceError,
									PimUtility.GetMethodName(),
									_operation.OperationName,
									_operation.TargetName,
									string.Format( "<<<< CheckPhase: {0}", ( _powerOnPhase ? "OFF->ON" : "ON->OFF" ) ) ), e );
			}

			return false;
		}
	}

	public class PowerStatusWatcher : WatcherBase
	{
		private PowerStatus _targetStatus;
		private Machine _machine;

		private GetPowerStatus _operation;

		/// <summary>
		/// Exposes the watched machine; the other two watchers keep theirs private.
		/// </summary>
		public Machine Machine { get { return _machine; } }


		public PowerStatusWatcher( Manager manager,
								   Machine machine,
								   PowerStatus targetStatus,
								   int timeout )
			: base( manager, timeout )
		{
			if( machine == null ) throw new ArgumentNullException( "machine" );
			// Rejecting Unknown up front means Check only ever waits for a definite power state.
			if( targetStatus == PowerStatus.Unknown ) throw new ArgumentException( "targetStatus unknown" );

			_operation = new GetPowerStatus( base.Manager, machine );
			_operation.Owner = GetType().Name;
			_machine = machine;
			_targetStatus = targetStatus;
		}

		protected override bool Check()
		{
			try
			{
				_operation.Invoke();

				if( _operation.Exception != null ) throw _operation.Exception;

				if( _operation.PowerStatus == _targetStatus )
				{
					return true;		//true : MonitoringFinish
				}
			}
			catch( Exception e )
			{
				PimProviderLog.DebugLog(
					GetType().Name,
					DLevel.WARN,
					string.Format( Properties.Resources.TraceError,
									PimUtility.GetMethodName(),
									_operation.OperationName,
									_operation.TargetName,
									string.Format( "<<<< TargetStatus: {0}", _targetStatus ) ), e );
			}

			return false;
		}
	}
}
