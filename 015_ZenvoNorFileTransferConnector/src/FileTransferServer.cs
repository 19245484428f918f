using System;
using System.ServiceModel;

namespace ZenvoNor.FileTransferConnector
{
    /// <summary>
    /// Holds the two static WCF hosts, whose endpoints come from configuration.
    /// </summary>
    internal class FileTransferServer
    {
        private static ServiceHost ctrlServer;
        private static ServiceHost dataServer;

        public static bool Start()
        {
            // Mono measure: Mono's NetTcpBinding opens each listener inside a TransactionScope it never
            // disposes, which would stay this thread's ambient transaction (the modules loaded after this one
            // and the unload run on this thread, and their CMDB connections would try to enlist in it): the
            // thread's ambient transaction is put back once the hosts are opened.
            System.Transactions.Transaction ambient = System.Transactions.Transaction.Current;
            try
            {
                // The data host opens only if the control host opened, because && short-circuits.
                return StartCtrlServer() && StartDataServer();
            }
            finally
            {
                System.Transactions.Transaction.Current = ambient;
            }
        }

        public static void Stop()
        {
            // Stops in the reverse order of starting.
            StopDataServer();
            StopCtrlServer();
        }

        private static bool StartCtrlServer()
        {
            Logger.Out.Info("Starting...");
            try
            {
                ctrlServer = new ServiceHost(typeof(FileTransferCtrl));
                ctrlServer.Open();
                Logger.Out.Info("Started.");
                return true;
            }
            catch (Exception e)
            {
                Logger.Out.Exception(e);
            }
            return false;
        }
        private static void StopCtrlServer()
        {
            Logger.Out.Info("Closing...");
            try
            {
                // If the host was never created, Close throws here, and the exception is logged
                // and swallowed.
                ctrlServer.Close();
                Logger.Out.Info("Closed.");
            }
            catch (Exception e)
            {
                Logger.Out.Exception(e);
            }
        }

        private static bool StartDataServer()
        {
            Logger.Out.Info("Starting...");
            try
            {
                dataServer = new ServiceHost(typeof(FileTransferData));
                dataServer.Open();
                Logger.Out.Info("Started.");
                return true;
            }
            catch (Exception e)
            {
                Logger.Out.Exception(e);
            }
            return false;
        }

        private static void StopDataServer()
        {
            Logger.Out.Info("Closing...");
            try
            {
                dataServer.Close();
                Logger.Out.Info("Closed.");
            }
            catch (Exception e)
            {
                Logger.Out.Exception(e);
            }
        }
    }
}
