/*
 * Holds resource reservations through a Reservation manager and remembers each one it made, so
 * that it can later release just those. ReserveImpl asks the manager for all new reservations in
 * one TryCreate call and retries after a one-second pause. Unreserve and Dispose delete only what
 * this client recorded. One lock on the reservations dictionary serializes all of these
 * operations, including the sleeps between retries.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ActionSequence;


namespace ZenvoNor.OptimalPlacement {
	/// <summary>
	///   指定されたリソースに対し予約および解除する操作を担当するコンポーネントを実装するクラスです。
	/// </summary>
	public class ReserveClient : IDisposable {
		const string reserveOwner = "PlacementRestriction";
		const int interval  =  1000;

		/// <summary>
		///   予約管理機構のクライアントインスタンスを参照します
		/// </summary>
		Reservation manager;

		/// <summary>
		///   予約しているリソースの一覧を参照する辞書
		/// </summary>
		Dictionary<Guid, ZenvoNor.Model.Reservation> reservations;

		/// <summary>
		///   使用可能な状態になるまでの試行回数
		/// </summary>
		int retry = 1;

		public ReserveClient()
		 :this(1) {
		}

		public ReserveClient(int retry) {
			manager      = new Reservation(MappedFileMode.Create);
			reservations = new Dictionary<Guid, ZenvoNor.Model.Reservation>();
			this.retry = retry;
		}

		/// <summary>
		///   指定された識別子を持つリソースに対し、予約を試みます。
		/// </summary>
		/// <param name="targets">対象となるリソースの一覧</param>
		/// <returns>予約に成功したならば真</returns>
		public bool TryReserve(params Guid[] targets) {
			return ReserveImpl(targets);
		}

		public bool TryReserve(ICollection<Guid> targets) {
			return ReserveImpl(targets);
		}

		public void Reserve(params Guid[] targets) {
			if( !ReserveImpl(targets) ) {
				// Same as TryReserve, but a failed reservation becomes an
				// InvalidOperationException.
				throw new InvalidOperationException( ZenvoNor.ActionSequence.Resource.ReserveClient_CouldNotReserveResources );
			}
		}

		public void Reserve(ICollection<Guid> targets) {
			if( !ReserveImpl(targets) ) {
				throw new InvalidOperationException( ZenvoNor.ActionSequence.Resource.ReserveClient_CouldNotReserveResources );
			}
		}

		/// <summary>
		///   指定された識別子を持つリソースに対し、予約する処理を実装します。
		/// </summary>
		/// <param name="targets">対象となるリソースの一覧</param>
		/// <returns>予約に成功したならば真</returns>
		private bool ReserveImpl(ICollection<Guid> targets) {
			bool mutlock = false;
			try {
				System.Threading.Monitor.Enter(reservations, ref mutlock);

				var res = new List<ZenvoNor.Model.Reservation>();
				var set = new HashSet<Guid>();
				foreach( Guid key in targets ) {
					// Ids this client already holds, and repeats within targets, are skipped, so
					// asking again for a held id does not create a second reservation.
					if( reservations.ContainsKey(key) || set.Contains(key) ) {
						continue;
					}
					res.Add(new ZenvoNor.Model.Reservation(key, reserveOwner));
					set.Add(key);
				}
				// retry counts TryCreate attempts. With retry 3 there are up to three attempts and
				// two one-second sleeps; with retry 1, 0 or below there is exactly one attempt and
				// no sleep, because the counter is decremented before it is checked.
				int count = retry;
				while( true ) {
					// The new reservations are requested together and recorded only on success, so
					// a failed attempt records none of them.
					if( manager.TryCreate(res.ToArray()) ) {
						res.ForEach( mr => {
							reservations[mr.Identifier] = mr;
						});
						return true;
					}
					if( --count <= 0 ) {
						break;
					}
					System.Threading.Thread.Sleep(interval);
				}
				return false;
			} finally {
				if( mutlock ) {
					System.Threading.Monitor.Exit(reservations);
				}
			}
		}

		/// <summary>
		///   指定された識別子を持つ予約を解除します。
		/// </summary>
		/// <remarks>
		///   解除に失敗したとしても、例外は投げずに処理を打ち切ります。
		/// </remarks>
		/// <param name="targets">解除を試みる予約対象</param>
		public void Unreserve(params Guid[] targets) {
			UnreserveImpl(targets);
		}

		public void Unreserve(ICollection<Guid> targets) {
			UnreserveImpl(targets);
		}

		/// <summary>
		///   指定された識別子を持つ予約を解除します。
		/// </summary>
		/// <remarks>
		///   解除に失敗したとしても、例外は投げずに処理を打ち切ります。
		/// </remarks>
		/// <param name="targets">解除を試みる予約対象</param>
		private void UnreserveImpl(ICollection<Guid> targets) {
			bool mutlock = false;
			try {
				System.Threading.Monitor.Enter(reservations, ref mutlock);
				foreach( Guid key in targets ) {
					// Ids this client did not reserve are ignored.
					if( !reservations.ContainsKey(key) ) {
						continue;
					}
					manager.Delete(reservations[key]);
					reservations.Remove(key);
				}
			} finally {
				if( mutlock ) {
					System.Threading.Monitor.Exit(reservations);
				}
			}
		}

		/// <summary>
		///   確保されているすべてのリソースを解放します。
		/// </summary>
		public void Dispose() {
			if( manager == null ) {
				return;
			}

			bool mutlock = false;
			try {
				System.Threading.Monitor.Enter(reservations, ref mutlock);
				// Deletes every reservation still recorded and then disposes the manager.
				foreach( var key in reservations.Keys ) {
					manager.Delete(reservations[key]);
				}
				manager.Dispose();
			} finally {
				if( mutlock ) {
					System.Threading.Monitor.Exit(reservations);
				}
			}
		}
	}
}
