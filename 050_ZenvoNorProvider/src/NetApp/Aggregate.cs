/*
 * Reads NetApp aggregates with the aggr-list-info call and wraps each one so that its name, uuid,
 * total size and used size are written straight into an underlying StorageProfile model.
 * NaElementToList sends the request and builds the objects, and GetByUuid, GetByName and Enumerate
 * all go through it. EnumerateWithVolume joins that result with the volumes from VolumeReader. The
 * join uses the volume names each aggregate records, and entries whose reply has no uuid are
 * dropped before any caller sees them.
 */
using System;
using System.Collections.Generic;
using NetApp.Manage;
using ZenvoNor.Model;
using ZenvoNor.Provider.Properties;

namespace ZenvoNor.Provider.NetApp
{
    /// <summary>
    /// NetApp Aggregateの情報保持クラス
    /// </summary>
    internal class Aggregate : TALTANORObjectBase<StorageProfile>
    {
        /// <summary>
        /// Aggregate名
        /// </summary>
        public string Name
        {
            get
            {
                return this.taltanorObj.Name;
            }
            set
            {
                this.taltanorObj.Name = value;
            }
        }

        /// <summary>
        /// uuid
        /// </summary>
        public string Uuid
        {
            get
            {
                // The uuid is stored in the model's PoolId field, so ToModel exposes it under that
                // name.
                return this.taltanorObj.PoolId;
            }
            set
            {
                this.taltanorObj.PoolId = value;
            }
        }

        /// <summary>
        /// Aggregate全体のサイズ
        /// </summary>
        public int Size
        {
            get
            {
                return this.taltanorObj.Size;
            }
            set
            {
                this.taltanorObj.Size = value;
            }
        }

        /// <summary>
        /// Aggregateにおける使用済みサイズ監視値
        /// </summary>
        public int Usage
        {
            get
            {
                return this.taltanorObj.Usage;
            }

            set
            {
                this.taltanorObj.Usage = value;
            }
        }

        /// <summary>
        /// The constructor fills this with the name of each child of the volumes element, in reply
        /// order. It is empty, not null, when that element is missing, and EnumerateWithVolume
        /// matches volumes against these names.
        /// </summary>
        public List<String> ContainVolumeNames
        {
            get;
            set;
        }

        /// <summary>
        /// Aggregateオブジェクトを抽出するコンストラクタ
        /// </summary>
        /// <param name="sess">SSC操作のセッション情報</param>
        /// <param name="elm">Aggregate情報のNaElement</param>
        public Aggregate(ONTAP sess, NaElement elm)
        {
            session = sess;

            Name = elm.GetChildContent("name");
            Uuid = elm.GetChildContent("uuid");
            // NOTE 合計値はB単位なのでMBに変換しておく
            Size = NetAppUtility.B2M(elm.GetChildContent("size-total"));
            // NOTE 使用値はResource On_Demand時のみ取得される
            if (elm.GetChildByName("size-used") != null)
            {
                // When size-used is absent this setter is not called, so Usage keeps whatever the
                // StorageProfile created by the base constructor holds.
                Usage = NetAppUtility.B2M(elm.GetChildContent("size-used"));
            }
            //Aggregateに含まれるVolumeの名前を取得
            ContainVolumeNames = new List<string>();
            NaElement volumesElm = elm.GetChildByName("volumes");

            //Aggregate配下にVolumeがなければ、取得しない。
            if (volumesElm != null)
            {
                foreach (NaElement volume in volumesElm.GetChildren())
                {
                    ContainVolumeNames.Add(volume.GetChildContent("name"));
                }
            }
        }

        /// <summary>
        /// uuidからAggregateを取得する
        /// </summary>
        /// <param name="session">SSC操作のセッション情報</param>
        /// <param name="uuid">Aggregateのuuid</param>
        /// <returns>Aggregateオブジェクト</returns>
        public static Aggregate GetByUuid(ONTAP session, String uuid)
        {
            // NOTE 単に名前で検索してしまうと、nameが取れない様なAggregate(vol0等)を参照できないので、自力でFilterする
            List<Aggregate> aggrList = NaElementToList(session, null);
            // Matching ignores letter case under the current culture. Uuid cannot be null here
            // because NaElementToList skips entries without one, and Find returns null when
            // nothing matches.
            return aggrList.Find(
                delegate(Aggregate aggr) { return aggr.Uuid.Equals(uuid, StringComparison.CurrentCultureIgnoreCase); });
        }

        /// <summary>
        /// 名前からAggregateを取得する
        /// </summary>
        /// <param name="session">SSC操作のセッション情報</param>
        /// <param name="name">Aggregateの名前</param>
        /// <returns>Aggregateオブジェクト</returns>
        public static Aggregate GetByName(ONTAP session, String name)
        {
            try
            {
                // Passing the name makes the device filter the list, and the first entry of the
                // reply is returned. If the reply holds no entry with a uuid, indexing the empty
                // list throws ArgumentOutOfRangeException, which this catch does not take.
                return NaElementToList(session, name)[0];
            }
            catch (OperationException e)
            {
                // The catch expects a device failure wrapped in OperationException with an
                // NaApiFailedException inside. Any other shape is rethrown unchanged.
                var ex = e.InnerException as NaApiFailedException;
                // 指定したAggregateが存在しない場合
                if (ex != null && ex.ErrorNo == 13040)
                {
                    return null;
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// 全Aggregateの抽出
        /// </summary>
        /// <param name="sess">SSC操作のセッション情報</param>
        /// <returns>Aggregate一覧</returns>
        public static List<Aggregate> Enumerate(ONTAP sess)
        {
            return NaElementToList(sess, null);
        }

        /// <summary>
        /// Aggregateと所属するVolume一覧の取得
        /// </summary>
        /// <typeparam name="T">IVolumeMemberインタフェース継承クラス</typeparam>
        /// <param name="session">SSC操作のセッション情報</param>
        /// <returns>Aggregateで種類わけしたVolumeのDictionary</returns>
        public static Dictionary<Aggregate, List<T>> EnumerateWithVolume<T>(ONTAP session) where T : IVolumeMember, new()
        {
            // Aggregates and volumes are each enumerated once before the join, not once per
            // aggregate.
            List<Aggregate> aggrs = Aggregate.Enumerate(session);
            List<T> volumes = VolumeReader.Enumerate<T>(session);
            Dictionary<Aggregate, List<T>> result = new Dictionary<Aggregate, List<T>>();

            foreach (Aggregate item in aggrs)
            {
                // Every aggregate becomes a key, even one with no matching volume.
                result.Add(item, new List<T>());
                foreach (string volName in item.ContainVolumeNames)
                {
                    // Names are compared with ==, an exact ordinal match, and a listed name with
                    // no enumerated volume is skipped. Example: names [v1, v2] with only v1
                    // enumerated give a list holding just v1.
                    T targetVol = volumes.Find(delegate(T vol) { return vol.Name == volName; });
                    if (targetVol != null)
                    {
                        result[item].Add(targetVol);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// NaElement形式のAggregate一覧を、List＜Aggregate＞形式に変更
        /// </summary>
        /// <param name="sess">SSC操作のセッション情報</param>
        /// <param name="name">Aggregateの名前</param>
        /// <returns>NaElement形式のAggregate一覧</returns>
        internal static List<Aggregate> NaElementToList(ONTAP sess, String name)
        {
            // An aggregate child is added only when a name is given; with null the request lists
            // every aggregate.
            NaElement req = new NaElement("aggr-list-info");
            if (name != null)
            {
                req.AddNewChild("aggregate", name);
            }
            NaElement res = sess.Invoke(req);

            List<Aggregate> result = new List<Aggregate>();
            // The reply is walked two levels deep: each child of the reply is a container whose
            // children are aggregate entries.
            foreach (NaElement elm in res.GetChildren())
            {
                foreach (NaElement aggr in elm.GetChildren())
                {
                    // NOTE uuidが取れないものはスルー
                    if (aggr.GetChildContent("uuid") != null)
                    {
                        result.Add(new Aggregate(sess, aggr));
                    }
                }
            }

            return result;
        }
    }
}
