/*
 * Updates a registered NetApp disk array record from properties supplied by the caller. It first
 * checks, over an ONTAP connection built from those properties, that the device's serial number
 * matches. The provider-wide operation lock is held for the whole check and update, and the record
 * is re-read to confirm it still exists. When the device allows, the NAS server address and host
 * name are refreshed. The record is then written with the device's name and an ENABLE status in
 * one committed transaction.
 */
using System;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using DiskArrayDao = ZenvoNor.ConfigurationManagement.Dao.DiskArray;

namespace ZenvoNor.Provider.NetApp
{
    /// <summary>
    /// Modifies a DiskArray using the NetApp operation.
    /// </summary>
    internal class ModifyDiskArray : NetAppOperationBase, IModifyDiskArray
    {
        #region Properties

        /// <summary>
        /// The new disk array properties
        /// </summary>
        private DiskArray diskArray;

        public DiskArray DiskArray
        {
            get { return this.diskArray; }
        }

        /// <summary>
        /// Forwarded unchanged as the second argument of the DAO Update call.
        /// </summary>
        private bool updatePassword;

        public bool UpdatePassword
        {
            get { return this.updatePassword; }
        }
        #endregion


        #region Constructors

        /// <summary>
        /// Create a new ModifyDiskArray object
        /// </summary>
        /// <param name="diskArray">
        /// The new disk array properties
        /// </param>
        /// <param name="updatePassword">
        /// True to update the password 
        /// </param>
        public ModifyDiskArray(DiskArray diskArray, bool updatePassword)
            : base(null, false)
        {
            this.diskArray = diskArray;
            this.updatePassword = updatePassword;
        }

        #endregion

        #region Implementation of abstract members of OperationBase class

        /// <summary>
        /// Do modifing and update a value of DB.
        /// </summary>
        protected override void Worker()
        {
            try
            {
                NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format(Resources.TraceModifyDiskArray, Resources.Start));


                /* To execute exclusively with CollectStorage.Worker/RemoveDiskArray.Worker */
                lock (NetAppProvider.OpeLockObj)
                {
                    // Logged only after the lock is obtained, so the gap between this entry and
                    // the start trace shows the time spent waiting for the lock.
                    NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format(">>>> Get the lock, and began '{0}'. [{1}]", Name, diskArray.IpAddress));

                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        DiskArrayDao dao = transaction.GetDao<DiskArrayDao>();
                        // Only existence is checked here. The values written later come from the
                        // caller's diskArray, not from this stored record.
                        DiskArray target = dao.Read(diskArray.Identifier);
                        if (target == null)
                        {
                            NetAppProviderLog.DebugLog(Name, DLevel.NORMAL, Resources.ErrorNotExistDiskArray);
                            throw new OperationException(Resources.ErrorNotExistDiskArray);
                        }

                        // The connection is built from the caller's properties, so the new
                        // settings are tried against the device before anything is saved.
                        ONTAP filer = NetAppUtility.DiskArrayToONTAP(diskArray);
                        StorageSystem system = new StorageSystem(filer);

                        #region Preliminary check about SerialNumber, exception on failed, (but check nothing about WWNN)
                        // Check the serial number
                        if (diskArray.SerialNumber != system.SerialNumber)
                        {
                            NetAppProviderLog.DebugLog(Name, DLevel.NORMAL, string.Format(Resources.ErrorInvalidDiskArray, diskArray.IpAddress.ToString(), system.SerialNumber));
                            throw new OperationException(string.Format(Resources.ErrorInvalidDiskArray, diskArray.IpAddress.ToString(), system.SerialNumber));
                        }
                        #endregion


                        // set HostName / NasServerIp[AF]/ NasServerHostName[AF]
                        try
                        {
                            // Reading these two keys throws if the returned dictionary lacks them.
                            // Any failure in this block is caught below.
                            Dictionary<string, string> collectedIPandHost = NetAppUtility.CreateIPandHostList(filer);
                            diskArray.ExtendedParameters["NasServerIpAddress"]   = collectedIPandHost["NasServerIpAddress"];
                            diskArray.ExtendedParameters["NasServerHostName"]    = collectedIPandHost["NasServerHostName"];
                        }
                        catch(Exception e)
                        {
                            // If the maintainance user don't have adequate rights, register w/o these attributes
                            NetAppProviderLog.DebugLog(Name, DLevel.INFO, "CreateIPandHostList failed.");
                            // The result of ParseException is not thrown, so the update continues.
                            // The two NAS parameters keep whatever values the caller's diskArray
                            // already had.
                            ParseException(Name, e);
                        }
                        
                        // The name always comes from the device and overrides any name in the
                        // caller's properties.
                        diskArray.Name = system.Name;
                        diskArray.OperationalStatus = HardwareStatus.ENABLE;
                        dao.Update(diskArray, UpdatePassword);
                        // The commit happens inside the lock, so the other locked operations
                        // cannot interleave with this write.
                        transaction.Commit();
                    }
                }
                
                NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format(Resources.TraceModifyDiskArray, Resources.End));
            }
            catch (System.Threading.ThreadAbortException)
            {
                NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format(Resources.TraceOperationCanceled, Name));

                OperationCompleted(true, null);
            }
            catch (Exception e)
            {
                throw ParseException(Name, e);
            }
        }
        #endregion
    }
}
