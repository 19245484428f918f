/*
 * Static helpers for the network provider: reading a class name from the call stack, resolving a
 * host name to an IPv4 address, testing ManagedSubStatus and MachineSubType flags, and parsing
 * integers. The stack and DNS helpers catch every exception and fall back to an empty string or
 * null. StringToInteger reports bad input by throwing ArgumentException.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Globalization;
using System.Diagnostics;
using System.Reflection;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider.NetworkProvider;

namespace ZenvoNor.Provider.NetworkProvider
{
    internal static class NetworkUtility
    {
        /// <summary>
        /// コール元のクラス名を返す
        /// </summary>
        /// <returns>コール元のクラス名</returns>
        internal static string GetMethodName()
        {
            string  corename = ""; 
            try
            {
                // Frame 1 is the method that called GetMethodName. Its ReflectedType name, the
                // class rather than the method, is returned, and any failure leaves the empty
                // string.
                StackFrame callingframe = new StackFrame(1);
                MethodBase callingmethod = callingframe.GetMethod();
                corename = callingmethod.ReflectedType.Name;
            }
            catch
            {

            }
            return (corename);
        }

        internal static string GetCallMethodName(int skipFrames)
        {
            string  corename = ""; 
            try
            {
                // skipFrames counts from this method: 0 is GetCallMethodName, 1 its caller, 2 the
                // caller's caller. A frame with no method makes the dereference throw, which
                // yields the empty string.
                StackFrame callingframe = new StackFrame(skipFrames);
                MethodBase callingmethod = callingframe.GetMethod();
                corename = callingmethod.ReflectedType.Name; 
            }
            catch
            {

            }
            return (corename);
        }

        /// <summary>
        /// ホスト名の文字列が与えられた場合にIPアドレスからIPAddressオブジェクトを生成する
        /// </summary>
        internal static IPAddress GetHostIPAddress(string hostName)
        {
            IPAddress ipAddress = null;
            if (hostName == null)
            {
                return null;
            }

            try
            {
                // A literal address string comes back from Dns.GetHostAddresses without a lookup.
                // The first IPv4 entry wins, so an IPv6-only result or a failed lookup returns
                // null.
                IPAddress[] ipAddresses = Dns.GetHostAddresses(hostName);
                foreach (IPAddress tmpIp in ipAddresses)
                {
                    //v4のIPを探す
                    if (tmpIp.AddressFamily == AddressFamily.InterNetwork)
                    {
                        ipAddress = tmpIp;
                        break;
                    }
                }
            }
            //IPアドレスに変換できなかった場合は例外が発行される

            catch { }

            return ipAddress;
        }

        internal static bool IsDeletePending(ManagedSubStatus status)
        {
            // True whenever the DeletePending bit is set, whatever other bits status carries.
            if ((status & ManagedSubStatus.DeletePending) != ManagedSubStatus.DeletePending)
                return false;
            else
                return true;
        }

        internal static bool IsLogicalMachine(Machine machine)
        {
            // machine must not be null, and only the VirtualMachine bit is tested.
            if ((machine.MachineSubType & MachineSubType.VirtualMachine) == MachineSubType.VirtualMachine)
                return true;
            else
                return false;
        }

        internal static int StringToInteger(string value)
        {
            int ret = 0;
            // Uses current-culture integer parsing, which accepts surrounding spaces and a sign,
            // so " -5 " gives -5. Empty, null, non-numeric or out-of-range text such as 3000000000
            // throws ArgumentException.
            if (!int.TryParse(value, out ret))
                throw new System.ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorConvertToNumber, value));
            return ret;
        }
    }
}
