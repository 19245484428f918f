using System;
using System.Collections.Generic;
using System.Reflection;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider.SeldaTor.Wrapper;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using DiskArray = ZenvoNor.Model.DiskArray;

namespace ZenvoNor.Provider.SeldaTor
{
    /// <summary>
    /// Implementation of the refresh hardware operation for the storage array.
    /// </summary>
    public class RefreshHardware : SeldaTorProviderBase, IRefreshHardware, IOperation
    {
        /// <summary>
        /// ハードウェアデバイス
        /// </summary>
        private ModelBase device;

        /// <summary>
        /// Hardware device to be refreshed, represented by a model object.
        /// </summary>
        public ModelBase HardwareDevice
        {
            get{ return device; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hardwareDevice">ハードウェアデバイス</param>
        public RefreshHardware(ModelBase hardwareDevice) : base(null, true)
        {
            device = hardwareDevice;
        }

        /// <summary>
        /// 指定された物理ストレージを配下の情報も含めて再検出して、情報を更新する
        /// </summary>
        protected override void Worker()
        {
            try
            {
            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO,
                 string.Format(Resources.TraceRefreshHardware, Resources.Start));

            // Avoid being called more than once at the same time

            DiskArray diskArray = null;

            // Turns BELDEREN error codes into message text for logs and notifications.
            SeldaTorProviderIBError ib = new SeldaTorProviderIBError();

            // This transaction only reads the disk array and is disposed without a commit.
            using (Transaction transaction = ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var diskArrayDao = transaction.GetDao<Dao.DiskArray>();
     
                // The element id of the device given to the constructor selects the disk array
                // record.
                diskArray = diskArrayDao.Read(device.ElementId);
            }
             
         
            // Serializes this refresh with any other work that locks the same collect object. The
            // disk array record is read in its own transaction before the lock is taken.
            lock (SeldaTorProviderMutex.collect)
            { 

            using (Transaction sqliteTran = ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var diskControllerDao = sqliteTran.GetDao<Dao.DiskController>();

                var devicePortDao = sqliteTran.GetDao<Dao.DevicePort>();

                var diskVolumeDao = sqliteTran.GetDao<Dao.DiskVolume>();

                var managerDao = sqliteTran.GetDao<Dao.Manager>();
                Manager managerBELDEREN = null;

                
                var storagePoolDao = sqliteTran.GetDao<Dao.StoragePool>();

                // Only the first manager of the BELDEREN type is used. Any further ones are ignored.
                foreach(var manager in managerDao.Enumerate())
                {
                    if(manager.Type == ManagerType.SeldaTorM700BELDEREN)
                    {
                        managerBELDEREN = manager;
                        break;
                    }
                } 

                    try
                    {
                        /// Create BELDEREN Instance

                        Wrapper.DiskArray instance = Wrapper.DiskArray.FromSubsystemId(int.Parse(diskArray.Number));

                        if (managerBELDEREN != null)
                        {
                            // Set whenever an BELDEREN manager exists, before any port, pool or disk
                            // data is read.
                            SeldaTorProviderBase.ManagerStateUpdate(managerBELDEREN, ConnectionStatus.Connected);
                        }

                        ///
                        ///add(update) and delete StoragePort(port) 
                        ///

                        Wrapper.Port[] ports = null;
                        // A failed port read is logged and not rethrown, so the refresh goes on
                        // with ports still null.
                        try
                        {
                            ports = instance.GetPortAll();
                        }
                        catch (Exception e)
                        {
                            // Only BELDEREN exceptions carry an error code, API and resource, so only
                            // they get the detailed message. Every exception gets the generic log
                            // line below.
                            if (e is belderenException)
                            {
                                belderenException ive = (belderenException)e;
                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
                                    string.Format(Resources.ErroriSMOperationFailed,
                                                   string.Format(ib.GetMessage(ive.BelderenErrorCode), ive.BelderenErrorCode, ive.BelderenApi, ive.Resource)));
                            }
                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format("Port read failed [{0}].", instance.Name), e);
                        }
                        // Ports already stored for this array are loaded once and passed by ref so
                        // each CreateDevicePort call works on the same list.
                        var devicePorts = new List<DevicePort>(devicePortDao.Enumerate(diskArray));
                        if (ports != null)
                        {
                            foreach (var port in ports)
                            {
                                CreateDevicePort(port, diskArray, ref devicePorts, sqliteTran);
                            }
                        }

                        ///add(update) and delete StoragePool

                        List<StoragePool> storagePools = null;
                        // If pool collection fails, storagePools stays null, and that null is what
                        // CreateDiskVolume receives.
                        try
                        {
                            CollectStoragePool(MethodBase.GetCurrentMethod().ReflectedType.Name, storagePoolDao, instance, diskArray);
                            storagePools =
                                new List<StoragePool>(storagePoolDao.Enumerate(diskArray));
                        }
                        catch (Exception e)
                        {
                            if (e is belderenException)
                            {
                                belderenException ive = (belderenException)e;
                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
                                    string.Format(Resources.ErroriSMOperationFailed,
                                                   string.Format(ib.GetMessage(ive.BelderenErrorCode), ive.BelderenErrorCode, ive.BelderenApi, ive.Resource)));
                            }
                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format("StoragePool collect failed [{0}].", instance.Name), e);
                        }

                        /// Add or Delete Disk controllers

                        IEnumerable<DiskController> diskControllerEnumerable = diskControllerDao.Enumerate(diskArray);
                        var diskControllerList = new List<DiskController>(diskControllerEnumerable);



                        ///
                        /// add(update) and delete Logical Disks
                        /// read LDSET ,clustersig and conectport
                        /// add(update) and delete HBA
                        /// 

                        /// 参照
                        /// LDSET
                        
                        LDSet[] ldsets = instance.GetLDSetAll();


                        /// Update information of LDEXPs
                        LD[] ldexps = null;
                        // A failed LDEXP read leaves ldexps null, and CreateDiskVolume receives
                        // the null.
                        try
                        {
                            ldexps = instance.GetLDExpAll();
                        }
                        catch (Exception e)
                        {
                            if (e is belderenException)
                            {
                                belderenException ive = (belderenException)e;
                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
                                    string.Format(Resources.ErroriSMOperationFailed,
                                                   string.Format(ib.GetMessage(ive.BelderenErrorCode), ive.BelderenErrorCode, ive.BelderenApi, ive.Resource)));
                            }
                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format("LDExp read failed [{0}].", instance.Name), e);
                        }
                        IEnumerable<DiskVolume> diskVolumeEnumerable = diskVolumeDao.Enumerate(diskArray);
                        var diskVolumeList = new List<DiskVolume>(diskVolumeEnumerable);

                        LD[] lds = instance.GetLDAll();

                        // Logical disks are written before the LDSet loop, which reconnects
                        // controllers to volumes.
                        foreach (LD ld in lds)
                        {
                            // Create a DiskVolume instance and add it to the transaction for later committal to the database.
                            CreateDiskVolume(ld, diskArray, diskVolumeList, storagePools, ldexps, sqliteTran);
                        }

                        foreach (LDSet ldset in ldsets)
                        {
                            // Create a DiskController instance and add it to the transaction for later committal to the database.

                            DiskController diskController = CreateDiskController(ldset, diskArray, diskControllerList, sqliteTran);

                            // create HBA(wwn).............
                            foreach (string hbaName in ldset.Wwns)
                            {
                                CreateHba(diskController, hbaName, sqliteTran);


                            }

                            // Runs after this LDSet's HBAs are created, so its WWN list is already
                            // in the transaction.
                            DisconnectBetweenDCAndHBA(diskController, ldset, sqliteTran);

                            // Connect LDSET volumes: reconnect each DiskController to its bound DiskVolumes.
                            ReconnectBetweenDCAndDV(diskArray, diskController, ldset, sqliteTran);

                        }

                        /// Delete Disk controllers that don't exist in BELDEREN
                        DeleteDiskController(diskArray,ldsets,sqliteTran);
                        

                        /// Delete Disk Volues that don't exist in BELDEREN
                        DeletediskVolume(diskArray,lds,sqliteTran);

                        /// Delete Device Ports that don't exist in BELDEREN
                        DeleteDevicePort(diskArray, ports, sqliteTran);

                        // Collect performance data: IOPS
                        if (((int)diskArray.UsesCapability & 1) == 1)
                        {
                        // Runs only when bit 0 of UsesCapability is set. For example, 3 qualifies
                        // and 2 does not.
                        StorageUtility.CollectIOPS(sqliteTran, diskArray, (DLevel lvl, string msg, Exception e) => SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, lvl, msg, e),
                                                                            (EventHistoryLevel level, string msgFormat) => NotifyMessage(level, msgFormat));
                        }

                        // Reached only if every step above finishes. An belderenException from an
                        // unguarded call such as GetLDAll or GetLDSetAll skips this commit.
                        sqliteTran.Commit();

                    }
                    catch (belderenException ie)
                    {
                        // Nothing is committed. With no BELDEREN manager found, the exception is
                        // rethrown as it is, which the outer catch passes to ParseException.
                        if (managerBELDEREN != null)
                        {
                            // With a manager present, the error code is checked against the
                            // manager, logged, reported, and rethrown as an OperationException,
                            // which the outer catch passes to ParseException.
                            SeldaTorProviderBase.BelderenErrorCodeCheck(managerBELDEREN, ie.BelderenErrorCode);
                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO,
                                 string.Format(Resources.ErroriSMOperationFailedTraceEnd, Resources.End,
                                                                                       string.Format(ib.GetMessage(ie.BelderenErrorCode), ie.BelderenErrorCode, ie.BelderenApi, ie.Resource)));
                            NotifyMessage(Resources.ErroriSMOperationFailed,
                                           string.Format(ib.GetMessage(ie.BelderenErrorCode), ie.BelderenErrorCode, ie.BelderenApi, ie.Resource));
                            throw new OperationException(
                                       string.Format(Resources.ErroriSMOperationFailed,
                                                                                     string.Format(ib.GetMessage(ie.BelderenErrorCode), ie.BelderenErrorCode, ie.BelderenApi, ie.Resource)));
                        }
                        throw;
                    }
                }
            }
           
            // The "hbacheckincollect" registry value defaults to 1. Any nonzero value enables the
            // access control warning, and 0 turns it off.
            int numRet = StorageUtility.GetNumberFromRegistry("hbacheckincollect", 1);
            if (numRet != 0)
            {
                string diskArrays = StorageUtility.CreateWarningSettingMessage(diskArray);
                // The warning is raised only when the built message has text.
                if (!string.IsNullOrEmpty(diskArrays))
                {
                    NotifyMessage(EventHistoryLevel.WARNING, Resources.WarningUnabletoAccessControl, diskArrays);
                }
            }
            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO,
                 string.Format(Resources.TraceRefreshHardware, Resources.End));
            }
            catch (System.Threading.ThreadAbortException )
            {
                SeldaTorProviderLog.DebugLog(Name, DLevel.INFO, string.Format(Resources.TraceOperationCanceled, Name));
                OperationCompleted(true, null);
            }
            catch (Exception ex)
            {
                throw ParseException(Name, ex);
            }
        }
    }
}
