/*
 * Creates an IUpdateVSRS from a manager, a network device, then the old group before the new one;
 * since both groups share a type, swapping them still compiles.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// 仮想サーバに関する情報を指定された仮想サーバがVSRSロードバランサ下への登録変更を
    /// 行うための操作クラスを管理するためのファクトリインターフェイスを表します。
    /// </summary>
    public interface IUpdateVSRSFactory : IOperationFactory
    {
        IUpdateVSRS UpdateVSRS(Manager manager, NetworkDevice device, LoadBalancerGroup oldGroup, LoadBalancerGroup newGroup);
    }
}
