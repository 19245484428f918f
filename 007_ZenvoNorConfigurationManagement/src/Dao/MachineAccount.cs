/*
 * Reads and writes machine account rows through the session's machine account table adapter, and
 * keeps each account's protocol settings in step with it. Most reads fetch the account rows first,
 * then fill Protocols with a list built from the Protocol DAO's Enumerate for the account
 * identifier. EnumerateRelatedHost and EnumerateRelatedHostInGroup skip that step. Register and
 * Delete also go through the Protocol DAO, replacing or removing an account's protocols around the
 * account row. IsConnect decides from a protocol row, and for hosts from the machine's power
 * status, whether a connection counts as usable.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.Model;
using MachineAccountTableAdapters = ZenvoNor.ConfigurationManagement.Adapter.MachineAccountTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
  /// <summary>
  /// アカウント情報テーブルにアクセスするクラスです。<BR/>
  /// </summary>
  public class MachineAccount : Element<ZenvoNor.Model.MachineAccount>
  {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="session">DBトランザクション情報</param>
    internal MachineAccount( Transaction session )
       : base( session )
    {
      // The adapter is stored as the base class's TableAdapter and cast back to the machine
      // account adapter type wherever its account-specific queries are called.
      TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.MachineAccountTableAdapters.TBL_MachineAccountTableAdapter>();
    }

    /// <summary>
    /// 取得アカウント情報列挙
    /// </summary>
    public IEnumerable<ZenvoNor.Model.MachineAccount> Enumerate( Guid parentId )
    {
      // Enumerate is an iterator, so this check and the queries below run only when the caller
      // starts enumerating, not when the method is called.
      Utility.ThrowArgumentException( Utility.GetMethodName(), parentId, "parentId" );
      IEnumerable<ZenvoNor.Model.MachineAccount> models = EnumerateModel<ZenvoNor.Model.MachineAccount>( () =>
        {
          return ((MachineAccountTableAdapters.TBL_MachineAccountTableAdapter)TableAdapter).Enumerate( parentId );
        } );
      // Protocols are loaded one account at a time as each account is yielded, so a caller that
      // stops early causes no protocol queries for the remaining accounts.
      Dao.Protocol ProtocolDao = Session.GetDao<Dao.Protocol>();
      foreach(ZenvoNor.Model.MachineAccount model in models)
      {
        // The protocols are copied into a new list so the model holds a filled collection rather
        // than a pending enumeration.
        List<ZenvoNor.Model.Protocol> protocolList = new List<ZenvoNor.Model.Protocol>();
        foreach(ZenvoNor.Model.Protocol protocol in ProtocolDao.Enumerate( model.Identifier ))
        {
          protocolList.Add( protocol );
        }

        model.Protocols = protocolList;
        yield return model;
      }
    }

    /// <summary>
    /// 取得アカウント情報取得
    /// </summary>
    /// <param name="parentId">親のID</param>
    /// <param name="connectType">接続種別</param>
    /// <returns>指定条件でのアカウント情報</returns>
    public ZenvoNor.Model.MachineAccount Read( Guid parentId, ConnectType connectType )
    {
      Utility.ThrowArgumentException( Utility.GetMethodName(), parentId, "parentId" );
      //モデルの取得
      ZenvoNor.Model.MachineAccount model = ReadModel<ZenvoNor.Model.MachineAccount>( () => ((MachineAccountTableAdapters.TBL_MachineAccountTableAdapter)TableAdapter).Read( parentId, (int)connectType ) );
      // When no account exists for this parent and connect type, null is returned without querying
      // the Protocol DAO.
      if( null == model )
      {
        return null;
      }
      //プロトコル設定モデルの取得
      Protocol protocolDao = Session.GetDao<Protocol>();
      List<ZenvoNor.Model.Protocol> protocolList = new List<ZenvoNor.Model.Protocol>();
      foreach(ZenvoNor.Model.Protocol protocol in protocolDao.Enumerate( model.Identifier ))
      {
        protocolList.Add( protocol );
      }

      model.Protocols = protocolList;
      return model;
    }

    /// <summary>
    /// The stored account of the given account's machine and connect type (ParentId, Type), with
    /// its protocols; null when there is none. (The connector's UpdateMachineAccount reads it
    /// before Register overwrites it.)
    /// </summary>
    public ZenvoNor.Model.MachineAccount Read( ZenvoNor.Model.MachineAccount model )
    {
      Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
      return Read( model.ParentId, model.Type );
    }

    /// <summary>
    /// Registers the account of a machine and connect type: the stored one (ParentId, Type) is
    /// updated and keeps its identifier, else the account is created; its protocols, when given,
    /// replace the stored ones (with none given, the stored ones stay).
    /// </summary>
    public void Register( ZenvoNor.Model.MachineAccount model )
    {
      Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
      // The lookup key is (ParentId, Type), not Identifier, so when a stored row exists any
      // identifier the caller set is replaced.
      ZenvoNor.Model.MachineAccount stored = Read( model.ParentId, model.Type );
      Dao.Protocol protocolDao = Session.GetDao<Dao.Protocol>();
      if( null == stored )
      {
        Create( model );
      }
      else
      {
        // Taking the stored identifier makes Update hit the existing row, and protocols that
        // already point at it stay linked.
        model.Identifier = stored.Identifier;
        Update( model );
        // Old protocols are deleted only when new ones are supplied. Deleting first lets the
        // create loop below replace them instead of adding duplicates. A non-null empty list
        // clears them all and creates none.
        if( null != model.Protocols )
          protocolDao.DeleteByAccountId( model.Identifier );
      }
      if( null != model.Protocols )
      {
        foreach(ZenvoNor.Model.Protocol protocol in model.Protocols)
        {
          // Each protocol is reparented to the account's final identifier, which after the else
          // branch is the stored one, so any ParentId the caller set is overwritten.
          protocol.ParentId = model.Identifier;
          protocolDao.Create( protocol );
        }
      }
    }

    /// <summary>
    /// 取得アカウント情報取得
    /// <para>取得アカウント情報存在確認</para>
    /// <list type="table">
    ///		<listheader>
    ///			<description>ex)指定アカウント情報あり</description>
    ///		</listheader>
    ///		<item>使われているもの</item>
    ///		<item>使われていないもの</item>
    ///	</list>
    /// </summary>
    /// <param name="parentId">親のID</param>
    /// <param name="connectType">接続種別</param>
    /// <returns>ture:アカウント情報あり/false:アカウント情報なし</returns>
    public bool IsConnect( Guid parentId, ConnectType connectType, ZenvoNor.AccountProtocolType accountProtocolType )
    {
      Utility.ThrowArgumentException( Utility.GetMethodName(), parentId, "parentId" );

      //プロトコル設定モデルの取得
      Protocol protocolDao = Session.GetDao<Protocol>();
      // The protocol row is found by id, connect type and protocol type. When none is found,
      // isConnection stays false for every connect type.
      ZenvoNor.Model.Protocol protocol = protocolDao.Read( parentId, connectType, accountProtocolType );

      // 接続成功するか
      bool isConnection = false;

      //プロトコル設定モデルが存在する場合
      if( null != protocol )
      {
        // Connect types other than Host and BMC have no case here, so they return false even when
        // a protocol row exists.
        switch( connectType )
        {
          case ConnectType.Host:
            {
              Machine machineDao = Session.GetDao<Machine>();
              // parentId is used here as a machine identifier, so the account's parent is read as
              // the machine itself.
              ZenvoNor.Model.Machine machine = machineDao.Read( parentId );

              // ホスト名帯の場合、電源情報が稼働中、かつ、
              // プロトコル情報の認証ステータスが正常、不明の場合
              if(
  PowerStatus.Run == machine.PowerStatus
   && ( ConnectionStatus.Normal == protocol.ConnectStatus
     || ConnectionStatus.Unknown == protocol.ConnectStatus ) )
              {
                // 接続成功
                isConnection = true;
              }
            }
            break;
          // BMC needs Normal status only. A running host with Unknown status returns true, but a
          // BMC with Unknown returns false, and power status is not checked.
          case ConnectType.BMC:
            // BMCの場合、プロトコル情報の認証ステータスが正常の場合
            if( ConnectionStatus.Normal == protocol.ConnectStatus )
            {
              // 接続成功
              isConnection = true;
            }
            break;
        }
      }

      return isConnection;
    }

    /// <summary>
    /// アカウント情報の削除
    /// </summary>
    public override void Delete( ZenvoNor.Model.MachineAccount model )
    {
      // The argument checks and protocol deletion run inside ModifyModel. base.Delete for the
      // account row runs only after that returns, so protocols are removed before the row that
      // owns them.
      ModifyModel( () =>
        {
          Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
          Utility.ThrowArgumentException( Utility.GetMethodName(), model.Identifier, "model.Identifier" );

          //プロトコル設定モデルの削除
          Dao.Protocol Protocol = Session.GetDao<Dao.Protocol>();
          foreach(ZenvoNor.Model.Protocol protocolModel in Protocol.Enumerate( model.Identifier ))
          {
            Protocol.Delete( protocolModel );
          }

        } );
      base.Delete( model );
    }


    /// <summary>
    /// 全アカウント情報のレコード列挙
    /// <para>管理対象すべてのアカウント情報のレコードを列挙します。</para>
    /// </summary>
    /// <returns>列挙したアカウント情報</returns>
    public override IEnumerable<ZenvoNor.Model.MachineAccount> Enumerate()
    {
      // This applies the same per-account protocol loading as Enumerate(parentId) to every row the
      // base class enumerates.
      Dao.Protocol ProtocolDao = Session.GetDao<Dao.Protocol>();
      foreach(ZenvoNor.Model.MachineAccount model in EnumerateHelper())
      {
        List<ZenvoNor.Model.Protocol> protocolList = new List<ZenvoNor.Model.Protocol>();
        foreach(ZenvoNor.Model.Protocol protocol in ProtocolDao.Enumerate( model.Identifier ))
        {
          protocolList.Add( protocol );
        }

        model.Protocols = protocolList;
        yield return model;
      }
    }

    /// <summary>
    /// 全アカウント情報のレコード列挙(プロトコル取得処理なし)
    /// <para>管理対象すべてのアカウント情報のレコードを列挙します。</para>
    /// </summary>
    /// <returns>列挙したアカウント情報</returns>
    private IEnumerable<ZenvoNor.Model.MachineAccount> EnumerateHelper()
    {
      // Returns the base class's rows without protocols; the Enumerate override above adds them.
      return base.Enumerate();
    }

    /// <summary>
    /// アカウント情報レコードの読み込み
    /// <para>指定のアカウント情報および関連するプロトコル設定モデルを読み込みます。</para>
    /// </summary>
    /// <param name="elementId">読み込むID</param>
    /// <returns>読み込んだアカウント情報</returns>
    public override ZenvoNor.Model.MachineAccount Read( Guid elementId )
    {
      Dao.Protocol ProtocolDao = Session.GetDao<Dao.Protocol>();
      // A null from base.Read is returned as is, without a protocol lookup.
      ZenvoNor.Model.MachineAccount model = base.Read( elementId );
      if( null != model )
      {
        List<ZenvoNor.Model.Protocol> protocolList = new List<ZenvoNor.Model.Protocol>();
        foreach(ZenvoNor.Model.Protocol protocol in ProtocolDao.Enumerate( model.Identifier ))
        {
          protocolList.Add( protocol );
        }

        model.Protocols = protocolList;
      }
      return model;
    }

    /// <summary>
    /// アカウント情報のレコード読み込み ( ホストを含めてどれかを読み込む )
    /// <para>指定したアカウント情報を含むグループを取得し、そのグループに含まれている、ホストを含めてどれかのアカウント情報を読み込みます。</para>
    /// <para>もし、指定したアカウント情報が存在しない場合は、nullを返却します。</para>
    /// <para>指定したアカウント情報に接続先区分が無い場合（ホストも該当のＩＰアドレスも無い場合）は、nullを返却します。</para>
    /// <para>ホストでのレコードを読みだすことが出来ない場合（ホストに対しての情報が対応表に無いもしくIPアドレスを使ったりしている場合）</para>
    /// <para>は他のレコードを読み込みます。</para>
    /// <para>指定したアカウント情報から読み込むプロトコル設定モデルがありません。</para>
    /// </summary>
    /// <param name="machineId">読み込むMachineModel</param>
    /// <param name="connectType">読み込むプロトコル設定モデルの区分</param>
    /// <returns>読み込んだアカウント情報</returns>
    public ZenvoNor.Model.MachineAccount ReadAny( Guid machineId, ConnectType connectType )
    {
      Utility.ThrowArgumentException( Utility.GetMethodName(), machineId, "machineId" );

      // マシンModel取得
      Dao.Machine machineDao = Session.GetDao<Dao.Machine>();
      ZenvoNor.Model.Machine machineModel = machineDao.Read( machineId );
      // An unknown machine id gives null before any account query.
      if( null == machineModel )
      {
        // 該当するマシンModelが存在しない場合はnull
        return null;
      }

      Guid checkId;
      // This is a bit test. The machine counts as logical when the Logical flag is set, whatever
      // other sub-type flags are combined with it.
      if( MachineSubType.Logical == ( machineModel.MachineSubType & MachineSubType.Logical ) )
      {
        // 指定したマシンModelが論理ＯＳだった場合は、そのIDとする
        checkId = machineModel.Identifier;
      }
      else
      {
        // For a non-logical machine, the account is looked up on the logical machine from
        // ReadLogical when there is one, and otherwise on the machine itself.
        ZenvoNor.Model.Machine logicalMachineModel = machineDao.ReadLogical( machineModel );
        if( null == logicalMachineModel )
        {
          // 親論理ＯＳがなかったら、指定したマシンIDとする
          checkId = machineId;
        }
        else
        {
          // 取得した論理ＯＳのマシンIDとする
          checkId = logicalMachineModel.Identifier;
        }
      }
      // 取得したマシンIDにつながるアカウント情報取得
      ZenvoNor.Model.MachineAccount model = ReadModel<ZenvoNor.Model.MachineAccount>( () => ((MachineAccountTableAdapters.TBL_MachineAccountTableAdapter)TableAdapter).Read( checkId, (int)connectType ) );

      // 【IPの場合も含まれる】指定したマシンIDでプロトコル情報が取得できなかったとき有効なアカウント情報取得
      if( null == model )
      {
        // This is the fallback when no exact (checkId, connectType) row exists: the adapter's
        // ReadAny query on the same key. Null is returned only when that also finds nothing.
        ZenvoNor.Model.MachineAccount subModel = ReadModel<ZenvoNor.Model.MachineAccount>( () => ((MachineAccountTableAdapters.TBL_MachineAccountTableAdapter)TableAdapter).ReadAny( checkId, (int)connectType ) );
        // IDで取れなかったらまったくない
        if( null == subModel )
        {
          return null;
        }
        model = subModel;
      }

      // Protocols are attached whichever of the two queries found the account.
      Protocol protocolDao = Session.GetDao<Protocol>();
      List<ZenvoNor.Model.Protocol> protocolList = new List<ZenvoNor.Model.Protocol>();
      foreach(ZenvoNor.Model.Protocol protocol in protocolDao.Enumerate( model.Identifier ))
      {
        protocolList.Add( protocol );
      }

      model.Protocols = protocolList;
      return model;
    }

    /// <summary>
    /// ホストとして取得できるアカウント情報の列挙 ( 仮想上のレコードを省いて )
    /// </summary>
    public IEnumerable<ZenvoNor.Model.MachineAccount> EnumerateRelatedHost()
    {
      // Unlike the other enumerations, these rows are returned without Protocols filled in.
      return EnumerateModel<ZenvoNor.Model.MachineAccount>( () =>
        {
          return ((MachineAccountTableAdapters.TBL_MachineAccountTableAdapter)TableAdapter).EnumerateRelatedHost();
        } );
    }

    /// <summary>
    /// 指定したグループに含まれる、ホストとして取得できるアカウント情報の列挙 ( 仮想上のレコードを省いて )
    /// </summary>
    public IEnumerable<ZenvoNor.Model.MachineAccount> EnumerateRelatedHostInGroup( Guid groupId )
    {
      return EnumerateModel<ZenvoNor.Model.MachineAccount>( () =>
        {
          // This check sits inside the delegate, so it runs only when EnumerateModel invokes it.
          Utility.ThrowNullException( Utility.GetMethodName(), groupId, "groupId" );
          return ((MachineAccountTableAdapters.TBL_MachineAccountTableAdapter)TableAdapter).EnumerateRelatedHostInGroup( groupId );
        } );
    }
  }
}
