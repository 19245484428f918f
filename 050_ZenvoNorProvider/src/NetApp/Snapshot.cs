/*
 * Sets a volume's snapshot reserve by sending snapshot-set-reserve through the session given to
 * the constructor; ModelVolume.Create calls it right after creating a volume.
 */
using NetApp.Manage;

namespace ZenvoNor.Provider.NetApp
{
    /// <summary>
    /// スナップショット機能を担当するクラスです。
    /// </summary>
    internal class Snapshot : ObjectBase
    {

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="s">セッション。</param>
        public Snapshot(ONTAP s)
        {
            session = s;
        }

        /// <summary>
        /// スナップショットの予備容量を設定します。
        /// </summary>
        /// <param name="volName">対象ボリューム</param>
        /// <param name="percentage">予備容量の全体に対する割合。</param>
        public void SetSnapshotReserved(string volName, int percentage)

        {
            NaElement n = new NaElement("snapshot-set-reserve");
            // The percentage is sent as given, with no range check here.
            n.AddNewChild("percentage", percentage.ToString());
            n.AddNewChild("volume", volName);
            Invoke(n);
        }
    }
}
