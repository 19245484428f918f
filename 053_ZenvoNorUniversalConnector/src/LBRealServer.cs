/*
 * Carries one load balancer real server between the service and its callers as a data contract:
 * hardware ID, name, IP address, port and maximum connection count. Every property is a serialized
 * auto-property with no checks, so any value, including zero or null, passes through unchanged.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Runtime.Serialization;

    using ZenvoNor.Model;

    /// <summary>
    /// LBレールサーバ情報を表す
    /// </summary>
    [DataContract]
    public class LBRealServer
    {
        /// <summary>
        /// ハードウェアID
        /// </summary>
        [DataMember]
        public Guid HostId
        {
            get;
            set;
        }

        /// <summary>
        /// 名前
        /// </summary>
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// IPアドレス
        /// </summary>
        [DataMember]
        public IpAddressDefinition IpAddress
        {
            get;
            set;
        }

        /// <summary>
        /// ポート
        /// </summary>
        [DataMember]
        public int Port
        {
            get;
            set;
        }

        /// <summary>
        /// 最大コネクション数
        /// </summary>
        [DataMember]
        public int Capacity
        {
            get;
            set;
        }
    }
}
