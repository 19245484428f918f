using System;
using System.ServiceModel;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logger;

namespace ZenvoNor.WebConnector {
	public class WebConnectorHost {
		private static ILogger logger = LogManager.Default.Get();
		private static ServiceHost Instance;

		public static bool Start() {
			logger.Info("Starting WebConnector...");
			// Mono measure: Mono opens a TransactionChannelListener at the host's address too, inside a
			// TransactionScope it never disposes, which would stay this thread's ambient transaction (the
			// modules loaded after this one and the unload run on this thread, and their CMDB connections
			// would try to enlist in it): the thread's ambient transaction is put back once the host is opened.
			var ambient = System.Transactions.Transaction.Current;
			try {
				// The endpoints and base addresses come from the service configuration. Config is
				// initialized before the host is opened, so the first request finds it loaded.
				Config.Default.Initialize();
				Instance = new ServiceHost(typeof (WebConnectorServer));
				Instance.Open();
				foreach (var address in Instance.BaseAddresses) {
					logger.Info("WebConnector started on {0}", address);
				}
				return true;
			} catch (InvalidOperationException ioex) {
				logger.Error("WebConnector disabled. ({0})", ioex.Message);
				Instance = null;
				return false;
			} catch (Exception ex) {
				logger.Exception(ex, "Failed to start WebConnector.");
				return false;
			} finally {
				System.Transactions.Transaction.Current = ambient;
			}
		}

		public static void Stop() {
			if (Instance == null)
				return;
			logger.Info("Stopping WebConnector.");
			try {
				// Calling Close on a faulted host throws, so Abort is used instead.
				if (Instance.State != CommunicationState.Faulted) {
					Instance.Close();
				} else {
					Instance.Abort();
				}
				Instance = null;
				logger.Info("WebConnector stopped.");
			} catch (Exception ex) {
				logger.Exception(ex, "Failed to stop WebConnector.");
			}
		}
	}
}
