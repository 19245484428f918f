/*
 * Base for wrappers that keep their state in a model object of type T. The parameterless
 * constructor builds a fresh T by reflection, the other adopts a given instance, and ToModel
 * returns that same instance rather than a copy.
 */
using System;
using ZenvoNor.Model;
using NetApp.Manage;

namespace ZenvoNor.Provider.NetApp
{
    /// <summary>
    /// SSC操作用のModelBase派生クラスのコンテナValueクラスのためのベースクラス
    /// </summary>
    /// <typeparam name="T">ModelBase派生クラス</typeparam>
    internal abstract class TALTANORObjectBase<T> : ObjectBase where T : ModelBase
    {
        protected T taltanorObj = default(T);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TALTANORObjectBase() : base()
        {
            this.taltanorObj = (T)Activator.CreateInstance(typeof(T));
        }

        public TALTANORObjectBase(T model)
            : base()
        {
            this.taltanorObj = model;
        }

        public T ToModel()
        {
            return this.taltanorObj;
        }
    }
}
