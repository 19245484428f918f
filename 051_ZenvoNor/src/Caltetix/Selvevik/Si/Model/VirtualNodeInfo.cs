using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.Serialization;

#if NoApi
namespace Caltetix.Selvevik.Si.Model
#else
namespace ZenvoNor.Model
#endif
{
    /// <summary>
    /// 仮想ネットワークノード情報管理クラス
    /// </summary>
    [DataContract()]
    public class VirtualNodeInfo
    {
        private IList<DevicePort> m_InterfaceList = new List<DevicePort>();

        /// <summary>
        /// ノードのインターフェース情報を取得する
        /// </summary>
        [DataMember()]
        public IList<DevicePort> InterfaceList
        {
            get {
                if (m_InterfaceList == null) 
                { 
                    m_InterfaceList = new List<DevicePort>(); 
                }
                return m_InterfaceList;  
            }
            set { m_InterfaceList = value; }
        }

        /// <summary>
        /// 指定したインターフェース情報を取得します。
        /// </summary>
        /// <param name="name">インターフェース名</param>
        /// <returns>対象インターフェース情報</returns>
        public DevicePort FindInterface(String name)
        {
            List<DevicePort> list = new List<DevicePort>(this.InterfaceList);
            return list.Find(delegate(DevicePort port)
            {
                return port.Name.Equals(name,StringComparison.CurrentCultureIgnoreCase);
            });
        }
    }
}
