/*
 * Receives callbacks from the remote desktop control's event interface and turns each one into an
 * event on the owning control. Every method builds an event-args object, either a plain EventArgs
 * or a typed one carrying the callback's arguments, and hands it to the matching Raise method on
 * the parent, with the parent as the sender. Three callbacks have out parameters: after raising,
 * they copy a field back from the args object, so the parent's handlers decide the answer. The
 * parent reference set in the constructor is the only state, and every method uses it.
 */
namespace ZenvoNor.Gui.MsTscAxControl {
	using ZenvoNor.Gui.MsTscAxControl.Interop;
	using System;
	
	
	/// <summary>
	///This class contains an internal listener of callback events from the actual implementation.
	///The listener then fires its own events for specific events from the underlying API
	///</summary>
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class AxMsRdpClient2NotSafeForScriptingEventMulticaster : IMsTscAxEvents {
		
		/// <summary>
		/// Target of every forwarded event and also the sender handlers see, so subscribers get the
		/// control rather than this listener.
		/// </summary>
		private AxMsRdpClient2NotSafeForScripting parent;
		
		/// <summary>
		///This is the constructor for the listener
		///</summary>
		public AxMsRdpClient2NotSafeForScriptingEventMulticaster(AxMsRdpClient2NotSafeForScripting parent) {
			// Stored without a null check; if parent is null, any later callback throws
			// NullReferenceException.
			this.parent = parent;
		}
		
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
			// The reason code is passed through as a raw int; nothing here interprets or validates
			// it.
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
			// Both strings go into the args unchanged, so handlers receive exactly what the
			// callback supplied.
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
			// Width and height are copied as given; no range or zero check happens here.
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
		
		public virtual void OnConfirmClose(out bool pfAllowClose) {
			IMsTscAxEvents_OnConfirmCloseEvent e = new IMsTscAxEvents_OnConfirmCloseEvent();
			parent.RaiseOnOnConfirmClose(parent, e);
			// The raise call runs the handlers synchronously, so pfAllowClose takes whatever value
			// the args hold once they return, including the args' initial value if no handler sets
			// it.
			pfAllowClose = e.pfAllowClose;
		}
		
		public virtual void OnReceivedTSPublicKey(string publicKey, out bool pfContinueLogon) {
			// The public key string is forwarded as-is for handlers to inspect before they set
			// pfContinueLogon.
			IMsTscAxEvents_OnReceivedTSPublicKeyEvent e = new IMsTscAxEvents_OnReceivedTSPublicKeyEvent(publicKey);
			parent.RaiseOnOnReceivedTSPublicKey(parent, e);
			// Read only after RaiseOnOnReceivedTSPublicKey returns; a handler must set the field
			// during the raise, not later.
			pfContinueLogon = e.pfContinueLogon;
		}
		
		public virtual void OnAutoReconnecting(int disconnectReason, int attemptCount, out AutoReconnectContinueState pArcContinueStatus) {
			// attemptCount and disconnectReason are passed untouched, so handlers can base the
			// continue decision on how many attempts have been made.
			IMsTscAxEvents_OnAutoReconnectingEvent e = new IMsTscAxEvents_OnAutoReconnectingEvent(disconnectReason, attemptCount);
			parent.RaiseOnOnAutoReconnecting(parent, e);
			// The continue state returned to the caller is whatever value the handlers left in the
			// args.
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
		
		public virtual void OnRemoteProgramResult(string bstrRemoteProgram, RemoteProgramResult lError, bool vbIsExecutable) {
			// The program name, result value and executable flag travel together in one args
			// object.
			IMsTscAxEvents_OnRemoteProgramResultEvent e = new IMsTscAxEvents_OnRemoteProgramResultEvent(bstrRemoteProgram, lError, vbIsExecutable);
			parent.RaiseOnOnRemoteProgramResult(parent, e);
		}
		
		public virtual void OnRemoteProgramDisplayed(bool vbDisplayed, uint uDisplayInformation) {
			// The display information stays a uint and is forwarded without change.
			IMsTscAxEvents_OnRemoteProgramDisplayedEvent e = new IMsTscAxEvents_OnRemoteProgramDisplayedEvent(vbDisplayed, uDisplayInformation);
			parent.RaiseOnOnRemoteProgramDisplayed(parent, e);
		}
		
		public virtual void OnLogonError(int lError) {
			IMsTscAxEvents_OnLogonErrorEvent e = new IMsTscAxEvents_OnLogonErrorEvent(lError);
			parent.RaiseOnOnLogonError(parent, e);
		}
		
		public virtual void OnFocusReleased(int iDirection) {
			// The direction value is forwarded as an int with no mapping.
			IMsTscAxEvents_OnFocusReleasedEvent e = new IMsTscAxEvents_OnFocusReleasedEvent(iDirection);
			parent.RaiseOnOnFocusReleased(parent, e);
		}
		
		public virtual void OnUserNameAcquired(string bstrUserName) {
			IMsTscAxEvents_OnUserNameAcquiredEvent e = new IMsTscAxEvents_OnUserNameAcquiredEvent(bstrUserName);
			parent.RaiseOnOnUserNameAcquired(parent, e);
		}
		
		public virtual void OnMouseInputModeChanged(bool fMouseModeRelative) {
			// The flag is passed through as received; this method keeps no record of the current
			// mouse mode.
			IMsTscAxEvents_OnMouseInputModeChangedEvent e = new IMsTscAxEvents_OnMouseInputModeChangedEvent(fMouseModeRelative);
			parent.RaiseOnOnMouseInputModeChanged(parent, e);
		}
	}
}
