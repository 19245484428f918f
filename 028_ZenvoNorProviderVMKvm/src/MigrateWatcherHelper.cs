/*
 * Polled to decide when a live migration has finished. Check finishes at once when no migration
 * thread exists and rethrows any exception the migration thread stored with SetException. During
 * an unbounded job it applies the registry's maximum downtime to the domain. It finishes when
 * libvirt reports no bounded or unbounded job and the thread has stopped.
 */
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using System;
using System.Threading;

namespace ZenvoNor.Provider.VM.Kvm
{
	using Logger = ZenvoNor.Provider.VM.Kvm.Libvirt.Logger;

	/// <summary>
	/// マイグレーションを監視するヘルパーです。
	/// </summary>
	internal class MigrateWatcherHelper : IWatcherHelper
	{
		/// <summary>
		/// 移動の監視を行うドメインです。
		/// </summary>
		private LibvirtDomain domain;

		/// <summary>
		/// 監視を行うスレッドです。
		/// </summary>
		private Thread t;

		/// <summary>
		/// 起こった例外です。
		/// </summary>
		private Exception e;

		/// <summary>
		/// Max Downtimeのキー
		/// </summary>
		private const string KEY_MAX_DOWNTIME = "MigrateMaxDowntime";

		/// <summary>
		/// Max Downtimeのデフォルト値
		/// </summary>
		private const ulong defaultMaxDowntime = 300;

		/// <summary>
		/// 現在の downtime
		/// </summary>
		private ulong downtime = 30;

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="domain">ドメイン</param>
		/// <param name="t">監視対象のスレッド</param>
		internal MigrateWatcherHelper(LibvirtDomain domain, Thread t)
		{
			this.domain = domain;
			this.t = t;
			Logger.Trace.Log("New Helper: VM:{0}", domain.Name);
		}

		#region IWatcherHelper メンバ
		/// <summary>
		/// マイグレーションの終了確認を行います。
		/// </summary>
		/// <returns>終了すればtrue。</returns>
		public bool Check()
		{
			if (t == null)
			{
				// With no migration thread (powered-off move), there is nothing to wait for.
				return true;
			}
			if (this.e != null)
			{
				throw this.e;
			}
			var jobInfo = domain.GetJobInfo();
			if (jobInfo.type == VirDomainJobType.VIR_DOMAIN_JOB_UNBOUNDED)
			{
				// 転送中の場合、マイグレーション限界時間が変更されていたら変更する
				var value = KvmOperation.GetRegistryUlong(KEY_MAX_DOWNTIME, defaultMaxDowntime);
				// downtime starts at 30, so with the default registry value of 300 the first check
				// in an unbounded job tries to set 300. The field is updated only when the call
				// succeeds, so a failed set is retried on the next poll.
				if (this.downtime != value)
				{
					if (domain.SetMigrateMaxDowntime(value))
					{
						Logger.Info.Log("downtime set to {0}ms. {1}", value, domain.Name);
						this.downtime = value;
					}
				}
			}
			// Both conditions are needed: a job can already be gone while the thread is still
			// running, or the thread can stop while libvirt still reports a job.
			if (jobInfo.type != VirDomainJobType.VIR_DOMAIN_JOB_UNBOUNDED &&
				jobInfo.type != VirDomainJobType.VIR_DOMAIN_JOB_BOUNDED &&
				t.ThreadState == System.Threading.ThreadState.Stopped)
			{
					Logger.Trace.Log("Status OK: VM:{0}", domain.Name);
					return true;
			}
			return false;
		}
		#endregion

		/// <summary>
		/// 監視を行うスレッドが起こした例外をセットします。
		/// </summary>
		/// <param name="e">発生した例外</param>
		internal void SetException(Exception e)
		{
			Logger.Debug.Log("Exception set. {0}", e.Message);
			this.e = e;
		}
	}
}
