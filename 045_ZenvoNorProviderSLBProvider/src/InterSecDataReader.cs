/*
 * Parses what InterSec read commands print into the provider's model objects. Below version 3.0,
 * virtual server data is a whitespace-split text table that follows a product line. The real
 * server table is read separately and merged into the already-loaded groups by name. From 3.0 on,
 * group data arrives as JSON and is deserialized into LBData before being converted. Other helpers
 * fill a real server's client IP range or URL from its rule file, and take the kernel version as
 * the first output line. The index classes give each field's position after Utility.SplitConsole
 * splits a line.
 */
using System;
using System.Net;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor;
using System.Web.Script.Serialization;

namespace ZenvoNor.Provider.SLBProvider
{
    /// <summary>
    /// InterSecの操作コマンドを実行した後に返却された文字列を解析する
    /// </summary>
    public static class InterSecDataReader
    {
        /// <summary>
        /// Column positions in a real server row. A row with exactly 13 tokens includes the Port
        /// column, while other accepted rows read Weight and ClientType one column to the left.
        /// </summary>
        private static class RS_ParameterIndex
        {
            public const int GroupName = 0;
            public const int HostName = 1;
            public const int Status = 2;
            public const int MacAddress = 3;
            public const int IpAddress = 4;
            public const int Port = 5;
            public const int OSType = 6;
            public const int HostType = 7;
            public const int StandbyNum = 8;
            public const int DynamicWeight = 9;
            public const int StaticWeight = 10;
            public const int ClientType = 11;
            public const int Healthcheck = 12;
        }

        //containsPortオブジェクト
        private const int CONTAINPORT_LENGTH = 13; 


        //InterSecVersion3.0以降の制御情報の解析で使用するインデックス値
        private static class VS_ParameterIndex
        {
            //共通のインデックス値
            public const int Name = 0;
            //V4で使用 
            public const int Status = 1;
            /// <summary>
            /// These positions apply to the text rows read by ReadVirtualServerData. Status,
            /// Fwmarks and EventNumber are never copied into the VirtualServer.
            /// </summary>
            public const int IpAddress = 2;
            public const int Protocol = 3;
            public const int PortType = 4;
            public const int Port = 5;
            public const int Fwmarks = 6;
            public const int ScheduleType = 7;
            public const int CpuLoad = 8;
            public const int PersistentType = 9;
            public const int PersistentTime = 10;
            public const int EventNumber = 11;
            public const int LbAutomatic = 12;
            public const int HealthCheckPort = 13;

            //Version3.0以降
            public const int SessionCnt = 14;
            public const int ForwardType = 15;
            public const int CookieTimeout = 16;
        }


        /// <summary>
        /// 仮想サーバと実サーバを取得するため、StringReaderを解析する。
        /// </summary>
        /// <param name="reader">解析するStringReader</param>
        /// <returns>仮想サーバと実サーバ情報を持つLoadBalancerTableオブジェクト</returns>
        public static LoadBalancerTable ReadConsole(StringReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorReadingConsole));            
            }

            LoadBalancerTable lbTable = new LoadBalancerTable();

            //コマンダイレクト
            string readString;
            // Lines are skipped until one contains the product marker. The loop breaks there,
            // leaving the reader positioned just after that line.
            while ((readString = reader.ReadLine()) != null)
            {
                //製品名行の取得 
                if (readString.Contains(Resources.IntersecVMLoadBalancer))
                {   //ex) "Product:VMLB    Version:2.8.1"
                    lbTable.SystemInfo = readString;
                    break;
                }
            }

            // Group rows are parsed from the lines after the product line. If no marker was found,
            // the reader is already at its end and no rows remain.
            if (lbTable.SystemInfo != string.Empty)
            {
                //Groupの取得
                lbTable.VsList = ReadVirtualServerData(reader);
            }

            return lbTable;
        }


        /// <summary>
        /// 実サーバを取得するため、StringReaderを解析する。
        /// </summary>
        /// <param name="reader">解析するStringReader</param>
        /// <param name="lbTable">LoadBalanceTableオブジェクト</param>
        /// <returns>仮想サーバと実サーバ情報を持つLoadBalancerTableオブジェクト</returns>
        public static LoadBalancerTable ReadConsole(StringReader reader, LoadBalancerTable lbTable )
        {
            // Both arguments are required, because the existing table supplies the groups that
            // rows attach to.
            if (reader == null || lbTable == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorReadingConsole));
            }


            //実サーバ情報の解析 
            return ReadRealServerData(reader, lbTable);
        }



        /// <summary>
        /// オプション情報を実サーバから取得するためStringReaderを解析する
        /// </summary>
        /// <param name="reader">解析するStringReader</param>
        /// <param name="realServer">実サーバオブジェクト</param>
        public static RealServer ReadConsole(StringReader reader, RealServer realServer)
        {
            if (reader == null || realServer == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorReadingConsole));
            }

            //OPtionの取得
            return ReadOptionSetting(reader, realServer);
        }

        #region privateメソッド

        /// <summary>
        /// 仮想サーバを取得するため、StringReaderを解析する。
        /// </summary>
        /// <param name="reader">解析するStringReader</param>
        /// <returns>仮想サーバリスト</returns>
        static List<VirtualServer> ReadVirtualServerData(StringReader reader)
        {
            List<VirtualServer> vsList = new List<VirtualServer>();

            string readString = string.Empty;
            while ((readString = reader.ReadLine()) != null)
            {
                string[] outputBuffer = Utility.SplitConsole(readString);

                //トークンが17以上の場合は正しく存在するものとする
                if (outputBuffer.Length >= VS_ParameterIndex.CookieTimeout+1)
                {
                    VirtualServer vs = new VirtualServer();
                    vs.Name = outputBuffer[VS_ParameterIndex.Name];
                    // IPAddress.Parse and int.Parse below throw on a malformed field, so one bad
                    // row ends the whole read with an exception.
                    vs.Ip = IPAddress.Parse(outputBuffer[VS_ParameterIndex.IpAddress]);
                    vs.Protocol = Utility.ToProtocolParameter(outputBuffer[VS_ParameterIndex.Protocol]);
                    vs.PortType = Utility.ToPortType(outputBuffer[VS_ParameterIndex.PortType]);
                    // Colon-separated ports become comma-separated, so "80:443" becomes "80,443".
                    vs.Port = outputBuffer[VS_ParameterIndex.Port].Replace(":", ",");
                    vs.Type = Utility.ToScheduler(outputBuffer[VS_ParameterIndex.ScheduleType]);
                    // Only exactly "use" turns CPU load on, and below only exactly "1" turns
                    // automatic discovery on.
                    vs.UseCpuLoad = outputBuffer[VS_ParameterIndex.CpuLoad] == "use" ? true : false;
                    vs.PersistentType = Utility.ToSessionType(outputBuffer[VS_ParameterIndex.PersistentType]);
                    vs.PersistentTime = int.Parse(outputBuffer[VS_ParameterIndex.PersistentTime]);
                    vs.AutomaticDiscover = outputBuffer[VS_ParameterIndex.LbAutomatic] == "1" ? true : false;
                    vs.HealthCheckPort = int.Parse(outputBuffer[VS_ParameterIndex.HealthCheckPort]);
                    vs.MaxConnectionCount = int.Parse(outputBuffer[VS_ParameterIndex.SessionCnt]);
                    vs.ForwardType = Utility.ToForwardType(outputBuffer[VS_ParameterIndex.ForwardType]);
                    vs.CookieTimeout =  int.Parse(outputBuffer[VS_ParameterIndex.CookieTimeout]);
                    vsList.Add(vs);
                }

            }
            return vsList;
        }

        /// <summary>
        /// 実サーバを取得するため、StringReaderを解析する。
        /// </summary>
        /// <param name="reader">解析するStringReader</param>
        /// <param name="lbTable">LoadBalference</param>
        static LoadBalancerTable ReadRealServerData(StringReader reader, LoadBalancerTable lbTable)
        {
            string readString;
            while ((readString = reader.ReadLine()) != null)
            {
                string[] outputBuffer = Utility.SplitConsole(readString);

                //トークンが11以上の場合は正しく存在するものとする
                if (outputBuffer.Length >= RS_ParameterIndex.StaticWeight + 1)
                {
                    //ex) test01 test10 active 52:54:00:40:A8:10 172.16.208.10:80 other physical 0 1 3 pc use

                    //VSの登録 
                    VirtualServer vs = lbTable.VsList.Find(delegate(VirtualServer targetVS)
                                                           {
                                                               // Rows whose group name matches no loaded virtual
                                                               // server are dropped. When names repeat, Find
                                                               // attaches the host to the first matching group.
                                                               return targetVS.Name == outputBuffer[RS_ParameterIndex.GroupName];
                                                           });

                    if (vs != null)
                    {
                        //RSの登録 
                        RealServer rs = new RealServer();
                        rs.Name = outputBuffer[RS_ParameterIndex.HostName];
                        rs.Ip = IPAddress.Parse(outputBuffer[RS_ParameterIndex.IpAddress]);

                        // index shifts the Weight and ClientType columns. With exactly 13 tokens
                        // the Port column is present and index is 0; with any other count index is
                        // -1. For example, the 12-token sample above reads its weight from column
                        // 9 ("3") and its client type from column 10 ("pc").
                        int index = -1; 
                        if (outputBuffer.Length == RS_ParameterIndex.Healthcheck + 1)
                        {
                         
                            rs.Port = outputBuffer[RS_ParameterIndex.Port];
                            index = 0; 
                        }

                        // A port of "0" is replaced by one derived from the group's port string by
                        // Utility.SplitPortNo.
                        if (rs.Port == "0")
                        {
                            rs.Port = Utility.SplitPortNo(vs.Port);
                        }

                        rs.Weight = int.Parse(outputBuffer[RS_ParameterIndex.StaticWeight + index]);
                        rs.ClientType = Utility.ToClientContentType(outputBuffer[RS_ParameterIndex.ClientType + index]);
                        vs.RsList.Add(rs);
                    }
                }
            }
            return lbTable;
        }

        /// <summary>
        /// 実サーバからオプション設定を取得するため、StringReaderを解析する。
        /// </summary>
        /// <param name="reader">解析するStringReader</param>
        /// <param name="rs">実サーバ</param>
        static RealServer ReadOptionSetting(StringReader reader, RealServer rs)
        {

            string readString;
 
             while ((readString = reader.ReadLine()) != null)
            {
                string[] ouputBuffer = Utility.SplitConsole(readString);
                // Lines with fewer than two tokens are ignored.
                if (ouputBuffer.Length >= 2)
                {
                    //ex)192.168.100.110       192.168.100.120
                    // or ex) url   http://www.google.com　　
                    IPAddress from  = null; 
                    IPAddress toIp = null; 
                    Uri url = null; 
                    // Two parseable addresses set the client range. Otherwise a line starting with
                    // the literal "url" followed by an absolute URI sets ClientUrl. Later matching
                    // lines overwrite earlier ones, and rs is changed in place and returned.
                    if (IPAddress.TryParse(ouputBuffer[0], out from) && IPAddress.TryParse( ouputBuffer[1], out toIp))
                    {
                        rs.ClientIpAddressFrom = from;
                        rs.ClientIpAddressTo = toIp;
                    }
                    else if (ouputBuffer[0] == "url" && Uri.TryCreate(ouputBuffer[1], UriKind.Absolute, out url))
                    {
                        rs.ClientUrl = url;
                    }
                }
            } 
            return rs;
        }

        /// <summary>
        /// Jsonの解析
        /// </summary>
        /// <param name="reader">解析するStringReader</param>
        public static LoadBalancerTable ReadJson(StringReader reader)
        {
            string jsonResult = reader.ReadToEnd();

            // Empty output throws here, while the text parser returns an empty table for the same
            // input.
            if (string.IsNullOrEmpty(jsonResult))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorReadingConsole));
            }
            LoadBalancerTable lbTable; 

            JavaScriptSerializer jss = new JavaScriptSerializer();
            LBData data = jss.Deserialize<LBData>(jsonResult);
           
            lbTable = new LoadBalancerTable();
           
            // If deserialization yields null, the empty table created above is returned instead.
            if(data != null)
            {
                lbTable = data.CovertToLoadBalancerTable(); 
            }
          
            return lbTable;
        }

        /// <summary>
        /// OSのカーネルバージョンを解析する
        /// </summary>
        public static string ReadKernelVersion(StringReader reader)
        {
            string readString;
            // Only the first line is returned; empty output gives an empty string.
            while ((readString = reader.ReadLine()) != null)
            {
                //コマンドを実行するのは最後であるため、1行目を読みだした時点で処理は終了する
                return readString;
            }
            return string.Empty; 
        }


        #endregion
    }
}
