/*
 * Receives callbacks from the remote desktop ActiveX control through IMsTscAxEvents and forwards
 * each one to the owning AxMsRdpClient2a. Each method builds an argument object, either a plain
 * EventArgs for callbacks without parameters or a dedicated args type carrying the callback's
 * values, then calls the matching RaiseOn method with parent as the sender. Three callbacks have
 * out parameters, and they read their answer back from the args object after the raise returns, so
 * handlers reply by setting a field on it. The only state is the parent reference fixed at
 * construction.
 */
namespace ZenvoNor.Gui.MsTscAxControl
{
	using System;
	using ZenvoNor.Gui.MsTscAxControl.Interop;
	/// <summary>
	/// With ClassInterfaceType.None no class interface is exposed to COM, so the control sees this
	/// object only through the interfaces it implements, here IMsTscAxEvents.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class AxMsRdpClient2aEventMulticaster : IMsTscAxEvents 
	{
		/// <summary>
		/// Every callback is routed to this object, and it is also the sender in each raise; it is
		/// never reassigned after the constructor.
		/// </summary>
		private AxMsRdpClient2a parent;

		/// <summary>
		/// A null parent is accepted here but makes every later callback throw when it dereferences
		/// parent.
		/// </summary>
		public AxMsRdpClient2aEventMulticaster(AxMsRdpClient2a parent)
		{
			this.parent = parent; 
		}

		#region IMsTscAxEvents Members

		/// <summary>
		/// A new EventArgs is created on each call rather than shared, and the same pattern repeats
		/// for every callback without parameters.
		/// </summary>
		public virtual void OnConnecting()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnConnecting(parent, e);
		}

		public virtual void OnConnected()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnConnected(parent, e);
		}

		public virtual void OnLoginComplete()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnLoginComplete(parent, e);
		}

		public virtual void OnDisconnected(int discReason)
		{
			// The COM arguments are copied into an args object so handlers receive them through
			// the standard sender and args signature; here discReason is passed through unchanged.
			IMsTscAxEvents_OnDisconnectedEvent e = new IMsTscAxEvents_OnDisconnectedEvent(discReason);
			parent.RaiseOnOnDisconnected(parent, e);
		}

		public virtual void OnEnterFullScreenMode()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnEnterFullScreenMode(parent, e);
		}

		public virtual void OnLeaveFullScreenMode()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnLeaveFullScreenMode(parent, e);
		}

		public virtual void OnChannelReceivedData(string chanName, string data)
		{
			IMsTscAxEvents_OnChannelReceivedDataEvent e = new IMsTscAxEvents_OnChannelReceivedDataEvent(chanName, data);
			parent.RaiseOnOnChannelReceivedData(parent, e);
		}

		public virtual void OnRequestGoFullScreen()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnRequestGoFullScreen(parent, e);
		}

		public virtual void OnRequestLeaveFullScreen()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnRequestLeaveFullScreen(parent, e);
		}

		public virtual void OnFatalError(int errorCode)
		{
			IMsTscAxEvents_OnFatalErrorEvent e = new IMsTscAxEvents_OnFatalErrorEvent(errorCode);
			parent.RaiseOnOnFatalError(parent, e);
		}

		public virtual void OnWarning(int warningCode)
		{
			IMsTscAxEvents_OnWarningEvent e = new IMsTscAxEvents_OnWarningEvent(warningCode);
			parent.RaiseOnOnWarning(parent, e);
		}

		public virtual void OnRemoteDesktopSizeChange(int width, int height)
		{
			IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent e = new IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent(width, height);
			parent.RaiseOnOnRemoteDesktopSizeChange(parent, e);
		}

		public virtual void OnIdleTimeoutNotification()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnIdleTimeoutNotification(parent, e);
		}

		public virtual void OnRequestContainerMinimize()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnRequestContainerMinimize(parent, e);
		}

		/// <summary>
		/// The COM caller waits for the out value, so the raise must finish before pfAllowClose is
		/// assigned.
		/// </summary>
		public virtual void OnConfirmClose(out bool pfAllowClose)
		{
			IMsTscAxEvents_OnConfirmCloseEvent e = new IMsTscAxEvents_OnConfirmCloseEvent();
			parent.RaiseOnOnConfirmClose(parent, e);
			// Whatever value the args object holds after all handlers have run is returned, so
			// when several handlers set it, the last one to write wins.
			pfAllowClose = e.pfAllowClose;
		}

		public virtual void OnReceivedTSPublicKey(string publicKey, out bool pfContinueLogon)
		{
			IMsTscAxEvents_OnReceivedTSPublicKeyEvent e = new IMsTscAxEvents_OnReceivedTSPublicKeyEvent(publicKey);
			parent.RaiseOnOnReceivedTSPublicKey(parent, e);
			// As in OnConfirmClose, the answer to the control comes from the args object after the
			// raise, so a handler decides whether logon continues by setting pfContinueLogon on
			// it.
			pfContinueLogon = e.pfContinueLogon;
		}

		/// <summary>
		/// disconnectReason and attemptCount reach handlers unchanged, and pArcContinueStatus is
		/// read back after the raise in the same way as the other out parameters.
		/// </summary>
		public virtual void OnAutoReconnecting(int disconnectReason, int attemptCount, out AutoReconnectContinueState pArcContinueStatus)
		{
			IMsTscAxEvents_OnAutoReconnectingEvent e = new IMsTscAxEvents_OnAutoReconnectingEvent(disconnectReason, attemptCount);
			parent.RaiseOnOnAutoReconnecting(parent, e);
			pArcContinueStatus = e.pArcContinueStatus;
		}

		public virtual void OnAuthenticationWarningDisplayed()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnAuthenticationWarningDisplayed(parent, e);
		}

		public virtual void OnAuthenticationWarningDismissed()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnAuthenticationWarningDismissed(parent, e);
		}

		public virtual void OnRemoteProgramResult(string bstrRemoteProgram, RemoteProgramResult lError, bool vbIsExecutable)
		{
			IMsTscAxEvents_OnRemoteProgramResultEvent e = new IMsTscAxEvents_OnRemoteProgramResultEvent(bstrRemoteProgram, lError, vbIsExecutable);
			parent.RaiseOnOnRemoteProgramResult(parent, e);
		}

		/// <summary>
		/// The unsigned uDisplayInformation is passed through as is, without conversion to a signed
		/// type.
		/// </summary>
		public virtual void OnRemoteProgramDisplayed(bool vbDisplayed, uint uDisplayInformation)
		{
			IMsTscAxEvents_OnRemoteProgramDisplayedEvent e = new IMsTscAxEvents_OnRemoteProgramDisplayedEvent(vbDisplayed, uDisplayInformation);
			parent.RaiseOnOnRemoteProgramDisplayed(parent, e);
		}

		public virtual void OnLogonError(int lError)
		{
			IMsTscAxEvents_OnLogonErrorEvent e = new IMsTscAxEvents_OnLogonErrorEvent(lError);
			parent.RaiseOnOnLogonError(parent, e);
		}

		public virtual void OnFocusReleased(int iDirection)
		{
			IMsTscAxEvents_OnFocusReleasedEvent e = new IMsTscAxEvents_OnFocusReleasedEvent(iDirection);
			parent.RaiseOnOnFocusReleased(parent, e);
		}

		public virtual void OnUserNameAcquired(string bstrUserName)
		{
			IMsTscAxEvents_OnUserNameAcquiredEvent e = new IMsTscAxEvents_OnUserNameAcquiredEvent(bstrUserName);
			parent.RaiseOnOnUserNameAcquired(parent, e);
		}

		public virtual void OnMouseInputModeChanged(bool fMouseModeRelative)
		{
			IMsTscAxEvents_OnMouseInputModeChangedEvent e = new IMsTscAxEvents_OnMouseInputModeChangedEvent(fMouseModeRelative);
			parent.RaiseOnOnMouseInputModeChanged(parent, e);
		}

		#endregion
	}
}
