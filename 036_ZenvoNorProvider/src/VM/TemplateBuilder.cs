/*
 * Keeps template scenarios in the configuration database in step with the templates found under
 * managers. It maintains the Scenario rows, their manager links, scenario images, machine profiles
 * and custom profiles. The public Create, Update and Delete split on IsNormalTemplate: only rows
 * with the Template flag and no Scenario bits go through the base structure workflow (CreateWork,
 * ReserveWork, UpdateWork, DeleteWork), which calls back into the protected overrides here, and
 * other rows are written through the DAO directly. The complementScenarioImage field is shared
 * state between the first Create overload and CreateScenarioImage. RecoverFromLostOrDeletePending
 * walks a manager tree and replaces an in-use template that is lost or delete-pending with a found
 * template of the same managed name.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM
{
    internal sealed class TemplateBuilder
        : StructureBuilderBase<Scenario, TemplateStructure, Manager>
    {
        /// <summary>
        /// When false, CreateScenarioImage returns false without writing anything. Only the first
        /// Create overload clears it, and only for the duration of its CreateWork call.
        /// </summary>
        private bool complementScenarioImage = true;

        /// <summary>
        /// Read from Cmdb.Builder on every access, so deletion is reported as disabled exactly
        /// while a partial update is running.
        /// </summary>
        protected override bool DisableDelete
        {
            get { return Cmdb.Builder.IsPartialUpdate; }
        }

        /// <summary>
        /// The try/finally restores complementScenarioImage even if CreateWork or a DAO call
        /// throws, so later structure creation builds scenario images again.
        /// </summary>
        public void Create(Scenario create, CustomProfile customProfile, Manager manager)
        {
            try
            {
                // 対象となる管理単位への所属関係を建造物として作成する。
                complementScenarioImage = false;
                CreateWork(new TemplateStructure(create), manager);

                // A null profile ends the call after the template itself is stored; the finally
                // block still runs.
                if (customProfile == null)
                    return;

                Cmdb.Dao.CustomProfile.Create(customProfile);
                Logger.Cmdb.Trace(Resource.Cmdb_Created, customProfile);

                Cmdb.Dao.Connect(customProfile, create);
                Logger.Cmdb.Trace(Resource.Cmdb_Connected, customProfile, create);
            }
            finally
            {
                complementScenarioImage = true;
            }
        }

        /// <summary>
        /// Creates the template straight from a master VM, bypassing the structure workflow, so no
        /// scenario image or machine profile is produced here. Identity, location, path and machine
        /// id are copied from the machine before the row is written, and the manager link follows
        /// the write.
        /// </summary>
        public void Create(Scenario create, CustomProfile customProfile, Machine masterVM, Manager manager)
        {
            create.Uuid = masterVM.Uuid;
            create.Location = masterVM.Location;
            create.Path = masterVM.Path;
            create.MachineId = masterVM.Identifier;
            create.ManagedStatus = ManagedStatus.Assigned;
            // The Glassy bit is OR'd in, so the existing type bits, including the clone bits, are
            // kept.
            if (IsDiffCloneTemplate(create) || IsDiskCloneTemplate(create))
            {
                // ディスククローンテンプレート或いは、差分クローンのテンプレートは移動済みテンプレートに変更する。
                create.Type |= ScenarioType.Glassy;
            }
            Cmdb.Dao.Scenario.Create(create);

            Logger.Cmdb.Trace(Resource.Cmdb_Created, create);

            Cmdb.Dao.Connect(create, manager);
            Logger.Cmdb.Trace(Resource.Cmdb_Connected, create, manager);

            if (customProfile == null)
                return;

            Cmdb.Dao.CustomProfile.Create(customProfile);
            Logger.Cmdb.Trace(Resource.Cmdb_Created, customProfile);

            Cmdb.Dao.Connect(customProfile, create);
            Logger.Cmdb.Trace(Resource.Cmdb_Connected, customProfile, create);
        }

        /// <summary>
        /// For a normal template, every manager link is cut first and the structure read back from
        /// the database is passed to DeleteWork with deleteInUse. IsDeletable below is true only
        /// once no manager is linked.
        /// </summary>
        public void Delete(Scenario template, bool deleteInUse)
        {
            //
            // 通常のテンプレートでない場合は削除して終わる。
            //
            if (!IsNormalTemplate(template))
            {
                Cmdb.Dao.Scenario.Delete(template);
                Logger.Cmdb.Trace(Resource.Cmdb_Deleted, template);
                return;
            }

            //
            // 管理単位への紐付きを切ってから建造物を削除する。
            //
            foreach (Manager m in Cmdb.Dao.Manager.Enumerate(template))
            {
                Cmdb.Dao.Disconnect(template, m);
                Logger.Cmdb.Trace(Resource.Cmdb_Disconnected, template, m);
            }

            DeleteWork(ReadStructure(template), null, deleteInUse);
        }

        public void Update(Scenario template)
        {
            //
            // 通常のテンプレートでない場合は更新を行って終わる。
            //
            if (!IsNormalTemplate(template))
            {
                Cmdb.Dao.Scenario.Update(template);
                Logger.Cmdb.Trace(Resource.Cmdb_Updated, template);
                return;
            }

            // ReserveWork runs before the row is read back. The stored row then becomes the target
            // and the passed template becomes the update. If the row no longer exists, the update
            // is dropped without any error.
            ReserveWork(template, false);
            Scenario target = Cmdb.Dao.Scenario.Read(template.Identifier);
            if (target == null)
                return;

            UpdateWork(ReadStructure(target), new TemplateStructure(template));
        }

        protected sealed override void CreateEntity(Scenario model)
        {
            Cmdb.Dao.Scenario.Create(model);
        }

        protected sealed override void DeleteEntity(Scenario model)
        {
            Cmdb.Dao.Scenario.Delete(model);
        }

        /// <summary>
        /// Three-way merge. Current is re-read from the database, target is the structure's earlier
        /// snapshot, and update is the newly scanned value. Most fields change only while current
        /// still equals target and update has a non-empty value that differs. Returns false with no
        /// write if the row is gone; otherwise writes once and returns true only if something
        /// changed.
        /// </summary>
        protected sealed override bool UpdateEntity(Scenario target, Scenario update)
        {
            Scenario current = Cmdb.Dao.Scenario.Read(target.Identifier);
            if (current == null)
                return false;

            bool diff = false;
            // Extended parameters are refreshed only when current's still match the snapshot. diff
            // takes the refresh result, so it is assigned here rather than OR'd.
            if (IsSameExtendedParameters(current, target))
                diff = RefreshExtendedParameters(current, update);

            // Example: current "A", target "A", update "B" gives "B". If the stored name had been
            // edited to "C", it stays "C". An empty update name never clears a value.
            if (current.ManagedName == target.ManagedName &&
                !IsEmpty(update.ManagedName) && current.ManagedName != update.ManagedName)
            {
                current.ManagedName = update.ManagedName;
                diff = true;
            }
            if (current.Location == target.Location &&
                !IsEmpty(update.Location) && current.Location != update.Location)
            {
                current.Location = update.Location;
                diff = true;
            }
            if (current.Path == target.Path && !IsEmpty(update.Path) && current.Path != update.Path)
            {
                current.Path = update.Path;
                diff = true;
            }
            // Guid.Empty in the update counts as "no value", like an empty string does for the
            // text fields.
            if (current.DuplicateId == target.DuplicateId &&
                update.DuplicateId != Guid.Empty && current.DuplicateId != update.DuplicateId)
            {
                current.DuplicateId = update.DuplicateId;
                diff = true;
            }
            // ScenarioPolicy and TargetScope have no emptiness check. Any differing update value
            // is taken as long as current still matches the snapshot.
            if (current.ScenarioPolicy == target.ScenarioPolicy &&
                current.ScenarioPolicy != update.ScenarioPolicy)
            {
                current.ScenarioPolicy = update.ScenarioPolicy;
                diff = true;
            }
            if (current.TargetScope == target.TargetScope &&
                current.TargetScope != update.TargetScope)
            {
                current.TargetScope = update.TargetScope;
                diff = true;
            }
            // Cost is only filled in, never overwritten. A current cost of 0 becomes 5 when the
            // update has 5, but a current cost of 3 stays 3.
            if (current.Cost <= 0 && update.Cost > 0)
            {
                current.Cost = update.Cost;
                diff = true;
            }
            // ManagedStatus can only move to Assigned here, never away from it.
            if (current.ManagedStatus == target.ManagedStatus &&
                current.ManagedStatus != ManagedStatus.Assigned && update.ManagedStatus == ManagedStatus.Assigned)
            {
                current.ManagedStatus = ManagedStatus.Assigned;
                diff = true;
            }

            // Seeing the row in a scan clears both the Lost and DeletePending bits, and that alone
            // forces a write.
            if (IsLostOrDeletePending(current.ManagedSubStatus))
            {
                Logger.Cmdb.Trace(Resource.Cmdb_RecoverFromLostOrDeletePending1, current);
                current.ManagedSubStatus &= ~ManagedSubStatus.Lost;
                current.ManagedSubStatus &= ~ManagedSubStatus.DeletePending;
                diff = true;
            }

            // Name follows update.ManagedName, not update.Name, under the same still-unchanged
            // rule as the other fields.
            if (current.Name == target.Name &&
                !IsEmpty(update.ManagedName) && current.Name != update.ManagedName)
            {
                // 名前だけは同期しておく。
                current.Name = update.ManagedName;
                diff = true;
            }

            // 変換テンプレートの場合はUUIDを反映して変換テンプレートの印を外す。
            if (IsConvertedTemplate(current))
            {
                // For a converted template, the UUID is copied and the marker is removed. This
                // always counts as a change, even if the UUID was already equal.
                UpdateForConvertedTemplate(current, update);
                diff = true;
            }

            if (diff)
                Cmdb.Dao.Scenario.Update(current);
            return diff;
        }

        /// <summary>
        /// Existence is decided only by reading the row by identifier.
        /// </summary>
        protected sealed override bool ExistsEntity(Scenario model)
        {
            return Cmdb.Dao.Scenario.Read(model.Identifier) != null;
        }

        /// <summary>
        /// Non-normal rows never get a structure. For normal ones, the machine profile is looked up
        /// by scenario and attached.
        /// </summary>
        public sealed override TemplateStructure ReadStructure(Scenario model)
        {
            if (model == null)
                return null;
            //
            // 通常のテンプレートでない場合は建造物を取得しない。
            //
            if (!IsNormalTemplate(model))
                return null;
            return new TemplateStructure(model) { MachineProfile = Cmdb.Dao.MachineProfile.GetMachineProfileByScenario(model) };
        }

        /// <summary>
        /// In a partial update, the element's entry in Cmdb.Missing is removed first, undoing a
        /// fake disconnect recorded by DisconnectFromUpper. New structures, and restored ones
        /// outside a partial update, are linked without inspecting existing links.
        /// </summary>
        protected sealed override void ConnectToUpper(TemplateStructure target, Manager upper)
        {
            if (Cmdb.Builder.IsPartialUpdate)
                Cmdb.Missing.Remove(target.ElementId);

            if (target.CreateFlag ||
                (!Cmdb.Builder.IsPartialUpdate && Cmdb.RecycleBin.IsRestored(target)))
            {
                Cmdb.Dao.Connect(target.Model, upper);
                return;
            }

            ConnectToUpperWithDisconnect(target, upper);
        }

        /// <summary>
        /// After this, the template is linked to upper and to no other VM server. Links to managers
        /// that are not VM servers are kept. A link to upper that already exists is not cut and
        /// reconnected.
        /// </summary>
        private void ConnectToUpperWithDisconnect(TemplateStructure target, Manager upper)
        {
            //
            // VMSサーバへの紐付きに関しては確認を行って、同じ場合は
            // 切り直し/つなぎ直しを行わない。
            //
            bool alreadyConnected = false;
            foreach (Manager m in Cmdb.Dao.Manager.Enumerate(target.Model))
            {
                if (m.Identifier == upper.Identifier)
                    alreadyConnected = true;
                else if (Cmdb.IsVMServer(m))
                {
                    Cmdb.Dao.Disconnect(target.Model, m);
                    Logger.Cmdb.Trace(Resource.Cmdb_Disconnected, target.Model, m);
                }
            }
            if (!alreadyConnected)
                Cmdb.Dao.Connect(target.Model, upper);
        }

        /// <summary>
        /// During a partial update the link is kept. A message built from the template name and the
        /// manager's host name is stored in Cmdb.Missing under the element id instead.
        /// </summary>
        protected sealed override void DisconnectFromUpper(TemplateStructure target, Manager upper)
        {
            //
            // 管理単位との紐付きを切断する。
            //
            if (Cmdb.Builder.IsPartialUpdate)
            {
                Cmdb.Missing[target.ElementId] =
                    string.Format(Resource.Cmdb_PartialUpdate_Missing_Template, target.Model.Name, upper.HostName);
                Logger.Cmdb.Trace(Resource.Cmdb_FakeDisconnect, target.Model);
            }
            else
            {
                Cmdb.Dao.Disconnect(target.Model, upper);
            }
        }

        /// <summary>
        /// Reconnects without checking for an existing link and always reports success.
        /// </summary>
        protected sealed override bool ConnectForUndo(TemplateStructure target, Manager upper)
        {
            //
            // つなぎ直す。
            //
            Cmdb.Dao.Connect(target.Model, upper);
            Logger.Cmdb.Trace(Resource.Cmdb_Connected, target.Model, upper);
            return true;
        }

        /// <summary>
        /// A cost of 0 or below counts as unset and gets Cmdb.DefaultVMCost before the row is
        /// written.
        /// </summary>
        protected sealed override void ScanCreateLowerStructures(TemplateStructure create)
        {
            //
            // SSではASSIGNEDしか登録しないので合わせる。
            //
            create.Model.ManagedStatus = ManagedStatus.Assigned;

            //
            // 指定しても入ってないので入れてやる。
            //
            if (create.Model.Cost <= 0)
                create.Model.Cost = Cmdb.DefaultVMCost;
        }


        /// <summary>
        /// The same defaults are applied to the update side, so UpdateEntity's Assigned-only and
        /// fill-in-cost rules see them.
        /// </summary>
        protected sealed override void ScanUpdateLowerStructures(TemplateStructure target, TemplateStructure update)
        {
            //
            // SSではASSIGNEDしか登録しないので合わせる。
            //
            update.Model.ManagedStatus = ManagedStatus.Assigned;

            //
            // 指定しても入ってないので入れてやる。
            //
            if (update.Model.Cost <= 0)
                update.Model.Cost = Cmdb.DefaultVMCost;
        }

        /// <summary>
        /// Both lower elements are created inside one Cmdb.Request callback keyed by Guid.Empty.
        /// The image step is a no-op while complementScenarioImage is false, and the profile step
        /// is a no-op without a profile. The callback returns true either way.
        /// </summary>
        protected sealed override void CreateLowerStructures(TemplateStructure create, Manager upper)
        {
            Cmdb.Request(
                Guid.Empty,
                create.Model,
                delegate()
                {
                    //
                    // ScenarioImageを作成する。
                    //
                    CreateScenarioImage(create.Model, upper);

                    //
                    // MachineProfileを作成する。
                    //
                    CreateMachineProfile(create.MachineProfile, create.Model);

                    return true;
                });
        }

        protected sealed override void UpdateLowerStructures(TemplateStructure target, TemplateStructure update, Manager upper)
        {
            //
            // ScenarioImageが作成された時点ではBusyのため同期する。
            //
            update.Model.ScenarioImageId = target.Model.ScenarioImageId;
            // ResetDiff after copying the image id keeps that copied id from appearing as a
            // pending change on the update model.
            update.Model.ResetDiff();

            //
            // ScenarioImageを更新する。
            //
            ScenarioImage image = Cmdb.GetScenarioImage(target.Model);
            // Each lower element gets its own commit. A missing image or profile is created, while
            // an existing one is updated under a commit keyed by its own identifier.
            if (image == null)
                Cmdb.Commit(
                    delegate() { return CreateScenarioImage(update.Model, upper); });
            else
                Cmdb.Commit(
                    image,
                    image.Identifier,
                    delegate() { return UpdateScenarioImage(image, update.Model, upper); });

            //
            // MachineProfileを更新する。
            //
            if (target.MachineProfile == null)
                Cmdb.Commit(
                    delegate() { return CreateMachineProfile(update.MachineProfile, target.Model); });
            else
                Cmdb.Commit(
                    target.MachineProfile,
                    target.MachineProfile.Identifier,
                    delegate() { return UpdateMachineProfile(target.MachineProfile, update.MachineProfile, target.Model); });
        }

        /// <summary>
        /// Deletable only when no manager is linked to the template.
        /// </summary>
        protected sealed override bool IsDeletable(Scenario target)
        {
            return !HasElements(Cmdb.Dao.Manager.Enumerate(target));
        }

        /// <summary>
        /// In use means assigned to a group, as reported by Scenario.IsManaged.
        /// </summary>
        protected sealed override bool CheckDeleteTargetInUse(TemplateStructure target)
        {
            return IsAssignedToGroup(target.Model);
        }

        /// <summary>
        /// If every bit of status is already set, nothing is written. Otherwise the bits are OR'd
        /// in, so other sub-status bits survive.
        /// </summary>
        protected sealed override void MarkStatus(Scenario model, ManagedSubStatus status)
        {
            if ((model.ManagedSubStatus & status) == status)
                return;
            model.ManagedSubStatus |= status;
            Cmdb.Dao.Scenario.Update(model);
            Logger.Cmdb.Trace(Resource.Cmdb_Marked, model, status);

        }

        /// <summary>
        /// Emits one notification, carrying the template name, for each in-use template that could
        /// not be deleted.
        /// </summary>
        public void NotifyLostOrDeletePending()
        {
            foreach (TemplateStructure m in Cmdb.GetUndeletableInUse<TemplateStructure>())
            {
                Cmdb.Notify(EventHistoryLevel.HistoryLevelNone,
                    Resource.Cmdb_NotDeletedInUse_Template,
                    m.Model.Name);
            }
        }

        /// <summary>
        /// Returns every scenario row, including non-normal ones; those never match in
        /// IsSameTemplate.
        /// </summary>
        protected sealed override IEnumerable<Scenario> EnumerateExisting()
        {
            return Cmdb.Dao.Scenario.Enumerate();
        }

        /// <summary>
        /// Null arguments throw ArgumentNullException; matching itself is left to IsSameTemplate on
        /// the models.
        /// </summary>
        public sealed override bool IsSameForCreate(Scenario m, TemplateStructure s)
        {
            if (m == null)
                throw new ArgumentNullException("m");
            if (s == null)
                throw new ArgumentNullException("s");
            return IsSameTemplate(m, s.Model);
        }

        /// <summary>
        /// Same rule as the overload above, comparing two structures' models.
        /// </summary>
        public sealed override bool IsSameForCreate(TemplateStructure s1, TemplateStructure s2)
        {
            if (s1 == null)
                throw new ArgumentNullException("s1");
            if (s2 == null)
                throw new ArgumentNullException("s2");
            return IsSameTemplate(s1.Model, s2.Model);
        }

        /// <summary>
        /// Update matching uses exactly the same test as create matching.
        /// </summary>
        public sealed override bool IsSameForUpdate(TemplateStructure s1, TemplateStructure s2)
        {
            if (s1 == null)
                throw new ArgumentNullException("s1");
            if (s2 == null)
                throw new ArgumentNullException("s2");
            return IsSameTemplate(s1.Model, s2.Model);
        }

        // 両方にUUIDが設定されていれば、UUIDで継続性判定する。 => UUIDが一致する。
        // そうでなければ、変換テンプレートの場合のみ名前(managedname）で継続性判定する => テンプレート名が一致する
        private bool IsSameTemplate(Scenario m1, Scenario m2)
        {
            // A non-normal template never matches, not even itself.
            if (!IsNormalTemplate(m1) || !IsNormalTemplate(m2))
                return false;

            // 両方がuuidを持っている場合はuuidで継続性判定する
            if (m1.Uuid != Guid.Empty && m2.Uuid != Guid.Empty)
                return m1.Uuid == m2.Uuid;

            // 変換テンプレート
            if ((IsConvertedTemplate(m1) || IsConvertedTemplate(m2)) &&
                 IsSameForConvertedTemplate(m1, m2))
                return true;

            // Reached when at most one side has a UUID and no converted-template name match
            // applies. Two unconverted templates without UUIDs never match, even with equal names.
            return false;
        }

        /// <summary>
        /// Needs all Template bits and no Scenario bits; a type carrying both counts as not normal.
        /// </summary>
        public bool IsNormalTemplate(Scenario template)
        {
            if ((template.Type & ScenarioType.Template) == ScenarioType.Template &&
                (template.Type & ScenarioType.Scenario) == 0)
                return true;
            return false;
        }

        /// <summary>
        /// True only when every bit of the DiffClone flag is set.
        /// </summary>
        public bool IsDiffCloneTemplate(Scenario template)
        {
            if ((template.Type & ScenarioType.DiffClone) == ScenarioType.DiffClone)
                return true;
            return false;
        }

        /// <summary>
        /// True only when every bit of the DiskClone flag is set.
        /// </summary>
        public bool IsDiskCloneTemplate(Scenario template)
        {
            if ((template.Type & ScenarioType.DiskClone) == ScenarioType.DiskClone)
                return true;
            return false;
        }

        /// <summary>
        /// True only when every bit of the HWProfileClone flag is set.
        /// </summary>
        public bool IsHWProfileCloneTemplate(Scenario template)
        {
            if ((template.Type & ScenarioType.HWProfileClone) == ScenarioType.HWProfileClone)
                return true;
            return false;
        }

        /// <summary>
        /// Only the UUID is checked. The template and its Model must not be null.
        /// </summary>
        public bool IsValidTemplate(TemplateStructure template)
        {
            //
            // テンプレートのUUIDが空の場合は非正規
            //
            if (template.Model.Uuid == Guid.Empty)
                return false;

            return true;
        }

        public bool IsAssignedToGroup(Scenario template)
        {
            // グループにアサインされていたらtrue
            return Cmdb.Dao.Scenario.IsManaged(template);
        }

        /// <summary>
        /// Builds an image from the template's managed name, location and path, with generation 1
        /// and a null host name when no VM server is given.
        /// </summary>
        private bool CreateScenarioImage(Scenario template, Manager vmServer)
        {
            if (!complementScenarioImage)
                return false;

            ScenarioImage image = new ScenarioImage();
            image.Name = template.ManagedName;
            image.Location = template.Location;
            image.Path = template.Path;
            image.HostName =
                vmServer == null ? null : vmServer.HostName;
            image.GenerationNumber = 1;
            image.ScenarioId = template.Identifier;
            Cmdb.Dao.ScenarioImage.Create(image);
            Logger.Cmdb.Trace(Resource.Cmdb_Created, image);

            // Uses the identifier that ScenarioImage.Create assigned, so the template row points
            // at the new image.
            template.ScenarioImageId = image.Identifier;
            Cmdb.Dao.Scenario.Update(template);
            Logger.Cmdb.Trace(Resource.Cmdb_Updated, template);

            return true;
        }

        /// <summary>
        /// First re-points the template at the image if needed, then lets Cmdb.UpdateScenarioImage
        /// apply name, host, location and path. The non-short-circuit |= means the second call
        /// always runs.
        /// </summary>
        private bool UpdateScenarioImage(ScenarioImage image, Scenario template, Manager vmServer)
        {
            bool diff = false;

            if (template.ScenarioImageId != image.Identifier)
            {
                template.ScenarioImageId = image.Identifier;
                Cmdb.Dao.Scenario.Update(template);
                Logger.Cmdb.Trace(Resource.Cmdb_Updated, template);
                diff = true;
            }
            diff |= Cmdb.UpdateScenarioImage(
                image,
                template.ManagedName,
                vmServer == null ? null : vmServer.HostName,
                template.Location,
                template.Path);

            return diff;
        }

        /// <summary>
        /// Returns false with no writes for a null profile; otherwise the profile is created and
        /// linked to the template.
        /// </summary>
        private bool CreateMachineProfile(MachineProfile profile, Scenario template)
        {
            if (profile == null)
                return false;

            Cmdb.Dao.MachineProfile.Create(profile);
            Logger.Cmdb.Trace(Resource.Cmdb_Created, profile);

            Cmdb.Dao.Connect(profile, template);
            Logger.Cmdb.Trace(Resource.Cmdb_Connected, profile, template);
            return true;
        }

        /// <summary>
        /// Replaces rather than edits: the old profile is deleted and the update is created fresh.
        /// The computer name carries over when the new one is empty, and the custom setting profile
        /// always carries over. A null update leaves the old profile alone and returns false.
        /// </summary>
        private bool UpdateMachineProfile(MachineProfile target, MachineProfile update, Scenario template)
        {
            if (update == null)
                return false;

            if (target != null)
            {
                // 装置名が空の場合は既存の装置名を引き継ぐ。
                if (IsEmpty(update.ComputerSystemProfile.Name))
                    update.ComputerSystemProfile.Name = target.ComputerSystemProfile.Name;

                // ユーザ任意プロファイルは既存の値を引き継ぐ。
                update.CustomSettingProfile = target.CustomSettingProfile;

                Cmdb.Dao.MachineProfile.Delete(target);
                Logger.Cmdb.Trace(Resource.Cmdb_Deleted, target);
            }
            CreateMachineProfile(update, template);
            return true;
        }

        /// <summary>
        /// Only the presence of the key matters, not its value. ExtendedParameters must not be
        /// null.
        /// </summary>
        private bool IsConvertedTemplate(Scenario template)
        {
            //テンプレートに変換テンプレートの印が付いているか？
            return template.ExtendedParameters.ContainsKey("ConvertedTemplate");
            
        }

        /// <summary>
        /// Two empty managed names do not match.
        /// </summary>
        private bool IsSameForConvertedTemplate(Scenario t1, Scenario t2)
        {
            //変換テンプレートは名前が一致すれば継続とする
            if (!IsEmpty(t1.ManagedName) &&
                !IsEmpty(t2.ManagedName) &&
                t1.ManagedName == t2.ManagedName)
                return true;

            return false;
        }

        /// <summary>
        /// Called on the stored row just before UpdateEntity writes it. Once the key is gone, the
        /// row is matched by UUID only.
        /// </summary>
        private void UpdateForConvertedTemplate(Scenario converted, Scenario update)
        {
            //変換テンプレートのUUIDを更新しておく。
            converted.Uuid = update.Uuid;

            // 変換テンプレートの印を落として置く。
            converted.ExtendedParameters.Remove("ConvertedTemplate");

            Logger.Cmdb.Trace(Resource.Cmdb_FoundConvertedTemplate, converted.ManagedName, converted.Identifier);
        }

        //
        // Lost、DeletePendingからの復元
        //
        public void RecoverFromLostOrDeletePending(VMManagerStructure vmm)
        {
            // Candidates must be in the undeletable-in-use list, be lost or delete-pending, and
            // have a non-empty managed name. Each candidate searches the whole tree.
            foreach (TemplateStructure ldp in Cmdb.GetUndeletableInUse<TemplateStructure>())
            {
                if (IsLostOrDeletePending(ldp.Model.ManagedSubStatus))
                {
                    if (!String.IsNullOrEmpty(ldp.Model.ManagedName))
                        TryRecoverFromLostOrDeletePending(ldp, vmm);
                }
            }
        }

        /// <summary>
        /// Datacenters, then VM server machines, are searched in order; the search stops at the
        /// first replacement made.
        /// </summary>
        private bool TryRecoverFromLostOrDeletePending(TemplateStructure ldp, VMManagerStructure vmm)
        {
            foreach (DatacenterStructure dc in vmm.DatacenterCollection)
            {
                if (TryRecoverFromLostOrDeletePending(ldp, dc))
                    return true;
            }
            return false;
        }

        private bool TryRecoverFromLostOrDeletePending(TemplateStructure ldp, DatacenterStructure dc)
        {
            foreach (VMServerMachineStructure vms in dc.VMServerMachineCollection)
            {
                if (TryRecoverFromLostOrDeletePending(ldp, vms))
                    return true;
            }
            return false;
        }

        private bool TryRecoverFromLostOrDeletePending(TemplateStructure ldp, VMServerMachineStructure vms)
        {
            // A machine without a VM server manager contributes no templates.
            if (vms.VMServerManager == null)
                return false;
            foreach (TemplateStructure t in vms.VMServerManager.TemplateCollection)         // vmserverの管理下のテンプレート群
            {
                // Templates with an empty identifier are skipped because they have no row to
                // reload.
                if (t.Model.Identifier == Guid.Empty)
                    continue;
                // Refreshes t.Model from the database, so the name test and the later cost and
                // description merge use stored values.
                Cmdb.Dao.Scenario.Reload(t.Model);                                          // データベースから再読み込みする
                // Matching is by managed name alone, and the first match wins.
                if (!String.IsNullOrEmpty(t.Model.ManagedName) &&
                    t.Model.ManagedName == ldp.Model.ManagedName)
                {
                    // アサインできるテンプレートをみつけた。
                    RecoverFromLostOrDeletePending(ldp, t);              // t が差し替える対象
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Merges cost and description from ldp into t, moves ldp's relations to t, then deletes
        /// ldp and updates t in one commit.
        /// </summary>
        private void RecoverFromLostOrDeletePending(TemplateStructure ldp, TemplateStructure t)
        {
            Logger.Cmdb.Trace(Resource.Cmdb_RecoverFromLostOrDeletePending2, ldp.Model, t.Model);
            List<Guid> booleanOperationIds; 
            booleanOperationIds = new List<Guid>();
            // The commit is tied to t's element id plus every element id of ldp.
            booleanOperationIds.Add(t.ElementId);
            booleanOperationIds.AddRange(ldp.ElementIdCollection);
            // Example: with a default of 10, t at 10 and ldp at 25, t takes 25. If t holds 12, it
            // keeps 12.
            if (t.Model.Cost == Cmdb.DefaultVMCost && ldp.Model.Cost > 0)
                t.Model.Cost = ldp.Model.Cost;                    // ユーザがデフォルト値も設定できるため上記のような判定

            if (String.IsNullOrEmpty(t.Model.Description) && !String.IsNullOrEmpty(ldp.Model.Description)) //同上
                t.Model.Description = ldp.Model.Description;

            //
            // SSではASSIGNEDしか登録しないので合わせる。
            //
            t.Model.ManagedStatus = ManagedStatus.Assigned;

            // 紐づくリレーションを解決する
            List<ScenarioRelation> expectedRelations = new List<ScenarioRelation>();    // 変更前のテンプレートの紐付き
            List<ScenarioRelation> existsRelations = new List<ScenarioRelation>();      // 変更先のテンプレートの紐付き
            // The whole relation table is read once and split by owner; relations of other
            // scenarios are ignored.
            foreach (ScenarioRelation r in Cmdb.Dao.ScenarioRelation.Enumerate())
            {
                if (r.ScenarioId == ldp.ElementId)
                    expectedRelations.Add(r);
                else if (r.ScenarioId == t.ElementId)
                    existsRelations.Add(r);
            }
            List<ScenarioRelation> needChangeRelations = new List<ScenarioRelation>();  // 付け替えが必要な紐付き
            foreach (ScenarioRelation e in expectedRelations)
            {
                // A relation moves only if t has none with the same target, so no duplicate pair
                // is created. The new owner is set on the object here and stored only by Create
                // inside the commit.
                if (!ExistsRelation(t.ElementId, e.TargetId, existsRelations))
                {
                    e.ScenarioId = t.ElementId;                                         // ScenarioIdを付け替え先に上書き
                    needChangeRelations.Add(e);
                }
            }

            // Inside the commit, ldp and its lower structures are deleted first, then t is updated
            // and the moved relations are created.
            Cmdb.Commit(
                t.Model,
                booleanOperationIds,
                delegate()
                {
                    //
                    // 変更前のテンプレートを削除する。
                    //
                    Cmdb.Dao.Scenario.Delete(ldp.Model);                                                 // 削除
                    Logger.Cmdb.Trace(Resource.Cmdb_Deleted, ldp.Model);
                    DeleteLowerStructures(ldp);

                    //
                    // 差し替え先のテンプレートを更新する。
                    //
                    Cmdb.Dao.Scenario.Update(t.Model);
                    Logger.Cmdb.Trace(Resource.Cmdb_Updated, t.Model);
                    foreach (ScenarioRelation r in needChangeRelations)
                    {
                        Cmdb.Dao.ScenarioRelation.Create(r);                                             // 紐付き変更対象を付けなおす
                        Logger.Cmdb.Trace(Resource.Cmdb_Connected, t.Model, r.TargetId);
                    }
                    // Dropping ldp from the in-use list keeps NotifyLostOrDeletePending from
                    // reporting it.
                    Cmdb.RemoveUndeletableInUse(ldp);
                    return true;
                });
        }

        /// <summary>
        /// Linear search for a relation with both the given owner and the given target.
        /// </summary>
        private bool ExistsRelation(Guid scenarioId, Guid targetId, List<ScenarioRelation> relations)
        {
            foreach (ScenarioRelation r in relations)
            {
                if (r.ScenarioId == scenarioId && r.TargetId == targetId)
                    return true;
            }
            return false;
        }
    }
}
