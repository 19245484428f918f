/*
 * Reads a stored datastore file by a target identifier, refreshes a file object in place and lists
 * the files of a disk partition. Each call opens its own transaction, uses the datastore file DAO
 * and disposes the session without committing, wrapped in TryInvoke for logging and argument
 * checks.
 */
using System;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.DataAccess {
    /// <summary>
    /// ディレクトリパスの永続化を担当するデータアクセスクラスです。
    /// </summary>
    public class DatastoreFile : DataAccessBase<ZenvoNor.Model.DatastoreFile, ZenvoNor.Model.DatastoreFileCollection> {

        public static ZenvoNor.Model.DatastoreFile Read(Guid targetId) {
            return TryInvoke(delegate() {
                if (targetId == Guid.Empty) {
                    throw new ArgumentNullException("targetId");
                }
                ZenvoNor.Model.DatastoreFile model;
                using (ZenvoNor.ConfigurationManagement.Transaction session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction()) {
                    ZenvoNor.ConfigurationManagement.Dao.DatastoreFile dao = session.GetDao <ZenvoNor.ConfigurationManagement.Dao.DatastoreFile>();
                    // The parameter is passed straight to dao.Read. Guid.Empty is rejected
                    // beforehand with ArgumentNullException.
                    model = dao.Read(targetId);
                }
                return model;
            }) as ZenvoNor.Model.DatastoreFile;
        }

        /// <summary>
        /// newModelと同一の識別子を持つファイルモデルオブジェクトを再読み込みします。
        /// </summary>
        /// <remarks>戻り値の得られるオブジェクトは、同一性を保証しません。</remarks>
        public static ZenvoNor.Model.DatastoreFile Reload(ZenvoNor.Model.DatastoreFile file) {
            return TryInvoke(delegate() {
                // Only Identifier is checked. The same instance passed in is handed to dao.Reload
                // and returned, so callers holding it see whatever Reload sets on it.
                if (file.Identifier == Guid.Empty) {
                    throw new ArgumentNullException("file.Identifier");
                }
                using (ZenvoNor.ConfigurationManagement.Transaction session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction()) {
                    ZenvoNor.ConfigurationManagement.Dao.DatastoreFile dao = session.GetDao <ZenvoNor.ConfigurationManagement.Dao.DatastoreFile>();
                    dao.Reload(file);
                }
                return file;
            }) as ZenvoNor.Model.DatastoreFile;
        }

        public static ZenvoNor.Model.DatastoreFileCollection Enumerate(ZenvoNor.Model.DiskPartition model) {
            return TryInvoke(delegate() {
                if (model == null) {
                    throw new ArgumentNullException("model");
                }
                // This check uses Identifier, whereas the base class Update and Delete check
                // ElementId.
                if (model.Identifier == Guid.Empty) {
                    throw new ArgumentException(String.Format(Resource.NOT_APPOINT_IDENTIFIER, "model.Identifier"));
                }
                ZenvoNor.Model.DatastoreFileCollection dataSorces = new ZenvoNor.Model.DatastoreFileCollection();
                // The DAO results are copied into a new collection inside the using block so the
                // enumeration finishes while the session is open.
                using (Transaction session = Cmdb.Default.GetTransaction()) {
                    var dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DatastoreFile>();
                    foreach (var dataSorce in dao.Enumerate(model)) {
                        dataSorces.Add(dataSorce);
                    }
                }
                return dataSorces;
            }) as ZenvoNor.Model.DatastoreFileCollection;
        }
    }
}
