/*
 * Wraps one RMCP connection for IPMI traffic. Each constructor builds a single IpmiCommandBase and
 * hands it to IpmiConnectCommands, so session handling and command calls share that object.
 * DoIPMICommand sends a request through it and returns a trimmed slice of the reply. The SOL send,
 * receive and peek methods lock on the same object so their calls do not interleave, and
 * SocketRelease closes the session through IpmiConn.
 */
using System;
using System.Collections;

namespace ZenvoNor.OutOfBand.Rmcp
{
    /// <summary>
    /// Summary description for IPMICommand.
    /// </summary>
    internal class IpmiCommands
    {
        #region field
        public IpmiConnectCommands IpmiConn;
        /// <summary>
        /// Shared with IpmiConn and used as the lock object for the SOL methods.
        /// </summary>
        private IpmiCommandBase comBase;
        #endregion

        /// <summary>
        /// create IpmiClient
        /// </summary>
        /// <param name="lPort">local port</param>
        /// <param name="rHost">host name to establish an RMCP connection</param>
        /// <param name="rPort">remote port</param>
        /// <exception cref="IpmiException">socket create failed</exception>
        public IpmiCommands(int lPort, string rHost, int rPort)
        {
            try
            {
                comBase = new IpmiCommandBase(lPort, rHost, rPort);
                IpmiConn = new IpmiConnectCommands(comBase);
            }
            catch (IpmiException)
            {
                // Rethrows with the original stack trace, so a failed socket setup leaves no
                // usable instance.
                throw;
            }
        }

        public IpmiCommands(int lPort, string rHost, int rPort, int timeout)
        {
            try
            {
                comBase = new IpmiCommandBase(lPort, rHost, rPort, timeout);
                IpmiConn = new IpmiConnectCommands(comBase);
            }
            catch (IpmiException)
            {
                throw;
            }
        }

        /// <summary>
        /// check send messages
        /// </summary>
        /// <param name="netFn">network function code value</param>
        /// <param name="cmd">IPMI Command</param>
        /// <param name="data">IPMI data field</param>
        /// <exception cref="IpmiException">Time out has occurred</exception>
        /// <returns>receive IPMI message</returns>
        public byte[] DoIPMICommand(byte netFn, byte cmd, byte[] data)
        {
            byte[] resultBuffer = null;

            // Element 0 of the returned list holds a status buffer and element 1 holds the raw
            // reply bytes.
            ArrayList resultBufList = comBase.CommandExecution(cmd, data, netFn);
            byte[] correctStatus = (byte[])resultBufList[0];
            resultBuffer = (byte[])resultBufList[1];

            // Drops the first 6 bytes and the final byte. For example, a 20-byte reply yields 13
            // bytes copied from indexes 6 to 18. A reply shorter than 7 bytes gives a negative
            // length and throws.
            byte[] temp = new byte[resultBuffer.Length - 6 - 1];
            Array.Copy(resultBuffer, 6, temp, 0, temp.Length);
            Logging.Write(Logging.Loglevel.Debug, "DoIPMICommand() : check temp : " + Utility.BytesToString(temp));

            return temp;
        }

        public byte SendSOLMessage(byte[] message, byte seqnum)
        {
            byte result;
            // Serializes access to the shared connection, so SOL traffic and peeks from other
            // threads take turns.
            lock (comBase)
            {
                result = comBase._SendSOLMessage(message, seqnum);
            }
            return result;
        }

        public byte[] ReceiveSOLMessage()
        {
            byte[] result;
            lock (comBase)
            {
                result = comBase._ReceiveSOLMessage();
            }
            return result;
        }

        public bool PeekMessage()
        {
            bool result;
            lock (comBase)
            {
                result = comBase._PeekMessage();
            }
            return result;
        }

        public void SocketRelease()
        {
            IpmiConn.CloseSession();
        }
    }
}
