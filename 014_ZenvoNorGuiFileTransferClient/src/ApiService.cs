/*
 * Client side of a file-transfer service over WCF net.tcp. Connect first opens a duplex control
 * channel, trying credential types in order until one succeeds, then opens a data channel with
 * that same type, and only then stores the ticket. The control channel carries the handshake,
 * waiting for a transfer context, cancellation, completion and progress reports, while the data
 * channel carries uploads and downloads. Every server call goes through InvokeServerApi, which
 * aborts the failing factory, logs, and unwraps typed faults. Once the cancel flag is set, waits,
 * uploads and downloads return null, and Disconnect releases both channels.
 */
using System;
using System.Net.Sockets;
using System.ServiceModel;
using ZenvoNor.FileTransfer;
using ZenvoNor.Gui.Logger;

namespace ZenvoNor.Gui.FileTransferClient
{
	/// <summary>ApiService.</summary>
	internal class ApiService : IApiService
	{
		/// <summary>logger.</summary>
		private static readonly ILogger logger = LogManager.Default.GetLogger(typeof(ApiService));

		/// <summary>認証方式.</summary>
		private static TcpClientCredentialType[] CredentialTypes = new TcpClientCredentialType[]
		{
			TcpClientCredentialType.None,
			TcpClientCredentialType.Certificate,
			TcpClientCredentialType.Windows,
		};

		/// <summary>Ticket value.</summary>
		public string Ticket { get; private set; }

		/// <summary>RequestedCancel value.</summary>
		public bool RequestedCancel { get; private set; }

		/// <summary>DuplexChannelFactory for server CTRL.</summary>
		private DuplexChannelFactory<IFileTransferCtrl> CtrlFactory { get; set; }

		/// <summary>ChannelFactory for client DATA.</summary>
		private ChannelFactory<IFileTransferData> DataFactory { get; set; }

		/// <summary>IFileTransferCtrl channel.</summary>
		private IFileTransferCtrl CtrlChannel { get; set; }

		/// <summary>IFileTransferData channel.</summary>
		private IFileTransferData DataChannel { get; set; }

		/// <summary>サーバに接続します.</summary>
		public IApiServiceCallback Connect<T>(
			string ticket,
			IEndpoint endpoint,
			ICredentialInfo info,
			TcpClientCredentialType[] types = null)
			where T : IApiServiceCallback, new()
		{
			T callback = new T();

			try
			{
				// Supplied credential info means an explicit Windows account, so any types the
				// caller passed are replaced and only Windows authentication is tried.
				if (info != null)
				{
					types = new TcpClientCredentialType[]
					{
						TcpClientCredentialType.Windows,
					};
				}

				// With neither credential info nor explicit types, the default order None,
				// Certificate, Windows is used.
				if (types == null)
				{
					types = CredentialTypes;
				}

				// Opens the control channel with the first type the server accepts; the data
				// channel opened next reuses that type, so both channels authenticate the same
				// way.
				var type = DelectCredentialType(ticket, endpoint, info, callback, types);
				this.CreateDataChannel(endpoint, info, type);
			}
			catch
			{
				// A failure while opening either channel closes whatever was already opened before
				// rethrowing, so a failed Connect leaves no factories behind and Ticket unchanged.
				this.Disconnect();
				throw;
			}

			this.Ticket = ticket;
			logger.Info("Ticket:{0}", this.Ticket);
			return callback;
		}

		/// <summary>サーバから切断します.</summary>
		public void Disconnect()
		{
			// Each factory is closed in its own block and close errors are swallowed, so a null or
			// faulted factory does not stop the other from being released. Fields are cleared in
			// finally, so Disconnect can run before Connect, or twice, without throwing.
			try
			{
				try { this.DataFactory.Close(); }
				catch { }
			}
			finally
			{
				this.DataFactory = null;
				this.DataChannel = null;
			}

			try
			{
				try { this.CtrlFactory.Close(); }
				catch { }
			}
			finally
			{
				this.CtrlFactory = null;
				this.CtrlChannel = null;
			}
		}

		#region IApiService

		/// <summary>サーバへ完了を通知します.</summary>
		public void Completed()
		{
			// Unlike the report methods, failures here are logged and swallowed, so notifying
			// completion never throws to the caller.
			try
			{
				this.InvokeServerApi(this.CtrlFactory, () =>
				{
					this.CtrlChannel.Completed(this.Ticket);
				});
				logger.Info("Ticket:{0}", this.Ticket);
			}
			catch (Exception ex)
			{
				logger.Exception(ex, "{0}", "API Failed.");
			}
		}

		/// <summary>サーバからファイル転送コンテキストを待ちます.</summary>
		public FileTransferContext WaitForFileTransferContext(int timeoutSecond)
		{
			// After a cancel request no wait is sent to the server; null tells the caller there is
			// no context.
			if (this.RequestedCancel)
			{
				logger.Info("RequestedCancel={0}", this.RequestedCancel);
				return null;
			}

			logger.Info("Ticket:{0} TimeoutSecond={1}", this.Ticket, timeoutSecond);
			// timeoutSecond is passed to the server unchanged; a client-side TimeoutException
			// aborts the control factory before it propagates.
			return this.InvokeServerApi(this.CtrlFactory, () =>
			{
				return this.CtrlChannel.WaitForFileTransferContext(this.Ticket, timeoutSecond);
			});
		}

		/// <summary>キャンセルを要求します.</summary>
		public bool CancelRequest()
		{
			// Only the first request reaches the server; later calls return false without
			// contacting it.
			if (this.RequestedCancel)
			{
				logger.Info("RequestedCancel={0}", this.RequestedCancel);
				return false;
			}

			// The flag is set before the server call and nothing in this class resets it, so even
			// if the call throws, later waits, uploads and downloads return null.
			this.RequestedCancel = true;
			logger.Info("Ticket:{0} RequestedCancel={1}", this.Ticket, this.RequestedCancel);
			this.InvokeServerApi(this.CtrlFactory, () => { this.CtrlChannel.CancelRequest(this.Ticket); });
			return true;
		}

		/// <summary>ファイル転送開始を報告します.</summary>
		public void ReportTransferStarted(FileTransferFragment fragment, FileTransferContext context)
		{
			// The report methods share one shape: they forward fragment and context on the control
			// channel and let failures propagate after InvokeServerApi aborts and logs.
			this.InvokeServerApi(this.CtrlFactory, () => { this.CtrlChannel.ReportTransferStarted(fragment, context); });
		}

		/// <summary>ファイル転送中の進捗を報告します.</summary>
		public void ReportProgressChanged(FileTransferFragment fragment, FileTransferContext context)
		{
			this.InvokeServerApi(this.CtrlFactory, () => { this.CtrlChannel.ReportProgressChanged(fragment, context); });
		}

		/// <summary>ファイル転送成功を報告します.</summary>
		public void ReportTransferSuccessed(FileTransferFragment fragment, FileTransferContext context)
		{
			this.InvokeServerApi(this.CtrlFactory, () => { this.CtrlChannel.ReportTransferSuccessed(fragment, context); });
		}

		/// <summary>ファイル転送失敗を報告します.</summary>
		public void ReportTransferFailed(FileTransferFragment fragment, FileTransferContext context)
		{
			this.InvokeServerApi(this.CtrlFactory, () => { this.CtrlChannel.ReportTransferFailed(fragment, context); });
		}

		/// <summary>ファイル転送完了を報告します.</summary>		
		public void ReportTransferCompleted(FileTransferFragment fragment, FileTransferContext context)
		{
			this.InvokeServerApi(this.CtrlFactory, () => { this.CtrlChannel.ReportTransferCompleted(fragment, context); });
		}

		/// <summary>サーバへファイルをアップロードします.</summary>
		public UploadResponse UploadFile(UploadRequest request)
		{
			// Uses the same cancel short-circuit as the wait, returning null instead of a
			// response.
			if (this.RequestedCancel)
			{
				logger.Info("RequestedCancel={0}", this.RequestedCancel);
				return null;
			}

			logger.Info("Ticket:{0} File:{1}", request.Id, request.FileName);
			// Runs on the data factory, so a failure aborts only the data side and the control
			// factory is left as it was.
			return this.InvokeServerApi(this.DataFactory, () =>
			{
				return this.DataChannel.UploadFile(request);
			});
		}

		/// <summary>サーバからファイルをダウンロードします.</summary>
		public DownloadResponse DownloadFile(DownloadRequest request)
		{
			if (this.RequestedCancel)
			{
				logger.Info("RequestedCancel={0}", this.RequestedCancel);
				return null;
			}

			logger.Info("Ticket:{0} File:{1}", request.Id, request.FileName);
			return this.InvokeServerApi(this.DataFactory, () =>
			{
				return this.DataChannel.DownloadFile(request);
			});
		}

		#endregion IApiService

		/// <summary>認証方法を選択します.</summary>
		private TcpClientCredentialType DelectCredentialType(
			string ticket,
			IEndpoint endpoint,
			ICredentialInfo info,
			IApiServiceCallback callback,
			TcpClientCredentialType[] types)
		{
			// The first type whose Connect handshake succeeds fixes the type for the session.
			// Example with the default order: if None fails with ProtocolException, the channels
			// are torn down and Certificate is tried; if that succeeds, Certificate is returned.
			Exception lastEx = null;
			TcpClientCredentialType result = TcpClientCredentialType.None;
			foreach (var type in types)
			{
				try
				{
					lastEx = null;
					result = type;
					logger.Info("Type:{0}", result);
					this.CreateCtrlChannel(callback, endpoint, info, result);
					this.InvokeServerApi(this.CtrlFactory, () => { this.CtrlChannel.Connect(); });
					return result;
				}
				catch (ProtocolException ex)
				{
					// ProtocolException derives from CommunicationException, so it is caught
					// first. It is treated as a mismatch, and the half-opened channel is closed
					// before the next type is tried.
					lastEx = ex;
					this.Disconnect();
					continue;
				}
				catch (CommunicationException ex)
				{
					// A connection reset during Windows negotiation is rethrown as
					// SecurityNegotiationException. Otherwise only a failed None attempt moves on
					// to the next type, and failures under Certificate or Windows end the search
					// at once.
					this.ThrowSecurityNegotiationException(ex);
					if (type != TcpClientCredentialType.None)
					{
						throw;
					}

					lastEx = ex;
					this.Disconnect();
					continue;
				}
			}

			// Reached when every type failed with a ProtocolException, or with a
			// CommunicationException under None; the last such failure is rethrown.
			throw lastEx;
		}

		/// <summary>SecurityNegotiationException.</summary>
		private void ThrowSecurityNegotiationException(CommunicationException e)
		{
			// Only a CommunicationException that wraps a SocketException with ConnectionReset, and
			// whose stack trace passes through NegotiateStream.AuthenticateAsClient, becomes a
			// SecurityNegotiationException. Anything else returns and leaves the caller to decide.
			var ex = e.InnerException as SocketException;
			if (ex == null)
			{
				return;
			}

			if (ex.SocketErrorCode != SocketError.ConnectionReset)
			{
				return;
			}

			// 認証エラーにより通信エラーが発生することがあります.
			if (e.StackTrace == null || !e.StackTrace.Contains("System.Net.Security.NegotiateStream.AuthenticateAsClient"))
			{
				return;
			}

			throw new System.ServiceModel.Security.SecurityNegotiationException(e.Message, e);
		}

		/// <summary>Create IFileTransferCtrl channel.</summary>
		private void CreateCtrlChannel(IApiServiceCallback callback, IEndpoint endpoint, ICredentialInfo credentialInfo, TcpClientCredentialType type)
		{
			// A throwaway factory built from the named configuration supplies the configured
			// address with its host replaced. The real factory uses that address and gets security
			// and credentials before it is opened.
			var address = this.CreateEndpoint(() => { return new DuplexChannelFactory<IFileTransferCtrl>(callback, "FileTransferClientCtrl"); }, endpoint);
			this.CtrlFactory = new DuplexChannelFactory<IFileTransferCtrl>(callback, "FileTransferClientCtrl", address);
			this.SetCredentialType(this.CtrlFactory, type);
			this.SetCredentialInfo(this.CtrlFactory, credentialInfo);
			// Open comes after the credential settings; CreateChannel then gives the proxy that
			// all control calls use.
			this.CtrlFactory.Open();
			this.CtrlChannel = this.CtrlFactory.CreateChannel();
		}

		/// <summary>Create IFileTransferData channel.</summary>
		private void CreateDataChannel(IEndpoint endpoint, ICredentialInfo credentialInfo, TcpClientCredentialType type)
		{
			var address = this.CreateEndpoint(() => { return new ChannelFactory<IFileTransferData>("FileTransferClientData"); }, endpoint);
			this.DataFactory = new ChannelFactory<IFileTransferData>("FileTransferClientData", address);
			this.SetCredentialType(this.DataFactory, type);
			this.SetCredentialInfo(this.DataFactory, credentialInfo);
			this.DataFactory.Open();
			this.DataChannel = this.DataFactory.CreateChannel();
		}

		/// <summary>Create EndpointAddress.</summary>
		private EndpointAddress CreateEndpoint(Func<System.ServiceModel.ChannelFactory> createFactory, IEndpoint endpoint)
		{
			var factory = createFactory();
			var builder = new UriBuilder(factory.Endpoint.Address.Uri);
			builder.Host = endpoint.RemoteHostOrIp;
			factory.Close();

			return new EndpointAddress(builder.Uri.ToString());
		}

		/// <summary>サーバへ接続する認証方法を設定.</summary>
		private void SetCredentialType(System.ServiceModel.ChannelFactory factory, TcpClientCredentialType type)
		{
			// Expects the configured binding to be NetTcpBinding. None turns all security off,
			// Certificate keeps transport security with no client credential, and Windows asks for
			// Windows client credentials; for the last two the security mode stays as configured.
			var binding = factory.Endpoint.Binding as System.ServiceModel.NetTcpBinding;
			if (type == TcpClientCredentialType.None)
			{
				binding.Security.Mode = System.ServiceModel.SecurityMode.None;
				return;
			}
			else if (type == TcpClientCredentialType.Certificate)
			{
				binding.Security.Transport.ClientCredentialType = System.ServiceModel.TcpClientCredentialType.None;
				return;
			}
			else if (type == TcpClientCredentialType.Windows)
			{
				binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.Windows;
				return;
			}
		}

		/// <summary>サーバへ接続する認証情報を設定.</summary>
		private void SetCredentialInfo(System.ServiceModel.ChannelFactory factory, ICredentialInfo info)
		{
			// Without info the factory keeps its default credentials. With info, domain, account
			// and secure password are set, and Connect pairs this with Windows-only
			// authentication.
			if (info == null)
			{
				return;
			}

			factory.Credentials.Windows.ClientCredential.Domain = info.DomainName;
			factory.Credentials.Windows.ClientCredential.UserName = info.AccountName;
			factory.Credentials.Windows.ClientCredential.SecurePassword = info.Password;
		}

		/// <summary>Invoke server APIs.</summary>
		private void InvokeServerApi(System.ServiceModel.ChannelFactory factory, Action api)
		{
			// Adapts a void call to the generic overload by returning a dummy true, so both share
			// one error policy.
			this.InvokeServerApi(factory, () =>
			{
				api();
				return true;
			});
		}

		/// <summary>Invoke server APIs<T>.</summary>
		private T InvokeServerApi<T>(System.ServiceModel.ChannelFactory factory, Func<T> api)
		{
			try
			{
				// Catch order matters: typed faults come before plain FaultException, and both
				// FaultException and TimeoutException come before CommunicationException, because
				// FaultException derives from it.
				return api();
			}
			catch (FaultException<ArgumentNullException> ex)
			{
				// Typed server faults are unwrapped: the factory is aborted and the detail
				// exception itself is thrown, so callers catch ArgumentNullException,
				// ArgumentException or FileTransferException rather than a fault wrapper.
				factory.Abort();
				logger.Exception(ex.Detail, "{0}", "API Failed.");
				throw ex.Detail;
			}
			catch (FaultException<ArgumentException> ex)
			{
				factory.Abort();
				logger.Exception(ex.Detail, "{0}", "API Failed.");
				throw ex.Detail;
			}
			catch (FaultException<FileTransferException> ex)
			{
				factory.Abort();
				logger.Exception(ex.Detail, "{0}", "API Failed.");
				throw ex.Detail;
			}
			catch (FaultException ex)
			{
				// Communication-level failures abort the factory, leaving it unusable, and rethrow
				// the original exception.
				factory.Abort();
				logger.Exception(ex, "{0}", "API Failed.");
				throw;
			}
			catch (TimeoutException ex)
			{
				factory.Abort();
				logger.Exception(ex, "{0}", "API Failed.");
				throw;
			}
			catch (CommunicationException ex)
			{
				factory.Abort();
				logger.Exception(ex, "{0}", "API Failed.");
				throw;
			}
			catch (Exception ex)
			{
				// Other exceptions are logged and rethrown without aborting, so the factory stays
				// as it was.
				logger.Exception(ex, "{0}", "API Failed.");
				throw;
			}
		}
	}
}
