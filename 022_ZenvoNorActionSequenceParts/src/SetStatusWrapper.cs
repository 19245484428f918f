/*
 * Runs a SetStatus step as an inner part and, for a single machine, first returns that machine's
 * current execute status as PreStatus. Lock creates and locks the inner SetStatus, Invoke passes
 * it the same four parameters and forwards its events, and Unlock releases it. Because the inner
 * part is created in Lock, Lock must run before Invoke. Level-status messages are re-sent with
 * this step's progress, while log-target events pass straight through.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor;

namespace ZenvoNor.ActionSequence.Parts
{
	/// <summary>
	/// Partsの反映ステータスを保持・変更する
	/// </summary>
	public class SetStatusWrapper : PartBase
	{
		private const string MACHINE = "Machine";

		private const string MACHINES = "Machines";

		private const string MODE = "Mode";

		private const string STATUS = "Status";

		private const string PRESTATUS = "PreStatus";

		/// <summary>
		/// Created only in Lock; Invoke uses it without a null check, and Unlock releases it only
		/// when it is set.
		/// </summary>
		private SetStatus part = null;

		/// <summary>
		/// インスタンスを初期化します
		/// </summary>
		public SetStatusWrapper()
		{
			base.ParamKeyList.Add( new KeyValuePair<string, Type>( MACHINES, typeof( Machine[] ) ) );
			base.ParamKeyList.Add( new KeyValuePair<string, Type>( MACHINE, typeof( Machine ) ) );
			base.ParamKeyList.Add( new KeyValuePair<string, Type>( MODE, typeof( string ) ) );
			base.ParamKeyList.Add( new KeyValuePair<string, Type>( STATUS, typeof( string ) ) );
			base.ParamKeyList.Add( new KeyValuePair<string, Type>( PRESTATUS, typeof( string ) ) );

			base.PartsDescription = Resource.SetStatus_PartsDescription;
		}

		/// <summary>
		/// リソースのロックを実施します
		/// </summary>
		public override void Lock()
		{
			this.part = new SetStatus();
			Dictionary<string, object> param = new Dictionary<string, object>();
			// PreStatus is not passed on, because it is only an output of this step.
			param.Add( MACHINES, this.PartsParams[MACHINES] );
			param.Add( MACHINE, this.PartsParams[MACHINE] );
			param.Add( MODE, this.PartsParams[MODE] );
			param.Add( STATUS, this.PartsParams[STATUS] );
			this.part.SetPartsParameter( base.JobId, this.stage, param );
			this.part.Lock();

			base.Lock();
		}

		/// <summary>
		/// 処理を実行する
		/// </summary>
		public override void Invoke()
		{
			base.Logger( DLevel.Information, "SetStatusWrapper called" );

			Machine machine = this.PartsParams[MACHINE] as Machine;
			if ( machine != null )
			{
				// Reload works on the local variable through ref; the inner step is given
				// this.PartsParams[MACHINE] and re-reads each machine itself.
				if( !this.Reload<Machine>( ref machine ) )
				{
					base.ThrowFailStatusException( string.Format( Resource.DataRead_InformationNotFound, machine.Name ) );
				}
				using ( Transaction trans = Cmdb.Default.GetTransaction() )
				{
					Dao.Machine dao = trans.GetDao<Dao.Machine>();
					Machine relationMachine=null;
					// For a machine with a logical pair, PreStatus is the pair's execute status;
					// otherwise it is the machine's own. This transaction is only read from and is
					// never committed.
					relationMachine =
						dao.ReadLogical(machine);

					if (relationMachine != null)
					{
						base.SetReturnValue( PRESTATUS, relationMachine.ExecuteStatus.ToString() );
					}
					else
					{
						base.SetReturnValue(PRESTATUS, machine.ExecuteStatus.ToString());
					}
				}
			}

			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add( MACHINES, this.PartsParams[MACHINES] );
			param.Add( MACHINE, this.PartsParams[MACHINE] );
			param.Add( MODE, this.PartsParams[MODE] );
			param.Add( STATUS, this.PartsParams[STATUS] );
			// The parameters are set again just before Invoke, with the same values that were
			// given in Lock.
			this.part.SetPartsParameter( base.JobId, this.stage, param );
			// Level-status messages pass through UpdateDescriptionWithLevel, while log-target
			// events reach this step's own handler unchanged.
			this.part.StatusDescriptionWithLevelEventHandler += this.UpdateDescriptionWithLevel;
			this.part.CreateDescriptionLogTargetEventHandler += this.CreateDescriptionLogTarget;
			this.part.Invoke();
		}

		/// <summary>
		/// リソースのアンロックを実施します
		/// </summary>
		public override void Unlock()
		{
			if ( this.part != null )
			{
				this.part.Unlock();
			}

			base.Unlock();
		}

		/// <summary>
		/// レベル付きステータスを更新します
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="args">イベント引数</param>
		private void UpdateDescriptionWithLevel( object sender, EventArgs args )
		{
			MessageEventArgs argBase = args as MessageEventArgs;

			// Events that carry no MessageEventArgs are dropped and not forwarded.
			if ( argBase == null )
			{
				return;
			}

			// Only the progress value is replaced: the message and level come from the inner step,
			// and the progress comes from this wrapper.
			MessageEventArgs arg = new MessageEventArgs( argBase.Message, argBase.Level, this.Progress );
			this.StatusDescriptionWithLevel( sender, arg );
		}
	}
}
