/*
 * Asks a DPM server for the power status of one machine and turns it into an
 * OperatingSystemStatus. Worker sends a single lookup by MAC and UUID. On success it converts the
 * returned PowerStatus and marks the connection as Connected. On a failed call, or on any
 * exception, the result is Unknown, and exceptions are logged but not rethrown.
 */
using System;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider.DpmProvider;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;

namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    /// <summary>
    /// OSの動作状態を取得する操作を定義します。
    /// </summary>
    internal class GetOperatingSystemStatus : OperationBase, IGetOperatingSystemStatus
    { 
        /// <summary>
        /// Set only by Worker; Unknown whenever the lookup fails or throws.
        /// </summary>
        private OperatingSystemStatus osStatus;
        private Machine TgtMachine;

        public GetOperatingSystemStatus(Manager mangaer, Machine machine)
            : base(mangaer, false)
        {
            TgtMachine = machine;
        }

        /// <summary>
        /// OS動作状態を取得します。
        /// </summary>
        public OperatingSystemStatus OperatingSystemStatus
        {
            get { return osStatus; }
        }

        protected override void Worker()
        {
            string thisMethod = Utility.GetClassName();

            try
            {
                DpmProviderLog.Begin(thisMethod);
                DpmProviderLog.Manager(thisMethod, Manager);

                WinlinuxDpmApi dpmApi = new WinlinuxDpmApi();
                DpmTgtData[] targetData = new DpmTgtData[1];
                targetData[0] = new DpmTgtData();
                // The lookup is keyed by the machine's MAC address and its UUID string.
                targetData[0].MacAddress = Utility.GetMacAddress(Machine);
                targetData[0].Uuid = TgtMachine.Uuid.ToString();
                // Power status is requested by default here, unlike in the registration lookups.
                if (dpmApi.GetTgtData(Manager.IpAddress.ToString(), targetData))
                {
                    // ログ出力
                    DpmProviderLog.DpmTgtDatas(thisMethod, targetData);
                    // OS動作状態をドメインフレームワークの型に変換します。
                    osStatus = Utility.GetOperatingSystemStatus(targetData[0].PowerStatus);
                    // A successful reply also marks the DPM connection as Connected.
                    Utility.UpdateConnectionStatus(Manager, ConnectionStatus.Connected);
                }
                else
                {
                    // Any failure yields Unknown; the connection status changes only for
                    // connection-type error codes.
                    osStatus = OperatingSystemStatus.Unknown;
                    if (Utility.IsConnectedError(targetData[0].ErrCode))
                    {
                        Utility.UpdateConnectionStatus(Manager, ConnectionStatus.TimeoutError);
                    }
                }
                DpmProviderLog.Trace(thisMethod,"END:" + Utility.GetServerName(Machine) + "status:"
                                                         + osStatus.ToString());
            }
            catch (Exception ex)
            {
                // The exception is swallowed, so callers see Unknown rather than an error.
                osStatus = OperatingSystemStatus.Unknown;
                DpmProviderLog.Exception(thisMethod, ex);
            }
        }

        /// <summary>
        /// マシン
        /// </summary>
        public Machine Machine
        {
            get { return TgtMachine; }
        }
    }
}
