/*
 * Adapts a StorageProfile model object to IVolumeMember so that VolumeReader can fill it from
 * volume-list-info exactly like ModelVolume; it sends no requests of its own.
 */
using NetApp.Manage;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.NetApp
{
    internal class ProfileVolume : TALTANORObjectBase<StorageProfile>, IVolumeMember
    {
        #region public property

        public string Name
        {
            get { return taltanorObj.Name; }
            set { taltanorObj.Name = value; }
        }
        public string Uuid
        {
            get { return taltanorObj.UniqueId; }
            set { taltanorObj.UniqueId = value; }
        }
        public int Size
        {
            get { return taltanorObj.Size; }
            set { taltanorObj.Size = value; }
        }
        public int Usage
        {
            get { return taltanorObj.Usage; }
            set { taltanorObj.Usage = value; }
        }
        /// <summary>
        /// Set only by VolumeReader, when the name equals the root volume name.
        /// </summary>
        public bool IsRoot { get; set; }
        #endregion public property

        #region Constructor

        /// <summary>
        /// 何もしない構成子。
        /// 初期値をセットする
        /// </summary>
        public ProfileVolume()
        {
            IsRoot = false;
        }

        /// <summary>
        /// VolumeReader calls this right after construction, since the parameterless constructor
        /// leaves the session unset.
        /// </summary>
        public void SetSession(ONTAP s)
        {
            session = s;
        }

        #endregion Constructor
    }
}
