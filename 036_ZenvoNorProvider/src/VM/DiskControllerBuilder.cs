/*
 * Maps disk controllers and the disk volumes beneath them to stored configuration, filling in the
 * StructureBuilderBase hooks with Parts as the upper element. Entity hooks call the DiskController
 * DAO, and UpdateEntity never changes a stored controller, so an update only reaches its volumes.
 * ReadStructure rebuilds a controller with its volumes and copies per-relation LUN, weight, limit
 * and reservation onto each volume. The create and update paths set the volumes' DiskControllerId
 * before handing them to the disk volume builder. IsSame and IsTarget provide a separate identity
 * test and a test for controllers outside a disk array.
 */
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;
using System;

namespace ZenvoNor.Provider.VM
{
    using DiskController = ZenvoNor.Model.DiskController;
    using Parts = ZenvoNor.Model.Parts;
    using DiskVolume = ZenvoNor.Model.DiskVolume;
    using DiskVolumeRelation = ZenvoNor.Model.DiskVolumeRelation;
    /// <summary>
    /// DiskControllerStructureの集合を操作する構造ビルダです
    /// </summary>
    internal sealed class DiskControllerBuilder : StructureBuilderBase<DiskController, DiskControllerStructure, Parts>
    {
        /// <summary>
        /// リソースモデルDiskControllerを作成します
        /// </summary>
        /// <param name="model">DiskController</param>
        protected override sealed void CreateEntity(DiskController model)
        {
            Cmdb.Dao.DiskController.Create(model);
        }
        /// <summary>
        /// DiskControllerモデルを削除します
        /// </summary>
        /// <param name="model">DiskController</param>
        protected override sealed void DeleteEntity(DiskController model)
        {
            Cmdb.Dao.DiskController.Delete(model);
        }
        /// <summary>
        /// DiskControllerモデルを更新します
        /// </summary>
        /// <param name="target">DiskController</param>
        /// <param name="update">DiskController</param>
        protected override sealed bool UpdateEntity(DiskController target, DiskController update)
        {
            // A stored controller is never modified; returning false reports that no change was
            // written.
            return false;
        }
        /// <summary>
        /// 指定モデルの存在を調べます
        /// </summary>
        /// <param name="model">DiskController</param>
        protected override sealed bool ExistsEntity(DiskController model)
        {
            return Cmdb.Dao.DiskController.Read(model.Identifier) != null;
        }
        /// <summary>
        /// 現在の構成をDiskControllerStructureオブジェクトにして返します
        /// </summary>
        /// <param name="model">DiskController</param>
        public override sealed DiskControllerStructure ReadStructure(DiskController model)
        {
            if (model == null) { return null; }
            DiskControllerStructure ret = new DiskControllerStructure(model);
            DiskVolumeStructure dvs;
            DiskVolumeRelation dvr;
            // Volumes come from the DAO enumeration for this controller, and any volume whose
            // structure reads as null is left out of the collection.
            foreach (DiskVolume volume in Cmdb.Dao.DiskVolume.Enumerate(model))
            {
                dvs = Cmdb.Builder.DiskVolume.ReadStructure(volume);
                if (dvs != null)
                {
                    // The relation between this volume and this controller holds the
                    // per-attachment settings. Without a relation, the volume keeps the values its
                    // own structure already had.
                    dvr = Cmdb.Dao.DiskVolumeRelation.Read(volume.Identifier, model.Identifier);
                    if (dvr != null)
                    {
                    dvs.Lun = dvr.Lun;
                    dvs.Weight = dvr.Weight;
                    dvs.Limit = dvr.Limit;
                    dvs.Reservation = dvr.Reservation;
                    }
                    ret.DiskVolumeCollection.Add(dvs);
                }
            }
            return ret;
        }
        /// <summary>
        /// 指定モデルに対し、与えられた上位の部品との関連を結びます
        /// </summary>
        /// <param name="target">resource DiskControllerStructureモデル</param>
        /// <param name="upper">指定する部品</param>
        protected override sealed void ConnectToUpper(DiskControllerStructure target, Parts upper)
        {
            Cmdb.Dao.Connect(target.Model, upper);
        }
        /// <summary>
        /// 指定モデルに対し、与えられた上位の部品との関連を削除します
        /// </summary>
        /// <param name="target">resource DiskControllerStructureモデル</param>
        /// <param name="upper">指定する部品</param>
        protected override sealed void DisconnectFromUpper(DiskControllerStructure target, Parts upper)
        {
            Cmdb.Dao.Disconnect(target.Model, upper);
        }
        /// <summary>
        /// スキャナによる構成を作成時のみ読み込みます
        /// </summary>
        /// <param name="create">resource DiskControllerStructureモデル</param>
        protected override sealed void ScanCreateLowerStructures(DiskControllerStructure create)
        {
            Cmdb.Builder.DiskVolume.ScanCreateStructures(create.DiskVolumeCollection);
        }
        /// <summary>
        /// スキャナによる構成を作成更新時のみ読み込みます
        /// </summary>
        /// <param name="target">target DiskControllerStructureモデル</param>
        /// <param name="update">update DiskControllerStructureモデル</param>
        protected override sealed void ScanUpdateLowerStructures(DiskControllerStructure target, DiskControllerStructure update)
        {
            Cmdb.Builder.DiskVolume.ScanUpdateStructures(target.DiskVolumeCollection, update.DiskVolumeCollection, target.Model);
        }
        /// <summary>
        /// 下位の構成　以下に依存する構成を作成します
        /// </summary>
        /// <param name="create">DiskControllerStructureモデル</param>
        /// <param name="upper">Partsモデル</param>
        protected override sealed void CreateLowerStructures(DiskControllerStructure create, Parts upper)
        {
            // The delegate passed to Cmdb.Request sets each new volume's DiskControllerId to
            // create.ElementId and returns false; the volumes are then created with the controller
            // model as their parent.
            Cmdb.Request(Guid.Empty, create.Model, delegate {
                foreach (DiskVolumeStructure dvs in create.DiskVolumeCollection)
                {
                    dvs.Model.DiskControllerId = create.ElementId;
                }
                return false;
            });
            Cmdb.Builder.DiskVolume.CreateStructures(create.DiskVolumeCollection, create.Model);
        }
        /// <summary>
        /// 下位の構成　以下に依存する構成を削除します
        /// </summary>
        protected override sealed void DeleteLowerStructures(DiskControllerStructure target)
        {
            // null is passed as the second argument, as in the other builders' delete paths.
            Cmdb.Builder.DiskVolume.DeleteStructures(target.DiskVolumeCollection, null);
        }
        /// <summary>
        /// 下位の構成 以下に依存する構成を更新します
        /// </summary>
        /// <param name="target">DiskControllerモデル</param>
        /// <param name="update">DiskControllerモデル</param>
        /// <param name="upper">Partsモデル</param>
        protected override sealed void UpdateLowerStructures(DiskControllerStructure target, DiskControllerStructure update, Parts upper)
        {
            foreach (DiskVolumeStructure dvs in update.DiskVolumeCollection)
            {
                // Update volumes are pointed at the existing controller's identifier so that
                // volumes created or updated below reference target.
                dvs.Model.DiskControllerId = target.Model.Identifier;
            }
            //下位の構成を更新する
            //下位の構成を削除した場合updateの内容により再作成され、コネクタの有無でランクリンクがされたり削除される為
            Cmdb.Builder.DiskVolume.UpdateStructures(target.DiskVolumeCollection, update.DiskVolumeCollection, target.Model,true);
        }
        /// <summary>
        /// 更新で用いられる等価性を判定します。
        /// このメソッドをオーバーライドしていない場合、Equalsメソッドを用いるが、
        /// ビルダごとに更新の等価性の判定基準が異なる場合はオーバループさせる必要がある
        /// </summary>
        public override sealed bool IsSameForUpdate(DiskControllerStructure s1, DiskControllerStructure s2)
        {
            if (s1 == null)
            {
                throw new System.ArgumentNullException("s1");
            }
            if (s2 == null)
            {
                throw new System.ArgumentNullException("s2");
            }
            // Once both arguments are non-null, any two controllers count as the same for update,
            // whatever their fields.
            return true;
        }
        /// <summary>
        /// DiskControllerStructureの等価性を判定する
        /// </summary>
        /// <param name="s1">比較対象の構成</param>
        /// <param name="s2">比較対象の構成</param>
        public bool IsSame(DiskControllerStructure s1, DiskControllerStructure s2)
        {
            // Controllers of different types are never the same.
            if (s1.Model.Type != s2.Model.Type) 
            {
                return false;
            }
            if (s1.Model.Type == ControllerType.LocalDisk)
            {
                // Local disk controllers are matched by name, and a name that IsEmpty rejects on
                // either side never matches, so two unnamed local controllers are treated as
                // distinct.
                if (IsEmpty(s1.Model.Name) || IsEmpty(s2.Model.Name))
                {
                    return false;
                }
                return s1.Model.Name == s2.Model.Name;
            }
            // Other controller types match on controller number plus bus number: number 0 on bus 1
            // matches 0 on bus 1 but not 1 on bus 1.
            return s1.Model.Number == s2.Model.Number && s1.Model.BusNumber == s2.Model.BusNumber;
        }
        /// <summary>
        /// ディスクアレイに属さないDiskControllerかどうかを判定します
        /// </summary>
        /// <param name="dc">判定するDiskController</param>
        public bool IsTarget(DiskController dc)
        {
            // A DiskArrayId of Guid.Empty marks a controller that does not belong to any disk
            // array.
            return dc.DiskArrayId== Guid.Empty;
        }
    }
}
