/*
 * Stores the parameter rows of custom object nodes. Create and Update require the key to be unique
 * among the node's params, ignoring case, and derive each param's path from its parent node's path
 * plus its key. Enumerate(Guid) returns a node's params by parent id, and the node DAO uses it to
 * fill Params when it loads nodes.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter.CustomObjectParamTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// カスタムオブジェクトノードパラメータDao。
	/// 
	/// </summary>
	/// <seealso cref="ZenvoNor.ConfigurationManagement.Adapter.CustomObjectParamTableAdapters.TBL_CustomObjectParamTableAdapter"/>
	public class CustomObjectParam : Element<Model.CustomObjectParam>
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="session">セッション</param>
        internal CustomObjectParam(Transaction session)
            : base(session)
        {
            // Enumerate(Guid) casts TableAdapter back to this adapter type.
            this.TableAdapter = session.GetAdapter<TBL_CustomObjectParamTableAdapter>();
        }

        /// <summary>
        /// 作成。
        /// (識別子未設定の場合生成して返す)
        /// </summary>
        /// <param name="model">モデル</param>
        /// <exception cref="System.ArgumentException"></exception>
        public override void Create(Model.CustomObjectParam model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            //パラメータキー重複チェック
            foreach (Model.CustomObjectParam cop in this.Enumerate(model.ParentId))
            {
                if (string.Compare(model.ParameterKey, cop.ParameterKey, true) == 0)
                {
                    throw new ArgumentException(Resource.IDM_INVALID_CUSTOMOBJECT_EXISTS);
                }
            }

            CustomObjectNode conodeDao = Session.GetDao<CustomObjectNode>();
            Model.CustomObjectNode conodeModel = null;
            // Reading the parent loads its whole subtree, although only its path is used here.
            conodeModel = conodeDao.Read(model.ParentId);
            if (conodeModel == null)
            {
                throw new ArgumentException(Resource.IDM_INVALID_CUSTOMOBJECT);
            }
            // For example, node path Switch1\Port3 plus key BitRate gives Switch1\Port3\BitRate.
            model.path = conodeModel.path + "\\" + model.ParameterKey;
            base.Create(model);
        }

        /// <summary>
        /// 更新。
        /// </summary>
        /// <param name="model">モデル</param>
        /// <exception cref="System.ArgumentException"></exception>
        public override void Update(Model.CustomObjectParam model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            CustomObjectNode conodeDao = Session.GetDao<CustomObjectNode>();
            Model.CustomObjectNode conodeModel = null;
            conodeModel = conodeDao.Read(model.ParentId);
            if (conodeModel == null)
            {
                throw new ArgumentException(Resource.IDM_INVALID_CUSTOMOBJECT);
            }
            // Update repeats the duplicate-key check that Create makes, so a changed key
            // is tested against the node's other params.
            foreach (Model.CustomObjectParam cop in this.Enumerate(model.ParentId))
            {
                // The row being updated is excluded by its identifier, so keeping its own key, or
                // changing only its case, does not count as a duplicate.
                if (cop.Identifier != model.Identifier && string.Compare(model.ParameterKey, cop.ParameterKey, true) == 0)
                {
                    throw new ArgumentException(Resource.IDM_INVALID_CUSTOMOBJECT_EXISTS);
                }
            }
            // The path is rebuilt from the parent's current path and the key, which may have
            // changed.
            model.path = conodeModel.path + "\\" + model.ParameterKey;

            base.Update(model);
        }
        
        /// <summary>
        /// 列挙。
        /// </summary>
        /// <param name="parentid">親ID</param>
        /// <returns><see cref="Model.CustomObjectParam"/>列挙</returns>
        public IEnumerable<Model.CustomObjectParam> Enumerate(Guid parentid)
        {
            // The null check and the adapter query run inside the delegate that EnumerateModel
            // invokes.
            return this.EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), parentid, "parentid");
                return ((TBL_CustomObjectParamTableAdapter)this.TableAdapter).EnumerateByParentId(parentid);
            });
        }
    }
}
