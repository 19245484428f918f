/*
 * Base class for event action handlers. Invoke clears spec.Exception, runs the subclass's Init and
 * then InvokeImpl. On failure it records the exception on the spec before rethrowing, so the
 * caller can read what went wrong. The Spec property stays null until CheckEventActionSpec stores
 * a valid spec. FindParameterByName throws ArgumentException while Spec is null or lacks the named
 * parameter.
 */
using System;


namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// <para>
    /// EventActionの処理単位を定義する基底クラスです。<br/>
    /// </para>
    /// </summary>
    internal abstract class VMwareEventActionBase
    {
        private VMwareEventActionSpec spec;

        /// <summary>
        /// EventActionの名前を示します。<br/>
        /// </summary>
        internal abstract string Name
        {
            get;
        }

        /// <summary>
        /// EventActionの処理単位を複製して返します。<br/>
        /// </summary>
        /// <returns>EventActionの処理単位</returns>
        internal abstract VMwareEventActionBase Clone();

        /// <summary>
        /// EventActionの処理単位を初期化します。<br/>
        /// </summary>
        /// <param name="spec">EventActionの仕様情報</param>
        protected abstract void Init(VMwareEventActionSpec spec);

        /// <summary>
        /// EventActionの処理単位を実行します。<br/>
        /// </summary>
        protected abstract void InvokeImpl();

        /// <summary>
        /// EventActionの処理単位の仕様情報を取得します。<br/>
        /// </summary>
        protected VMwareEventActionSpec Spec
        {
            get
            {
                return spec;
            }
        }

        /// <summary>
        /// <para>
        /// 仕様情報に基づいた処理を実行し、処理結果を仕様情報で返します。<br/>
        /// 以下の処理を実行します。<br/>
        /// 1. 仕様情報中の例外初期化。<br/>
        /// 2. 仕様情報に基づいた処理の初期化。<br/>
        ///    仕様情報が不正もしくは初期化処理で失敗した場合、例外発生。<br/>
        /// 3. 仕様情報に基づいた処理の実行。<br/>
        ///    処理の結果、仕様情報が不正もしくは失敗した場合、例外発生。
        /// </para>
        /// </summary>
        /// <param name="spec">仕様情報</param>
        internal void Invoke(VMwareEventActionSpec spec)
        {
            try
            {
                // Cleared first because VMwareEventActionPack reuses one spec for every action;
                // otherwise an earlier failure would carry over.
                spec.Exception = null;
                Init(spec);
                InvokeImpl();
            }
            catch (Exception exception)
            {
                // Recorded before the rethrow; VMwareEventActionPack reads it to choose between
                // continuing, retrying or abandoning.
                spec.Exception = exception;
                throw;
            }
        }

        /// <summary>
        /// <para>
        /// 仕様情報の正当性をチェックします。<br/>
        /// 仕様情報が正当ではない場合、引数例外。
        /// </para>
        /// </summary>
        /// <param name="spec">仕様情報</param>
        protected virtual void CheckEventActionSpec(VMwareEventActionSpec spec)
        {
            // Validation comes before storing, so an invalid spec throws and leaves the stored
            // spec unchanged.
            if(spec.Vaild() == false)
            {
                throw new ArgumentException("spec");
            }
            this.spec = spec;
        }

        /// <summary>
        /// Each failed step throws ArgumentException with the requested name as its message: no
        /// spec, no parameter array, an empty array, or no match.
        /// </summary>
        protected string FindParameterByName(string name)
        {
            if(Spec == null)
            {
                throw new ArgumentException(name);
            }
            if(Spec.OptionParam == null)
            {
                throw new ArgumentException(name);
            }
            if(Spec.OptionParam.Length == 0)
            {
                throw new ArgumentException(name);
            }

            // A null result from the lookup is treated the same as a missing array and throws.
            NameValuePair nv = NameValuePair.FindByName(Spec.OptionParam, name);
            if(nv == null)
            {
                throw new ArgumentException(name);
            }

            return nv.Value;
        }
    }
}
