/*
 * Manages L1/L2 connection rows between network devices through its own table adapter.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter.NetworkDeviceRelationTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
  /// <summary>
  /// 物理(L1)・L2ネットワーク接続情報を管理するクラスです。 
  /// </summary>
  public class NetworkDeviceRelation : Relation<ZenvoNor.Model.NetworkDeviceRelation>
  {
    /// <summary>
    /// 指定されたトランザクションのもとにネットワーク接続した物理情報を管理するクラスを初期化します。 
    /// </summary>
    /// <param name="session">トランザクション</param>
    internal NetworkDeviceRelation(Transaction session)
        : base(session)
    {
      TableAdapter = session.GetAdapter<TBL_NetworkDeviceRelationTableAdapter>();
    }

    /// <summary>
    /// 指定したネットワークデバイスが含まれる物理接続情報を削除します。  
    /// </summary>
    /// <param name="elementId">ネットワークデバイスの識別子</param>
    public void DeleteRelated(Guid elementId)
    {
      // Rows are deleted where the device is on the network device side and where it is on the
      // target side, so both directions of a connection are removed within one ModifyModel call.
      ModifyModel(() =>
      {
        ((TBL_NetworkDeviceRelationTableAdapter)this.TableAdapter).DeleteByNetworkDeviceId(elementId);
        ((TBL_NetworkDeviceRelationTableAdapter)this.TableAdapter).DeleteByTargetId(elementId);
      });
    }
  }
}
