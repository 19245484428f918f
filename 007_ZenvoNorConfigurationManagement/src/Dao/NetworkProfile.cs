/*
 * Stores network profiles together with the resource allocation default record and the traffic
 * shaping policies each profile owns. Create writes the ResourceAllocationBase first, so its
 * Identifier can go into the profile's ResourceAllocationBaseId, then the profile, then the
 * policies tagged with the profile's Identifier. Update and Delete reach the same two kinds of
 * record through those keys. Reads use profile-specific adapter queries such as ReadProfile and
 * EnumerateProfile plus typed Enumerate overloads, all inside ReadModel or EnumerateModel.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter.NetworkProfileTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
  /// <summary>
  /// ネットワークプロファイルを管理するクラスです。
  /// </summary>
  public class NetworkProfile : Element<ZenvoNor.Model.NetworkProfile>
  {
    /// <summary>
    /// 指定されたトランザクションのもとにネットワークプロファイル管理クラスを初期化します。 
    /// </summary>
    /// <param name="session">トランザクション</param>
    internal NetworkProfile(Transaction session)
      : base(session)
    {
      // Every query below casts this adapter to TBL_NetworkProfileTableAdapter.
      TableAdapter = session.GetAdapter<TBL_NetworkProfileTableAdapter>();
    }

    /// <summary>
    /// ネットワークプロファイルを作成します。  
    /// </summary>
    /// <param name="model">ネットワークプロファイルのモデル</param>
    public override void Create(ZenvoNor.Model.NetworkProfile model)
    {
      // 引数チェック
      Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

      // リソース割当のデフォルト情報登録
      ModifyModel(() =>
      {
        // The allocation record is created before the profile, because the profile row stores its
        // Identifier, which is taken below.
        ResourceAllocationBase resourceAllocationBaseDao = this.Session.GetDao<ResourceAllocationBase>();
        ZenvoNor.Model.ResourceAllocationBase resourceAllocationBase =
          new ZenvoNor.Model.ResourceAllocationBase();

        // The object written is the model's own ResourceAllocationBase, so the Identifier read
        // next comes from that same instance.
        resourceAllocationBase = model.ResourceAllocationBase;
        resourceAllocationBaseDao.Create(resourceAllocationBase);

        model.ResourceAllocationBaseId = resourceAllocationBase.Identifier;
      });

      // ネットワークプロファイルを作成します。
      base.Create(model);

      // トラヒック制御情報作成
      ModifyModel(() =>
      {
        // Runs after base.Create, so each policy's TargetId is the profile's Identifier at that
        // point; an empty policy list creates none.
        TrafficShapingPolicy dao = this.Session.GetDao<TrafficShapingPolicy>();
        foreach (ZenvoNor.Model.TrafficShapingPolicy trafficModel in model.TrafficShapingPolicies)
        {
          trafficModel.TargetId = model.Identifier;
          dao.Create(trafficModel);
        }
      });
    }

    /// <summary>
    /// ネットワークプロファイルを更新します。  
    /// </summary>
    /// <param name="model">ネットワークプロファイルのモデル</param>
    public override void Update(ZenvoNor.Model.NetworkProfile model)
    {
      // 引数チェック
      Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
      
      // Unlike Create, Update writes the child records first and the profile row last.
      ModifyModel(() =>
      {
        // リソース割当のデフォルト情報更新
        ResourceAllocationBase resourceAllocationBaseDao = this.Session.GetDao<ResourceAllocationBase>();
        
        ZenvoNor.Model.ResourceAllocationBase resourceAllocationBase =
          new ZenvoNor.Model.ResourceAllocationBase();

        resourceAllocationBase = model.ResourceAllocationBase;
        
        // データが存在する場合は更新
        if (resourceAllocationBaseDao.Read(model.ResourceAllocationBaseId) != null)
        {
          // The allocation record is updated only when one exists under the stored
          // ResourceAllocationBaseId, and its Identifier is set to that id so the update reaches
          // the row the profile points to; if none exists, nothing is created.
          resourceAllocationBase.Identifier = model.ResourceAllocationBaseId;
          resourceAllocationBaseDao.Update(resourceAllocationBase);
        }

        // トラヒック制御情報更新(削除してから作成する)
        TrafficShapingPolicy dao = this.Session.GetDao<TrafficShapingPolicy>();
        // Policies are replaced as a whole: all rows for the profile are deleted, then the model's
        // list is recreated. A policy dropped from the list therefore disappears, and an empty
        // list leaves none.
        dao.DeleteByTarget(model.Identifier);
        foreach (ZenvoNor.Model.TrafficShapingPolicy trafficModel in model.TrafficShapingPolicies)
        {
          trafficModel.TargetId = model.Identifier;
          dao.Create(trafficModel);
        }
      });
      
      // ネットワークプロファイルを更新します。  
      base.Update(model);
    }

    /// <summary>
    /// ネットワークプロファイルを削除します。  
    /// </summary>
    /// <param name="model">ネットワークプロファイルのモデル</param>
    public override void Delete(ZenvoNor.Model.NetworkProfile model)
    {
      // 引数チェック
      Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

      // Declared outside the lambda so the record read inside ModifyModel is still visible to the
      // check after it.
      ZenvoNor.Model.ResourceAllocationBase resourceAllocationBase = null;

      ModifyModel(() =>
      {
        // リソース割当のデフォルト情報削除
        ResourceAllocationBase resourceAllocationBaseDao = this.Session.GetDao<ResourceAllocationBase>();

        // A missing allocation record leaves the variable null and skips its deletion.
        resourceAllocationBase = resourceAllocationBaseDao.Read(model.ResourceAllocationBaseId);
        if (resourceAllocationBase != null)
        {
          resourceAllocationBaseDao.Delete(resourceAllocationBase);
        }

        // トラヒック制御情報削除
        TrafficShapingPolicy dao = this.Session.GetDao<TrafficShapingPolicy>();
        // Traffic policies are removed by the profile's Identifier whether or not an allocation
        // record was found.
        dao.DeleteByTarget(model.Identifier);

      });

      // ネットワークプロファイルを削除します。  
      // リソース割当のデフォルト情報が存在しなかった場合のみ、ここで削除する
      if (resourceAllocationBase == null)
      {
        base.Delete(model);
      }

    }

    /// <summary>
    /// 指定した識別子が持つネットワークプロファイルを取得します。  
    /// </summary>
    /// <param name="ElementId">識別子</param>
    /// <returns>取得したプロファイルモデル</returns>
    public override ZenvoNor.Model.NetworkProfile Read(Guid ElementId)
    {
      // Overrides the base read to use the adapter's ReadProfile query.
      return ReadModel(() =>
      {
        // テーブルアダプタから取得したネットワークプロファイルモデルを返す
        return ((TBL_NetworkProfileTableAdapter)this.TableAdapter).ReadProfile(ElementId);
      });
    }

    /// <summary>
    /// ネットワークプロファイルを列挙します。  
    /// </summary>
    /// <returns>ネットワークプロファイルモデルのシーケンス</returns>
    public override IEnumerable<ZenvoNor.Model.NetworkProfile> Enumerate()
    {
      // Overrides the base enumeration with the adapter's EnumerateProfile query.
      return EnumerateModel(() =>
      {
        // テーブルアダプタからネットワークプロファイルを取得し
        // リストで、ネットワークプロファイルモデルを返す
        return ((TBL_NetworkProfileTableAdapter)this.TableAdapter).EnumerateProfile();
      });
    }

    /// <summary>
    /// 指定したコンピュータシステムプロファイルが持つネットワークプロファイルを列挙します。  
    /// </summary>
    /// <param name="model">コンピュータシステムプロファイルのモデル</param>
    /// <returns>ネットワークプロファイルモデルのシーケンス</returns>
    public IEnumerable<ZenvoNor.Model.NetworkProfile> Enumerate(ZenvoNor.Model.ComputerSystemProfile model)
    {
      return EnumerateModel(() =>
      {
        // 引数チェック
        Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

        // テーブルアダプタからネットワークプロファイルを取得する。
        return ((TBL_NetworkProfileTableAdapter)this.TableAdapter).Enumerate(model);
      });
    }

    /// <summary>
    /// ルータからネットワークプロファイルモデルを取得する
    /// </summary>
    /// <param name="model">ルータ定義</param>
    /// <returns>ネットワークプロファイルモデルのシーケンス</returns>
    public IEnumerable<ZenvoNor.Model.NetworkProfile> Enumerate(ZenvoNor.Model.RouterDefinition model)
    {
      return EnumerateModel(() =>
      {
        // 引数チェック
        Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

        // テーブルアダプタからネットワークプロファイルを取得する。
        return ((TBL_NetworkProfileTableAdapter)this.TableAdapter).Enumerate(model);
      });
    }

    /// <summary>
    /// リソース割当のデフォルト情報からネットワークプロファイルモデルを取得する
    /// </summary>
    /// <param name="model">リソース割当のデフォルト情報モデル</param>
    /// <returns>ネットワークプロファイルモデルのシーケンス</returns>
    internal IEnumerable<ZenvoNor.Model.NetworkProfile> Enumerate(ZenvoNor.Model.ResourceAllocationBase model)
    {
      // Internal, so only code in the same assembly can look up profiles by their allocation
      // record.
      return EnumerateModel(() =>
      {
        // 引数チェック
        Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

        // テーブルアダプタからネットワークプロファイルを取得する。
        return ((TBL_NetworkProfileTableAdapter)this.TableAdapter).Enumerate(model);
      });
    }

    /// <summary>
    /// 親ID、リソース割当のデフォルト情報から、ネットワークプロファイルを読み込む
    /// </summary>
    /// <param name="parentId">親ID</param>
    /// <param name="type">リソース割当のデフォルト情報種別</param>
    /// <param name="addr">アドレスまたはプレフィックス</param>
    /// <returns>ネットワークプロファイルモデル</returns>
    public ZenvoNor.Model.NetworkProfile Read(Guid parentId, ResourceType type, string addr)
    {
      return ReadModel(() =>
      {
        // Finds a profile by parent id, resource type and address or prefix string, all passed to
        // ReadProfile unchanged.
        return ((TBL_NetworkProfileTableAdapter)this.TableAdapter).ReadProfile(parentId, type, addr);
      });
    }

    /// <summary>
    /// 親ID、リソース割当のデフォルト情報から、ネットワークプロファイルを読み込む
    /// </summary>
    /// <param name="parentId">親ID</param>
    /// <param name="type">リソース割当のデフォルト情報種別</param>
    /// <param name="indexId">IndexId</param>
    /// <returns>ネットワークプロファイルモデルのシーケンス</returns>
    public IEnumerable<ZenvoNor.Model.NetworkProfile> Enumerate(Guid parentId, ResourceType type, int indexId)
    {
      return EnumerateModel(() =>
      {
        // Uses the same parent and type key as the read above, with an integer index in place of
        // the address, and may return several profiles.
        return ((TBL_NetworkProfileTableAdapter)this.TableAdapter).Enumerate(parentId, type, indexId);
      });
    }
  }
}
