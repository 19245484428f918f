/*
 * Reads machine configuration rows through the session's machine configuration table adapter,
 * listing those that belong to a given machine.
 */
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.Model;
using MachineConfigurationTableAdapters = ZenvoNor.ConfigurationManagement.Adapter.MachineConfigurationTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
  /// <summary>
  /// 機器構成情報テーブルからレコードを取得するクラスです。<BR/>
  /// </summary>
  public class MachineConfiguration : Element<ZenvoNor.Model.MachineConfiguration>
  {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="session">DBトランザクション情報</param>
    internal MachineConfiguration( Transaction session )
       : base( session )
    {
      TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.MachineConfigurationTableAdapters.TBL_MachineConfigurationTableAdapter>();
      // Turns on the base class's ExtendedParameterFlag for this DAO; the base class decides what
      // the flag changes.
      ExtendedParameterFlag = true;
    }

    /// <summary>
    /// 機器構成情報取得
    /// </summary>
    /// <param name="model">Machineのモデル</param>
    public IEnumerable<ZenvoNor.Model.MachineConfiguration> Enumerate(
      ZenvoNor.Model.Machine model )
    {
      return EnumerateModel<ZenvoNor.Model.MachineConfiguration>( () =>
        {
          // The null check is inside the delegate, so it runs only when EnumerateModel invokes it,
          // not when Enumerate is called.
          Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
          // The whole Machine model, not just its identifier, is passed to the adapter's
          // EnumerateByMachineId.
          return ((MachineConfigurationTableAdapters.TBL_MachineConfigurationTableAdapter)TableAdapter).EnumerateByMachineId( model );
        } );
    }
  }
}
