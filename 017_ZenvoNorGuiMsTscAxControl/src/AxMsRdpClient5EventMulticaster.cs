/*
 * Turns event callbacks from the Remote Desktop ActiveX control into .NET events on the wrapping
 * AxMsRdpClient5 control. Each callback packs its arguments into an event-args object and passes
 * it, with the parent as sender, to the matching RaiseOn method on the parent. The parent
 * reference, fixed at construction, is the only shared state. Three callbacks have out parameters:
 * they read the handlers' answer back from the args object after raising, so that answer goes back
 * to the control as the callback's result.
 */
using System.Runtime.InteropServices;

namespace ZenvoNor.Gui.MsTscAxControl {

	#region IMsTscAxEvents Event Multicaster

	/// <summary>
	/// With ClassInterfaceType.None, COM sees no generated class interface, only the implemented
	/// event interface, so the control reaches this object only through IMsTscAxEvents.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class AxMsRdpClient5EventMulticaster :
	ZenvoNor.Gui.MsTscAxControl.Interop.IMsTscAxEvents { 
		/// <summary>
		/// Set once in the constructor and never checked; if it is null, the first callback throws
		/// NullReferenceException inside the COM call.
		/// </summary>
		private AxMsRdpClient5 parent;

		/// <summary>
		/// The parent passes itself here, so every raised event reports that control as its sender.
		/// </summary>
		public AxMsRdpClient5EventMulticaster(AxMsRdpClient5 parent) {
			this.parent = parent;
		}

		/// <summary>
		/// Callbacks without arguments raise a new, empty EventArgs each time rather than sharing
		/// one instance.
		/// </summary>
		public virtual void OnConnecting() { 
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnConnecting(parent, e);
		}

		public virtual void OnConnected() { 
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnConnected(parent, e);
		}

		public virtual void OnLoginComplete() { 
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnLoginComplete(parent, e);
		}

		public virtual void OnDisconnected(int discReason) { 
			// The reason code is passed through as an int without being checked or mapped.
			IMsTscAxEvents_OnDisconnectedEvent e = new IMsTscAxEvents_OnDisconnectedEvent(discReason);
			parent.RaiseOnOnDisconnected(parent, e);
		}

		public virtual void OnEnterFullScreenMode() { 
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnEnterFullScreenMode(parent, e);
		}

		public virtual void OnLeaveFullScreenMode() { 
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnLeaveFullScreenMode(parent, e);
		}

		public virtual void OnChannelReceivedData(string chanName, string data) { 
			IMsTscAxEvents_OnChannelReceivedDataEvent e = new IMsTscAxEvents_OnChannelReceivedDataEvent(chanName, data);
			parent.RaiseOnOnChannelReceivedData(parent, e);
		}

		public virtual void OnRequestGoFullScreen() { 
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnRequestGoFullScreen(parent, e);
		}

		public virtual void OnRequestLeaveFullScreen() { 
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnRequestLeaveFullScreen(parent, e);
		}

		public virtual void OnFatalError(int errorCode) { 
			IMsTscAxEvents_OnFatalErrorEvent e = new IMsTscAxEvents_OnFatalErrorEvent(errorCode);
			parent.RaiseOnOnFatalError(parent, e);
		}

		public virtual void OnWarning(int warningCode) { 
			IMsTscAxEvents_OnWarningEvent e = new IMsTscAxEvents_OnWarningEvent(warningCode);
			parent.RaiseOnOnWarning(parent, e);
		}

		public virtual void OnRemoteDesktopSizeChange(int width, int height) { 
			IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent e = new IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent(width, height);
			parent.RaiseOnOnRemoteDesktopSizeChange(parent, e);
		}

		public virtual void OnIdleTimeoutNotification() { 
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnIdleTimeoutNotification(parent, e);
		}

		public virtual void OnRequestContainerMinimize() { 
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnRequestContainerMinimize(parent, e);
		}

		/// <summary>
		/// Handlers decide whether closing is allowed by setting pfAllowClose on the shared args
		/// object; since events run their handlers in order, the last handler to set it wins.
		/// </summary>
		public virtual void OnConfirmClose(out bool pfAllowClose) { 
			IMsTscAxEvents_OnConfirmCloseEvent e = new IMsTscAxEvents_OnConfirmCloseEvent();
			parent.RaiseOnOnConfirmClose(parent, e);
			// Read only after RaiseOnOnConfirmClose returns, so a value set by any handler is
			// seen; if no handler sets it, the args object's initial value is returned.
			pfAllowClose = e.pfAllowClose;
		}

		/// <summary>
		/// The server's public key goes to the handlers, and their pfContinueLogon answer decides
		/// whether logon continues.
		/// </summary>
		public virtual void OnReceivedTSPublicKey(string publicKey, out bool pfContinueLogon) { 
			IMsTscAxEvents_OnReceivedTSPublicKeyEvent e = new IMsTscAxEvents_OnReceivedTSPublicKeyEvent(publicKey);
			parent.RaiseOnOnReceivedTSPublicKey(parent, e);
			pfContinueLogon = e.pfContinueLogon;
		}

		/// <summary>
		/// The disconnect reason and attempt count are passed in; handlers choose the
		/// AutoReconnectContinueState that is passed back out.
		/// </summary>
		public virtual void OnAutoReconnecting(int disconnectReason, int attemptCount, out ZenvoNor.Gui.MsTscAxControl.Interop.AutoReconnectContinueState pArcContinueStatus) { 
			IMsTscAxEvents_OnAutoReconnectingEvent e = new IMsTscAxEvents_OnAutoReconnectingEvent(disconnectReason, attemptCount);
			parent.RaiseOnOnAutoReconnecting(parent, e);
			pArcContinueStatus = e.pArcContinueStatus;
		}

		public virtual void OnAuthenticationWarningDisplayed() { 
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnAuthenticationWarningDisplayed(parent, e);
		}

		public virtual void OnAuthenticationWarningDismissed() { 
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnAuthenticationWarningDismissed(parent, e);
		}

		/// <summary>
		/// The program name, result and executable flag are carried as given, with no check of the
		/// result value.
		/// </summary>
		public virtual void OnRemoteProgramResult(string bstrRemoteProgram, ZenvoNor.Gui.MsTscAxControl.Interop.RemoteProgramResult lError, bool vbIsExecutable) { 
			IMsTscAxEvents_OnRemoteProgramResultEvent e = new IMsTscAxEvents_OnRemoteProgramResultEvent(bstrRemoteProgram, lError, vbIsExecutable);
			parent.RaiseOnOnRemoteProgramResult(parent, e);
		}

		public virtual void OnRemoteProgramDisplayed(bool vbDisplayed, uint uDisplayInformation) { 
			IMsTscAxEvents_OnRemoteProgramDisplayedEvent e = new IMsTscAxEvents_OnRemoteProgramDisplayedEvent(vbDisplayed, uDisplayInformation);
			parent.RaiseOnOnRemoteProgramDisplayed(parent, e);
		}

		public virtual void OnLogonError(int lError) { 
			IMsTscAxEvents_OnLogonErrorEvent e = new IMsTscAxEvents_OnLogonErrorEvent(lError);
			parent.RaiseOnOnLogonError(parent, e);
		}

		public virtual void OnFocusReleased(int iDirection) { 
			IMsTscAxEvents_OnFocusReleasedEvent e = new IMsTscAxEvents_OnFocusReleasedEvent(iDirection);
			parent.RaiseOnOnFocusReleased(parent, e);
		}

		public virtual void OnUserNameAcquired(string bstrUserName) { 
			IMsTscAxEvents_OnUserNameAcquiredEvent e = new IMsTscAxEvents_OnUserNameAcquiredEvent(bstrUserName);
			parent.RaiseOnOnUserNameAcquired(parent, e);
		}

		/// <summary>
		/// This last callback follows the same pattern as the others: it wraps the relative-mouse
		/// flag and raises it.
		/// </summary>
		public virtual void OnMouseInputModeChanged(bool fMouseModeRelative) { 
			IMsTscAxEvents_OnMouseInputModeChangedEvent e = new IMsTscAxEvents_OnMouseInputModeChangedEvent(fMouseModeRelative);
			parent.RaiseOnOnMouseInputModeChanged(parent, e);
		}
	}
	#endregion
}
