/*
 * Reconnects an ESX host through vCenter and records its manager as connected in the database.
 * WorkerImpl finds the host through the vCenter connection and returns early if it already reports
 * connected. Otherwise it tries a plain reconnect, and if that throws, it retries with explicit
 * credentials.
 */
using System;
using ZenvoNor.Model;
using VimApi;


namespace ZenvoNor.Provider.VM.VMware
{
    public class ConnectVMServer : EntityOperation, IConnectVMServer
    {
        private const int TIMEOUT = 230;

        // Fields
        private Manager targetEsx;
        private Machine targetMachine;

        // Properties
        public Manager VMServerManager
        {
            get { return targetEsx; }
        }

        public Machine VMServerMachine
        {
            get { return targetMachine; }
        }

        public ConnectVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine)
            : base(manager, VMwareOperation.GetTimeout("ConnectVMServer", TIMEOUT))
        {
            targetEsx = vmServerManager;
            targetMachine = vmServerMachine;
            // The fallback password is read from the environment when the operation is
            // constructed, with an empty string as the default value.
            DEFAULT_PASSWD = DbUtil.GetEnvironmentValiable(PASSWORD_ENV_KEY, "");
        }

        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called");

            Connection conn = GetConnection(Manager);
            ProgressPercentage = 5;

            HostSystem hs = FindHostSystem(conn, targetEsx);
            HostSystemConnectionState state = hs.RefreshConnectionState();
            // Even when already connected, the database is still updated so its status matches
            // vCenter.
            if (state == HostSystemConnectionState.connected)
            {
                DbUtil.UpdateManagerConnection(VMServerManager, ConnectionStatus.CONNECTED, true);
                VMwareOperation.Trace.Log("Connection already connected");
                ProgressPercentage = 100;
                return;
            }

            try
            {
                Task task = hs.ReconnectHost();
                WaitFor(task);
            }
            catch (Exception e)
            {
                Logger.Out.Trace1(e.Message);
                try
                {
                    // The account comes from the host's manager record and falls back to
                    // DEFAULT_USER / DEFAULT_PASSWD when the stored value is null or empty; the
                    // password is decoded before use.
                    string user = !String.IsNullOrEmpty(targetEsx.UserId) ? targetEsx.UserId : DEFAULT_USER;
                    string passwd = !String.IsNullOrEmpty(targetEsx.Password) ? targetEsx.Password : DEFAULT_PASSWD;
                    string decPwd = Encoding.Decode(passwd);
                    Task task = hs.ReconnectHost(user, decPwd);
                    WaitFor(task);
                }
                catch (Exception ee)
                {
                    Logger.Out.Trace1(ee.Message);
                    // If the credential retry also fails, its message is only traced, and the
                    // exception from the first reconnect is the one thrown.
                    throw e;
                }
            }

            DbUtil.UpdateManagerConnection(VMServerManager, ConnectionStatus.CONNECTED, true);

            ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok");
        }
    }
}
