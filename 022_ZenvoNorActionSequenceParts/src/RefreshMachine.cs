/*
 * Refreshes collected information for one or more machines through the CollectObj collector that
 * the base class provides. Invoke tags the collector with the job ID and runs the async-job check.
 * It builds the machine list from either the Machines array or the single Machine parameter. It
 * then passes that list with the collect-target map, the priority and the reserve flag to the
 * collector's RefreshMachine. A canceled collection is turned into a cancel exception.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.ActionSequence.Parts
{
	/// <summary>
	/// Refresh機器のクラスです。
	/// </summary>
	[Sci("ActionSequence.Parts.RefreshMachine", "FundamentalParts.dll")]
    [AccessibleAttribute]
    public class RefreshMachine : InformationCollectPartsBase
	{
		#region constant strings
		/// <summary>
		/// Machines and Machine are two ways to pass the targets; Machines takes precedence when
		/// both are set.
		/// </summary>
		protected const string MACHINES = "Machines";
		protected const string MACHINE = "Machine";
		protected const string RESERVEMACHINEREQUEST = "ReserveMachineRequest";
		#endregion // constant strings

		/// <summary>
		/// Returns null when the parameter is missing or is not a Machine array.
		/// </summary>
		protected ZenvoNor.Model.Machine[] ParamOfMachines
		{
			get
			{
				return this.PartsParams[MACHINES] as ZenvoNor.Model.Machine[];
			}
		}

		protected ZenvoNor.Model.Machine ParamOfMachine
		{
			get
			{
				return this.PartsParams[MACHINE] as ZenvoNor.Model.Machine;
			}
		}

		protected bool ParamOfReserveMachineRequest
		{
			get
			{
				// This is a direct unboxing cast: a missing (null) value throws
				// NullReferenceException, and a value that is not a bool throws
				// InvalidCastException.
				return (bool)this.PartsParams[RESERVEMACHINEREQUEST];
			}
		}
		
		/// <summary>
		/// Refresh機器のインスタンスを初期化します。
		/// </summary>
		public RefreshMachine()
			: base()
		{
			this.PartsDescription = Resource.RefreshMachine_PartsDescription;
			// Both machine parameters use the same description text and both pass the extra true
			// flag.
			this.PartsParamsDescription.Add(MACHINES, new ParamsDescription(Resource.ParamDescription_Machine, true));
			this.PartsParamsDescription.Add(MACHINE, new ParamsDescription(Resource.ParamDescription_Machine, true));
			// COLLECTTARGETREQUEST and COLLECTPRIORITY are keys from the base class; their values
			// are read through ParamOfCollectTargetRequest and ParamOfPriority.
			this.PartsParamsDescription.Add(COLLECTTARGETREQUEST, new ParamsDescription(Resource.CollectCommon_ParamDescription_CollectTargetRequest));
			this.PartsParamsDescription.Add(COLLECTPRIORITY, new ParamsDescription(Resource.CollectCommon_ParamDescription_Priority));
			this.PartsParamsDescription.Add(RESERVEMACHINEREQUEST, new ParamsDescription(Resource.RefreshMachine_ParamDescription_ReserveMachineRequest));

			this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINES, typeof(ZenvoNor.Model.Machine[])));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(ZenvoNor.Model.Machine)));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(COLLECTTARGETREQUEST, typeof(ZenvoNor.CollectTargetMap)));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(COLLECTPRIORITY, typeof(ZenvoNor.CollectPriority)));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(RESERVEMACHINEREQUEST, typeof(bool)));

            this.EventStart = 3216;
            this.EventEnd = 3217;
            this.EventCancel = 3218;
            this.EventError = 3219;
		}

		/// <summary>
		/// Refresh機器を実行します。
		/// </summary>
		public override void Invoke()
		{
			this.Logger(DLevel.Debug, "Start RefreshMachine.Invoke()!");

			// The job ID is copied onto the collector before the async check and the collection
			// run.
			this.CollectObj.JobId = JobId;

			// 非同期実行ジョブかどうかチェック
			CheckAsyncJob();

			List<ZenvoNor.Model.Machine> machineList = new List<ZenvoNor.Model.Machine>();
			if (null != this.ParamOfMachines)
			{
				machineList.AddRange(this.ParamOfMachines);
			}
			else
			{
				// When Machines is absent, Machine is added even if it is null. For example, with
				// only Machine set the array passed on has length 1; with neither parameter set it
				// holds a single null.
				machineList.Add(this.ParamOfMachine);
			}

			// ParamOfReserveMachineRequest is first read here, so its cast failures surface at
			// this call.
			CollectObj.RefreshMachine(machineList.ToArray(), ParamOfCollectTargetRequest, ParamOfPriority, ParamOfReserveMachineRequest);

			if (this.CollectObj.IsCanceled)
			{
				this.ThrowCancelException();
			}

			this.Logger(DLevel.Debug, "End RefreshMachine.Invoke()!");
		}
	}
}
