/*
 * Base class for element DAOs that adds bookkeeping around the inherited create, update and
 * delete. Update writes only the changed columns with a generated SQL command and then writes the
 * extended parameter dictionary. Delete removes the row and then its extended parameters, custom
 * properties, tags and role references through DAOs fetched lazily from the same session. Create,
 * Update and Delete refresh a static UpdateDate when Initialize has turned saving on; because
 * these statics live in a generic class, each element type T keeps its own timestamp, switch and
 * lock. Reload re-reads a model in place, and UpdateAcceptPassword updates with a caller-chosen
 * password setting and its own error wrapping.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Data.SqlClient;

using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// 要素情報 のデータアクセスを行うクラスです
    /// </summary>
    /// <typeparam name="T">ConfigurationManagement.Model.ModelBaseを継承する型</typeparam>
    [UpdateDate(false)]
    public abstract class Element<T> : DaoBase<T>, IReloadable<T>
        where T : ModelBase
    {
        /// <summary>
        /// 拡張パラメータ有りの場合のみtrue。
        /// </summary>
        protected bool m_ExtendedParameterFlag;

        /// <summary>
        /// マシンプロファイル有りの場合のみtrue。
        /// </summary>
        protected bool m_MachineProfileFlag;
        /// <summary>
        /// TagDaoのインスタンスを返します
        /// </summary>
        protected Tag m_TagDao;
        /// <summary>
        /// CustomPropertyDaoのインスタンスを返します
        /// </summary>
        protected CustomProperty m_CustomPropertyDao;
        /// <summary>
        /// RoleRelationDaoのインスタンスを返します
        /// </summary>
        protected RoleRelation m_RoleRelationDao;
        /// <summary>
        /// ExtendedParameterFlagプロパティ値を扱います。
        /// 値の変更はステートレスなDAOでも複数のDAO間で共有されます。
        /// </summary>
        public virtual bool ExtendedParameterFlag
        {
            get { return m_ExtendedParameterFlag; }
            // The setter keeps the field and the adapter's own flag in step, so adapter reads see
            // the new value; the getter reports only the field.
            set
            {
                m_ExtendedParameterFlag = value;
                ((IElementTableAdapter<T>)TableAdapter).ExtendedParameterFlag = value;
            }
        }

        /// <summary>
        /// MachineProfileFlagプロパティ値を扱います。
        /// 値の変更はステートレスなDAOでも複数のDAO間で共有されます。
        /// </summary>
        public virtual bool MachineProfileFlag
        {
            get { return m_MachineProfileFlag; }
            set
            {
                // Unlike ExtendedParameterFlag, only the field is set here and the adapter is not
                // told.
                m_MachineProfileFlag = value;
            }
        }

        /// <summary>
        /// 更新日時を取得
        /// </summary>
        /// <remarks>
        /// システム管理画面のダブルクリックリフレッシュにて、リロード要否の判定に使用。
        /// 更新系操作を行った場合のみ、更新日時を更新する。
        /// 更新日時を電文に含めるコンポーネントのみ有効とする。
        /// </remarks>
        public static DateTime UpdateDate { get; private set; }
        /// <summary>
        /// These statics exist once per closed type T, so Element&lt;Acl&gt; and
        /// Element&lt;AccessControl&gt; do not share a lock, switch or timestamp.
        /// </summary>
        private static readonly object lockUpdateDate = new object();
        private static bool SaveUpdateDate = false;

        #region Constructor & Initialize
        /// <summary>
        /// コンストラクショ
        /// </summary>
        /// <param name="session">Transaction</param>
        protected Element(Transaction session)
            : base(session)
        { }

        /// <summary>
        /// Sets whether this T records update times and starts UpdateDate at the current time;
        /// until it is called, SaveUpdateDate is false and SetUpdateDate does nothing.
        /// </summary>
        internal static void Initialize(bool saveUpdateDate)
        {
            Element<T>.SaveUpdateDate = saveUpdateDate;
            Element<T>.UpdateDate = DateTime.Now;
        }
        #endregion

        #region Property
        /// <summary>
        /// TagDaoのインスタンスを返します
        /// </summary>
        protected Tag TagDao
        {
            get
            {
                // Fetched from the Session on first use and cached in the field for this DAO's
                // lifetime; CustomPropertyDao and RoleRelationDao work the same way.
                if (m_TagDao == null)
                {
                    m_TagDao = this.Session.GetDao<Tag>();
                }
                return m_TagDao;
            }
        }
        /// <summary>
        /// CustomPropertyDaoのインスタンスを返します
        /// </summary>
        protected CustomProperty CustomPropertyDao
        {
            get
            {
                if (m_CustomPropertyDao == null)
                {
                    m_CustomPropertyDao = this.Session.GetDao<CustomProperty>();
                }
                return m_CustomPropertyDao;
            }
        }
        /// <summary>
        /// RoleRelationDaoのインスタンスを返します
        /// </summary>
        protected RoleRelation RoleRelationDao
        {
            get
            {
                if (m_RoleRelationDao == null)
                {
                    m_RoleRelationDao = this.Session.GetDao<RoleRelation>();
                }
                return m_RoleRelationDao;
            }
        }
        #endregion Property

        #region Method
        #region UpdateDate
        /// <summary>
        /// 更新日時を書き換える
        /// </summary>
        protected static void SetUpdateDate()
        {
            // With saving off, UpdateDate keeps the value set by Initialize, or default(DateTime)
            // if Initialize was never called for this T.
            if (!SaveUpdateDate)
            {
                return;
            }
            // The lock serializes writers of this T's UpdateDate.
            lock (lockUpdateDate)
            {
                UpdateDate = DateTime.Now;
            }
        }
        #endregion
        #region Create

        /// <summary>
        /// 指定したオブジェクトを永続化要素に追加します
        /// </summary>
        /// <param name="model">対象オブジェクト</param>
        public override void Create(T model)
        {
            base.Create(model);
            // Runs only after base.Create returns.
            SetUpdateDate();
        }
        #endregion

        #region Read

        /// <summary>
        /// 指定したオブジェクトを永続化要素から取得します
        /// </summary>
        /// <param name="elementId">対象オブジェクトのElementId</param>
        /// <returns>取得したオブジェクトを返却</returns>
        public virtual T Read(Guid elementId)
        {
            // Delegated to the adapter through ReadModel; unlike Reload, this makes no not-found
            // check of its own.
            return ReadModel(() => ((IElementTableAdapter<T>)TableAdapter).Read(elementId));
        }

        #endregion

        #region Reload

        /// <summary>
        /// 指定したオブジェクトを永続化要素から取得し、引数で受けたオブジェクトにコピーします。
        /// <remarks>変更トラッキングの無い参照系DBアクセスクラス専用の処理です。</remarks>
        /// </summary>
        /// <param name="model">対象オブジェクト</param>
        public virtual void Reload(T model)
        {
            ModifyModel(delegate()
            {
                // A fresh copy is read by ElementId and copied into the caller's object, so
                // references the caller already holds see the stored values.
                T reloadModel = ((IElementTableAdapter<T>)TableAdapter).Read(model.ElementId);
                // A missing row raises a DataAccessException naming the model type and ElementId,
                // instead of leaving the model unchanged without notice.
                if (reloadModel == null)
                {
                    throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_MODIFY_MODEL_NOT_EXIST, model.GetType().FullName, model.ElementId);
                }
                model.Copy(reloadModel);
            });
        }

        #endregion

        #region Update

        /// <summary>
        /// 指定したオブジェクトを永続化要素から取得し、引数で受けたオブジェクトで上書きします
        /// </summary>
        /// <param name="model">対象オブジェクト</param>
        public override void Update(T model)
        {
            ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                // GetUpdateString builds the SET clause from the model's pending changes, with
                // true being what UpdateAcceptPassword passes when updatePassword is set; an empty
                // string means nothing changed, and the row update is skipped.
                string setString = model.GetUpdateString(true);
                if (setString.Length > 0)
                {
                    UpdateDiff(setString, model);
                }
            });
            // The extended parameter dictionary is written in a second ModifyModel even when no
            // column changed.
            ModifyModel(delegate()
            {
                // マスタのみ更新数は考慮しない
                ExtParaDao.UpdateDictionary(model.ElementId, model.ExtendedParameters);
            });
            // The diff is cleared and UpdateDate refreshed only after both ModifyModel calls
            // return.
            model.ResetDiff();
            SetUpdateDate();
        }

        /// <summary>
        /// 指定したオブジェクトを永続化要素から取得し、引数で受けたオブジェクトで上書きします
        /// </summary>
        /// <param name="model">対象オブジェクト</param>
        internal void UpdateWithExtendedParameterFlag(T model)
        {
            DaoBase<T>.ModifyCommand extParameter = null;
            ModifyModel(delegate()
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                string setString = model.GetUpdateString(true);
                if (setString.Length > 0)
                {
                    UpdateDiff(setString, model);
                }
            });
            // Same flow as Update, except the extended parameter dictionary is written only while
            // ExtendedParameterFlag is true; ResetDiff and SetUpdateDate run either way.
            if (ExtendedParameterFlag)
            {
                if (extParameter == null)
                {
                    extParameter = new DaoBase<T>.ModifyCommand(delegate()
                    {
                        // マスタのみ更新数は考慮しない
                        ExtParaDao.UpdateDictionary(model.ElementId, model.ExtendedParameters);
                    });
                }
                ModifyModel(extParameter);
            }
            model.ResetDiff();
            SetUpdateDate();
        }

        /// <summary>
        /// Runs one UPDATE built by Utility.CreateUpdateCommand from the table name, ElementId and
        /// SET clause; the using block disposes the command.
        /// </summary>
        private void UpdateDiff(string setString, T model)
        {
            using (SqlCommand command = Utility.CreateUpdateCommand(Session, TableAdapter.TableName, model.ElementId, setString))
            {
                // ExecuteNonQuery returns the number of rows affected, so 0 means no row has this
                // ElementId; this is reported with the model type and id.
                if (command.ExecuteNonQuery() == 0)
                {
                    throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_MODIFY_MODEL_NOT_EXIST, model.GetType().FullName, model.ElementId);
                }
            }
        }
        #endregion
        #region Delete

        /// <summary>
        ///引数で受けたオブジェクトを永続化要素から削除します
        /// </summary>
        /// <param name="model">対象オブジェクト</param>
        public override void Delete(T model)
        {
            // The element row is deleted first, then the rows keyed by its ElementId in the
            // extended parameter, custom property, tag and role relation stores.
            base.Delete(model);
            ModifyModel(delegate()
            {
                // 拡張パラメータも同時に削除します
                ExtParaDao.DeleteAll(model.ElementId);

                // カスタムプロパティや要素のタグ属性も削除する
                CustomPropertyDao.DeleteByTarget(model.ElementId);
                TagDao.Delete(model.ElementId);

                // 参照しているロールも削除する
                RoleRelationDao.DeleteByTargetResourceId(model.ElementId);
            });
            // ResetDiff and SetUpdateDate run only after the cleanup delegate returns.
            model.ResetDiff();
            SetUpdateDate();
        }
        #endregion

        /// <summary>
        /// 設定ファイル用情報を更新する際に使用するメソッド
        /// </summary>
        /// <param name="model">更新対象</param>
        /// <param name="updatePassword">パスワードを更新する場合はtrue</param>
        protected void UpdateAcceptPassword(T model, bool updatePassword)
        {
            // StackFrame(1) is the caller's frame, so error messages name the method that called
            // this one; for example, a method Save on class Foo gives "Foo.Save".
            StackFrame sf = new StackFrame(1);
            MethodBase mb = sf.GetMethod();
            string methodName = string.Format(
                                    "{0}.{1}",
                                    mb.DeclaringType.Name,
                                    mb.Name
                                );

            // This runs outside ModifyModel: it checks the session itself and turns a SqlException
            // into a DataAccessException carrying the SQL error number and message, while other
            // exceptions pass through unchanged.
            try
            {
                Session.CheckValidity();
                Utility.ThrowNullException(methodName, model, "model");
                // updatePassword is passed straight to GetUpdateString, whereas Update always
                // passes true.
                string setString = model.GetUpdateString(updatePassword);
                if (setString.Length > 0)
                {
                    UpdateDiff(setString, model);
                }
                // Extended parameters are written whether or not any column changed, as in Update.
                ExtParaDao.UpdateDictionary(model.ElementId, model.ExtendedParameters);
                model.ResetDiff();
                SetUpdateDate();
            }
            catch (SqlException e)
            {
                throw new DataAccessException(methodName, Resource.IDM_SQLEXCEPTION_THROW, e, e.Number, e.Message);
            }
        }
        #endregion Method
    }
}
