using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using Microsoft.Win32;
using NetApp.Manage;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.NetApp
{
    /// <summary>
    /// NetApp プロバイダの共通処理
    /// </summary>
    internal static partial class NetAppUtility
    {
        /// <summary>
        /// Aggregate の名前・容量・使用量を CMDB のストレージプールに書きます。プールがなければ
        /// ディスクアレイのプールとして登録し、書いたプールを返します。
        /// </summary>
        internal static StoragePool UpdateAggregate(ConfigurationManagement.Dao.StoragePool dao, StoragePool pool, Aggregate aggregate, Guid diskArrayId)
        {
            bool create = (pool == null);
            if (create)
            {
                pool = new StoragePool();
                pool.DiskArrayId = diskArrayId;
                pool.PoolId = aggregate.Uuid;
            }
            pool.Name = aggregate.Name;
            pool.Size = aggregate.Size;
            pool.Usage = aggregate.Usage;
            if (create)
            {
                dao.Create(pool);
            }
            else
            {
                dao.Update(pool);
            }
            return pool;
        }

        /// <summary>
        /// ONTAPI のバイト数（文字列）を MB に変換します。空なら 0。
        /// </summary>
        internal static int B2M(string bytes)
        {
            if (string.IsNullOrEmpty(bytes))
            {
                return 0;
            }
            return (int)(Convert.ToInt64(bytes) / (1024 * 1024));
        }

        /// <summary>
        /// 呼び出し元のメソッド名
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string GetMethodName()
        {
            var method = new StackFrame(1).GetMethod();
            return method == null ? string.Empty : method.Name;
        }

        /// <summary>
        /// 呼び出し元のクラス名
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string GetOwnerName()
        {
            var method = new StackFrame(1).GetMethod();
            return (method == null || method.DeclaringType == null) ? string.Empty : method.DeclaringType.Name;
        }

        /// <summary>
        /// ログ出力用に ONTAPI 要素を文字列にします
        /// </summary>
        internal static string NaElementToString(NaElement elem)
        {
            return elem == null ? string.Empty : elem.ToEncodedString();
        }

        /// <summary>
        /// レジストリの DWORD 値を読みます。無いか数値でなければ defaultValue。
        /// </summary>
        internal static bool TryGetValue(RegistryKey key, string name, int defaultValue, out int value)
        {
            value = defaultValue;
            object v = key.GetValue(name);
            if (v == null)
            {
                return false;
            }
            try
            {
                value = Convert.ToInt32(v);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// ディスクアレイの接続情報から ONTAP セッションを作ります
        /// </summary>
        internal static ONTAP DiskArrayToONTAP(DiskArray diskArray)
        {
            return new ONTAP(diskArray.IpAddress, diskArray.UserId, diskArray.Password);
        }

        /// <summary>
        /// ファイラの IP アドレスとホスト名の一覧（カンマ区切り）を
        /// "NasServerIpAddress" / "NasServerHostName" で返します。
        /// CollectDNS が Defined なら DefinedIP に挙げた IP だけ、None ならホスト名を DNS に問い合わせません。
        /// </summary>
        internal static Dictionary<string, string> CreateIPandHostList(ONTAP filer)
        {
            List<string> ips = new List<string>();
            List<string> hosts = new List<string>();
            foreach (NetworkInterface nic in NetworkInterface.NaElementToList(filer))
            {
                foreach (IPAddress ip in nic.IPAddressList)
                {
                    if (IPAddress.IsLoopback(ip) || ips.Contains(ip.ToString()))
                    {
                        continue;
                    }
                    if (EnvironmentData.CollectDns == EnvironmentData.CollectDNS.Defined && !EnvironmentData.DefinedIPList.Contains(ip))
                    {
                        continue;
                    }
                    ips.Add(ip.ToString());
                    if (EnvironmentData.CollectDns != EnvironmentData.CollectDNS.None)
                    {
                        try
                        {
                            string host = Dns.GetHostEntry(ip).HostName;
                            if (!hosts.Contains(host))
                            {
                                hosts.Add(host);
                            }
                        }
                        catch (System.Net.Sockets.SocketException)
                        {
                        }
                    }
                }
            }
            Dictionary<string, string> ret = new Dictionary<string, string>();
            ret["NasServerIpAddress"] = string.Join(",", ips.ToArray());
            ret["NasServerHostName"] = string.Join(",", hosts.ToArray());
            return ret;
        }
    }
}
