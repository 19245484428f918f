/*
 * Small IPv4 helpers: one masks an address down to its network address, and the other turns a
 * subnet mask into its prefix length by finding it in a table of masks.
 */
using System.Net;
using System;

namespace WebConsole.Web.Util
{
    public static class IPAddressUtil
    {
        /// <summary>
        /// 子网掩码数组
        /// </summary>
        private static readonly IPAddress[] netMasks = new IPAddress[] {
            null,
            new IPAddress(0x80), new IPAddress(0xc0), new IPAddress(0xe0), new IPAddress(0xf0), 
            new IPAddress(0xf8), new IPAddress(0xfc), new IPAddress(0xfe), new IPAddress(0xff), 
            new IPAddress(0x80ff), new IPAddress(0xc0ff), new IPAddress(0xe0ff), new IPAddress(0xf0ff), 
            new IPAddress(0xf8ff), new IPAddress(0xfcff), new IPAddress(0xfeff), new IPAddress(0xffff), 
            new IPAddress(0x80ffff), new IPAddress(0xc0ffff), new IPAddress(0xe0ffff), 
            new IPAddress(0xf0ffff), new IPAddress(0xf8ffff), 
            new IPAddress(0xfcffff), new IPAddress(0xfeffff), new IPAddress(0xffffff), 
            new IPAddress(0x80ffffff), 
            new IPAddress(0xc0ffffff), new IPAddress(0xe0ffffff), new IPAddress(0xf0ffffff), 
            new IPAddress(0xf8ffffff), new IPAddress(0xfcffffff), new IPAddress(0xfeffffff), 
            new IPAddress(0xffffffff)
        };

        /// <summary>
        /// 取得网络标识
        /// </summary>
        /// <param name="ipnet">IP Net</param>
        /// <param name="submask">子网掩码</param>
        /// <returns>网络标识</returns>
        public static IPAddress GetNetAddress(IPAddress ipnet, IPAddress submask)
        {
            byte[] is1 = ipnet.GetAddressBytes();
            byte[] is2 = submask.GetAddressBytes();
            for (int i = 0; i < is1.Length; i++)
            {
                is1[i] &= is2[i];
            }
            return new IPAddress(is1);
        }

        /// <summary>
        /// 取得子网掩码数字
        /// </summary>
        /// <param name="ip">IP</param>
        /// <returns>子网掩码数字</returns>
        public static int GetMaskNumber(IPAddress ip)
        {
            return Array.IndexOf(netMasks, ip);
        }
    }
}
