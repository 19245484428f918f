/*
 * Gives every model-specific data access class static create, update, delete, enumerate and
 * caller-driven modify operations, all routed through TryInvoke. Each operation opens its own
 * transaction from Cmdb.Default, gets the DAO matching the model type through GetDaoFromModel, and
 * commits only when the work returns without throwing. TryInvoke runs the operation as a delegate
 * returning object, so void operations return true and reads are cast back by the caller.
 */
using System;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.DataAccess {
    /// <summary>
    /// データアクセスレイヤの基底クラスです。
    /// CRUDの処理を提供します。
    /// </summary>
    /// <typeparam name="T">モデルの型。</typeparam>
    /// <typeparam name="TCollection">モデルコレクションの型。</typeparam>
    public abstract class DataAccessBase<T, TCollection> where T : ZenvoNor.Model.ModelBase where TCollection : ZenvoNor.Model.ModelCollection<T>, new() {
        /// <summary>
        /// Returns object so that one TryInvoke serves both reads, which return the model or
        /// collection, and writes, which return a dummy true.
        /// </summary>
        protected delegate object ModifyCommand();

        public static void Create(T model) {
            TryInvoke(delegate() {
                if(model == null) {
                    throw new ArgumentNullException("model");
                }
                using (Transaction session = Cmdb.Default.GetTransaction()) {
                    var dao = session.GetDaoFromModel<T>();
                    dao.Create(model);
                    session.Commit();
                }
                return true;
            });
        }

        /// <summary>
        /// Unlike Create, Update and Delete refuse a model whose ElementId is Guid.Empty.
        /// </summary>
        public static void Update(T model) {
            TryInvoke(delegate() {
                if (model == null) {
                    throw new ArgumentNullException("model");
                }
                if(model.ElementId == Guid.Empty) {
                    throw new ArgumentException(String.Format(Resource.NOT_APPOINT_IDENTIFIER, "model.ElementId"));
                }
                using (Transaction session = Cmdb.Default.GetTransaction()) {
                    var dao = session.GetDaoFromModel<T>();
                    dao.Update(model);
                    session.Commit();
                }
                return true;
            });
        }

        public static void Delete(T model) {
            TryInvoke(delegate() {
                if (model == null) {
                    throw new ArgumentNullException("model");
                }
                if (model.ElementId == Guid.Empty) {
                    throw new ArgumentException(String.Format(Resource.NOT_APPOINT_IDENTIFIER, "model.ElementId"));
                }
                using (Transaction session = Cmdb.Default.GetTransaction()) {
                    var dao = session.GetDaoFromModel<T>();
                    dao.Delete(model);
                    session.Commit();
                }
                return true;
            });
        }

        /// <summary>
        /// Every stored record of the model, read in its own transaction.
        /// </summary>
        public static TCollection Enumerate() {
            // The explicit cast throws if the delegate's result is not a TCollection, while the
            // sibling reads in derived classes use as and yield null.
            return (TCollection)TryInvoke(delegate() {
                TCollection collection = new TCollection();
                using (Transaction session = Cmdb.Default.GetTransaction()) {
                    var dao = session.GetDaoFromModel<T>();
                    foreach (T model in dao.Enumerate()) {
                        collection.Add(model);
                    }
                }
                return collection;
            });
        }

        /// <summary>
        /// Runs the caller's changes in one transaction of their own, committed when they return (053's server
        /// changes several elements at once through it).
        /// </summary>
        public static void Modify(Action<Transaction> modify) {
            TryInvoke(delegate() {
                if (modify == null) {
                    throw new ArgumentNullException("modify");
                }
                // If modify throws, Commit is skipped and the session is only disposed before the
                // exception leaves through TryInvoke.
                using (Transaction session = Cmdb.Default.GetTransaction()) {
                    modify(session);
                    session.Commit();
                }
                return true;
            });
        }

        protected static object TryInvoke(ModifyCommand command) {
            // The method name from Utility.GetMethodName(2) labels the Start, Exception and End
            // log entries.
            string method = Utility.GetMethodName(2);
            LogWriter.Start(method);
            try {
                return command.Invoke();
            } catch (DataAccessException e) {
                LogWriter.Exception(method, e);
                throw;
            } catch (ArgumentNullException e) {
                LogWriter.Exception(method, e);
                throw;
            } catch (ArgumentException e) {
                LogWriter.Exception(method, e);
                throw;
            } finally {
                LogWriter.End(method);
            }
        }

    }
}
