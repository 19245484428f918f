/*
 * Serves as the module for managers of type Smis. IsResponsible claims those managers, and each
 * factory method either hands the framework a new operation object or returns null to decline.
 * Load first reads the XML definition files in the Smis configuration folder into the static
 * DefineParameter table. It records whether that read succeeded and whether a file without a tag
 * was seen, and most factories refuse to build operations unless both are true. The two IOPS
 * factories instead ask IsSupportedIOPS about the target disk array, and ModifyDiskArray builds
 * its operation without either check. The Storage-namespace operations receive the static
 * OpeLockObj plus a callback that forwards their log output to SmisProviderLog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Core;
using ZenvoNor.Model;
using System.Xml.Serialization;
using System.Xml;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.WBEM;
using DiskArrayServiceCapability = ZenvoNor.StorageCapability;
using System.IO;
using ZenvoNor.WBEM.Storage;
using System.Runtime.CompilerServices;

namespace ZenvoNor.Provider.Smis
{
    [Module("SmisProvider", RequiredLicenses = ZenvoNor.OptionLicenses.BasicLicense | ZenvoNor.OptionLicenses.StorageControlLicense)]
    public class SmisProvider : ProviderBase,
        IAddManagerFactory,
        IRemoveManagerFactory,
        IModifyManagerFactory,
        IConfigureStorageFactory,
        IAddStorageFactory,
        IRemoveStorageFactory,
        ICollectAllFactory,
        IRefreshAllFactory,
        ICollectStorageFactory,
        IRefreshHardwareFactory,
        ICollectManagerFactory,
        IBindDiskVolumeFactory,
        IUnbindDiskVolumeFactory,
        IModifyDiskVolumeFactory,
        IGetStoragePoolFactory,
        IGetDiskVolumeFactory,
        IModifyDiskArrayFactory,
        ISetIOPSToStoragePoolFactory,
        ISetIOPSToDiskVolumeFactory
    {
        /// <summary>
        /// Set from initialize() during Load and false until then, so the gated factories return
        /// null if called before Load.
        /// </summary>
        private bool isInitialized = false;
        /// <summary>
        /// True once any definition file with an empty or missing tag has been read; it is only
        /// ever set to true, so a later failed load leaves it as it was.
        /// </summary>
        private bool hasDefault = false;

        internal static object LockObj = new object();
        /// <summary>
        /// Static, so it is shared by every provider instance and every operation in the process:
        /// UnbindDiskVolume holds it for its whole storage change, and the Storage operations built
        /// below are handed this same object.
        /// </summary>
        internal static object OpeLockObj = new object();
        /// <summary>
        /// Keyed as Namespace, ClassName and CreationClassName joined by colons, e.g. "ns", "A" and
        /// "B" give "ns:A:B". Because the table is static, entries from every load accumulate, and
        /// a later definition with the same key replaces the earlier one.
        /// </summary>
        internal static Dictionary<string, CIMClassDefinition> DefineParameter = new Dictionary<string, CIMClassDefinition>();

        public override bool IsResponsible(Manager manager)
        {
            if (manager.Type == ManagerType.Smis) return true;

            return false;
        }

        public override bool Load()
        {
            // initialize runs before base.Load, and its result only sets the flag; it does not
            // change the value Load returns.
            isInitialized = initialize();
            return base.Load();
        }

        /// <summary>
        /// Returns false when the folder cannot be listed or any file fails to deserialize. It
        /// returns true when the folder holds no .xml files at all, but hasDefault then stays
        /// false, so the gated factories still return null.
        /// </summary>
        private bool initialize()
        {
            try
            {
                string path = Path.Combine(Utility.GetConfDirectoryPath(), EnvironmentData.SmisConfFld);

                XmlSerializer xmls = new XmlSerializer(typeof(SMISDefineParameter));
                // On Windows a "*.xml" pattern can also match longer extensions such as ".xmlx",
                // so the EndsWith filter keeps only names that really end in .xml, compared
                // case-insensitively.
                string[] files = Directory.GetFiles(path, "*.xml").Where(f => f.EndsWith(".xml", StringComparison.InvariantCultureIgnoreCase)).ToArray();
                foreach (string filePath in files)
                {
                    try
                    {
                        // DTD processing is prohibited and no resolver is set, so a file that
                        // contains a DTD throws and lands in the per-file catch, which fails the
                        // whole initialization.
                        using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                        using (XmlReader reader = XmlReader.Create(fs, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                        {
                            var define = (SMISDefineParameter)xmls.Deserialize(reader);
                            foreach (CIMClassDefinition d in define.CIMClassDefinition)
                            {
                                // A repeated key, within one file or across files, overwrites the
                                // earlier definition instead of being rejected.
                                DefineParameter[d.Namespace + ":" + d.ClassName + ":" + d.CreationClassName] = d;
                            }
                            // A file with no tag counts as the default definition set that the
                            // gated factories require.
                            if (String.IsNullOrEmpty(define.tag)) hasDefault = true;
                            SmisProviderLog.DebugLog(this.Name, DLevel.Info, string.Format("Read success: [{0}]", filePath));
                        }
                    }
                    catch
                    {
                        SmisProviderLog.DebugLog(this.Name, DLevel.Enter, string.Format("SMISDefineParameter data read failed[{0}].", filePath));
                        // The first unreadable file stops the scan and fails initialization, but
                        // entries already added from earlier files stay in DefineParameter.
                        return false;
                    }
                }
            }
            catch
            {
                // Reached when the folder itself cannot be listed, for example when it does not
                // exist.
                SmisProviderLog.DebugLog(this.Name, DLevel.Error, "SMISDefineParameter data read failed.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the target disk array from the CMDB in a transaction of its own. It returns true
        /// only when the record exists, every BandwidthControl bit is set in UsesCapability, and
        /// the manufacturer string maps to the one ManufacturerId the check accepts. A missing
        /// array gives false rather than an exception.
        /// </summary>
        private bool IsSupportedIOPS(StorageProfile profile)
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                var d = transaction.GetDao<Dao.DiskArray>().Read(profile.TargetGuid);
                return (d != null
                    && (d.UsesCapability & DiskArrayServiceCapability.BandwidthControl) == DiskArrayServiceCapability.BandwidthControl
                    && StorageUtility.GetManufacturer(d.Manufacturer) == ManufacturerId.Hitachi);
            }
        }

        #region IAddManagerFactory メンバ
        /// <summary>
        /// Returns a IAddManager object.
        /// </summary>
        /// <param name="manager"></param>
        /// <returns></returns>
        public IAddManager AddManager(Manager manager)
        {
            // Null tells the caller that this provider will not run the operation; the same gate
            // on both flags repeats in each manager and storage factory below.
            if (!isInitialized || !hasDefault) return null;

            return new AddManager(manager);
        }
        #endregion

        #region IRemoveManagerFactory メンバ
        /// <summary>
        /// Returns a IRemoveManager object.
        /// </summary>
        /// <param name="manager"></param>
        /// <returns></returns>
        public IRemoveManager RemoveManager(Manager manager)
        {
            if (!isInitialized || !hasDefault) return null;

            return new RemoveManager(manager);
        }
        #endregion
        #region IModifyManagerFactory メンバ
        /// <summary>
        /// Returns a IModifyManager object.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="updatePassword"></param>
        /// <returns></returns>
        public IModifyManager ModifyManager(Manager manager, bool updatePassword)
        {
            if (!isInitialized || !hasDefault) return null;

            return new ModifyManager(manager, updatePassword);
        }
        #endregion

        #region IAddStorageFactory メンバ

        /// <summary>
        /// Returns a IAddStorage object.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="machineProfile"></param>
        /// <returns></returns>
        public IAddStorage AddStorage(Manager manager, MachineProfile machineProfile)
        {
            if (!isInitialized || !hasDefault) return null;

            return new AddStorage(manager, machineProfile);
        }

        #endregion

        #region IRemoveStorageFactory メンバ

        /// <summary>
        /// Returns a IRemoveStorage object.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="machineProfile"></param>
        /// <returns></returns>
        public IRemoveStorage RemoveStorage(Manager manager, MachineProfile machineProfile)
        {
            if (!isInitialized || !hasDefault) return null;

            return new RemoveStorage(manager, machineProfile);
        }

        #endregion

        #region ICollectAllFactory メンバ
        /// <summary>
        /// Returns a ICollectAll object.
        /// </summary>
        /// <returns></returns>
        public ICollectAll CollectAll()
        {
            if (!isInitialized || !hasDefault) return null;

            return new CollectAll();
        }
        #endregion

        #region IRefreshAllFactory メンバ
        /// <summary>
        /// Returns a IRefreshAll object.
        /// </summary>
        /// <returns></returns>
        public IRefreshAll RefreshAll()
        {
            if (!isInitialized || !hasDefault) return null;

            return new RefreshAll();
        }
        #endregion

        #region ICollectStorage メンバ

        /// <summary>
        /// Returns a ICollectStorage object.
        /// </summary>
        /// <returns></returns>
        public ICollectStorage CollectStorage()
        {
            if (!isInitialized || !hasDefault) return null;

            return new CollectStorage();
        }

        #endregion

        #region IRefreshHardwareFactory メンバ

        /// <summary>
        /// Returns a IRefreshHardware object.
        /// </summary>
        /// <param name="hardware"></param>
        /// <returns></returns>
        public IRefreshHardware RefreshHardware(ModelBase hardware)
        {
            if (!isInitialized || !hasDefault) return null;

            return new RefreshHardware(hardware);
        }

        #endregion

        #region ICollectManager メンバ

        /// <summary>
        /// Returns a ICollectManager object.
        /// </summary>
        /// <param name="manager"></param>
        /// <returns></returns>
        public ICollectManager CollectManager(Manager manager)
        {
            if (!isInitialized || !hasDefault) return null;

            return new CollectManager(manager);
        }

        #endregion
        #region IConfigureStorage メンバ

        /// <summary>
        /// Returns a IConfigureStorage object.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="machineProfile"></param>
        /// <returns></returns>
        public IConfigureStorage ConfigureStorage(Manager manager, MachineProfile machineProfile)
        {
            if (!isInitialized || !hasDefault) return null;

            return new ConfigureStorage(manager, machineProfile);
        }

        #endregion
        #region IBindDiskVolume メンバ

        /// <summary>
        /// Returns a IBindDiskVolume object.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="storageProfile"></param>
        /// <returns></returns>
        public IBindDiskVolume BindDiskVolume(Manager manager, StorageProfile storageProfile)
        {
            if (!isInitialized || !hasDefault) return null;

            return new BindDiskVolume(manager, storageProfile);
        }

        #endregion

        #region IUnbindDiskVolume メンバ

        /// <summary>
        /// Returns a IUnbindDiskVolume object.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="storageProfile"></param>
        /// <returns></returns>
        public IUnbindDiskVolume UnbindDiskVolume(Manager manager, StorageProfile storageProfile)
        {
            if (!isInitialized || !hasDefault) return null;

            return new UnbindDiskVolume(manager, storageProfile);
        }

        #endregion

        #region IModifyDiskVolume メンバ

        /// <summary>
        /// Returns a IModifyDiskVolume object.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="storageProfile"></param>
        /// <returns></returns>
        public IModifyDiskVolume ModifyDiskVolume(Manager manager, StorageProfile storageProfile)
        {
            if (!isInitialized || !hasDefault) return null;

            return new ModifyDiskVolume(manager, storageProfile);
        }

        #endregion

        #region IGetStoragePool メンバ

        /// <summary>
        /// Returns a IGetStoragePool object.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="diskArray"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public IGetStoragePool GetStoragePool(Manager manager, DiskArray diskArray, Dictionary<string, object> options)
        {
            if (!isInitialized || !hasDefault) return null;

            return new GetStoragePool(manager, diskArray, options);
        }

        #endregion

        #region IGetDiskVolume メンバ

        /// <summary>
        /// Returns a IGetDiskVolume object.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="diskArray"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public IGetDiskVolume GetDiskVolume(Manager manager, DiskArray diskArray, Dictionary<string, object> options)
        {
            if (!isInitialized || !hasDefault) return null;

            return new GetDiskVolume(manager, diskArray, options);
        }

        #endregion

        #region IModifyDiskArray メンバ

        /// <summary>
        /// Returns a IModifyDiskArray object.
        /// </summary>
        /// <param name="diskArray"></param>
        /// <param name="updatePassword"></param>
        /// <returns></returns>
        public IModifyDiskArray ModifyDiskArray(DiskArray diskArray, bool updatePassword)
        {
                // Built without consulting isInitialized or hasDefault, so this operation is
                // returned even when the definition files failed to load.
                return new Storage.ModifyDiskArray(
                        diskArray,
                        updatePassword,
                        OpeLockObj,
                        (string name, DLevel lvl, string msg, Exception e) =>
                        {
                            // Routes each log call from the operation into the PvmSmis debug log
                            // through SmisProviderLog, keeping the operation's own name, level and
                            // exception.
                            SmisProviderLog.DebugLog(name, lvl, msg, e);
                        });
        }

        #endregion

        #region ISetIOPSToStoragePoolFactory メンバー

        /// <summary>
        /// Returns a ISetIOPSToStoragePool object.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="storageProfile"></param>
        /// <returns></returns>
        public ISetIOPSToStoragePool SetIOPSToStoragePool(Manager manager, StorageProfile storageProfile)
        {
            // Declines unless IsSupportedIOPS accepts the target disk array; the initialization
            // flags are not consulted here.
            if (!IsSupportedIOPS(storageProfile)) return null;

            return new Storage.SetIOPSToStoragePool(
                    manager,
                    storageProfile,
                    OpeLockObj,
                    (string name, DLevel lvl, string msg, Exception e) =>
                    {
                        SmisProviderLog.DebugLog(name, lvl, msg, e);
                    });
        }

        #endregion

        #region ISetIOPSToDiskVolumeFactory メンバー

        /// <summary>
        /// Returns a ISetIOPSToDiskVolume object.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="storageProfile"></param>
        /// <returns></returns>
        public ISetIOPSToDiskVolume SetIOPSToDiskVolume(Manager manager, StorageProfile storageProfile)
        {
            // Uses the same gate as SetIOPSToStoragePool, and passes the same shared lock and log
            // callback.
            if (!IsSupportedIOPS(storageProfile)) return null;

            return new Storage.SetIOPSToDiskVolume(
                    manager, 
                    storageProfile,
                    OpeLockObj,
                    (string name, DLevel lvl, string msg, Exception e) =>
                    {
                        SmisProviderLog.DebugLog(name, lvl, msg, e);
                    });
        }

        #endregion
    }
}
