/*
 * Lists volumes with volume-list-info and turns each entry into the caller's IVolumeMember type,
 * such as ModelVolume or ProfileVolume, bound to the caller's session. Every lookup first sends
 * volume-get-root-name so the root volume can be flagged and, unless isContainRoot is set, left
 * out. GetByUuid filters the full list locally. GetByName asks ONTAP for a single volume and turns
 * ONTAP's does-not-exist error into default(T).
 */
using System;
using System.Collections.Generic;
using NetApp.Manage;

namespace ZenvoNor.Provider.NetApp
{
    /// <summary>
    /// ボリュームの情報収集を作業を担当するクラスです
    /// </summary>
    internal abstract class VolumeReader
    {

        #region public method

        public static T GetByUuid<T> (ONTAP session, string uuid) where T : IVolumeMember, new()
        {
            List<T> vols = NaElementToList<T>(session, null, false);
            
            // Compares case-insensitively, skips entries without a uuid, and returns default(T)
            // when nothing matches; the root volume is never found here.
            return vols.Find(delegate(T vol)
                             {
                                 return vol.Uuid != null && vol.Uuid.Equals(uuid, StringComparison.CurrentCultureIgnoreCase);
                             });
        }

        /// <summary>
        /// Same as the three-argument overload with isContainRoot false.
        /// </summary>
        public static T GetByName<T>(ONTAP session, string name) where T : IVolumeMember, new()
        {
            try{
                T ret = NaElementToList<T>(session, name, false)[0];
                return ret;
            } catch(OperationException e) {
                // The OperationException comes from ONTAP.Invoke with the NaApiFailedException as
                // inner exception; only the does-not-exist error becomes default(T), and every
                // other failure is rethrown.
                if (e.InnerException is NaApiFailedException && ((NaApiFailedException)e.InnerException).ErrorNo == (Int32)ErrNo.EVOLUMEDOESNOTEXIST) { //13040
                    return default(T);
                }
                throw;
            }
        }

        public static T GetByName<T>(ONTAP session, string name, bool isContainRoot) where T : IVolumeMember, new()
        {

            try{
                T ret = NaElementToList<T>(session, name, isContainRoot)[0];
                return ret;
            } catch(OperationException e) {
                if (e.InnerException is NaApiFailedException && ((NaApiFailedException)e.InnerException).ErrorNo == (Int32)ErrNo.EVOLUMEDOESNOTEXIST) { //13040
                    return default(T);
                }
                throw;
            }
        }
        public static List<T> Enumerate<T>(ONTAP session) where T : IVolumeMember, new()
        {
            return NaElementToList<T>(session, null, false);
        }

        private static List<T> NaElementToList<T> (ONTAP session, string name, bool isContainRoot) where T : IVolumeMember, new()
        {
            // Fetched once per call, before listing, so IsRoot can be set while each entry is
            // filled.
            string rootVolumeName = GetRootVolumeName(session);

            NaElement n = new NaElement("volume-list-info");
            if (name != null) {
                n.AddNewChild("volume", name);
            }
            NaElement outElem = session.Invoke(n);

            List<T> list = new List<T>();

            foreach(NaElement element in outElem.GetChildren()) {
                foreach(NaElement child in element.GetChildren()) {

                    T vol = new T();
                    vol.SetSession(session);

                    vol.Name = child.GetChildContent("name");
                    vol.Uuid = child.GetChildContent("uuid");
                    // Both sizes are converted with NetAppUtility.B2M from the size-total and
                    // size-used fields.
                    vol.Size = NetAppUtility.B2M(child.GetChildContent("size-total"));
                    vol.Usage = NetAppUtility.B2M(child.GetChildContent("size-used"));

                    if (vol.Name == rootVolumeName) {
                        vol.IsRoot = true;
                    }

                    // Example: with root volume vol0, a list holding vol0 and v1 returns only v1
                    // unless isContainRoot is true; an entry with neither name nor uuid is dropped
                    // in either case.
                    if (isContainRoot || !vol.IsRoot) {
                        if (vol.Uuid != null || vol.Name != null) {
                            list.Add(vol);
                        }
                    }
                }
            }

            return list;
        }

        public static string GetRootVolumeName(ONTAP session)
        {
            NaElement n = new NaElement("volume-get-root-name");
            NaElement outElem = session.Invoke(n);
            return outElem.GetChildContent("volume");
        }
        #endregion
    }
}
