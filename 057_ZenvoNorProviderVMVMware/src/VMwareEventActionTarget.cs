using System;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// <para>
    /// EventActionの改造対象情報を示すクラスです。<br/>
    /// </para>
    /// </summary>
    internal class VMwareEventActionTarget
    {
        #region methods
        /// <summary>
        /// 改造対象とする Virtual Machine の識別のためのUUIDを取得もしくは設定します。<br/>
        /// </summary>
        public Guid Uuid
        {
            // One instance is created with each spec and kept for its whole life. A pack reuses
            // its spec for every action, so values one action sets here are seen by the next.
            get;
            set;
        }

        /// <summary>
        /// EventActionの処理によって取得もしくは設定される、ManagedObjectオブジェクトを取得もしくは設定します。<br/>
        /// </summary>
        public ManagedObject ManagedObject
        {
            get;
            set;
        }

        /// <summary>
        /// 汎用的なオブジェクトを取得もしくは設定します。<br/>
        /// </summary>
        /// <remarks>EventActionが登場するに従って特定の利用法に変化する可能性があります。</remarks>
        public object Object
        {
            get;
            set;
        }

        /// <summary>
        /// 任意のオブジェクトを取得もしくは設定します。<br/>
        /// </summary>
        public object RelatedObject
        {
            get;
            set;
        }
        #endregion
    }
}
