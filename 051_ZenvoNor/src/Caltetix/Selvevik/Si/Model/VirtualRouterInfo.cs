using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;

#if NoApi
namespace Caltetix.Selvevik.Si.Model
#else
namespace ZenvoNor.Model
#endif
{
    /// <summary>
    /// 仮想ネットワークルーター情報管理クラス
    /// </summary>
    [DataContract()]
    public class VirtualRouterInfo : VirtualNodeInfo
    {
        private NetworkDevice m_Router;
        private IList<DeviceRouting> m_RoutingList = new List<DeviceRouting>();

        /// <summary>
        /// ルーター情報を取得する
        /// </summary>
        [DataMember()]
        public NetworkDevice Router
        {
            get { return m_Router; }
            set { m_Router = value;}
        }

        /// <summary>
        /// ルーターのルーティングテーブルを取得する
        /// </summary>
        [DataMember()]
        public IList<DeviceRouting> RoutingList
        {
            get {
                if (m_RoutingList == null)
                {
                    m_RoutingList = new List<DeviceRouting>();
                }
                return m_RoutingList;  
            }
            set{ m_RoutingList=value; }
        }

        /// <summary>
        /// ルーティング情報を取得する
        /// </summary>
        /// <param name="dest">宛先アドレス</param>
        /// <param name="mask">サブネットマスク</param>
        /// <param name="fwd">転送先アドレス</param>
        /// <returns></returns>
        public DeviceRouting FindRouting(IPAddress dest, IPAddress mask, IPAddress fwd)
        {
            List<DeviceRouting> list = new List<DeviceRouting>(this.RoutingList);
            return list.Find(delegate(DeviceRouting routing)
            {
                return object.Equals(routing.DestinationAddress, dest) &&
                    object.Equals(routing.DestinationMask, mask) &&
                    object.Equals(routing.RoutingGateway, fwd);
            });
        }

        /// <summary>
        /// ルーティング情報を取得する
        /// </summary>
        /// <param name="dest">宛先アドレス</param>
        /// <param name="mask">サブネットマスク</param>
        /// <returns></returns>
        public DeviceRouting FindRouting(IPAddress dest, IPAddress mask)
        {
            List<DeviceRouting> list = new List<DeviceRouting>(this.RoutingList);
            return list.Find(delegate(DeviceRouting routing)
            {
                return object.Equals(routing.DestinationAddress, dest) &&
                    object.Equals(routing.DestinationMask, mask) &&
                    !object.Equals(routing.RoutingGateway, IPAddress.Any);
            });
        }

    }
}
