/*
 * Creates, updates, deletes and reads backup-restore option detail records through a table adapter
 * obtained from the Transaction, treating target ID, software ID and scenario point together as a
 * unique key. Create and Update first look that key up with Read and throw ArgumentException on a
 * clash before handing the model to the base Element class. Read and the two bulk deletes run
 * their adapter calls inside the base ReadModel and ModifyModel wrappers.
 */
using System;
using ZenvoNor.ConfigurationManagement.Adapter.BackupRestoreOptionDetailTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
  /// <summary>
  /// バックアップ復旧対象オプション詳細CRUD
  /// </summary>
  public class BackupRestoreOptionDetail : Element<Model.BackupRestoreOptionDetail>
  {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="session">Transaction</param>
    internal BackupRestoreOptionDetail(Transaction session)
      :
      base(session)
    {
      // The adapter is taken from the session passed in; later methods cast TableAdapter back to
      // this concrete type to reach its key-based queries.
      this.TableAdapter = session.GetAdapter<TBL_BackupRestoreOptionDetailTableAdapter>();
    }

    /// <summary>
    /// バックアップ復旧対象オプション詳細を登録します。
    /// </summary>
    /// <param name="model">バックアップ復旧対象オプション詳細</param>
    public override void Create(Model.BackupRestoreOptionDetail model)
    {
      Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
      Utility.ThrowArgumentException(Utility.GetMethodName(), model.TargetId, "TargetId");
      Utility.ThrowArgumentException(Utility.GetMethodName(), model.SoftWareId, "SoftWareId");
      Utility.ThrowNullException(Utility.GetMethodName(), model.ScenarioPoint, "ScenarioPoint");

      // Uniqueness check: any existing row with the same three-part key blocks creation, so the
      // key never appears twice through this method.
      Model.BackupRestoreOptionDetail unique = Read(model.TargetId, model.SoftWareId, model.ScenarioPoint);
      if (unique != null)
      {
        throw new ArgumentException(Resource.IDM_EXCEPTIONNOTUNIQUE);
      }

      base.Create(model);
    }

    /// <summary>
    /// バックアップ復旧対象オプション詳細を更新します。
    /// </summary>
    /// <param name="model">バックアップ復旧対象オプション詳細</param>
    public override void Update(Model.BackupRestoreOptionDetail model)
    {
      Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
      Utility.ThrowArgumentException(Utility.GetMethodName(), model.TargetId, "TargetId");
      Utility.ThrowArgumentException(Utility.GetMethodName(), model.SoftWareId, "SoftWareId");
      Utility.ThrowNullException(Utility.GetMethodName(), model.ScenarioPoint, "ScenarioPoint");

      Model.BackupRestoreOptionDetail unique = Read(model.TargetId, model.SoftWareId, model.ScenarioPoint);
      // A matching row is allowed only when it is the record being updated. For example, editing
      // other fields of record A finds A itself and passes, while moving A onto record B's key
      // throws.
      if (unique != null && unique.Identifier != model.Identifier)
      {
        throw new ArgumentException(Resource.IDM_EXCEPTIONNOTUNIQUE);
      }

      base.Update(model);
    }

    /// <summary>
    /// バックアップ復旧対象オプション詳細を削除します。
    /// </summary>
    /// <param name="model">バックアップ復旧対象オプション詳細</param>
    public override void Delete(Model.BackupRestoreOptionDetail model)
    {
      Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

      ModifyModel(() =>
      {
        // 関連性なし

        return;
      });

      base.Delete(model);
    }

    /// <summary>
    /// ターゲットID、ソフトウェアID、シナリオポイントをキーにモデルを読み込みます。
    /// </summary>
    /// <param name="targetId">ターゲットID</param>
    /// <param name="softWareId">ソフトウェアID</param>
    /// <param name="scenarioPoint">シナリオポイント</param>
    /// <returns>バックアップ復旧対象オプション詳細</returns>
    public Model.BackupRestoreOptionDetail Read(Guid targetId, Guid softWareId , ScenarioPoint scenarioPoint)
    {
      Utility.ThrowArgumentException(Utility.GetMethodName(), targetId, "targetId");
      Utility.ThrowArgumentException(Utility.GetMethodName(), softWareId, "softWareId");
      Utility.ThrowNullException(Utility.GetMethodName(), scenarioPoint, "scenarioPoint");
      return this.ReadModel(() =>
      {
        // The cast reaches the adapter's key-based Read, and the three checked arguments are
        // passed to it unchanged.
        return ((TBL_BackupRestoreOptionDetailTableAdapter)this.TableAdapter).Read(targetId, softWareId, scenarioPoint);
      });
    }

    /// <summary>
    /// ターゲットIDに紐づくバックアップ復旧対象オプション詳細を削除する
    /// </summary>
    /// <param name="targetId">ターゲットID</param>
    public void DeleteByTargetId(Guid targetId)
    {
      Utility.ThrowArgumentException(Utility.GetMethodName(), targetId, "targetId");
      // Removes every detail row tied to the target in a single adapter call instead of reading
      // models and deleting them one at a time through Delete.
      ModifyModel(() =>
      {
        ((TBL_BackupRestoreOptionDetailTableAdapter)this.TableAdapter).DeleteByTargetId(targetId);
        return;
      });
    }

    /// <summary>
    /// ソフトウェアIDに紐づくバックアップ復旧対象オプション詳細を削除する
    /// </summary>
    /// <param name="softWareId">ソフトウェアID</param>
    public void DeleteBySoftWareId(Guid softWareId)
    {
      Utility.ThrowArgumentException(Utility.GetMethodName(), softWareId, "softWareId");
      // Same bulk pattern as DeleteByTargetId, keyed on software ID instead.
      ModifyModel(() =>
      {
        ((TBL_BackupRestoreOptionDetailTableAdapter)this.TableAdapter).DeleteBySoftWareId(softWareId);
        return;
      });
    }
  }
}
