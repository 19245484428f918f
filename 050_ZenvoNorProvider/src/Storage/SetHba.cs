/*
 * Records an HBA part in the configuration database and links it to a disk controller, all within
 * one transaction. The worker checks the part format against the controller and throws if another
 * HBA with a different address already holds the same expanded address. It then creates the part
 * when it has no name, or merges sub-status into the records that share its address. Finally it
 * connects the part to the controller unless they are already related, then commits. Any exception
 * is passed through ParseException.
 */
using System;
using ZenvoNor.Model;
using System.Reflection;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.Provider.Storage
{
	/// <summary>
	/// Provider operation for Storage
	/// </summary>
	class SetHba : StorageProviderBase, ISetHba
	{
		#region Fields
		private Parts parts;
		private DiskController diskController;
		#endregion

		#region Properties
		/// <summary>
		/// The HBA's Parts Object
		/// </summary>
		public Parts Parts
		{
			get { return parts; }
		}

		/// <summary>
		/// The related DiskController Object
		/// </summary>
		public DiskController DiskController
		{
			get { return diskController; }
		}
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="parts">The HBA's Parts Object</param>
		/// <param name="diskController">disk-controller</param>
		public SetHba(Parts parts, DiskController diskController) : base(null, false)
		{
			this.parts = parts;
			this.diskController = diskController;
		}

		/// <summary>
		/// SetHba worker
		/// </summary>
		protected override void Worker()
		{
			bool IsUpdate;
			#region SetHba
			try
			{
				StorageProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DEBUG, string.Format(Resources.TraceSetHba, Resources.Start));
				using (Transaction t = Cmdb.Default.GetTransaction())
				{
					Dao.Parts partsDao = t.GetDao<Dao.Parts>();
					Dao.DiskController diskControllerDao = t.GetDao<Dao.DiskController>();
					//  DiskController control device format check
					StorageProviderBase.PartsFormatCheck(diskController, parts, t);
					if (string.IsNullOrEmpty(parts.ExpandedAddress) != true)
					{
						foreach (Parts hba in partsDao.Enumerate(PartsType.Hba))
						{
							// Only HBA parts are compared; a record with the same address and the
							// same expanded address is the part itself and is allowed.
							if (parts.Address.Equals(hba.Address) != true && parts.ExpandedAddress.Equals(hba.ExpandedAddress) == true)
							{
								StorageProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorWwnnAllreadyExist, parts.ExpandedAddress, hba.Address, hba.ExpandedAddress));
								throw new OperationException(string.Format(Resources.ErrorWwnnAllreadyExist, parts.ExpandedAddress, hba.Address, hba.ExpandedAddress));
							}
						}
					}
					// control device has not been registered.
					if (string.IsNullOrEmpty(parts.Name) == true)
					{
						// A part with an empty name is treated as unregistered and is created with
						// the name "WWN", the HBA type and Managed status.
						parts.Name = "WWN";
						parts.Type = PartsType.Hba;
						parts.ManagedStatus = ManagedStatus.Managed;
						partsDao.Create(parts);
					
					// control device registration.
					}
					else
					{
						foreach (Parts hba in partsDao.Find(parts.Address))
						{
							// Reset for each stored record, so every match makes its own update
							// decision.
							IsUpdate = false;
							if (hba.ManagedSubStatus != parts.ManagedSubStatus)
							{
								// The stored flags are ORed with the incoming ones and the union
								// is copied back into parts; for example stored {Master} plus
								// incoming {A} gives {Master, A}.
								hba.ManagedSubStatus |= parts.ManagedSubStatus;
								parts.ManagedSubStatus = hba.ManagedSubStatus;
								IsUpdate = true;
							}
							// to release management when master… it’s the Master… after the SmisProvider call processing.
							if ((hba.ManagedSubStatus & ManagedSubStatus.Master) == ManagedSubStatus.Master)
							{
								// XOR clears the Master flag, which is known to be set here, so
								// the {Master, A} example leaves parts with {A}.
								parts.ManagedSubStatus = hba.ManagedSubStatus ^ ManagedSubStatus.Master;
								StorageProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DEBUG, string.Format(Resources.TraceChangeManagedHba, parts.Address));
								IsUpdate = true;
							}
							// A stored record without an expanded address is updated when the
							// incoming part supplies one.
							if (string.IsNullOrEmpty(hba.ExpandedAddress) == true && string.IsNullOrEmpty(parts.ExpandedAddress) != true)
							{
								IsUpdate = true;
							}
							if (IsUpdate == true)
							{
								// The incoming parts object is written, not the stored record, and
								// it carries the merged flags.
								partsDao.Update(parts);
							}
						}
					}
					// connecting disk-controller(DiskController) with Parts of control device(HBA).
					if (StorageProviderBase.IsDiskControllerRelation(diskController, parts, t) != true)
					{
						// multiple disk referring the instance of a HBA -> DiskController
						PartsCollection subords = new PartsCollection();
						// Connect takes a collection, so the single part is wrapped in one.
						subords.Add(parts);
						partsDao.Connect(diskController, subords);
						StorageProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DEBUG, string.Format(Resources.TraceRelateHBA, parts.Address, diskController.Name));
					}
					else
					{
						StorageProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DEBUG, string.Format(Resources.TraceAlreadyConnectedHBA, parts.Address, diskController.Name));
					}
					// An exception at any earlier step skips this commit.
					t.Commit();
					StorageProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DEBUG, string.Format(Resources.TraceSetHba, Resources.End));
				}
			}
			catch (Exception ex)
			{
				// The exception is wrapped by ParseException together with Name, and the result is
				// thrown.
				throw ParseException(Name, ex);
			}
			#endregion
		}
	}
}
