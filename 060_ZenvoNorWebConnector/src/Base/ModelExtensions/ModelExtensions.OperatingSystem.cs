using System;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models;

namespace ZenvoNor.WebConnector.Base.ModelExtensions
{
    using OsType = ZenvoNor.OperatingSystemType;

    /// <summary>
    /// Web 窓口サービス向けに定義するオペレーティングシステムの種別を操作する拡張メソッドを定義します。
    /// </summary>
    public static partial class ModelExtensions
    {
        /// <summary>
        /// Windows Server 製品群かどうかをチェックします。
        /// </summary>
        /// <param name="type">Web 窓口サービスのオペレーティングシステム種別。</param>
        /// <returns>
        /// Windows Server 製品群の場合は <c>true</c>、
        /// そうでない場合は<c>false</c>。
        /// </returns>
        public static Boolean IsWindowsServer(this OperatingSystemType type)
        {
            // Only the server product matches here; client and Ipf Windows types return false.
            return type == OsType.WindowsServer;
        }

        /// <summary>
        /// Windows 製品群かどうかをチェックします。
        /// </summary>
        /// <param name="type">Web 窓口サービスのオペレーティングシステム種別。</param>
        /// <returns>
        /// Windows 製品群の場合は <c>true</c>、
        /// そうでない場合は<c>false</c>。
        /// </returns>
        public static Boolean IsWindowsFamily(this OperatingSystemType type)
        {
            // Any of the three Windows variants counts, including the Ipf one, unlike
            // IsWindowsServer.
            return type == OsType.WindowsClient
                || type == OsType.WindowsServer
                || type == OsType.WindowsIpf;
        }

        /// <summary>
        /// Linux 製品群かどうかをチェックします。
        /// </summary>
        /// <param name="type">Web 窓口サービスのオペレーティングシステム種別。</param>
        /// <returns>
        /// Linux 製品群の場合は <c>true</c>、
        /// そうでない場合は<c>false</c>。
        /// </returns>
        public static Boolean IsLinuxFamily(this OperatingSystemType type)
        {
            // Both Linux variants count; any other type, including unknown, returns false.
            return type == OsType.Linux
                || type == OsType.LinuxIpf;
        }
    }
}
