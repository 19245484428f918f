/*
 * Represents one ONTAP volume backed by a DiskVolume model object and sends volume-create,
 * volume-offline and volume-destroy through the inherited Invoke on the ONTAP session.
 * VolumeReader builds instances with the parameterless constructor and then calls SetSession, so a
 * session must be set before Create, Delete or Offline is used. Create can also set the snapshot
 * reserve, and it removes any NFS export rule for the new volume's /vol path.
 */
using System;
using NetApp.Manage;

namespace ZenvoNor.Provider.NetApp
{
    /// <summary>
    /// Volume情報を扱うクラス
    /// </summary>
    internal class ModelVolume : TALTANORObjectBase<global::ZenvoNor.Model.DiskVolume>, IVolumeMember
    {
        /// <summary>
        /// プロパティ
        /// </summary>
        /// <value></value>
        public string Name{
            get{return taltanorObj.Name;}
            set{taltanorObj.Name = value;}
        }
        public string Uuid{
            get{return taltanorObj.UniqueId;}
            set{taltanorObj.UniqueId = value;}
        }
        public int Size{
            get{return taltanorObj.Size;}
            set{taltanorObj.Size = value;}
        }
        public int Usage{
            get{return taltanorObj.Usage;}
            set{taltanorObj.Usage = value;}
        }
        /// <summary>
        /// Set by VolumeReader when the name equals the filer's root volume name; Nfs skips such
        /// volumes when listing exports.
        /// </summary>
        public bool IsRoot { get; set; }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ModelVolume()
        {
            IsRoot = false;
        }

        public ModelVolume(ONTAP sess)
        {
            session = sess;
            IsRoot = false;
        }

        public void SetSession (ONTAP s)
        {
            session = s;
        }


        /// <summary>
        /// 指定したアグレゲートの上にこの情報から一直線なボリュームを作る
        /// </summary>
        /// <param name="aggrName">アグレゲートの名前</param>
        public void Create(String aggrName)
        {
            Create(aggrName, null);
        }

        /// <summary>
        /// ボリュームの設定情報
        /// </summary>
        public class VolumeSetting
        {
            public int SnapshotReserved { get; set; }
        }

        /// <summary>
        /// 指定したアグレゲートの上にこの情報と指定した情報から一直線なボリュームを作る
        /// </summary>
        /// <param name="aggrName">アグレゲートの名前</param>
        /// <param name="setting">作成時の設定</param>
        public void Create(String aggrName, VolumeSetting setting)
        {
            NaElement n = new NaElement("volume-create");
            n.AddNewChild("containing-aggr-name", aggrName);
            n.AddNewChild("volume", Name);
            // Size is sent with an 'm' suffix, so a Size of 1024 becomes "1024m".
            n.AddNewChild("size", Size.ToString() + 'm');
            Invoke(n);

            // スナップショット予備容量設定
            if (setting != null) {
                // Runs only after volume-create has returned, because it names the volume just
                // created; an exception from any call here stops the remaining steps.
                Snapshot s = new Snapshot(session);
                s.SetSnapshotReserved(Name, setting.SnapshotReserved);
            }

            // nfsexport削除
            Nfs.DeleteByPathName(session, "/vol/" + Name);
        }

        /// <summary>
        /// ボリュームを削除する。
        /// </summary>
        public void Delete()
        {
            // Offline ignores an already-offline volume, so Delete works on a volume in either
            // state; any other Offline failure propagates before the destroy request is sent.
            Offline();

            NaElement n = new NaElement("volume-destroy");
            n.AddNewChild("name", Name);
            Invoke(n);
        }

        /// <summary>
        /// ボリュームをオフラインにする
        /// </summary>
        public void Offline()
        {
            NaElement n = new NaElement("volume-offline");
            n.AddNewChild("name", Name);

            // ONTAP.Invoke wraps API failures in an OperationException whose InnerException is the
            // NaApiFailedException, which is why the inner ErrorNo is tested. Only EVOLUMEOFFLINE
            // is swallowed and logged at TRACE; everything else is rethrown unchanged.
            try {
                Invoke(n);
            } catch (Exception e) {
                // 既にオフラインの時は何もしない
                if (e.InnerException is NaApiFailedException && ((NaApiFailedException)e.InnerException).ErrorNo == (Int32)ErrNo.EVOLUMEOFFLINE) {
                    NetAppProviderLog.DebugLog(NetAppUtility.GetMethodName(), DLevel.TRACE, string.Format("{0} is offline already.", Name));
                } else {
                    throw;
                }
            }
        }
    }
}
