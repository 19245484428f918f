/*
 * Datastore model for NFS volumes. It adds the remote host and mount point to the base datastore
 * fields.
 */
using System;
using System.Net;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    public class VMwareNasDatastore : VMwareDatastore
    {
        #region private Constructor

        private VMwareNasDatastore(Datastore ds, VimApi.HostNasVolume volume)
            : base(ds)
        {
            Model.FileSystem = FileSystemType.NFS;
            Model.RemoteHostName = ParseRemoteHostName(volume.remoteHost);
            Model.MountPoint = ParseMountPoint(volume.remotePath);
        }
        #endregion
        #region public static Method
        internal static VMwareNasDatastore Convert(Datastore ds)
        {
            // A missing NAS volume gives null, which VMwareDatastore.Convert passes on as null.
            var volume = (ds.DatastoreInfo as VimApi.NasDatastoreInfo).nas;
            if (volume == null)
            {
                return null;
            }

            Logger.Information.Trace5("path : " + volume.remoteHost + ":" + volume.remotePath);

            return new VMwareNasDatastore(ds, volume);
        }
        #endregion
        #region private static method
        private static string ParseRemoteHostName(string orignal)
        {
            var hostName = IPAddress.None;

            // An IP literal is rewritten in the form IPAddress.ToString produces; host names that
            // do not parse are returned as given.
            var isParseIPString = IPAddress.TryParse(orignal, out hostName);
            if (isParseIPString)
            {
                return hostName.ToString();
            }
            else
            {
                return orignal;
            }
        }
        private static string ParseMountPoint(string orignal)
        {
            // NFSバックエンドのマウントポイントが「／」で始まるNFSマウントを作成する実装とする
            if (!orignal.StartsWith("/"))
            {
                return string.Format("/{0}", orignal);
            }
            return orignal;
        }
        #endregion
    }
}
