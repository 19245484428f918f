/*
 * Base class for the data access objects of one model type. It holds the table adapter and the
 * transaction, and it runs each operation through a wrapper. The wrapper checks the session first
 * and turns a SqlException into a DataAccessException named after the calling method. Create,
 * Update and Delete do their work inside ModifyModel, and Enumerate goes through EnumerateModel.
 * Create also writes the model's extended parameters through an ExtendedParameter DAO obtained
 * from the same Session. Delete uses a static flag to decide whether a missing row is only logged
 * or raised as an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Data.SqlClient;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// モデルの DAO クラスのベースクラスを定義します。
    /// </summary>
    /// <typeparam name="T">インスタンスのモデルの型。</typeparam>
    [HasAdapter(true)]
    public abstract class DaoBase<T> : IDaoBase<T> where T : ModelBase
    {
        /// <summary>
        /// テーブルアダプタを取得または設定します。
        /// ExtendedParameterDao で使用するアダプタを参照するため internal 指定。
        /// </summary>
        internal ITableAdapter<T> TableAdapter { get; set; }

        /// <summary>
        /// データベースアクセスを実施するトランザクションオブジェクトを取得または設定します。
        /// </summary>
        protected internal Transaction Session {get; set; }

        /// <summary>
        /// エレメント拡張情報にアクセスするための DAO オブジェクトを取得します。
        /// </summary>
        protected ExtendedParameter ExtParaDao
        {
            get
            {
                if (m_ExtParaDao == null)
                {
                    // The DAO is obtained from Session on first access and then reused by later
                    // calls on this instance.
                    m_ExtParaDao = Session.GetDao<ExtendedParameter>();
                }

                return m_ExtParaDao;
            }
        }


        /// <summary>
        /// エレメント拡張情報にアクセスするための DAO オブジェクトを取得または設定します。
        /// </summary>
        protected ExtendedParameter m_ExtParaDao;

        /// <summary>
        /// 削除対象要素が存在しない場合への対処の設定。
        /// ソフトウェアライブラリ登録情報は、削除対象が存在しない場合は
        /// ログの出力のみを行うようにするため、フラグによって制御する。
        /// </summary>
        private static bool ignoreNoDeleteData = false;

        /// <summary>
        /// 削除対象要素が存在しない場合への対処を設定します。
        /// </summary>
        /// <param name="flag">削除対象が存在しない場合にログの出力のみを行うか。</param>
        internal static void SetIgnoreNoDeleteData(bool flag)
        {
            // ignoreNoDeleteData is static inside a generic class, so there is one flag for each
            // model type T. Setting it affects every DAO instance for that T, but not DAOs for
            // other model types.
            ignoreNoDeleteData = flag;
        }

        #region コンストラクタ

        /// <summary>
        /// 引数情報を指定して、<see cref="DaoBase&lt;T&gt;"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="session">このインスタンスが使用するトランザクションオブジェクト。</param>
        protected DaoBase(Transaction session)
        {
            // The session is validated before it is stored, and each wrapper below validates it
            // again before running its command.
            session.CheckValidity();
            this.Session = session;
        }

        #endregion コンストラクタ


        #region DAO インターフェース

        /// <summary>
        /// 作成処理を取得または設定します。
        /// </summary>
        /// <param name="model">アイテムのモデル。</param>
        public virtual void Create(T model)
        {
            // The null check runs inside the lambda, so it happens after ModifyModel has validated
            // the session. A SqlException from either the adapter or the extended-parameter write
            // surfaces as a DataAccessException.
            ModifyModel(() =>
            {                
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                TableAdapter.Create(model);

                // 拡張情報を持たないエレメントについては、除外処理をAdapter側で実施
                if (model.ExtendedParameters.Count > 0)
                {
                    // This step is skipped when the model has no extended parameters. Otherwise
                    // they are written under the model's ElementId after the row itself.
                    this.ExtParaDao.Create (model.ElementId , model.ExtendedParameters);
                }

            });
            // ResetDiff runs outside ModifyModel and is reached only if the command did not throw,
            // so a failed create never gets here.
            model.ResetDiff();
        }

        /// <summary>
        /// 更新処理を取得または設定します。
        /// </summary>
        /// <param name="model">アイテムのモデル。</param>
        public virtual void Update(T model)
        {
            ModifyModel( () =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // The adapter returns the count of affected rows. Zero is treated as the model not
                // existing and raised as an error rather than passed over.
                if (TableAdapter.Update(model) == 0)
                {
                    throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_MODIFY_MODEL_NOT_EXIST, model.ElementId);
                }
            });
        }

        /// <summary>
        /// 削除処理を取得または設定します。
        /// </summary>
        /// <param name="model">アイテムのモデル。</param>
        public virtual void Delete(T model)
        {
            ModifyModel( () =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // The runtime type, not T, goes into the messages, so a derived model is reported
                // by its own full name.
                Type type = model.GetType();
                int succ = TableAdapter.Delete(model);
                // Any positive count counts as success. Only zero falls through to the missing-row
                // handling.
                if (succ > 0)
                {
                    return;
                }

                // When the flag is set, a missing row only produces a warning, and Delete returns
                // normally.
                if (ignoreNoDeleteData == true)
                {
                    LogWriter.Warning(Utility.GetMethodName(), string.Format(Resource.IDM_DEL_MODEL_NOT_EXIST,
                        type.FullName, model.ElementId));
                    return;
                }
                // Otherwise a missing row is an error, reported with the type name and ElementId.
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_MODIFY_MODEL_NOT_EXIST,
                    type.FullName, model.ElementId);
            });
        }

        /// <summary>
        /// このDAOのオブジェクトに関連付けられた型の要素を順に返します。
        /// </summary>
        /// <returns>要素の列挙型。</returns>
        public virtual IEnumerable<T> Enumerate()
        {
            return EnumerateModel<T>(() =>
            {
                // The adapter's sequence is handed back to the caller as it is.
                return TableAdapter.Enumerate();
            });
        }

        #endregion

        #region DAO 共通処理

        /// <summary>
        /// 要素のDB操作を共通化。
        /// </summary>
        protected delegate void ModifyCommand();

        /// <summary>
        /// 要素のDB操作を共通化。
        /// </summary>
        protected delegate int UpdateAcceptPasswordCommand();

        /// <summary>
        /// 要素のDB操作を共通化。
        /// </summary>
        /// <param name="command">処理</param>
        protected void ModifyModel (ModifyCommand command)
        {
            // StackFrame(1) is the method that called this helper, so errors name the DAO
            // operation instead of ModifyModel. Example: a failing Create that is not overridden
            // is reported as "DaoBase`1.Create".
            StackFrame stackFrame = new StackFrame(1);

            System.Reflection.MethodBase info = stackFrame.GetMethod();
            string callerName = string.Format ("{0}.{1}", info.DeclaringType.Name, info.Name);

            try
            {
                // The session is checked on every call, not only when the DAO is constructed.
                Session.CheckValidity ();
                command();
            }
            catch (SqlException se)
            {
                // Only SqlException is wrapped. Other exceptions, including the
                // DataAccessException thrown inside Update or Delete, pass through unchanged.
                throw new DataAccessException(callerName , Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
            }
        }

        /// <summary>
        /// 要素のDB操作を共通化。
        /// </summary>
        protected delegate IEnumerable<MODEL> EnumerateCommand<MODEL>()
            where MODEL : ZenvoNor.Model.IExtendedParameters;

        /// <summary>
        /// 要素のDB操作を共通化。
        /// </summary>
        /// <param name="command">処理</param>
        protected IEnumerable<MODEL> EnumerateModel<MODEL>(EnumerateCommand<MODEL> command)
            where MODEL : ZenvoNor.Model.IExtendedParameters
        {
            // The caller lookup and wrapping are the same as in ModifyModel, but this helper
            // returns the command's sequence.
            StackFrame stackFrame = new StackFrame(1);

            System.Reflection.MethodBase info = stackFrame.GetMethod();
            string callerName = string.Format("{0}.{1}", info.DeclaringType.Name, info.Name);

            try
            {
                Session.CheckValidity();
                // Only the call to command is inside the try. The returned sequence is iterated
                // later by the caller, outside this handler.
                return command();
            }
            catch (SqlException se)
            {
                throw new DataAccessException(callerName, Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
            }
        }

        /// <summary>
        /// 要素のDB操作を共通化。
        /// </summary>
        protected delegate MODEL ReadCommand<MODEL> ()
            where MODEL : ZenvoNor.Model.IExtendedParameters;

        /// <summary>
        /// 要素のDB操作を共通化。
        /// </summary>
        /// <param name="command">処理</param>
        protected MODEL ReadModel<MODEL>(ReadCommand<MODEL> command)
            where MODEL : ZenvoNor.Model.IExtendedParameters
        {
            // Same check-and-wrap pattern, returning the single model that the command produces.
            StackFrame stackFrame = new StackFrame(1);

            System.Reflection.MethodBase info = stackFrame.GetMethod();
            string callerName = string.Format ("{0}.{1}", info.DeclaringType.Name, info.Name);

            try
            {
                Session.CheckValidity ();
                return command();
            }
            catch (SqlException se)
            {
                throw new DataAccessException(callerName , Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
            }
        }


        /// <summary>
        /// 要素のDB操作を共通化。列挙の最初の要素 (なければ null) を返します。
        /// </summary>
        /// <param name="command">処理</param>
        protected MODEL ReadModel<MODEL>(EnumerateCommand<MODEL> command)
            where MODEL : ZenvoNor.Model.IExtendedParameters
        {
            // This goes through EnumerateModel, so the caller name recorded there is this
            // ReadModel overload, not the DAO method that called it.
            foreach (MODEL model in EnumerateModel<MODEL>(command))
            {
                return model;
            }
            // An empty sequence yields default(MODEL), which is null for reference types.
            // Otherwise the loop returns the first element and stops.
            return default(MODEL);
        }

        /// <summary>
        /// 要素のDB操作を共通化。
        /// </summary>
        protected delegate MODEL GetTypeCommand<MODEL>();

        /// <summary>
        /// 要素のDB操作を共通化。
        /// </summary>
        /// <param name="command">処理</param>
        /// <returns>
        /// ユーザー認証情報を1件取得
        /// </returns>
        protected MODEL GetType<MODEL>(GetTypeCommand<MODEL> command)
        {
            // Unlike the other wrappers, MODEL has no constraint here, so any result type can be
            // returned. The checking and wrapping match ReadModel.
            StackFrame stackFrame = new StackFrame(1);

            System.Reflection.MethodBase info = stackFrame.GetMethod();
            string callerName = string.Format ("{0}.{1}", info.DeclaringType.Name, info.Name);

            try
            {
                Session.CheckValidity ();
                return command();
            }
            catch (SqlException se)
            {
                throw new DataAccessException(callerName , Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
            }
        }

        /// <summary>
        /// 要素のDB操作を共通化。
        /// </summary>
        protected delegate IEnumerable<MODEL> EnumerateTypeCommand<MODEL>();

        /// <summary>
        /// 要素のDB操作を共通化。複数の行を取得する
        /// </summary>
        /// <param name="command">処理</param>
        /// <returns>
        /// 複数の行
        /// </returns>
        protected IEnumerable<MODEL> EnumerateType<MODEL>(EnumerateTypeCommand<MODEL> command)
        {
            // Same as EnumerateModel, but without the IExtendedParameters constraint on the
            // element type.
            StackFrame stackFrame = new StackFrame(1);

            System.Reflection.MethodBase info = stackFrame.GetMethod();
            string callerName = string.Format ("{0}.{1}", info.DeclaringType.Name, info.Name);

            try
            {
                Session.CheckValidity ();
                return command();
            }
            catch (SqlException se)
            {
                throw new DataAccessException(callerName , Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
            }
        }

        /// <summary>
        /// 要素のDB操作を共通化
        /// 要素数の取得を行う。
        /// </summary>
        protected delegate int GetCountCommand();

        /// <summary>
        /// 要素のDB操作を共通化。
        /// </summary>
        /// <param name="command">処理</param>
        /// <returns>
        /// 件数
        /// </returns>
        protected int GetCount(GetCountCommand command)
        {
            // The command's count is returned as it is. A SqlException during the count surfaces
            // as a DataAccessException naming the method that called GetCount.
            StackFrame stackFrame = new StackFrame(1);

            System.Reflection.MethodBase info = stackFrame.GetMethod();
            string callerName = string.Format ("{0}.{1}", info.DeclaringType.Name, info.Name);

            try
            {
                Session.CheckValidity ();
                return command();
            }
            catch (SqlException se)
            {
                throw new DataAccessException(callerName , Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
            }
        }
        #endregion
    }
}
