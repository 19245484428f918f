/*
 * Stores hardware parts through Cmdb.Dao.Parts, links them to PartsGroup parents, and handles
 * child structures that depend on the part type: a disk controller for HBAs and traffic-shaping
 * policies for ports. ReadStructure also records in the instance set duplicateHbas each HBA whose
 * Address is shared with another HBA. IsDeletable, IsSameHba and IsSameForUpdate consult that set,
 * so an HBA counts as a duplicate only after ReadStructure has run for it on this builder.
 * Matching tries Uuid first when both sides have one, then Address ignoring case, then Location
 * for ports or the disk controller for HBAs, and finally Name. Managed state is kept as
 * ManagedStatus plus flag bits in ManagedSubStatus: these are set during scans and reduced during
 * cleanup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM
{
    /// <summary>
    /// ハードウェア資源の作成、更新、削除の動作を定義します。
    /// </summary>
    internal sealed class PartsBuilder
        : StructureBuilderBase<Parts, PartsStructure, PartsGroup>
    {
        /// <summary>
        /// IsManaged needs both of these bits. SetManaged sets both, and SetUnmanaged clears both.
        /// </summary>
        private const ManagedSubStatus managedByVM
            = ManagedSubStatus.SoftwareSetting | ManagedSubStatus.ManagementCoverageCreated;
        /// <summary>
        /// The Location value that IsPrimary and MakePrimary treat as primary. IsPrimary also
        /// accepts "primary" in any letter case.
        /// </summary>
        private const string primaryLocation = "1";

        // 不正な Address を持っている HBA
        private System.Collections.Generic.HashSet<Guid> duplicateHbas = new HashSet<Guid>();

        /// <summary>
        /// ハードウェア資源の登録を行います。
        /// </summary>
        /// <remarks>
        /// 作成処理では、ハードウェア資源と親である、ハードウェアグループとの
        /// 関連を作成しません。
        /// </remarks>
        /// <param name="model">ハードウェア資源を表現するモデルの参照。</param>
        protected sealed override void CreateEntity(Parts model)
        {
            Cmdb.Dao.Parts.Create(model);
        }

        /// <summary>
        /// ハードウェア資源の削除を行います。
        /// </summary>
        /// <param name="model">ハードウェア資源を表現するモデルの参照。</param>
        protected sealed override void DeleteEntity(Parts model)
        {
            Cmdb.Dao.Parts.Delete(model);
        }

        /// <summary>
        /// ハードウェア資源の更新を行います。
        /// </summary>
        /// <param name="target">更新する対象のハードウェア資源の参照。</param>
        /// <param name="update">プロパティ更新情報を持つハードウェア資源の参照。</param>
        /// <returns>処理中にハードウェアのプロパティに変化があったときは true、
        /// なかったときは false。</returns>
        protected sealed override bool UpdateEntity(Parts target, Parts update)
        {
            // ハードウェア資源を再取得
            Parts res = Cmdb.Dao.Parts.Read(target.Identifier);
            // If the part is no longer stored, nothing is written and false is returned.
            if (res == null)
                return false;

            bool changed = false;

            // Each property below follows the same rule: overwrite only while the stored value
            // still equals target's, so a change made elsewhere since target was read is kept.
            if (this.IsSameExtendedParameters(res, target))
                changed = this.RefreshExtendedParameters(res, update);

            if (res.Name == target.Name
                && !IsEmpty(update.Name) && res.Name != update.Name)
            {
                res.Name = update.Name;
                changed = true;
            }

            if (res.Product == target.Product
                && !IsEmpty(update.Product) && res.Product != update.Product)
            {
                res.Product = update.Product;
                changed = true;
            }

            if (res.ShareValue == target.ShareValue
                && !IsEmpty(update.ShareValue) && res.ShareValue != update.ShareValue)
            {
                res.ShareValue = update.ShareValue;
                changed = true;
            }

            // Spec and Quantity take only positive values from update. A zero or negative value
            // never overwrites the stored one, for example stored 4 with update 0 stays 4.
            if (res.Spec == target.Spec
                && res.Spec != update.Spec && update.Spec > 0)
            {
                res.Spec = update.Spec;
                changed = true;
            }

            if (res.Quantity == target.Quantity
                && res.Quantity != update.Quantity && update.Quantity > 0)
            {
                res.Quantity = update.Quantity;
                changed = true;
            }


            // Limit, Reservation は値域の下限は 0 だが、環境によって初期値が 0 のものと、-1 のものがあるため、
            // 0 以上(>= 0)の値であれば、更新するようにしている。
            if (res.Limit == target.Limit
                && res.Limit != update.Limit && update.Limit >= 0)
            {
                res.Limit = update.Limit;
                changed = true;
            }

            if (res.Reservation == target.Reservation
                && res.Reservation != update.Reservation && update.Reservation >= 0)
            {
                res.Reservation = update.Reservation;
                changed = true;
            }

            if (res.Address == target.Address
                && !IsEmpty(update.Address) && res.Address != update.Address)
            {
                res.Address = update.Address;
                changed = true;
            }

            if (res.ExpandedAddress == target.ExpandedAddress
                && !IsEmpty(update.ExpandedAddress) && res.ExpandedAddress != update.ExpandedAddress)
            {
                res.ExpandedAddress = update.ExpandedAddress;
                changed = true;
            }

            if (res.Location == target.Location
                && !IsEmpty(update.Location) && res.Location != update.Location)
            {
                res.Location = update.Location;
                changed = true;
            }

            // ConnectedDevice is compared with != and a null in update is skipped, so the relation
            // is never cleared here.
            if (res.ConnectedDevice == target.ConnectedDevice
                && update.ConnectedDevice != null && res.ConnectedDevice != update.ConnectedDevice)
            {
                res.ConnectedDevice = update.ConnectedDevice;
                changed = true;
            }
            // Disabled has no emptiness check, so any difference from update is written.
            if (res.Disabled == target.Disabled
                && res.Disabled != update.Disabled)
            {
                res.Disabled = update.Disabled;
                changed = true;
            }
            // この処理より前に、変更を反映させてください。
             if (!IsManaged(res))
            {
                // A part that is not yet fully managed is marked managed and stored even when no
                // property changed, so true is returned in that case.
                SetManaged(res);
                changed = true;
            }
            if (changed)
                Cmdb.Dao.Parts.Update(res);

            return changed;
        }

        /// <summary>
        /// ハードウェア資源の存在確認を行います。
        /// </summary>
        /// <param name="model">ハードウェア資源を表現するモデルの参照。</param>
        /// <returns>対象となる資源が存在する場合は true、存在しない場合は false。</returns>
        protected sealed override bool ExistsEntity(Parts model)
        {
            return Cmdb.Dao.Parts.Read(model.Identifier) != null;
        }

        /// <summary>
        /// ハードウェア資源に関連した下位オブジェクトを再帰的に取得します。
        /// </summary>
        /// <param name="model">ハードウェア資源を表現するモデルの参照。</param>
        /// <returns>ハードウェア資源に関連する下位オブジェクトを表現する
        /// 構造ベースの参照。</returns>
        public sealed override PartsStructure ReadStructure(Parts model)
        {
            if (model == null)
                return null;

            PartsStructure res = new PartsStructure(model);

            // For an HBA, the first disk controller that the disk-controller builder accepts
            // through IsTarget becomes the structure's DiskController. Later controllers are not
            // read.
            if (model.Type == PartsType.Hba)
            {
                // ディスクコントローラ
                foreach (DiskController disk in Cmdb.Dao.DiskController.Enumerate(model))
                {
                        if (Cmdb.Builder.DiskController.IsTarget(disk))
                        {
                            res.DiskController = Cmdb.Builder.DiskController.ReadStructure(disk);
                            break;
                        }
                }


                // Parts found by the same Address are checked. The part itself and non-HBA parts
                // are skipped, and the first other HBA marks this one as a duplicate. Nothing
                // shown removes entries, so a mark lasts as long as this builder instance.
                if (!IsEmpty(model.Address))
                {
                    foreach (Parts p in Cmdb.Dao.Parts.Find(model.Address))
                    {
                        if (p.Identifier == model.Identifier)
                            continue;
                        if (p.Type != PartsType.Hba)
                            continue;

                        // Address の値が重複していたらフラグを立てる。
                        duplicateHbas.Add(model.Identifier);
                        break;
                    }
                }
            }
                     
            // Partstype がPortならTrafficShapingPolicyの検索、取り込みを実行する
            else if (model.Type == PartsType.Port)
            {
                // Each policy of a port is read as a structure, and null results are left out.
                foreach (TrafficShapingPolicy tra in Cmdb.Dao.TrafficShapingPolicy.Enumerate(model))
                {
                    TrafficShapingPolicyStructure traffic 
                        = Cmdb.Builder.PartsTrafficShapingPolicy.ReadStructure(tra);
                    if (traffic != null)
                        res.TrafficShapingPolicyCollection.Add(traffic);
                }
            }
            return res;
        }

        /// <summary>
        /// ハードウェア資源と親の間の関連を作成、または再編成します。
        /// </summary>
        /// <param name="target">ハードウェア資源を表現する集約の参照。</param>
        /// <param name="upper">ハードウェアグループを表現するモデルの参照。</param>
        protected sealed override void ConnectToUpper(
            PartsStructure target, PartsGroup upper)
        {
            // A new or inherited part only needs the link to upper to be created.
            if (target.CreateFlag)
            {
                // 資源の作成や、継承を元にした操作の場合。
                Cmdb.Dao.Connect(target.Model, upper);
                return;
            }

            // For an existing part, each link to a group other than upper is removed and logged.
            // The link to upper is created only when it is not there already, so repeating the
            // call adds no second link.
            bool existNewReferent = false;

            // 強制更新やであわネットの再起動による再構成時には、関連している
            // 資源を解除せずに、上位レイヤを再構築している可能性が高いので、
            // 現在関連している資源を取り出す。
            foreach (PartsGroup g in Cmdb.Dao.PartsGroup.Enumerate(target.Model))
            {
                if (g.Identifier == upper.Identifier)
                    existNewReferent = true;
                else
                {
                    Cmdb.Dao.Disconnect(target.Model, g);
                    Logger.Cmdb.Trace(Resource.Cmdb_Disconnected, target.Model, g);
                }
            }

            // 古い資源がなかったとき
            if (!existNewReferent)
                Cmdb.Dao.Connect(target.Model, upper);
        }

        /// <summary>
        /// ハードウェア資源と親の間の関連を解除します。
        /// </summary>
        /// <param name="target">ハードウェア資源を表現する集約の参照。</param>
        /// <param name="upper">ハードウェアグループを表現するモデルの参照。</param>
        protected sealed override void DisconnectFromUpper(
            PartsStructure target, PartsGroup upper)
        {
            Cmdb.Dao.Disconnect(target.Model, upper);
        }

        /// <summary>
        /// ハードウェア資源に対する下位オブジェクトを予備登録します。
        /// </summary>
        /// <param name="create">ハードウェア資源を表現する集約の参照。</param>
        protected sealed override void ScanCreateLowerStructures(PartsStructure create)
        {
            // Scan-create marks the part as managed before its children are pre-registered.
            this.SetManaged(create.Model);

            if (create.Model.Type == PartsType.Hba)
            {
                Cmdb.Builder.DiskController.ScanCreateStructure(create.DiskController);
            }
            else if (create.Model.Type == PartsType.Port)
            {
                // A port's Address is upper-cased before its policies are pre-registered, so the
                // stored form is the normalised one.
                this.ToUpperCaseAddress(create.Model);

                Cmdb.Builder.PartsTrafficShapingPolicy.ScanCreateStructures(
                    create.TrafficShapingPolicyCollection);
            }

        }

        /// <summary>
        /// ハードウェア資源に対する下位オブジェクトを予備更新します。
        /// </summary>
        /// <param name="target">更新対象を表現する集約の参照。</param>
        /// <param name="update">更新情報を持つ集約の参照。</param>
        protected sealed override void ScanUpdateLowerStructures(
            PartsStructure target, PartsStructure update)
        {
            // The update model is marked as managed, so the state is carried into the later
            // update.
            this.SetManaged(update.Model);

            // The disk controller is handled only when both sides are HBAs. The port branch checks
            // only update's type, so a part that changes to a port still gets its Address
            // upper-cased and its policies scanned.
            if (target.Model.Type == PartsType.Hba && update.Model.Type == PartsType.Hba)
            {
                Cmdb.Builder.DiskController.ScanUpdateStructures(
                    target.DiskController, update.DiskController, target.Model);
            }
            else if (update.Model.Type == PartsType.Port)
            {
                this.ToUpperCaseAddress(update.Model);

                Cmdb.Builder.PartsTrafficShapingPolicy.ScanUpdateStructures(
                    target.TrafficShapingPolicyCollection,
                    update.TrafficShapingPolicyCollection,
                    target.Model);
            }
        }


        protected sealed override void CreateLowerStructures(
            PartsStructure create, PartsGroup upper)
        {
            if (create.Model.Type == PartsType.Hba)
            {
 
                // The disk controller is created under the new part's model.
                Cmdb.Builder.DiskController.CreateStructure(create.DiskController, create.Model);
            }
            else if (create.Model.Type == PartsType.Port)
            {
                Cmdb.Builder.PartsTrafficShapingPolicy.CreateStructures(
                    create.TrafficShapingPolicyCollection, create.Model);
            }

        }

        protected sealed override void DeleteLowerStructures(PartsStructure target)
        {
            if (target.Model.Type == PartsType.Hba)
            {
                // Children are deleted with a null owner, whereas CleanupNotDeletable passes the
                // part model.
                Cmdb.Builder.DiskController.DeleteStructure(target.DiskController, null);

            }
            else if (target.Model.Type == PartsType.Port)
            {
                Cmdb.Builder.PartsTrafficShapingPolicy.DeleteStructures(
                    target.TrafficShapingPolicyCollection, null);
            }

        }

        protected sealed override void UpdateLowerStructures(
            PartsStructure target, PartsStructure update, PartsGroup upper)
        {
            // Unlike the scan step, both target and update must be ports for the policy update to
            // run. If the type differs on the two sides, neither branch runs.
            if (target.Model.Type == PartsType.Hba && update.Model.Type == PartsType.Hba)
            {
                Cmdb.Builder.DiskController.UpdateStructures(
                    target.DiskController, update.DiskController, target.Model, true);
            }
            else if (target.Model.Type == PartsType.Port && update.Model.Type == PartsType.Port)
            {
                Cmdb.Builder.PartsTrafficShapingPolicy.UpdateStructures(
                    target.TrafficShapingPolicyCollection,
                    update.TrafficShapingPolicyCollection,
                    target.Model, true);

            }
        }
        /// <summary>
        /// 指定したハードウェア資源について、利用中状態であることを示すメタデータを初期化し、
        /// そのリソースの削除に関する後始末を行います。
        /// </summary>
        /// <param name="target">対象となるハードウェア資源の構造。</param>
        /// <seealso cref="IStructure.CleanupInUse"/>
        public sealed override void CleanupNotDeletable(PartsStructure target)
        {
            if (target == null)
                return;

            // For an HBA, the disk controller is removed and the name is reset to "WWN". If the
            // part still belongs to a group, only the SoftwareSetting bit is cleared. Otherwise
            // Location is cleared and the part is marked unmanaged with DeleteMark. In both cases
            // the part is then stored.
            if (target.Model.Type == PartsType.Hba)
            {
                Cmdb.Builder.DiskController.DeleteStructure(
                    target.DiskController, target.Model);

                target.Model.Name = "WWN";

                if (this.IsRelatedToPartsGroup(target.Model))
                    this.ClearOwner(target.Model);
                else
                {
                    target.Model.Location = null;
                    this.SetUnmanaged(target.Model);
                }

                Cmdb.Dao.Parts.Update(target.Model);
            }
            else if (target.Model.Type == PartsType.Port)
            {
                // For a port, only its policies are removed and the part itself is not stored
                // again. Other types are left untouched.
                Cmdb.Builder.PartsTrafficShapingPolicy.DeleteStructures(
                    target.TrafficShapingPolicyCollection, target.Model);

            }
        }

        protected sealed override bool IsDeletable(Parts target)
        {
            // An HBA with no Address, or one marked as a duplicate, can be deleted outright.
            // Otherwise any enumerated disk controller that fails IsTarget blocks the deletion.
            if (target.Type == PartsType.Hba)
            {
                if (IsEmpty(target.Address))
                    return true;
                if (duplicateHbas.Contains(target.Identifier))
                    return true;

                foreach (DiskController o in Cmdb.Dao.DiskController.Enumerate(target))
                {
                    if (!Cmdb.Builder.DiskController.IsTarget(o))
                        return false;
                }
            }

            // A part that has passed the checks above, including every non-HBA part, can be
            // deleted only when no PartsGroup is related to it.
            return !this.IsRelatedToPartsGroup(target);
        }

        private bool IsRelatedToPartsGroup(Parts parts)
        {
            return this.HasElements(Cmdb.Dao.PartsGroup.Enumerate(parts));
        }

        /// <summary>
        /// 現在登録されているハードウェアの集約ベースを取得します。
        /// 列挙が完了するまで処理は戻りません。
        /// </summary>
        protected sealed override IEnumerable<Parts> EnumerateExisting()
        {
            // Only HBA parts are listed as existing entries.
            return Cmdb.Dao.Parts.Enumerate(PartsType.Hba);
        }

        /// <summary>
        /// ハードウェアの登録前処理のときに、同一のものであると判断するかを確認します。
        /// </summary>
        /// <exception cref="ArgumentNullException">指定した引数が null。</exception>
        public sealed override bool IsSameForCreate(Parts m, PartsStructure s)
        {
            if (m == null)
                throw new ArgumentNullException("m");
            if (s == null)
                throw new ArgumentNullException("s");

            // Creation-time matching is HBA-only, so parts of other types never match here.
            return this.IsSameHba(m, s.Model);
        }

        /// <summary>
        /// ハードウェアの登録前処理のときに、２つの集約が同一のものであると判断するかを確認します。
        /// </summary>
        /// <exception cref="ArgumentNullException">指定した引数が null。</exception>
        public sealed override bool IsSameForCreate(PartsStructure s1, PartsStructure s2)
        {
            if (s1 == null)
                throw new ArgumentNullException("s1");
            if (s2 == null)
                throw new ArgumentNullException("s2");

            return this.IsSameHba(s1.Model, s2.Model);
        }

        private bool IsSameHba(Parts m1, Parts m2)
        {
            // Both parts must be real, non-duplicate HBAs with non-empty addresses, and the
            // addresses are compared after ToUpper. Example: "aa:bb" and "AA:BB" match.
            return m1.Type == PartsType.Hba && m2.Type == PartsType.Hba
                && !this.IsDummyHba(m1) && !this.IsDummyHba(m2)
                && !this.duplicateHbas.Contains(m1.Identifier)
                && !this.duplicateHbas.Contains(m2.Identifier)
                && !IsEmpty(m1.Address) && !IsEmpty(m2.Address)
                && m1.Address.ToUpper() == m2.Address.ToUpper();
        }

        /// <summary>
        /// ハードウェアスキャンのときに、対象となる 2 つの集約が同一のものであると判断するかを確認します。
        /// </summary>
        /// <param name="s1">集約ベースの参照。</param>
        /// <param name="s2">集約ベースの参照。</param>
        /// <returns>対象となる集約が一致すると思われるとき、true、そうでないとき、false。</returns>
        /// <exception cref="ArgumentNullException">指定した引数が null。</exception>
        public sealed override bool IsSameForUpdate(PartsStructure s1, PartsStructure s2)
        {
            if (s1 == null)
                throw new ArgumentNullException("s1");
            if (s2 == null)
                throw new ArgumentNullException("s2");

            if (s1.Model.Type != s2.Model.Type)
                return false;

            // Uuid decides outright, but only when both sides carry a non-empty one.
            if (s1.Model.Uuid != Guid.Empty && s2.Model.Uuid != Guid.Empty)
                return s1.Model.Uuid == s2.Model.Uuid;

            if (s1.Model.Type == PartsType.Port)
            {
                // Two ports with addresses are compared by Address ignoring case, and Location is
                // then not consulted.
                if (!IsEmpty(s1.Model.Address) && !IsEmpty(s2.Model.Address))
                    return s1.Model.Address.ToUpper() == s2.Model.Address.ToUpper();
                // Example: Locations "1" and "Primary" both count as primary and match. "2" and
                // "2" match by plain equality.
                if (!IsEmpty(s1.Model.Location) && !IsEmpty(s2.Model.Location))
                {
                    // 位置情報が一致していれば同一(不正な位置情報を "1" に置換している関係で、ここで処理する。)
                    if (IsPrimary(s1.Model) && IsPrimary(s2.Model))
                        return true;
                    else
                    return s1.Model.Location == s2.Model.Location;
                }
                // A port without a usable pair of addresses or locations never matches, and its
                // Name is not compared.
                return false;
            }
            else if (s1.Model.Type == PartsType.Hba)
            {
                if (IsDummyHba(s1.Model) || IsDummyHba(s2.Model))
                    return false;

                if (duplicateHbas.Contains(s1.ElementId)
                    || duplicateHbas.Contains(s2.ElementId))
                    return false;

                // If s1 has an Address, s2 must have the same one ignoring case. If only s2 has
                // one, the pair does not match.
                if (!IsEmpty(s1.Model.Address))
                    return !IsEmpty(s2.Model.Address)
                        && s1.Model.Address.ToUpper() == s2.Model.Address.ToUpper();
                if (!IsEmpty(s2.Model.Address))
                    return false;

                // アドレスでの照合は差し控える。
                if (s1.DiskController != null)
                    return s2.DiskController != null && Cmdb.Builder.DiskController.IsSame(s1.DiskController, s2.DiskController);
                else if (s2.DiskController != null)
                    return false;
            }
            // 不明資源
            if (IsEmpty(s1.Model.Name) || IsEmpty(s2.Model.Name))
                return false;

            // Other types, and HBAs without addresses or controllers, match by exact Name. An
            // empty Name on either side gives false.
            return s1.Model.Name == s2.Model.Name;
        }

        private bool IsOwnedByVM(Parts parts)
        {
            // Checks only the SoftwareSetting bit, not the ManagementCoverageCreated bit.
            return (parts.ManagedSubStatus & ManagedSubStatus.SoftwareSetting)
                == ManagedSubStatus.SoftwareSetting;
        }

        private bool IsManaged(Parts parts)
        {
            return parts.ManagedStatus == ManagedStatus.Managed
                && (parts.ManagedSubStatus & managedByVM) == managedByVM;
        }

        private void SetManaged(Parts parts)
        {
            parts.ManagedStatus = ManagedStatus.Managed;
            // Becoming managed clears DeleteMark and sets both managed bits.
            parts.ManagedSubStatus &= ~ManagedSubStatus.DeleteMark;
            parts.ManagedSubStatus |= managedByVM;
        }

        private void SetUnmanaged(Parts parts)
        {
            parts.ManagedStatus = ManagedStatus.Unmanaged;
            // Becoming unmanaged clears both managed bits and leaves DeleteMark set.
            parts.ManagedSubStatus &= ~(ManagedSubStatus.DeleteMark | managedByVM);
            parts.ManagedSubStatus |= ManagedSubStatus.DeleteMark;
        }

        private void ClearOwner(Parts parts)
        {
            parts.ManagedSubStatus &= ~ManagedSubStatus.SoftwareSetting;
        }

        public bool IsTargetHba(Parts parts)
        {
            // A part is a target HBA if SoftwareSetting is set or if it is a dummy. The Type is
            // not checked here.
            return this.IsOwnedByVM(parts) || IsDummyHba(parts);
        }

        /// <summary>
        /// ダミーの HBA かを確認します。
        /// </summary>
        private bool IsDummyHba(Parts parts)
        {
            // Only the presence of the "Dummy" key counts, not its value.
            return parts.ExtendedParameters.ContainsKey("Dummy");
        }

        /// <summary>
        /// Port 情報が primary("1" または "primary")かどうかを確認します。
        /// </summary>
        public bool IsPrimary(Parts parts)
        {
            if (IsEmpty(parts.Location))
                return false;
            // An empty Location is never primary, which also keeps ToLower from being called on
            // null.
            return parts.Location == primaryLocation || parts.Location.ToLower() == "primary";
        }

        public void MakePrimary(Parts parts)
        {
            if (parts == null)
                throw new ArgumentNullException("parts");

            parts.Location = primaryLocation;
        }

        private void ToUpperCaseAddress(Parts parts)
        {
            // A null or empty Address is left as it is.
            if (IsEmpty(parts.Address))
                return;

            parts.Address = parts.Address.ToUpper();
        }
    }
}
