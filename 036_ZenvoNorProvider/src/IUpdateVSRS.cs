/*
 * Operation that moves a network device between load balancer groups, exposing the device and both
 * groups read-only.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// 仮想サーバに関する情報を指定された仮想サーバがVSRSロードバランサ下への登録変更を
    /// 行うためのインターフェースを表します。
    /// </summary>
    public interface IUpdateVSRS : IOperation
    {
        NetworkDevice NetworkDevice
        {
            get;
        }

        // 元のグループ
        LoadBalancerGroup OldGroup
        {
            get;
        }

        // 変更するグループ
        LoadBalancerGroup NewGroup
        {
            get;
        }
    }
}
