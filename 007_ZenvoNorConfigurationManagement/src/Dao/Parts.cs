using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter.PartsTableAdapters;
using ZenvoNor.Model;
using System.Data.SqlClient;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    ///サーバメンテナンスツールから移動したパーツ情報を操作するためのクラスです。
    /// </summary>
    public class Parts : Element<Model.Parts>
    {
        /// <summary>
        /// Parts クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="session">セッション情報。</param>
        internal Parts(Transaction session) : base(session)
        {
            TableAdapter = session.GetAdapter<TBL_PartsTableAdapter>();

            ExtendedParameterFlag = true;
        }

        /// <summary>
        /// Parts 情報を削除します。
        /// </summary>
        /// <param name="model">Parts 情報。</param>
        /// <exception cref="ArgumentNullException">
        /// model が null です。
        /// </exception>
        public override void Delete(Model.Parts model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // All link removals run inside one ModifyModel block before the part row itself is
            // deleted, so no relation row is left pointing at a missing part.
            ModifyModel(delegate()
            {
                //グループ関連削除
                PartsGroupRelation partsGroupRelation = Session.GetDao<PartsGroupRelation>();
                partsGroupRelation.DeleteRelated(model.Identifier);

                // Only network cards get this step. Each linked port is set back to Free with no
                // connection and written back, so the port can be assigned again after the card is
                // gone.
                if (model.Type == PartsType.NetworkCard)
                {//NICの場合はポートを解除する。(非物理のみが上がるはず。)
                    DevicePort dao = Session.GetDao<DevicePort>();
                    // This runs before the port relations are removed below, so the ports still
                    // linked to this card can be found here.
                    foreach (Model.DevicePort port in dao.Enumerate(model))
                    {
                        port.ManagedStatus = ManagedStatus.Free;
                        port.ConnectionStatus = PortConnection.None;
                        dao.Update(port);
                    }
                }

                //ポート関連削除
                PortRelation portRelation = Session.GetDao<PortRelation>();
                // All port relations of the part are removed, whether or not the part is a network
                // card.
                portRelation.DeleteRelated(model.Identifier);
                
                //ディスクコントローラ関連削除
                DiskControllerRelation controllerRelation = Session.GetDao<DiskControllerRelation>();
                controllerRelation.DeleteRelated(model.Identifier);

                //NICチーミング削除
                NicTeaming dao1 = Session.GetDao<NicTeaming>();
                // A card may have no NIC team. Delete is only called when Read returns one.
                Model.NicTeaming nicTeaming = dao1.Read(model);
                if (nicTeaming != null)
                {
                    dao1.Delete(nicTeaming);
                }

                //ネットワーク帯域制御を削除
                TrafficShapingPolicy dao2 = Session.GetDao<TrafficShapingPolicy>();
                // Traffic shaping policies are removed by the part identifier as their target.
                dao2.DeleteByTarget(model.Identifier);
            });

            // The part row goes last, after its group, port, disk controller, team and traffic
            // shaping links have been cleared.
            base.Delete(model);
        }

        /// <summary>
        ///指定された PartsGroup レコードに関連する Parts 情報の「全て。」を取得
        /// </summary>
        /// <param name="model">PartsGroup 情報。</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">
        /// model が null です。
        /// </exception>
        public IEnumerable<Model.Parts> Enumerate(Model.PartsGroup model)
        {
            return EnumerateModel(() =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                    // The null check sits inside the lambda, so it runs when EnumerateModel
                    // invokes it, like the other reads in this class.
                    return (TableAdapter as TBL_PartsTableAdapter).Enumerate(model);
                });
        }

        /// <summary>
        /// 指定された PartsGroup レコードに関連する Parts 情報を取得します。
        /// </summary>
        /// <param name="model">PartsGroup 情報。</param>
        /// <param name="partsType">取得対象の PartsType 情報。</param>
        /// <returns>
        /// 取得した Parts 情報。
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// model が null です。
        /// </exception>
        public IEnumerable<Model.Parts> Enumerate(Model.PartsGroup model, PartsType partsType)
        {
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return (TableAdapter as TBL_PartsTableAdapter).Enumerate(model, partsType);
            });
        }

        /// <summary>
        /// 指定された Parts 情報を、指定された PartsGroup 情報と紐付けます。
        /// </summary>
        /// <param name="model">PartsGroup 情報。</param>
        /// <param name="list">Parts 情報のリスト。</param>
        /// <exception cref="ArgumentNullException">
        /// model が null です。
        /// list が null です。
        /// </exception>
        public void Connect(Model.PartsGroup model, IEnumerable<Model.Parts> list)
        {
            ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                PartsGroupRelation relation = Session.GetDao<PartsGroupRelation>();

                //共通部品以外の場合
                //部品グループで設定した部品情報を搭載しているマシン管理の部品情報に
                //設定する。
                foreach (Model.Parts parts in list)
                {
                    // One relation row is created for each part in the list. An empty list creates
                    // none, and the machine step below still runs for common groups.
                    Model.PartsGroupRelation item = new Model.PartsGroupRelation(model.Identifier, parts.Identifier);
                    relation.Create(item);
                }

                // Machine and Unknown groups only get the relation rows. Any other group type
                // counts as a common group, and the parts are also added to every machine that
                // uses it.
                if (model.Type == PartsGroupType.Machine || model.Type == PartsGroupType.Unknown)
                    return;
                
                //共通部品の場合は機器振り分け情報にも設定する。
                Machine machineDao = Session.GetDao<Machine>();
                PartsGroup partsGroupDao = Session.GetDao<PartsGroup>();

                // If no machine uses the group, nothing more is written.
                foreach (Model.Machine machine in machineDao.Enumerate(model))
                {
                    partsGroupDao.CreateGeneral(machine, list);
                }
            });
        }

        /// <summary>
        /// 指定された Parts 情報と、指定された PartsGroup 情報の紐付けを解除します。
        /// </summary>
        /// <param name="model">PartsGroup 情報。</param>
        /// <param name="list">Parts 情報。</param>
        /// <exception cref="ArgumentNullException">
        /// model が null です。
        /// list が null です。
        /// </exception>
        public void Disconnect(Model.PartsGroup model, IEnumerable<Model.Parts> list)
        {
            ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                PartsGroupRelation relation = Session.GetDao<PartsGroupRelation>();

                //部品グループで設定した部品情報を搭載しているマシン管理の部品情報の
                //設定を解除する。
                foreach (Model.Parts parts in list)
                {
                    // Unlike Connect, only the group relation is removed here. Parts already
                    // copied to machines for a common group are left as they are.
                    Model.PartsGroupRelation item = new Model.PartsGroupRelation(model.Identifier, parts.Identifier);
                //部品と部品グループの紐づけを解除
                    relation.Delete(item);
                }
            });
        }

        /// <summary>
        /// 指定されたマシン管理の PartsGroupId に関連する Parts 情報を取得します。
        /// </summary>
        /// <param name="model">Machine 情報。</param>
        /// <returns>
        /// 取得した Parts 情報。
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// model が null です。
        /// </exception>
        public IEnumerable<Model.Parts> Enumerate(Model.Machine model)
        {
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return (TableAdapter as TBL_PartsTableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// 指定されたマシン管理の PartsGroupId に関連する全ての Parts 情報を取得します。
        /// </summary>
        /// <param name="model">Machine 情報。</param>
        /// <param name="partsType">取得対象の PartsType 情報。</param>
        /// <returns>
        /// 取得した Parts 情報一覧。
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// model が null です。
        /// </exception>
        public IEnumerable<Model.Parts> Enumerate(Model.Machine model, PartsType partsType)
        {
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return (TableAdapter as TBL_PartsTableAdapter).Enumerate(model, partsType);
            });
        }

        /// <summary>
        /// 指定されたパーツマスタの全ての Parts 情報を取得します。
        /// </summary>
        /// <param name="model">
        /// パーツマスタ情報。
        /// </param>
        /// <returns>
        /// 取得した Parts 情報一覧。
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// model が null です。
        /// </exception>
        public IEnumerable<Model.Parts> EnumerateUnknown(Model.Machine model)
        {
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // Queries through EnumerateUnknown, separate from the regular per-machine
                // Enumerate.
                return (TableAdapter as TBL_PartsTableAdapter).EnumerateUnknown(model);
            });
        }
        /// <summary>
        /// //物理パーツの機器振り分けを移動する。
        /// </summary>
        /// <param name="parts">Parts情報</param>
        /// <param name="machine">移動先</param>
        public void Move(Model.Parts parts, Model.Machine machine)
        {
            ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), parts, "parts");
                Utility.ThrowNullException(Utility.GetMethodName(), machine, "machine");

                // CreateGeneral takes a list, so the single part is wrapped in a one-item list.
                List<Model.Parts> list = new List<Model.Parts>();
                list.Add(parts);

                PartsGroupRelation partsGroupRelation = Session.GetDao<PartsGroupRelation>();
                // Every existing group link of the part is removed first, so after the move it
                // belongs only to the target machine's general group.
                partsGroupRelation.DeleteRelated(parts.Identifier);

                PartsGroup dao = Session.GetDao<PartsGroup>();
                dao.CreateGeneral(machine, list);
            });
        }

        /// <summary>
        /// MACアドレス、WWNを元に該当するパーツリストを取得します。
        /// </summary>
        /// <param name="address">MACアドレス、又はWWN。</param>
        /// <returns>
        /// パーツリスト。
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// address が null です。
        /// </exception>
        public IEnumerable<Model.Parts> Find(string address)
        {
            return EnumerateModel(() =>
            {
                // The same query serves both a MAC address and a WWN.
                Utility.ThrowNullException(Utility.GetMethodName(), address, "address");

                return (TableAdapter as TBL_PartsTableAdapter).Find(address);
            });
        }

        /// <summary>
        /// ネットワークポートに接続されているパーツリストを取得します。
        /// </summary>
        /// <param name="model">ネットワークポート情報。</param>
        /// <returns>
        /// パーツリスト。
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// model が null です。
        /// </exception>
        public IEnumerable<Model.Parts> Enumerate(Model.DevicePort model)
        {
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return (TableAdapter as TBL_PartsTableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// ネットワークポートとパーツの紐づけを要求します。
        /// </summary>
        /// <param name="model">ネットワークポート情報。</param>
        /// <param name="list">パーツリスト。</param>
        /// <exception cref="ArgumentNullException">
        /// model が null です。
        /// list が null です。
        /// </exception>
        public void Connect(Model.DevicePort model, IEnumerable<Model.Parts> list)
        {
            ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                PortRelation relation = Session.GetDao<PortRelation>();
                foreach (Model.Parts parts in list)
                {
                    // One port relation row is created for each part. An empty list leaves the
                    // port unchanged.
                    Model.PortRelation item = new Model.PortRelation(model.Identifier, parts.Identifier);
                    relation.Create(item);
                }
            });
        }

        /// <summary>
        /// ネットワークポートとパーツの紐づけを解除します。
        /// </summary>
        /// <param name="model">ネットワークポート情報。</param>
        /// <param name="list">パーツ情報。</param>
        /// <exception cref="ArgumentNullException">
        /// model が null です。
        /// list が null です。
        /// </exception>
        public void Disconnect(Model.DevicePort model, IEnumerable<Model.Parts> list)
        {
            ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                PortRelation relation = Session.GetDao<PortRelation>();
                foreach (Model.Parts parts in list)
                {
                    // One port relation row is deleted for each part. The port's status fields are
                    // not changed here, unlike in Delete.
                    Model.PortRelation item = new Model.PortRelation(model.Identifier, parts.Identifier);
                    relation.Delete(item);
                }
            });
        }

        /// <summary>
        /// ディスクコントローラに接続されているパーツリストを取得します。
        /// </summary>
        /// <param name="model">ディスクコントローラ情報。</param>
        /// <returns>
        /// IEnumerable Parts クラスのインスタンス。
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// model が null です。
        /// </exception>
        public IEnumerable<Model.Parts> Enumerate(Model.DiskController model)
        {
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return (TableAdapter as TBL_PartsTableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// ディスクコントローラとパーツの紐づけを行います。
        /// </summary>
        /// <param name="model">ディスクコントローラ情報。</param>
        /// <param name="list">パーツリスト。</param>
        /// <exception cref="ArgumentNullException">
        /// model が null です。
        /// list が null です。
        /// </exception>
        public void Connect(Model.DiskController model, IEnumerable<Model.Parts> list)
        {
            ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                DiskControllerRelation relation = Session.GetDao<DiskControllerRelation>();
                foreach (Model.Parts parts in list)
                {
                    // One disk controller relation row is created for each part in the list.
                    Model.DiskControllerRelation item = new Model.DiskControllerRelation(model.Identifier, parts.Identifier);
                    relation.Create(item);
                }
            });
        }

        /// <summary>
        /// ディスクコントローラとパーツの紐づけを解除する。
        /// </summary>
        /// <param name="model">ディスクコントローラ情報。</param>
        /// <param name="list">パーツ情報。</param>
        /// <exception cref="ArgumentNullException">
        /// model が null です。
        /// list が null です。
        /// </exception>
        public void Disconnect(Model.DiskController model, IEnumerable<Model.Parts> list)
        {
            ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                DiskControllerRelation relation = Session.GetDao<DiskControllerRelation>();
                foreach (Model.Parts parts in list)
                {
                    // One disk controller relation row is deleted for each part in the list.
                    Model.DiskControllerRelation item = new Model.DiskControllerRelation(model.Identifier, parts.Identifier);
                    relation.Delete(item);
                }
            });
        }

        /// <summary>
        ///  パーツ情報を取得します。
        /// </summary>
        /// <param name="partsType">検索条件のパーツタイプ。</param>
        /// <returns>
        /// パーツ情報リスト。
        /// </returns>
        public IEnumerable<Model.Parts> Enumerate(PartsType partsType)
        {
            return EnumerateModel(() =>
            {
                // There is no null check because the filter is an enum value.
                return (TableAdapter as TBL_PartsTableAdapter).Enumerate(partsType);
            });
        }

        /// <summary>
        ///指定された NicTeaming レコードに関連する Parts 情報を取得
        /// </summary>
        /// <param name="model">NicTeaming 情報。</param>
        /// <returns>
        /// 取得した Parts 情報。
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// model が null です。
        /// </exception>
        public IEnumerable<Model.Parts> Enumerate(Model.NicTeaming model)
        {
            return EnumerateModel(() =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                    return (TableAdapter as TBL_PartsTableAdapter).Enumerate(model);
                });
        }

        /// <summary>
        ///指定された NicTeaming レコードに関連する Parts 情報を取得
        /// </summary>
        /// <param name="model">NicTeaming 情報。</param>
        /// <returns>
        /// 取得した Parts 情報。
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// model が null です。
        /// </exception>
        public Model.Parts Read(Model.NicTeaming model)
        {
            return ReadModel(() =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                    // Returns a single part for the team, unlike the Enumerate overload, which
                    // returns all of the team's parts.
                    return (TableAdapter as TBL_PartsTableAdapter).Read(model);
                });
        }

        /// <summary>
        /// 指定されたマシン管理に関連する Parts 情報を、仮想フラグで絞り込んで取得します。
        /// </summary>
        /// <param name="model">Machine 情報。</param>
        /// <param name="partsType">取得対象の PartsType 情報。</param>
        /// <param name="virtualFlag">仮想部品を対象とする場合は true。</param>
        /// <returns>
        /// 取得した Parts 情報一覧。
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// model が null です。
        /// </exception>
        public IEnumerable<Model.Parts> Enumerate(Model.Machine model, PartsType partsType, bool virtualFlag)
        {
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // The virtual flag narrows the result to virtual or non-virtual parts.
                return (TableAdapter as TBL_PartsTableAdapter).Enumerate(model, partsType, virtualFlag);
            });
        }

        /// <summary>
        /// 指定された PartsGroup レコードに関連する Parts 情報を、仮想フラグで絞り込んで取得します。
        /// </summary>
        /// <param name="model">PartsGroup 情報。</param>
        /// <param name="partsType">取得対象の PartsType 情報。</param>
        /// <param name="virtualFlag">仮想部品を対象とする場合は true。</param>
        /// <returns>
        /// 取得した Parts 情報一覧。
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// model が null です。
        /// </exception>
        public IEnumerable<Model.Parts> Enumerate(Model.PartsGroup model, PartsType partsType, bool virtualFlag)
        {
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return (TableAdapter as TBL_PartsTableAdapter).Enumerate(model, partsType, virtualFlag);
            });
        }

        /// <summary>
        ///  パーツ情報を、仮想フラグで絞り込んで取得します。
        /// </summary>
        /// <param name="partsType">検索条件のパーツタイプ。</param>
        /// <param name="virtualFlag">仮想部品を対象とする場合は true。</param>
        /// <returns>
        /// パーツ情報リスト。
        /// </returns>
        public IEnumerable<Model.Parts> Enumerate(PartsType partsType, bool virtualFlag)
        {
            return EnumerateModel(() =>
            {
                // There is no null check because both filters are value types.
                return (TableAdapter as TBL_PartsTableAdapter).Enumerate(partsType, virtualFlag);
            });
        }

        /// <summary>
        /// 指定されたマシン管理に関連する共通部品の Parts 情報を取得します。
        /// </summary>
        /// <param name="model">Machine 情報。</param>
        /// <param name="partsType">取得対象の PartsType 情報。</param>
        /// <returns>
        /// 取得した Parts 情報一覧。
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// model が null です。
        /// </exception>
        public IEnumerable<Model.Parts> EnumerateGeneral(Model.Machine model, PartsType partsType)
        {
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // Returns only the parts of the machine's common groups, filtered by type.
                return (TableAdapter as TBL_PartsTableAdapter).EnumerateGeneral(model, partsType);
            });
        }

        /// <summary>
        /// 指定された PartsGroup レコードに関連する共通部品の Parts 情報を取得します。
        /// </summary>
        /// <param name="model">PartsGroup 情報。</param>
        /// <param name="partsType">取得対象の PartsType 情報。</param>
        /// <returns>
        /// 取得した Parts 情報一覧。
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// model が null です。
        /// </exception>
        public IEnumerable<Model.Parts> EnumerateGeneral(Model.PartsGroup model, PartsType partsType)
        {
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // Returns only the parts of the common group, filtered by type.
                return (TableAdapter as TBL_PartsTableAdapter).EnumerateGeneral(model, partsType);
            });
        }

        /// <summary>
        /// 指定された Parts 情報を、指定された NicTeaming 情報と紐付けます。
        /// </summary>
        /// <param name="model">NicTeaming 情報。</param>
        /// <param name="list">Parts 情報のリスト。</param>
        /// <exception cref="ArgumentNullException">
        /// model が null です。
        /// list が null です。
        /// </exception>
        public void Connect(Model.NicTeaming model, IEnumerable<Model.Parts> list)
        {
            ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                NicTeamingRelation relation = Session.GetDao<NicTeamingRelation>();
                // A fresh DAO is taken from the session rather than using this instance, so the
                // reads and connects below go through the session's copy.
                Parts partsDao = Session.GetDao<Parts>();
                PartsGroup partsGroupDao = Session.GetDao<PartsGroup>();
                PartsGroupRelation partsGroupRelation = Session.GetDao<PartsGroupRelation>();
                // Reads the part for this team. The new team relations and the group assignment
                // below depend on it being found.
                Model.Parts masterParts = partsDao.Read(model);                     // スレーブ部品
                if (masterParts == null)                                            // スレーブ部品が存在しない。
                {                                                                   // 除外導入の場合スレーブ部品は存在せず紐付け対象から除外
                    return;
                }
                else
                {
                    // The team's part is wrapped in a list because the group Connect below takes a
                    // list.
                    List<Model.Parts> masterPartsList = new List<Model.Parts>();
                    masterPartsList.Add(masterParts);
                    Model.NicTeamingRelation item;
                    //スレーブ部品リスト
                    foreach (Model.Parts parts in list)
                    {
                        // One relation row is created for each part in the list. An empty list
                        // creates none but still goes on to the group assignment.
                        item = new Model.NicTeamingRelation(model.Identifier, parts.Identifier);
                        relation.Create(item);
                    }
                    // 既に機器振り分けされている場合は何もしない。
                    foreach (Model.PartsGroup partsGroup in partsGroupDao.Enumerate(masterParts))
                    {
                        return;
                    }
                    //マスタ機器振り分け
                    foreach (Model.PartsGroup partsGroup in partsGroupDao.Enumerate(model))
                    {
                        partsDao.Connect(partsGroup, masterPartsList);
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// 指定された Parts 情報と、指定された NicTeaming 情報の紐付けを解除します。
        /// </summary>
        /// <param name="model">NicTeaming 情報。</param>
        /// <param name="list">Parts 情報。</param>
        /// <exception cref="ArgumentNullException">
        /// model が null です。
        /// list が null です。
        /// </exception>
        public void Disconnect(Model.NicTeaming model, IEnumerable<Model.Parts> list)
        {
            ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

                NicTeamingRelation relation = Session.GetDao<NicTeamingRelation>();
                Parts partsDao = Session.GetDao<Parts>();
                PartsGroup partsGroupDao = Session.GetDao<PartsGroup>();
                PartsGroupRelation partsGroupRelation = Session.GetDao<PartsGroupRelation>();
                // One relation row is deleted for each part in the list. An empty list deletes
                // none, but the remaining-parts check below still runs.
                foreach (Model.Parts parts in list)   //スレーブ部品リスト
                {
                    Model.NicTeamingRelation item = new Model.NicTeamingRelation(model.Identifier, parts.Identifier);
                    relation.Delete(item);
                }
                // This loop is also an existence test. While any part is still linked to the team,
                // its group assignment is kept, so the group link is only removed once the team is
                // emptied.
                foreach (Model.Parts parts in partsDao.Enumerate(model))  //スレーブ部品リスト
                {
                    // スレーブ部品が残っている場合は何もしない。
                    return;
                }
                //スレーブ部品情報
                foreach (Model.PartsGroup partsGroup in partsGroupDao.Enumerate(partsDao.Read(model)))
                {
                    //スレーブ部品情報機器振り分け解除
                    Model.PartsGroupRelation item = new Model.PartsGroupRelation(partsGroup.Identifier, model.PartsId);
                    partsGroupRelation.Delete(item);
                }

            });
        }

        /// <summary>
        /// ファイバチャネルカードのWWN省略導入が有効かを検査する。
        /// </summary>
        /// <param name="hba">検査対象のファイバチャネルカード。</param>
        /// <returns>適用中なら true を、それ以外なら false を返す。</returns>
        /// <exception cref="ArgumentNullException">
        /// hba が null 参照です。
        /// </exception>
        public bool IsConnectedDiskArray(Model.Parts hba)
        {
            return GetType(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), hba, "hba");

                // A part that is not a fibre channel card always gives false and is never looked
                // up.
                if (hba.Type != PartsType.FiberChannelCard)
                {
                    return false;
                }

                DiskArray dao = Session.GetDao<DiskArray>();

                // Returns true on the first disk array found for the card, so one is enough. An
                // empty enumeration gives false.
                foreach (Model.DiskArray diskArray in dao.Enumerate(hba))
                {
                    return true;
                }

                return false;
            });
        }


        /// <summary>
        /// 物理部品からMACアドレスの一覧を返します。
        /// </summary>
        /// <returns>MACアドレスの列挙体。</returns>
        public IEnumerable<string> EnumerateMacAddress()
        {
            return EnumerateType(() =>
            {
                // The result is a sequence of address strings, not part models, so EnumerateType
                // is used instead of EnumerateModel.
                return (TableAdapter as TBL_PartsTableAdapter).EnumerateMacAddress();
            });
        }

        /// <summary>
        /// 指定したマシンと部品タイプからプライマリMACアドレスを取得します。
        /// </summary>
        /// <returns>プライマリMACアドレス。</returns>
        public string GetPrimaryMacAddress(Model.Machine model, PartsType partsType)
        {
            // The null check runs outside the try block, so ArgumentNullException passes to the
            // caller unchanged.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            // This method calls the adapter directly instead of using a wrapper helper.
            try
            {
                return (TableAdapter as TBL_PartsTableAdapter).GetPrimaryMacAddress(model, partsType);
            }
            catch (SqlException ex)
            {
                // A SqlException is rethrown as DataAccessException, carrying the SQL error number
                // and message with the original as its inner exception.
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message);
            }
        }

        /// <summary>
        /// 指定した HBA パーツが割り当てられているかを取得します。
        /// </summary>
        /// <returns>HBA パーツが割り当てられている場合は true。そうでない場合は false。</returns>
        /// <exception cref="ArgumentNullException"><paramref name="hba" /> が null です。</exception>
        public bool IsAssignedHBA(Model.Parts hba)
        {
            return GetType(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), hba, "hba");

                // A part that is not a fibre channel card counts as not assigned.
                if (hba.Type != PartsType.FiberChannelCard)
                {
                    return false;
                }

                DiskController dao1 = Session.GetDao<DiskController>();
                // The result is copied into a list so its count can be checked. Having any disk
                // controller means the card is assigned, and the group check below is skipped.
                var diskControllerList = new List<Model.DiskController>(dao1.Enumerate(hba));
                if (diskControllerList.Count > 0)
                {
                    return true;
                }

                PartsGroup dao2 = Session.GetDao<PartsGroup>();
                // With no disk controller, having any part group also counts as assigned.
                var partsGroupList = new List<Model.PartsGroup>(dao2.Enumerate(hba));
                if (partsGroupList.Count > 0)
                {
                    return true;
                }

                return false;
            });
        }

        /// <summary>
        /// 指定した HBA パーツを、割り当てられていない場合のみ削除します。
        /// </summary>
        /// <param name="hba">HBA パーツ情報。</param>
        /// <returns>指定した HBA に一致するレコードが既に存在しない場合は true。そうでない場合は false。</returns>
        /// <exception cref="ArgumentNullException"><paramref name="hba" /> が null です。</exception>
        public bool TryDeleteHBA(Model.Parts hba)
        {
            return GetType(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), hba, "hba");

                // A part that is not a fibre channel card is never deleted and gives false, the
                // same result as an assigned card.
                if (hba.Type != PartsType.FiberChannelCard)
                {
                    return false;
                }

                // If the record no longer exists, the result is true and nothing is deleted.
                Model.Parts hbaModel = Read(hba.Identifier);
                if (hbaModel == null)
                {
                    return true;
                }

                // Delete is only reached for an unassigned card. It also removes all of the card's
                // links, and the result is true. An assigned card is kept and gives false.
                if (!IsAssignedHBA(hba))
                {
                    Delete(hba);
                    return true;
                }

                return false;
            });
        }
    }
}
