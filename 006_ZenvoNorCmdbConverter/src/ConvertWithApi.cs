/*
 * Runs the API-based conversion steps in a fixed order. The three shown steps use a separate CMDB
 * transaction, logging and DbConverterException wrapping. One more step, adding extended template
 * parameters, runs an external batch file instead of a transaction. Since Execute has no catch, an
 * exception ends the sequence. Steps already run keep what they committed.
 */
using System;
using System.IO;

using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.CmdbConverter
{
    /// <summary>
    /// Convert Data Without Using SQL
    /// </summary>
    class ConvertWithApi
    {
        /// <summary>
        /// Convert 
        /// </summary>
        internal static void Execute()
        {
            // Physical groups run before the group and virtual network steps, as the inline
            // comments lay out. The later steps do not depend on one another's data in the code
            // shown.
            ConvertPhysicalGroup.Execute();//Convert Physical Group at First

            ConvertGroup.Execute();//Change Group Type and Move Service Under Job

            ConvertVirtualNetwork.Execute();//Move Virtual Network Def to Job

            SetSummaryStatus();

            SetStorageType();

            ConvertVlan();

            ConvertVirtualCenter();

            AddExtendedParameterToTemplate();

        }

        /// <summary>
        /// Set SummaryStatus
        /// </summary>
        private static void SetSummaryStatus()
        {
            try
            {
                LogWriter.Start(Converter.GetMethodName(), "SummaryStatus.Update start", LogLevel.Trace);

                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    Dao.Machine machineDao = session.GetDao<Dao.Machine>();

                    foreach (Model.Machine machine in machineDao.Enumerate())
                    {
                        // No field is changed. Every machine is only passed through
                        // machineDao.Update, so whatever that call derives on save is what this
                        // step applies.
                        machineDao.Update(machine);
                    }

                    session.Commit();
                }

                LogWriter.End(Converter.GetMethodName(), LogLevel.Trace);
            }
            catch (Exception e)
            {
                throw new DbConverterException(Converter.GetMethodName(), e.Message, e);
            }
        }

        /// <summary>
        /// Set StorageType
        /// </summary>
        private static void SetStorageType()
        {
            try
            {
                LogWriter.Start(Converter.GetMethodName(), "DiskArray.Type Update start", LogLevel.Trace);

                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    Dao.DiskArray diskDao = session.GetDao<Dao.DiskArray>();

                    foreach (Model.DiskArray disk in diskDao.Enumerate())
                    {
                        // Stored code "0" becomes Resource.SeldaTor and "1" becomes
                        // Resource.SymmetrixStorage. Any other value, null included, is cleared to
                        // null before the update.
                        if (disk.Type == "0")
                        {
                            disk.Type = Resource.SeldaTor;
                        }
                        else if (disk.Type == "1")
                        {
                            disk.Type = Resource.SymmetrixStorage;
                        }
                        else
                        {
                            disk.Type = null;
                        }

                        diskDao.Update(disk);
                    }

                    session.Commit();
                }

                LogWriter.End(Converter.GetMethodName(), LogLevel.Trace);
            }
            catch (Exception e)
            {
                throw new DbConverterException(Converter.GetMethodName(), e.Message, e);
            }
        }


        /// <summary>
        /// Convert Vlan
        /// </summary>
        private static void ConvertVlan()
        {
            try
            {

                LogWriter.Start(Converter.GetMethodName(), "Convert Vlan start", LogLevel.Trace);

                // Both collections are reused across the whole loop and cleared before each use,
                // so every Connect call receives exactly one item.
                Model.DeviceVlanCollection deviceCol = new Model.DeviceVlanCollection();
                Model.VlanGroupCollection groupCol = new Model.VlanGroupCollection();

                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    Dao.VlanGroup groupDao = session.GetDao<Dao.VlanGroup>();
                    Dao.ServerGroup serverGroupDao = session.GetDao<Dao.ServerGroup>();
                    Dao.DeviceVlan deviceDao = session.GetDao<Dao.DeviceVlan>();

                    foreach (Model.VlanGroup group in groupDao.Enumerate())
                    {
                        // Each pair of a connected server group and a device VLAN gets its own new
                        // VLAN group. One old group with two server groups and three devices
                        // yields six new groups.
                        foreach (Model.ServerGroup serverGroup in serverGroupDao.Enumerate(group))
                        {
                            foreach (Model.DeviceVlan device in deviceDao.Enumerate(group))
                            {
                                //VlanGroup created
                                Model.VlanGroup newGroup = new Model.VlanGroup();
                                newGroup.Description = group.Description;
                                // The new group takes its name from the device and copies
                                // Description and NicNumber from the old group.
                                newGroup.Name = device.Name;
                                newGroup.NicNumber = group.NicNumber;
                                groupDao.Create(newGroup);
                                groupCol.Clear();
                                groupCol.Add(newGroup);

                                //DeviceVlan created
                                groupDao.Connect(serverGroup, groupCol);
                                deviceCol.Clear();
                                deviceCol.Add(device);
                                deviceDao.Connect(newGroup, deviceCol);
                            }
                        }
                        //old vlan deleted
                        groupDao.Delete(group);
                    }

                    session.Commit();
                }

                LogWriter.End(Converter.GetMethodName(), LogLevel.Trace);
            }
            catch (Exception e)
            {
                throw new DbConverterException(Converter.GetMethodName(), e.Message, e);
            }
        }

        /// <summary>
        /// ConvertVirtualCenter
        /// </summary>
        private static void ConvertVirtualCenter()
        {
            try
            {
                LogWriter.Start(Converter.GetMethodName(), "ConvertVirtualCenter start", LogLevel.Trace);

                System.Net.IPAddress ipAddress = null;
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    Dao.Manager mgrDao = session.GetDao<Dao.Manager>();

                    foreach (Model.Manager mgr in mgrDao.Enumerate())
                    {
                        if (mgr.Type == ManagerType.VirtualCenter)
                        {
                            // Uri.Port yields the scheme's default port when the URL gives none,
                            // so an https URL without a port stores 443.
                            mgr.PortNo = mgr.Url.Port;
                            mgr.HostName = mgr.Url.Host;

                            // A host written as a literal IP address becomes IpAddress. Otherwise
                            // TryParse leaves ipAddress null and the manager's existing IpAddress
                            // is kept.
                            if (!System.Net.IPAddress.TryParse(mgr.Url.Host, out ipAddress))
                            {
                                ipAddress = mgr.IpAddress;
                            }

                            mgr.IpAddress = ipAddress;
                            mgr.Url = new Uri(string.Format("{0}{1}{2}{3}", mgr.Url.Scheme, "://", mgr.Url.Host, "/sdk"));
                            mgrDao.Update(mgr);
                        }
                    }
                    session.Commit();
                }
                LogWriter.End(Converter.GetMethodName(), LogLevel.Trace);
            }
            catch (Exception e)
            {
                throw new DbConverterException(Converter.GetMethodName(), e.Message, e);
            }
        }

        /// <summary>
        /// AddExtendedParameterToTemplate
        /// </summary>
        private static void AddExtendedParameterToTemplate()
        {
            try
            {
                LogWriter.Start(Converter.GetMethodName(), "AddExtendedParameterToTemplate start", LogLevel.Trace);

                // The path is relative to the working directory, so the process must start where
                // the dat folder resides.
                string batFile = System.IO.Path.Combine(@".\dat", "ExecuteQuery.bat");
                // The batch file receives, in order, the CMDB host, instance, database name and
                // the SQL script name. This step runs outside any CMDB transaction.
                string[] sqlFiles = new string[] { ZenvoNor.ConfigurationManagement.Cmdb.Default.Host,
                                                   ZenvoNor.ConfigurationManagement.Cmdb.Default.Instance,
                                                   ZenvoNor.ConfigurationManagement.Cmdb.Default.Database,
                                                   "AddExtendedParameterToTemplate.sql"};
                Utility.ExecuteBatchFile(batFile, sqlFiles);

                LogWriter.End(Converter.GetMethodName(), LogLevel.Trace);
            }
            catch (Exception e)
            {
                throw new DbConverterException(Converter.GetMethodName(), e.Message, e);
            }
        }
    }
}
