namespace ZenvoNor.Provider.Pim.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute( "System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0" )]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Advanced )]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if( object.ReferenceEquals( resourceMan, null ) )
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager( "ZenvoNor.Provider.Pim.Properties.Resources", typeof( Resources ).Assembly );
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Advanced )]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static string AliveEventMessage { get { return ResourceManager.GetString( "AliveEventMessage", resourceCulture ); } }
		internal static string AliveEventMessageFormat { get { return ResourceManager.GetString( "AliveEventMessageFormat", resourceCulture ); } }
		internal static string BmcAliveEventMessage { get { return ResourceManager.GetString( "BmcAliveEventMessage", resourceCulture ); } }
		internal static string BmcDeadEventMessage { get { return ResourceManager.GetString( "BmcDeadEventMessage", resourceCulture ); } }
		internal static string DeadCauseOperatingSystemOff { get { return ResourceManager.GetString( "DeadCauseOperatingSystemOff", resourceCulture ); } }
		internal static string DeadCausePingFailed { get { return ResourceManager.GetString( "DeadCausePingFailed", resourceCulture ); } }
		internal static string DeadCausePortConnectFailed { get { return ResourceManager.GetString( "DeadCausePortConnectFailed", resourceCulture ); } }
		internal static string DeadCausePowerOff { get { return ResourceManager.GetString( "DeadCausePowerOff", resourceCulture ); } }
		internal static string DeadCauseServiceNonResponce { get { return ResourceManager.GetString( "DeadCauseServiceNonResponce", resourceCulture ); } }
		internal static string DeadEventMessage { get { return ResourceManager.GetString( "DeadEventMessage", resourceCulture ); } }
		internal static string DeadEventMessageFormat { get { return ResourceManager.GetString( "DeadEventMessageFormat", resourceCulture ); } }
		internal static string ErrorAccountDataConflict { get { return ResourceManager.GetString( "ErrorAccountDataConflict", resourceCulture ); } }
		internal static string ErrorCertificateFailedOutBand { get { return ResourceManager.GetString( "ErrorCertificateFailedOutBand", resourceCulture ); } }
		internal static string ErrorCertificateFailedOutBandWithCode { get { return ResourceManager.GetString( "ErrorCertificateFailedOutBandWithCode", resourceCulture ); } }
		internal static string ErrorCompCodeAccount { get { return ResourceManager.GetString( "ErrorCompCodeAccount", resourceCulture ); } }
		internal static string ErrorCompCodeBusy { get { return ResourceManager.GetString( "ErrorCompCodeBusy", resourceCulture ); } }
		internal static string ErrorConnectFailedOutBand { get { return ResourceManager.GetString( "ErrorConnectFailedOutBand", resourceCulture ); } }
		internal static string ErrorConnectFailedOutBandWithCode { get { return ResourceManager.GetString( "ErrorConnectFailedOutBandWithCode", resourceCulture ); } }
		internal static string ErrorDataBaseFailed { get { return ResourceManager.GetString( "ErrorDataBaseFailed", resourceCulture ); } }
		internal static string ErrorDataBaseFailedWithName { get { return ResourceManager.GetString( "ErrorDataBaseFailedWithName", resourceCulture ); } }
		internal static string ErrorInvalidStateOutBand { get { return ResourceManager.GetString( "ErrorInvalidStateOutBand", resourceCulture ); } }
		internal static string ErrorInvestigateCompOther { get { return ResourceManager.GetString( "ErrorInvestigateCompOther", resourceCulture ); } }
		internal static string ErrorInvestigateCompPET { get { return ResourceManager.GetString( "ErrorInvestigateCompPET", resourceCulture ); } }
		internal static string ErrorInvestigateDBFailed { get { return ResourceManager.GetString( "ErrorInvestigateDBFailed", resourceCulture ); } }
		internal static string ErrorInvestigateDotNet { get { return ResourceManager.GetString( "ErrorInvestigateDotNet", resourceCulture ); } }
		internal static string ErrorInvestigateGetPower { get { return ResourceManager.GetString( "ErrorInvestigateGetPower", resourceCulture ); } }
		internal static string ErrorInvestigateNetowork { get { return ResourceManager.GetString( "ErrorInvestigateNetowork", resourceCulture ); } }
		internal static string ErrorInvestigatePowerOff { get { return ResourceManager.GetString( "ErrorInvestigatePowerOff", resourceCulture ); } }
		internal static string ErrorInvestigatePowerOffPrePost { get { return ResourceManager.GetString( "ErrorInvestigatePowerOffPrePost", resourceCulture ); } }
		internal static string ErrorInvestigateReadNull { get { return ResourceManager.GetString( "ErrorInvestigateReadNull", resourceCulture ); } }
		internal static string ErrorInvestigateSDRNotExist { get { return ResourceManager.GetString( "ErrorInvestigateSDRNotExist", resourceCulture ); } }
		internal static string ErrorInvestigateSkip { get { return ResourceManager.GetString( "ErrorInvestigateSkip", resourceCulture ); } }
		internal static string ErrorInvestigateUseEventLevel { get { return ResourceManager.GetString( "ErrorInvestigateUseEventLevel", resourceCulture ); } }
		internal static string ErrorNotSupportOperation { get { return ResourceManager.GetString( "ErrorNotSupportOperation", resourceCulture ); } }
		internal static string ErrorNotSupportOperationWithCode { get { return ResourceManager.GetString( "ErrorNotSupportOperationWithCode", resourceCulture ); } }
		internal static string ErrorOperationFailed { get { return ResourceManager.GetString( "ErrorOperationFailed", resourceCulture ); } }
		internal static string ErrorOperationFailedWithCode { get { return ResourceManager.GetString( "ErrorOperationFailedWithCode", resourceCulture ); } }
		internal static string ErrorPhysicalMachineNotExist { get { return ResourceManager.GetString( "ErrorPhysicalMachineNotExist", resourceCulture ); } }
		internal static string ErrorPowerConfirmTimeout { get { return ResourceManager.GetString( "ErrorPowerConfirmTimeout", resourceCulture ); } }
		internal static string ErrorPowerStateOff { get { return ResourceManager.GetString( "ErrorPowerStateOff", resourceCulture ); } }
		internal static string ErrorResourceReservationFailed { get { return ResourceManager.GetString( "ErrorResourceReservationFailed", resourceCulture ); } }
		internal static string ErrorSELConfirmTimeout { get { return ResourceManager.GetString( "ErrorSELConfirmTimeout", resourceCulture ); } }
		internal static string ErrorSELInterrupt { get { return ResourceManager.GetString( "ErrorSELInterrupt", resourceCulture ); } }
		internal static string ErrorSensorDataNotExist { get { return ResourceManager.GetString( "ErrorSensorDataNotExist", resourceCulture ); } }
		internal static string ErrorSessionFailedOutBand { get { return ResourceManager.GetString( "ErrorSessionFailedOutBand", resourceCulture ); } }
		internal static string ErrorSessionFailedOutBandWithCode { get { return ResourceManager.GetString( "ErrorSessionFailedOutBandWithCode", resourceCulture ); } }
		internal static string ErrrorSensor { get { return ResourceManager.GetString( "ErrrorSensor", resourceCulture ); } }
		internal static string MonitoringTimeOver { get { return ResourceManager.GetString( "MonitoringTimeOver", resourceCulture ); } }
		internal static string OperationName_AcpiShutdown { get { return ResourceManager.GetString( "OperationName_AcpiShutdown", resourceCulture ); } }
		internal static string OperationName_CheckProtocol { get { return ResourceManager.GetString( "OperationName_CheckProtocol", resourceCulture ); } }
		internal static string OperationName_ClearSELRecord { get { return ResourceManager.GetString( "OperationName_ClearSELRecord", resourceCulture ); } }
		internal static string OperationName_DumpRequest { get { return ResourceManager.GetString( "OperationName_DumpRequest", resourceCulture ); } }
		internal static string OperationName_GetConsoleInfo { get { return ResourceManager.GetString( "OperationName_GetConsoleInfo", resourceCulture ); } }
		internal static string OperationName_GetErasureStatus { get { return ResourceManager.GetString( "OperationName_GetErasureStatus", resourceCulture ); } }
		internal static string OperationName_GetPowerStatus { get { return ResourceManager.GetString( "OperationName_GetPowerStatus", resourceCulture ); } }
		internal static string OperationName_GetProtocols { get { return ResourceManager.GetString( "OperationName_GetProtocols", resourceCulture ); } }
		internal static string OperationName_GetSELInformation { get { return ResourceManager.GetString( "OperationName_GetSELInformation", resourceCulture ); } }
		internal static string OperationName_InvestigateMachine { get { return ResourceManager.GetString( "OperationName_InvestigateMachine", resourceCulture ); } }
		internal static string OperationName_LEDTurnOffRequest { get { return ResourceManager.GetString( "OperationName_LEDTurnOffRequest", resourceCulture ); } }
		internal static string OperationName_LEDTurnOnRequest { get { return ResourceManager.GetString( "OperationName_LEDTurnOnRequest", resourceCulture ); } }
		internal static string OperationName_PowerCycle { get { return ResourceManager.GetString( "OperationName_PowerCycle", resourceCulture ); } }
		internal static string OperationName_PowerOff { get { return ResourceManager.GetString( "OperationName_PowerOff", resourceCulture ); } }
		internal static string OperationName_PowerOn { get { return ResourceManager.GetString( "OperationName_PowerOn", resourceCulture ); } }
		internal static string OperationName_RefreshMachine { get { return ResourceManager.GetString( "OperationName_RefreshMachine", resourceCulture ); } }
		internal static string OperationName_ResetRequest { get { return ResourceManager.GetString( "OperationName_ResetRequest", resourceCulture ); } }
		internal static string TraceCancelState { get { return ResourceManager.GetString( "TraceCancelState", resourceCulture ); } }
		internal static string TraceEnd { get { return ResourceManager.GetString( "TraceEnd", resourceCulture ); } }
		internal static string TraceError { get { return ResourceManager.GetString( "TraceError", resourceCulture ); } }
		internal static string TraceInfo { get { return ResourceManager.GetString( "TraceInfo", resourceCulture ); } }
		internal static string TraceOperationCanceled { get { return ResourceManager.GetString( "TraceOperationCanceled", resourceCulture ); } }
		internal static string TraceStart { get { return ResourceManager.GetString( "TraceStart", resourceCulture ); } }
		internal static string TraceWarn { get { return ResourceManager.GetString( "TraceWarn", resourceCulture ); } }
	}
}
