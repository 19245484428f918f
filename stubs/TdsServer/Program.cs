// Stand-in for Microsoft SQL Server, which these machines can't have: a TDS 7.4 endpoint on
// 127.0.0.1 that the managed System.Data.SqlClient logs in to. Each batch and RPC is handed on to
// PostgreSQL (database named like the login's database), and the rows, counts and errors that
// come back are returned. Started by setup.sh beside it.
//   mono TdsServer.exe [--port 1433] [--pg "Host=127.0.0.1;Port=5432"] [--schema pvminf.sql]
//   mono TdsServer.exe --registry <host> <instance> <user> <password> [<conf folder>]
//     (writes the CMDB settings, and the service's conf folder with its report output folder)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Win32;

namespace TdsServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "--registry")
            {
                return WriteRegistry(args);
            }
            int port = 1433;
            string pg = "Host=127.0.0.1;Port=5432";
            string schema = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--pg": pg = args[i + 1]; break;
                    case "--schema": schema = args[i + 1]; break;
                }
            }
            if (schema != null && File.Exists(schema))
            {
                foreach (Match m in Regex.Matches(File.ReadAllText(schema), @"[A-Za-z_][A-Za-z0-9_]*"))
                {
                    Translator.AddName(m.Value);
                }
            }
            Thread browser = new Thread(() => Browser(port));
            browser.IsBackground = true;
            browser.Start();
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("TdsServer listening on 127.0.0.1:{0}, PostgreSQL at {1}", port, pg);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                // each reply goes out at once: with Nagle's delay against the client's delayed
                // acknowledgement every round trip waited about 40 ms
                client.NoDelay = true;
                Session session = new Session(client, pg);
                Thread thread = new Thread(session.Run);
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// SQL Server Browser's part (SSRP, UDP 1434): a client that names an instance asks here for
        /// its TCP port, and every instance name is answered with this server's port.
        /// </summary>
        private static void Browser(int port)
        {
            try
            {
                using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 1434)))
                {
                    while (true)
                    {
                        IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                        byte[] request = udp.Receive(ref from);
                        if (request.Length == 0 || (request[0] != 0x03 && request[0] != 0x04))
                        {
                            continue;
                        }
                        string instance = request[0] == 0x04 ? System.Text.Encoding.ASCII.GetString(request, 1, request.Length - 1).TrimEnd('\0') : "MSSQLSERVER";
                        byte[] text = System.Text.Encoding.ASCII.GetBytes(string.Format(
                            "ServerName;{0};InstanceName;{1};IsClustered;No;Version;11.0.2100.60;tcp;{2};;", Dns.GetHostName(), instance, port));
                        byte[] reply = new byte[text.Length + 3];
                        reply[0] = 0x05;
                        reply[1] = (byte)text.Length;
                        reply[2] = (byte)(text.Length >> 8);
                        Buffer.BlockCopy(text, 0, reply, 3, text.Length);
                        udp.Send(reply, reply.Length, from);
                    }
                }
            }
            catch (SocketException e)
            {
                Console.Error.WriteLine("SQL Server Browser (UDP 1434) not started: " + e.Message);
            }
        }

        /// <summary>
        /// Writes the values that Cmdb.Default reads (HKLM\SOFTWARE\CALTETIX\PVM\Information\SQLServer)
        /// through Mono's registry. The password is stored encoded as the product stores it.
        /// </summary>
        private static int WriteRegistry(string[] args)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\CALTETIX\PVM\Information\SQLServer"))
            {
                key.SetValue("HostName", args[1], RegistryValueKind.String);
                key.SetValue("InstanceName", args[2], RegistryValueKind.String);
                key.SetValue("Account", args[3], RegistryValueKind.String);
                key.SetValue("Password", ZenvoNor.Encoding.Encode(args[4]), RegistryValueKind.String);
                key.SetValue("WindowsAuthentication", 0, RegistryValueKind.DWord);
            }
            Console.WriteLine("registry: CMDB points at {0}", args[1]);
            // The conf folder (ConfPath, where 040's ReportManager finds reportdocument/ and 050
            // smis/), and the folder that reports go to when no output file is named: reports/,
            // not the default ReportDocument/ (MONO_IOMAP would take it for reportdocument/).
            if (args.Length > 5)
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\CALTETIX\PVM"))
                {
                    key.SetValue("ConfPath", args[5], RegistryValueKind.String);
                }
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\CALTETIX\PVM\ReportDocument"))
                {
                    key.SetValue("OutputDir", Path.Combine(args[5], "reports"), RegistryValueKind.String);
                }
                Console.WriteLine("registry: conf folder {0}", args[5]);
            }
            return 0;
        }
    }
}
