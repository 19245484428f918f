/*
 * Tracks, in one process-wide instance, datastore cost and usage reserved for VM definitions and
 * images. For each datastore Id a ReservedDatastore holds VM reservations (cost and usage per VM
 * definition) and image reservations (usage per image). Records are created on the first
 * reservation and removed once they hold nothing. GetTotalCost and GetTotalUsage combine these
 * reservations with live state read through MyTransaction. HasImageCache checks reserved images
 * before asking the session for a replica VM, and a separate set records whole storages reserved
 * by Id.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	class StorageReservation
	{
		/// <summary>
		/// Locks reservedVMs and reservedImages separately. Outer callers reach it while holding
		/// the reservedDatastores lock.
		/// </summary>
		private class ReservedDatastore
		{
			private StoragePerformance datastore;
			public StoragePerformance Datastore
			{
				get { return datastore;}
			}
			private int reservedCost;
			public int ReservedCost
			{
				get { return reservedCost; }
			}
			private int reservedUsage;
			public int ReservedUsage
			{
				get { return reservedUsage; }
			}

			public bool IsEmpty
			{
				get
				{
					lock(reservedVMs)
					{
						lock(reservedImages)
						{
							// True only when both dictionaries are empty. UnreserveWork uses this
							// to drop the datastore record.
							return reservedVMs.Count  <= 0 && !(reservedImages.Count > 0);
						}
					}
				}
			}

			Dictionary<Guid, ReservedVMDefinition> reservedVMs = new Dictionary<Guid, ReservedVMDefinition>();

			Dictionary<Guid, ReservedImage> reservedImages = new Dictionary<Guid, ReservedImage>();

			public ReservedDatastore(StoragePerformance datastore)
			{
				this.datastore = datastore;
			}

			/// <summary>
			/// Repeated calls for the same VM Identifier add to one record, and only positive
			/// amounts count. Usage is also added to the datastore's own Usage, clamped at
			/// int.MaxValue. With Usage = int.MaxValue - 10 and 20 more, the gap of 10 is not above
			/// 20, so Usage becomes int.MaxValue instead of overflowing.
			/// </summary>
			public void Reserve(ServerDefinition vmDefinition, int datastoreCost, int datastoreUsage)
			{
				lock(reservedVMs)
				{
					ReservedVMDefinition reserved;
					if (!reservedVMs.TryGetValue(vmDefinition.Identifier, out reserved))
					{
						reserved = new ReservedVMDefinition(vmDefinition);
						reservedVMs[vmDefinition.Identifier] = reserved;
					}

					if (datastoreCost > 0)
					{
						reserved.DatastoreCost += datastoreCost;
						reservedCost += datastoreCost;
					}

					if (datastoreUsage > 0)
					{
						reserved.DatastoreUsage += datastoreUsage;
						reservedUsage += datastoreUsage;
						datastore.Usage = ((int.MaxValue - datastore.Usage) > datastoreUsage) ? (datastore.Usage + datastoreUsage) : int.MaxValue;
					}

					EngineLogger.Trace1.Log("reserved : vm={0}({1},{2}), datastore={3}({4},{5}({6}))",
						vmDefinition.HostName, datastoreCost, datastoreUsage,
						datastore.Name, reservedCost, reservedUsage, datastore.Usage);
				}
			}

			/// <summary>
			/// Subtracts the VM's accumulated cost and usage from the running totals and drops its
			/// record. An unknown VM is only logged. The datastore Usage raised in Reserve is left
			/// as it is.
			/// </summary>
			public void Unreserve(ServerDefinition vmDefinition)
			{
				lock(reservedVMs)
				{
					ReservedVMDefinition reserved;
					if (!reservedVMs.TryGetValue(vmDefinition.Identifier, out reserved))
					{
						EngineLogger.Trace1.Log("not reserved : vm={0}, datastore={1}", vmDefinition.HostName, datastore.Name);
						return;
					}
					reservedCost -= reserved.DatastoreCost;
					reservedUsage -= reserved.DatastoreUsage;
					reservedVMs.Remove(vmDefinition.Identifier);
					EngineLogger.Trace1.Log("unreserved : vm={0}, datastore={1}({2},{3})", vmDefinition.HostName, datastore.Name, reservedCost, reservedUsage);
				}
			}

			/// <summary>
			/// An image is reserved at most once, so a second call is ignored and adds no usage.
			/// Images add usage, never cost.
			/// </summary>
			public void Reserve(ScenarioImage image, int datastoreUsage)
			{
				lock(reservedImages)
				{
					if (reservedImages.ContainsKey(image.Identifier))
					{
						EngineLogger.Trace1.Log("already reserved : image={0}, datastore={1}", image.Name, datastore.Name);
						return;
					}

					ReservedImage reserved = new ReservedImage(image);
					reservedImages[image.Identifier] = reserved;

					if (datastoreUsage > 0)
					{
						reserved.DatastoreUsage += datastoreUsage;
						reservedUsage += datastoreUsage;
						datastore.Usage = ((int.MaxValue - datastore.Usage) > datastoreUsage) ? (datastore.Usage + datastoreUsage) : int.MaxValue;
					}

					EngineLogger.Trace1.Log("reserved : image={0}({1}), datastore={2}({3},{4}({5}))",
						image.Name, datastoreUsage,
						datastore.Name, reservedCost, reservedUsage, datastore.Usage);
				}
			}
			
			/// <summary>
			/// Only reservedUsage is lowered, since image reservations never add to reservedCost.
			/// </summary>
			public void Unreserve(ScenarioImage image)
			{
				lock(reservedImages)
				{
					ReservedImage reserved;
					if (!reservedImages.TryGetValue(image.Identifier, out reserved))
					{
						EngineLogger.Trace1.Log("not reserved : image={0}, datastore={1}", image.Name, datastore.Name);
						return;
					}

					reservedUsage -= reserved.DatastoreUsage;
					reservedImages.Remove(image.Identifier);

					EngineLogger.Trace1.Log("unreserved : image={0}, datastore={1}({2},{3})", image.Name, datastore.Name, reservedCost, reservedUsage);
				}
			}

			/// <summary>
			/// Holds reservedVMs for the whole sum so the reserved set cannot change midway. The
			/// session is disposed on return.
			/// </summary>
			public int GetTotalCost()
			{
				lock(reservedVMs)
				{
					using(MyTransaction session = MyTransaction.Begin())
					{
						return GetTotalCost(session);
					}
				}
			}

			/// <summary>
			/// Each VM the session reports running on this DiskPartition counts
			/// StorageCostOfRunningVM. A reserved VM adds its own cost only if its machine is
			/// missing or not among those running, so nothing is counted twice. Example: 3 running
			/// VMs, reserved X (cost 5, not running) and Y (cost 4, running) give 3 + 5 = 8.
			/// </summary>
			private int GetTotalCost(MyTransaction session)
			{
				int total = 0;

				// Holds identifiers of the running VM machines, not of hosts.
				HashSet<Guid> hosts = new HashSet<Guid>();
				foreach(Machine machine in session.EnumerateRunningVMs(datastore.DiskPartition))
				{
					total += StorageCostOfRunningVM;

					hosts.Add(machine.Identifier);
				}
				// 既存走っているVM以外の予約済みVMの負荷にする
				foreach(ReservedVMDefinition reserved in reservedVMs.Values)
				{
					Machine machine = session.GetMachine(reserved.VMDefinition);
					if (machine == null || !hosts.Contains(machine.Identifier))
					{
						total += reserved.DatastoreCost;
					}
				}

				return total;
			}

			public int GetTotalUsage(StoragePerformance current)
			{
				lock(reservedVMs)
				{
					// Returns the larger of the Usage on this record's datastore object, which
					// Reserve raises, and the caller's current Usage.
					return (datastore.Usage > current.Usage) ? datastore.Usage : current.Usage;
				}
			}

			public bool IsReservedImageCache(ScenarioImage image)
			{
				return reservedImages.ContainsKey(image.Identifier);
			}
		}

		private class ReservedVMDefinition
		{
			private ServerDefinition vmDefinition;
			public ServerDefinition VMDefinition
			{
				get { return vmDefinition; }
			}
			int datastoreCost;
			public int DatastoreCost
			{
				get { return datastoreCost; }
				set { datastoreCost = value; }
			}

			int datastoreUsage;
			public  int DatastoreUsage
			{
				get { return datastoreUsage; }
				set { datastoreUsage = value; }
			}

			public ReservedVMDefinition(ServerDefinition vmDefinition)
			{
				this.vmDefinition = vmDefinition;
			}
		}

		private class ReservedImage
		{
			private ScenarioImage image;
			public ScenarioImage Image
			{
				get { return image; }
			}
			int datastoreUsage;
			public  int DatastoreUsage
			{
				get { return datastoreUsage; }
				set { datastoreUsage = value; }
			}

			public ReservedImage(ScenarioImage image)
			{
				this.image = image;
			}
		}

		private StorageReservation()
		{
		}

		/// <summary>
		/// One ReservedDatastore per StoragePerformance.Id.
		/// </summary>
		Dictionary<Guid, ReservedDatastore> reservedDatastores = new Dictionary<Guid, ReservedDatastore>();

		static StorageReservation instance = new StorageReservation();

		public static StorageReservation Instance
		{
			get { return instance; }
		}

		public const int StorageCostOfRunningVM = 1;

		public void Reserve(StoragePerformance datastore, ServerDefinition vmDefinition, int datastoreCost, int datastoreUsage)
		{
			ReserveWork(datastore, (ReservedDatastore reserved) => { reserved.Reserve(vmDefinition, datastoreCost, datastoreUsage); });
		}

		public void Reserve(StoragePerformance datastore, ScenarioImage image, int datastoreUsage)
		{
			ReserveWork(datastore, (ReservedDatastore reserved) => { reserved.Reserve(image, datastoreUsage); });
		}

		/// <summary>
		/// Creates the record on first use and runs the reservation under the reservedDatastores
		/// lock, so the record cannot be removed meanwhile.
		/// </summary>
		private void ReserveWork(StoragePerformance datastore, Action<ReservedDatastore> reserve)
		{
			lock(reservedDatastores)
			{
				ReservedDatastore reserved;
				if (!reservedDatastores.TryGetValue(datastore.Id, out reserved))
				{
					reserved = new ReservedDatastore(datastore);
					reservedDatastores[datastore.Id] = reserved;
				}

				reserve(reserved);

  				EngineLogger.Trace1.Log("reserved datastore : {0}", reservedDatastores.Count);
			}
		}

		public void Unreserve(StoragePerformance datastore, ServerDefinition vmDefinition)
		{
			UnreserveWork(datastore, (ReservedDatastore reserved) => { reserved.Unreserve(vmDefinition); });
		}

		public void Unreserve(StoragePerformance datastore, ScenarioImage image)
		{
			UnreserveWork(datastore, (ReservedDatastore reserved) => { reserved.Unreserve(image); });
		}
		
		/// <summary>
		/// Unknown datastores are ignored. A record left with no VMs or images is removed, so later
		/// lookups fall back to a fresh record.
		/// </summary>
		private void UnreserveWork(StoragePerformance datastore, Action<ReservedDatastore> unreserve)
		{
			lock(reservedDatastores)
			{
				ReservedDatastore reserved;
				if (!reservedDatastores.TryGetValue(datastore.Id, out reserved))
					return;

				unreserve(reserved);

				if (reserved.IsEmpty)
					reservedDatastores.Remove(datastore.Id);

				EngineLogger.Trace1.Log("reserved datastore : {0}", reservedDatastores.Count);
			}
		}

		/// <summary>
		/// For a datastore with no reservations, a temporary record that is never stored is used,
		/// so the result is just the running-VM count.
		/// </summary>
		public int GetTotalCost(StoragePerformance datastore)
		{
			lock(reservedDatastores)
			{
				ReservedDatastore reserved;
				if (!reservedDatastores.TryGetValue(datastore.Id, out reserved))
				{
					reserved = new ReservedDatastore(datastore);
				}

				return reserved.GetTotalCost();
			}
		}

		/// <summary>
		/// With a stored record, this compares the Usage on the object first reserved against the
		/// passed one. Otherwise both are the same object and its own Usage is returned.
		/// </summary>
		public int GetTotalUsage(StoragePerformance datastore)
		{
			lock(reservedDatastores)
			{
				ReservedDatastore reserved;
				if (!reservedDatastores.TryGetValue(datastore.Id, out reserved))
				{
					reserved = new ReservedDatastore(datastore);
				}

				return reserved.GetTotalUsage(datastore);
			}
		}

		/// <summary>
		/// True if this datastore has a reservation for the image, or if the session finds a
		/// replica VM for it on the DiskPartition. The reservation check runs first and opens no
		/// session.
		/// </summary>
		public bool HasImageCache(StoragePerformance datastore, ScenarioImage image)
		{
			lock(reservedDatastores)
			{
				return IsReservedImageCache(datastore, image) || ExistsImageCache(datastore, image);
			}
		}

		private bool IsReservedImageCache(StoragePerformance datastore, ScenarioImage image)
		{
			ReservedDatastore reserved;
			if (!reservedDatastores.TryGetValue(datastore.Id, out reserved))
				return false;

			return reserved.IsReservedImageCache(image);
		}

		private bool ExistsImageCache(StoragePerformance datastore, ScenarioImage image)
		{
			using(MyTransaction session = MyTransaction.Begin())
			{
				// VM作成でも使われるので電源のチェックは不要。→現在はVM作成はクラスタ単位でしか行われない。
				return session.GetReplicaVM(image, datastore.DiskPartition) != null;
			}
		}

		// ストレージ負荷リザーブ

		Dictionary<Guid, StoragePerformance> reservedStorages = new Dictionary<Guid, StoragePerformance>();

		/// <summary>
		/// Works as a registry of whole storages by Id, separate from the datastore records.
		/// Reserving twice or unreserving an absent storage does nothing.
		/// </summary>
		public void Reserve(StoragePerformance storage)
		{
			lock(reservedStorages)
			{
				if (reservedStorages.ContainsKey(storage.Id)) {
					return;
				}
				reservedStorages[storage.Id] = storage;

				EngineLogger.Trace1.Log("reserved : storage={0}", storage.Name);
				EngineLogger.Trace1.Log("reserved storage : {0}", reservedStorages.Count);
			}
		}
		public void Unreserve(StoragePerformance storage)
		{
			lock(reservedStorages)
			{
				if (!reservedStorages.ContainsKey(storage.Id)) {
					return;
				}
				reservedStorages.Remove(storage.Id);

				EngineLogger.Trace1.Log("unreserved : storage={0}", storage.Name);
				EngineLogger.Trace1.Log("reserved storage : {0}", reservedStorages.Count);
			}
		}
		public bool IsReserved(StoragePerformance storage)
		{
			lock(reservedStorages)
			{
				return reservedStorages.ContainsKey(storage.Id);
			}
		}
	}
}
