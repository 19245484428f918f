/*
 * Collects a summary for each Xen VM or host in the target list. It opens a short-lived session
 * that is not cached and builds each summary with a VM or host builder. WorkerImpl stops early
 * when the scope is None or there are no targets. Otherwise it runs GetMachineSummaryByManager. If
 * that fails after some summaries were stored, ComplementMachineSummaryByManager adds placeholder
 * summaries for the machines still missing. Any non-empty result is then completed from the
 * database through CmdbUtility. ThreadAbortException is rethrown for cancellation, and every other
 * failure is logged rather than raised.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using CookComputing.XmlRpc;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using XenAPI;
using System.Threading;

namespace ZenvoNor.Provider.VM.Xen
{
	/// <summary>
	/// マシン情報詳細を取得する操作を行うクラスです。
	/// </summary>
    public class GetMachineSummary : XenMachineOperation, IGetMachineSummary
    {
        private ICollection<Machine> machines;
        /// <summary>
        /// マシン情報詳細情報を取得するマシンオブジェクトを取得します。
        /// </summary>
        public ICollection<Machine> Machines
        {
            get { return machines; }
        }

        private MachineSummaryScope scope;
        /// <summary>
        /// 取得する情報の範囲を取得します。
        /// </summary>
        public MachineSummaryScope SummaryScope
        {
            get { return scope; }
        }

        /// <summary>
        /// Stays null until WorkerImpl passes both early checks, so after a None scope or an empty
        /// target list the MachineSummary property returns null.
        /// </summary>
        private Dictionary<Guid, MachineSummary> machineSummary;
        /// <summary>
        /// マシン情報詳細情報を設定されたマシンオブジェクトの配列を取得します。
        /// </summary>
        public Dictionary<Guid, MachineSummary> MachineSummary
        {
            get { return machineSummary; }
        }

		/// <summary>
		/// <see cref="GetMachineSummary"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="manager">マネージャオブジェクト</param>
		/// <param name="machines">関連するマシンオブジェクトの配列</param>
        public GetMachineSummary( Manager manager, ICollection<Machine> machines, MachineSummaryScope scope )
            : base( manager, XenOperation.GetTimeout( "GetMachineSummary", 3600 ) )
        {
            this.machines = machines;
            this.scope = scope;
        }

        /// <summary>
        /// 操作の処理を実装します。
        /// </summary>
        protected override void WorkerImpl()
        {
            this.ProgressPercentage = 0;

            XenOperation.Trace.Log( "start GetMachineSummary." );

            // Returning here leaves machineSummary unassigned, and progress is still reported as
            // finished.
            if (SummaryScope == MachineSummaryScope.None)
            {
                XenOperation.Trace.Log("Scope is [None]. end GetMachineSummary.");
                this.ProgressPercentage = 100;
                return;
            }
            XenOperation.Trace.Log(string.Format("Scope is [{0}].", SummaryScope));

            if ( Machines == null || Machines.Count == 0 )
            {
                XenOperation.Trace.Log("Target doesn't exist. end GetMachineSummary.");
                this.ProgressPercentage = 100;
                return;
            }

            // A fresh dictionary on every run, so results from an earlier run never carry over.
            this.machineSummary = new Dictionary<Guid, MachineSummary>();

            // VMの情報取得
            try
            {
                // 管理VMの情報取得
                GetMachineSummaryByManager( Machines, machineSummary );
            }
            catch ( ThreadAbortException )
            {
                // キャンセルでの中断のため、上位で処理
                throw;
            }
            catch ( Exception ex1 )
            {
                XenOperation.Error.Log( string.Format( "The exception has occurred in GetMachineSummaryByManager. massage:{0} -> XenManager[{1}]", ex1.Message, DaoUtility.GetHostName( Manager ) ) );

                // 部分的に情報が取得出来ていた場合は管理マシンのサマリー情報を補完を行う
                if ( machineSummary.Count > 0 )
                {
                    try
                    {
                        XenOperation.Trace.Log( string.Format( "Summary under the control of Manager is complemented. -> XenManager[{0}]", DaoUtility.GetHostName( Manager ) ) );
                        ComplementMachineSummaryByManager( Machines, machineSummary );
                    }
                    catch ( Exception ex2 )
                    {
                        // エラー
                        XenOperation.Error.Log( string.Format( "The exception has occurred in ComplementMachineSummaryByManager. massage:{0} -> XenManager[{1}]", ex2.Message, DaoUtility.GetHostName( Manager ) ) );
                    }
                }
            }
            
            // DBの情報でmachineSummaryを補完
            try
            {
                // The database completion only runs when at least one summary exists.
                if ( machineSummary != null && machineSummary.Count > 0 )
                {
                    CmdbUtility.ComplementMachineSummary( machines, machineSummary );
                }
            }
            catch( Exception ex3 )
            {
                XenOperation.Error.Log( ex3.Message );
            }

            XenOperation.Trace.Log( "end GetMachineSummary." );

            this.ProgressPercentage = 100;
        }

        /// <summary>
        /// 管理サーバが管理するマシン詳細情報の取得
        /// </summary>
        /// <param name="targetMachines"></param>
        /// <param name="machineSummaryList"></param>
        private void GetMachineSummaryByManager( ICollection<Machine> targetMachines, Dictionary<Guid, MachineSummary> machineSummaryList)
        {
            if ( targetMachines == null || targetMachines.Count == 0 )
            {
                return;
            }

            XenOperation.Trace.Log( string.Format( "MachineSummary under the control of XenManager:[{0}] is acquired. ", DaoUtility.GetHostName( Manager ) ) );

            // 非連ドメイン専用として、セッションの作成
            // 管理ドメインのセッションはキャッシュに保管しない。
            GetUnManagedSession( Manager );

            // セッションのタイムアウト値を短めに変更する。
            SessionManager.Instance.SetXenAPITimeout( Session, 20 );

            // Factoryの作成
            GetFactory();

            // 取得対象の情報を構築
            try
            {
                // 取得対象マシン情報
                foreach ( Machine machine in targetMachines )
                {
                    if ( machine != null )
                    {
                        MachineSummaryBuilder builder = null;
                        // VMs are looked up by their UUID string, and hosts by the Machine object
                        // itself.
                        if( this.IsVM( machine ) )
                        {
                            XenAPI.VM vm = Factory.VM.GetApi( machine.Uuid.ToString() );
                            if ( vm == null )
                            {
                                XenOperation.Trace.Log( string.Format( "VM({0}) is not found.", machine.Name ) );
                                // A machine that is not found gets no entry here; it only receives
                                // a placeholder if a later machine throws and WorkerImpl's catch
                                // runs the complement step.
                                continue;
                            }
                            builder = new VirtualMachineSummaryBuilder( Session, Factory, machine, SummaryScope, vm );
                        }
                        else
                        {
                            XenAPI.Host host = Factory.Host.GetApi( machine );
                            if ( host == null )
                            {
                                XenOperation.Trace.Log( string.Format( "Host({0}) is not found.", machine.Name ) );
                                continue;
                            }
                            builder = new HostMachineSummaryBuilder( Session, Factory, machine, SummaryScope, host );
                        }
                        // The summary is stored before the builder's exception is checked, so a
                        // failing builder's partial summary stays in the dictionary while the
                        // throw ends the loop for the remaining machines.
                        machineSummaryList[machine.Identifier] = builder.Create();

                        if ( builder.Exception != null )
                        {
                            throw builder.Exception;
                        }
                    }
                }
            }
            finally
            {
                // セッションの削除
                try
                {
                    // Runs whether or not a builder threw, releasing the factory before logging
                    // out; any error during cleanup is swallowed.
                    if( Session != null)
                    {
                        XenApiFactory.Releace( Session );
                        Session.logout();
                    }
                }
                catch
                {
                }
            }

            XenOperation.Trace.Log( string.Format( "end. -> XenManager:[{0}]", DaoUtility.GetHostName( Manager ) ) );
        }


        /// <summary>
        /// 管理サーバが管理するマシン詳細情報で取得出来なかったものにダミー情報をいれて補完する。
        /// </summary>
        /// <param name="targetMachines"></param>
        /// <param name="machineSummaryList"></param>
        private void ComplementMachineSummaryByManager( ICollection<Machine> targetMachines, Dictionary<Guid, MachineSummary> machineSummaryList)
        {
            if ( targetMachines == null || targetMachines.Count == 0 )
            {
                return;
            }

            // 取得対象マシン情報
            foreach ( Machine machine in targetMachines )
            {
                // Entries already present, including partial ones, are kept, and null machines are
                // skipped.
                if ( machine != null && !machineSummaryList.ContainsKey( machine.Identifier ) )
                {
                    machineSummaryList[machine.Identifier] = CreateDummyMachineSummary( machine );
                }
            }
        }

         /// <summary>
         /// ダミー型のサマリーを作成する
         /// </summary>
         /// <param name="machine">対象マシン</param>
         /// <returns>作成したサマリー</returns>
        private MachineSummary CreateDummyMachineSummary(Machine machine)
        {
            MachineSummary summary = new MachineSummary();
            // 仮想リソース情報取得
            if ( ( SummaryScope & MachineSummaryScope.MachineBasic ) == MachineSummaryScope.MachineBasic)
            {
                summary.MachineBasic = Converter.ToMachineBasic( machine );
            }

            return summary;
        }
    }
}
