/*
 * Carries the per-pack context passed to every action handler: the manager, the monitor, the event
 * item, the current definition, a target created once in the constructor, and the last exception.
 * Vaild is true only when Manage, Monitor, Item and Definition are all non-null. RaiseCompleted
 * fires OnCompleted, which VMwareEventActionPack calls once its queue is empty.
 */
using System;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// イベントアクションの監視機能により、契機定義に合致した際に実行される処理の仕様情報。<br/>
    /// </summary>
    internal class VMwareEventActionSpec
    {
        #region events
        /// <summary>
        /// Starts with an empty handler, so RaiseCompleted never needs a null check.
        /// </summary>
        internal event EventHandler<EventArgs> OnCompleted = (object s, EventArgs a) => { };
        #endregion

        #region properties
        /// <summary>
        /// EventMonitor管理クラス情報を取得もしくは設定します。<br/>
        /// </summary>
        internal VMwareEventManageBase Manage
        {
            get
            {
                return manage;
            }
            set
            {
                manage = value;
            }
        }

        /// <summary>
        /// EventMonitorのスレッドを識別するクラス情報を取得もしくは設定します。<br/>
        /// </summary>
        internal VMwareEventMonitorBase Monitor
        {
            get
            {
                return monitor;
            }
            set
            {
                monitor = value;
            }
        }

        /// <summary>
        /// EventMonitorが認知したEventの情報を取得もしくは設定します。<br/>
        /// </summary>
        internal VMwareEvent Item
        {
            get
            {
                return item;
            }
            set
            {
                item = value;
            }
        }

        /// <summary>
        /// EventActionの処理定義情報を取得もしくは設定します。<br/>
        /// </summary>
        internal VMwareEventActionDefinitionBase Definition
        {
            get;
            set;
        }

        /// <summary>
        /// EventActionの改造対象情報を取得もしくは設定します。<br/>
        /// </summary>
        internal VMwareEventActionTarget Target
        {
            // The setter is private and the target is created once in the constructor, so every
            // action run with this spec sees the same target object.
            get;
            private set;
        }

        /// <summary>
        /// 処理中に発生した例外の情報を取得もしくは設定します。<br/>
        /// </summary>
        internal Exception Exception
        {
            get;
            set;
        }

        internal NameValuePair[] OptionParam
        {
            get
            {
                // Definition is dereferenced without a check, so this throws
                // NullReferenceException whenever Definition is null, as it is between pack runs.
                return Definition.Param;
            }
        }
        #endregion

        #region fields
        private VMwareEventManageBase manage;
        private VMwareEventMonitorBase monitor;
        private VMwareEvent item;
        #endregion

        #region methods
        public VMwareEventActionSpec()
        {
            this.Target = new VMwareEventActionTarget();
        }

        /// <summary>
        /// The method returns false at the first null among the four required members.
        /// </summary>
        internal bool Vaild()
        {
            if(Manage == null)
            {
                return false;
            }
            if(Monitor == null)
            {
                return false;
            }
            if(Item == null)
            {
                return false;
            }
            if(Definition == null)
            {
                return false;
            }
            return true;
        }
        internal void RaiseCompleted()
        {
            // Runs every handler subscribed to OnCompleted; no completion state is kept, so each
            // call raises the event again.
            OnCompleted(this, new EventArgs());
        }
        #endregion
    }
}
