/*
 * Registers, updates and deletes custom objects (devices described by XML files in a customobject
 * folder under the configuration directory) in the configuration database, and raises their
 * hardware status from resource-event severities. Collect scans the folder and registers files
 * whose managedstatus is "on", RegisterbyCommand registers one file with optional name and
 * identifier overrides, and Update/UpdatebyXml merge a file's product name, policy and nodes into
 * an object that already exists. Every path deserializes the XML into the customobject type,
 * validates it with checkCustomObjectSetting or StringChecker, and writes through DataAccess or a
 * Cmdb transaction. Updates to an existing object run while a ReserveResource reservation from
 * LockObject is held, and that reservation is disposed in a finally block. The only shared state
 * is the lazily opened static logger, and validation failures surface as plain Exceptions carrying
 * resource messages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Serialization;
using Microsoft.Win32;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    /// <summary>
    /// All members are static, so callers use the class directly and share the single logger field.
    /// </summary>
    public class CustomObjectManagement
    {
        #region Static value

        /// <summary>
        /// Pattern for resource names checked by StringChecker: the first character must be a
        /// letter or digit, and the rest may also use hyphen or underscore. For example "array-01"
        /// and "node_1" match, while "-array" and "a.b" do not. Length is checked separately.
        /// </summary>
        private static readonly string AllowedStringForTaltanorResourceName = @"^[a-zA-Z0-9][a-zA-Z0-9-_]*$";

        #endregion

        #region Instance variable

        /// <summary>
        /// Stays null until initLog opens it. If opening fails it stays null, so each later log
        /// call tries to open it again.
        /// </summary>
        private static DebugLog logger;

        #endregion

        #region Public Interface

        /// <summary>
        /// Registers every eligible XML file in the custom object folder, up to a limit read from
        /// the registry. Returns quietly when the configuration directory cannot be resolved. A
        /// failure in one file is logged and does not stop the scan.
        /// </summary>
        public  static void Collect()
        {
            // Read under HKEY_LOCAL_MACHINE. It only supplies the CustomObjectMax limit used
            // below.
            string registryKey = @"SOFTWARE\CALTETIX\PVM\Base\CustomObject";

            // Only files ending in .xml are considered. They are processed in the order GetFiles
            // returns them.
            System.IO.FileInfo[] customobjectFi = getCustomObjectFileInfo(@"*.xml");

            // Null means the configuration directory path was empty. A missing folder makes
            // GetFiles throw instead, and that exception is not caught here.
            if (customobjectFi == null)
            {
                return;
            }

            int customobjectMax = 0;
            // A missing key (rk is null), a missing value (null cannot be unboxed) or a value that
            // is not an int all throw here, and each of these cases falls back to the 100 below.
            try
            {
                using (Microsoft.Win32.RegistryKey rk
                    = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registryKey))
                {
                    customobjectMax = (int)rk.GetValue("CustomObjectMax");
                }
            }
            catch (Exception e)
            {
                Logger(DLevel.ERR, "Registry CustomObjectMax error : " + e.Message);
                customobjectMax = 100;
            }

            int count = 0;
            foreach (System.IO.FileInfo fi in customobjectFi)
            {
                // The count covers attempts, not successes. With a limit of 2 and three files, the
                // third file is skipped even if the first two failed or were skipped for their
                // managedstatus.
                if (customobjectMax <= count)
                {
                    Logger(DLevel.INFO, "Over customobjectMaxFile");
                    break;
                }

                count++; 
                try
                {
                    // Empty name and identifier mean both are taken from the XML. The false flag
                    // enforces the managedstatus gate in registerCustomObject.
                    registerCustomObject(fi, string.Empty, string.Empty, false);
                }
                catch (Exception e)
                {
                    // Both validation errors and duplicates land here. A file that returns false
                    // because it is not "on" does not throw and simply counts toward the limit.
                    Logger(DLevel.INFO, "Not register CustomObject:" + e.Message);
                    continue;
                }
            }
            return;
        }

        /// <summary>
        /// Registers a single file named on the command, skipping the managedstatus gate. Non-empty
        /// Name and Identifier replace the XML's name and identifier. Any error is thrown to the
        /// caller.
        /// </summary>
        public static bool RegisterbyCommand(string Filepath , string Name, string Identifier)
        {
            System.IO.FileInfo fi =null;
            try
            {
                // The FileInfo constructor rejects malformed paths but does not check that the
                // file exists. A missing file fails later, when registerCustomObject opens it.
                fi = new System.IO.FileInfo(Filepath);
            }
            catch (Exception e)
            {
                Logger(DLevel.INFO, ZenvoNor.Core.Resource.NotGetFileInformation + e.Message);
                throw new Exception(ZenvoNor.Core.Resource.NotGetFileInformation, e);
            }

            return registerCustomObject(fi, Name, Identifier, true);
        }

        /// <summary>
        /// Merges one XML file into the existing custom object called Name. The object is looked up
        /// by that argument, not by the name inside the file. Force lets file values replace
        /// existing ones.
        /// </summary>
        public static bool Update(string Filepath, string Name ,  bool Force)
        {
            Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "start Update"));

            System.IO.FileInfo fi = null;
            try
            {
                fi = new System.IO.FileInfo(Filepath);
            }
            catch (Exception e)
            {
                Logger(DLevel.INFO, ZenvoNor.Core.Resource.NotGetFileInformation + e.Message);
                throw new Exception(ZenvoNor.Core.Resource.NotGetFileInformation, e);
            }

            return UpdatebyXml(fi ,Name, Force);
        }

        /// <summary>
        /// Deserializes the file, applies the managedstatus gate when scanning the folder, resolves
        /// the name and identifier, validates everything and creates the custom object. It then
        /// attaches the optional policy and creates any device nodes. Returns false only when the
        /// gate skips the file and true once the object exists. Every other problem throws before
        /// anything is written.
        /// </summary>
        private static bool registerCustomObject(System.IO.FileInfo fi , string cmdName, string cmdIdentifier, bool registerCommand)
        {
            string ErrorMessage = string.Empty;
            string name = string.Empty;
            string identifier = string.Empty;
            IPAddress ip = null ;
            customobject xmlData = null;
            Model.CustomObject coj = null;

            XmlSerializer cojSerializer = new XmlSerializer(typeof(customobject));
            try
            {
                // FileMode.Open requires an existing file. Read errors and XML errors are both
                // rethrown as NotReadFile, with the original exception as the inner exception.
                using(System.IO.FileStream fs = new System.IO.FileStream(fi.FullName ,System.IO.FileMode.Open))
                {
                    xmlData = (customobject)cojSerializer.Deserialize(fs);
                }
            }
            catch (Exception e)
            {
                Logger(DLevel.ERR, "Policy Template XML Format error : " + fi.Name + " : " + e.Message);
                ErrorMessage = string.Format(CultureInfo.CurrentCulture, ZenvoNor.Core.Resource.NotReadFile , fi.Name);
                throw new Exception(ErrorMessage, e);
            }

            // This gate applies only to folder scans. A missing or empty managedstatus is an
            // error, while any other value except "on" (compared case-insensitively) is a quiet
            // skip that returns false.
            if ((registerCommand == false) && (string.IsNullOrEmpty(xmlData.managedstatus)))
            {
                Logger(DLevel.WARN, ZenvoNor.Core.Resource.NotSetManagedstatusTag);
                throw new Exception(ZenvoNor.Core.Resource.NotSetManagedstatusTag);
            }
            else if ((registerCommand == false) && (!xmlData.managedstatus.Equals("on", StringComparison.CurrentCultureIgnoreCase)))
            {
                Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "The managedstatus is not on"));
                return false;
            }

            // A non-empty command value wins. For example, cmdName "" with an XML name "arrayA"
            // gives "arrayA", while cmdName "arrayB" gives "arrayB" whatever the file says.
            name = string.IsNullOrEmpty(cmdName) ? xmlData.name : cmdName;
            if (string.IsNullOrEmpty(name))
            {
                Logger(DLevel.WARN, ZenvoNor.Core.Resource.NotSetNameTag);
                throw new Exception(ZenvoNor.Core.Resource.NotSetNameTag);
            }

            identifier = string.IsNullOrEmpty(cmdIdentifier) ? xmlData.identifier : cmdIdentifier;
            if (string.IsNullOrEmpty(identifier))
            {
                Logger(DLevel.WARN, ZenvoNor.Core.Resource.NotSetIdentifierTag);
                throw new Exception(ZenvoNor.Core.Resource.NotSetIdentifierTag);
            }

            ip = convertIdentifier(identifier);
            if (ip == null)
            {
                ErrorMessage = string.Format(CultureInfo.CurrentCulture, ZenvoNor.Core.Resource.NotFormatIdentifier, identifier);
                Logger(DLevel.WARN, ErrorMessage);
                throw new Exception(ErrorMessage);
            }

            // Throws on bad formats, on a name or address that is already registered, and on bad
            // node definitions. Because of this, nothing is written unless the whole file is
            // acceptable.
            checkCustomObjectSetting(xmlData, name, ip);

            coj = new Model.CustomObject();
            coj.Name = name;
            coj.IPAddress = ip;
            // New objects always start as NORMAL and Registered, whatever the file contains.
            coj.HardwareStatus = HardwareStatus.NORMAL;
            coj.Version = xmlData.version;
            // An empty or unrecognised class becomes Unknown rather than an error. Only emptiness
            // was rejected by the validation above.
            ZenvoNor.IntegratedTopologyNodeType topologyNodeClass = convertCustomObjectClass(xmlData.@class);
            coj.Type = topologyNodeClass;
            coj.ManagedStatus = ManagedStatus.Registered;
            if (!string.IsNullOrEmpty(xmlData.productname))
            {
                coj.ProductName = xmlData.productname ;
            }
            // Everything after this line uses coj.Identifier as a parent reference, so the policy
            // link and the nodes are only added after the object row is created.
            DataAccess.CustomObject.Create(coj);

            Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "Register CustomObject({0})", coj.Name));
            
            // policy
            if (!string.IsNullOrEmpty(xmlData.policy))
            {
                try
                {
                    // A failure to attach the policy is only logged. The object stays registered
                    // and the method still returns true.
                    DataAccess.CustomObject.SetPolicyToCustomObject(coj.Identifier, xmlData.policy);
                }
                catch (Exception e)
                {
                    Logger(DLevel.WARN, string.Format(CultureInfo.CurrentCulture, "Customobject({0}) set policy({1}) Exception! : {2}", xmlData.name, xmlData.policy, e.Message));
                }
            }

            // device node.
            if (xmlData.device == null)
            {
                // A file without a device element registers the object with no nodes.
                return true;
            }

            Logger(DLevel.INFO, string.Format(
                CultureInfo.CurrentCulture
                , "Device:width={0}, height={1}, image={2}"
                , xmlData.device.width
                , xmlData.device.height
                , xmlData.device.image));

            // checkCustomObjectSetting has already thrown if device was present without nodes, so
            // this path always has a node list to walk.
            CreateCustomObjectNode(xmlData, coj);

            return true;

        }

        /// <summary>
        /// Creates one stored node per XML node, in file order. The node's class and location are
        /// logged but not stored.
        /// </summary>
        private static void CreateCustomObjectNode(customobject xmlData, Model.CustomObject customObject)
        {
            // Only reachable from callers that skip checkCustomObjectSetting. During registration
            // a missing node list has already caused an exception.
            if (xmlData.device.node == null)
            {
                Logger(DLevel.INFO, ZenvoNor.Core.Resource.NotSetNodeTag);
                return;
            }

            foreach(customobjectDeviceNode node in xmlData.device.node)
            {
                Logger(DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture
                    , "Node:name={0}, id={1}, class={2}, location={3}"
                    , node.name
                    , node.id
                    , node.@class
                    , node.location));

                CreateCustomObjectNode(node.name, node.id, customObject);

            }

        }

        /// <summary>
        /// Creates a node under the given custom object. When nodeId is non-empty, it also creates
        /// a Tag whose Keyword holds that id and whose parent is the new node.
        /// </summary>
        private static void CreateCustomObjectNode(string nodeName, string nodeId, Model.CustomObject customObject)
        {
            CustomObjectNode customObjectNode = new CustomObjectNode();
            customObjectNode.Name = nodeName;
            customObjectNode.ParentId = customObject.Identifier;
            customObjectNode.HardwareStatus = HardwareStatus.NORMAL;
            DataAccess.CustomObjectNode.Create(customObjectNode);

            // Nodes without an id get no tag. UpdateCustomObjectNode later only rewrites tags that
            // already exist.
            if (string.IsNullOrEmpty(nodeId))
            {
                return;
            }

            Model.Tag nodeTag = new Model.Tag();
            nodeTag.Keyword = nodeId;
            nodeTag.ParentId = customObjectNode.Identifier;
            // The tag is written in its own transaction after the node is created, because its
            // ParentId needs customObjectNode.Identifier. Commit must come before the using block
            // disposes the transaction.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.Tag dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Tag>();
                dao.Create(nodeTag);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Requires the named object to exist, then reads the file, reserves the object together
        /// with its nodes and their tags, and applies product name, policy and nodes in that order.
        /// Unlike registration it does not run checkCustomObjectSetting. Only the product name and
        /// policy strings are checked here, by their helpers.
        /// </summary>
        public static bool UpdatebyXml(System.IO.FileInfo fi, string name, bool force)
        {
            string ErrorMessage = string.Empty;
            DataAccess.ReserveResource rr = null;
            Model.CustomObject coj = null;
            List<ModelBase> modelBaseList = null;

            // An unknown name throws before the file is opened.
            coj = DataAccess.CustomObject.Read(name);
            if(coj == null)
            {
                ErrorMessage =
                    string.Format(
                        CultureInfo.CurrentCulture, ZenvoNor.Core.Resource.NotRegisterCustomObject, name);
                Logger(DLevel.WARN, ErrorMessage);
                throw new Exception(ErrorMessage);
            }

            XmlSerializer cojSerializer = new XmlSerializer(typeof(customobject));
            customobject xmlData = null;
            try
            {
                using (System.IO.FileStream fs = new System.IO.FileStream(fi.FullName, System.IO.FileMode.Open))
                {
                    xmlData = (customobject)cojSerializer.Deserialize(fs);
                }
            }
            catch (Exception e)
            {
                Logger(DLevel.ERR, "Policy Template XML Format error : " + fi.Name + " : " + e.Message);
                ErrorMessage = string.Format(CultureInfo.CurrentCulture, ZenvoNor.Core.Resource.NotReadFile, fi.Name);
                throw new Exception(ErrorMessage, e);
            }

            try
            {
                // The reservation list is built from the nodes and tags stored now, so nodes
                // created during this update are not part of the reservation.
                modelBaseList = GetCustomObjectLockList(coj);
                // Up to 20 attempts with a 3000 ms sleep after each failure, so a busy object is
                // waited on for about 60 seconds before this throws.
                rr = LockObject(modelBaseList, 20, 3000);
                if (rr == null)
                {
                    ErrorMessage = string.Format(
                        CultureInfo.CurrentCulture, ZenvoNor.Core.Resource.FailedToUpdateCustomObjectForUsing);
                    Logger(DLevel.ERR, ErrorMessage);
                    throw new Exception(ErrorMessage);
                }

                // productname 
                if (!string.IsNullOrEmpty(xmlData.productname))
                {
                    // An empty productname in the file leaves the stored one alone, even with
                    // force.
                    UpdateCustomObjectProductName(xmlData.productname, coj, force);
                }

                // policy 
                if (!string.IsNullOrEmpty(xmlData.policy))
                {
                    // An empty policy in the file leaves the existing policy links alone.
                    UpdateCustomObjectPolicy(xmlData.policy, coj, force);
                }

                // device node.
                try
                {
                    // Errors from node updates are logged with their own message and replaced by
                    // FailedToUpdateNode, without the original exception attached.
                    UpdateCustomObjectNode(xmlData, coj, force);
                }
                catch (Exception e)
                {
                    Logger(DLevel.ERR, e.Message);
                    ErrorMessage = string.Format(
                        CultureInfo.CurrentCulture, ZenvoNor.Core.Resource.FailedToUpdateNode);
                    throw new Exception(ErrorMessage);
                }
            }
            catch (Exception)
            {
                // Rethrows with the original stack, so that the finally block below always gets to
                // release the reservation.
                throw;
            }
            finally
            {
                if(rr != null)
                {
                    // Disposing the ReserveResource releases the reservation taken by LockObject.
                    rr.Dispose();
                    Logger(DLevel.INFO, "Succeeded to unlock CustomObject.");
                }
            }
            // Also true when force was false and the file changed nothing.
            return true;

        }

        /// <summary>
        /// Lists what must be reserved before an update: the object, then each node followed by
        /// that node's tags. A null object gives an empty list, and an object without a node list
        /// gives just the object.
        /// </summary>
        private static List<ModelBase> GetCustomObjectLockList(Model.CustomObject customObject)
        {
            List<ModelBase> result = new List<ModelBase>();

            if(customObject == null)
            {
                return result;
            }

            result.Add(customObject);

            IList<CustomObjectNode> customObjectNodeList = customObject.Nodes;
            if(customObjectNodeList == null)
            {
                return result;
            }

            foreach(CustomObjectNode customObjectNode in customObjectNodeList)
            {
                result.Add(customObjectNode);

                // Each node's tags are read in a separate transaction that is never committed,
                // because it only enumerates.
                using(Transaction trn = Cmdb.Default.GetTransaction())
                {
                    Dao.Tag tagDao = trn.GetDao<ZenvoNor.ConfigurationManagement.Dao.Tag>();
                    foreach(Model.Tag tag in tagDao.Enumerate(customObjectNode.Identifier))
                    {
                        result.Add(tag);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Sets the stored product name only when it differs, passes the length check, and is
        /// either empty now or force is set. For example, stored "ModelA" with file "modelb" and
        /// force false changes nothing and raises no error. A stored null always compares unequal,
        /// so it is filled in.
        /// </summary>
        private static void UpdateCustomObjectProductName(string productname, Model.CustomObject updateObject, bool force)
        {
            string ErrorMessage = string.Empty;

            if(productname.Equals(updateObject.ProductName, StringComparison.CurrentCultureIgnoreCase))
            {
                return;
            }

            // Product names only need a length of 1 to 100. Invalid ones throw, even when force is
            // false and they would not have been applied.
            if(StringChecker(StringCheckType.Productname, productname) == false)
            {
                ErrorMessage = string.Format(CultureInfo.CurrentCulture, ZenvoNor.Core.Resource.NotFormatProductName, productname);
                throw new Exception(ErrorMessage);
            }

            if((string.IsNullOrEmpty(updateObject.ProductName)) || (force == true))
            {
                updateObject.ProductName = productname;
                DataAccess.CustomObject.Update(updateObject);
            }
            return;
        }

        /// <summary>
        /// Makes the file's policy the object's policy when it is not already linked. With no
        /// linked policies it is added. With some linked and force set, it replaces the first one.
        /// With some linked and force not set, nothing changes.
        /// </summary>
        private static void UpdateCustomObjectPolicy(string policy, Model.CustomObject updateObject, bool force)
        {
            string ErrorMessage = string.Empty;
            Model.Policy policyInfo = null;


            IList<Model.Policy> hadPolicyList = updateObject.Policies;
            if (hadPolicyList == null)
            {
                hadPolicyList = new List<Model.Policy>();
            }

            // A case-insensitive match with any linked policy means the policy is already present,
            // and the method returns without validating or writing anything.
            foreach (Model.Policy oldPolicy in hadPolicyList)
            {
                if (oldPolicy.Name.Equals(policy, StringComparison.CurrentCultureIgnoreCase))
                {
                    return;
                }
            }

            if (StringChecker(StringCheckType.Policy, policy) == false)
            {
                ErrorMessage = string.Format(
                    CultureInfo.CurrentCulture, ZenvoNor.Core.Resource.NotFormatPolicy, policy);
                throw new Exception(ErrorMessage);
            }

            try
            {
                using(Transaction trn = Cmdb.Default.GetTransaction())
                {
                    Dao.Policy policyDao = trn.GetDao<Dao.Policy>();

                    // Looked up by name inside the transaction, so the policy must already exist
                    // in the database.
                    policyInfo = policyDao.GetPolicy(policy);
                    if(hadPolicyList.Count == 0)
                    {
                        hadPolicyList.Add(policyInfo);
                    }
                    else
                    {
                        if(force == false)
                        {
                            // Returning inside the using block disposes the transaction without
                            // Commit, so the links stay as they were.
                            return;
                        }
                        // Example: linked [P1, P2] with file policy P3 and force set gives [P3,
                        // P2]. Only the first entry is replaced.
                        hadPolicyList.RemoveAt(0);
                        hadPolicyList.Insert(0, policyInfo);
                    }
                    // All current links are dropped and the edited list is connected again, so the
                    // stored links end up matching hadPolicyList exactly.
                    policyDao.Disconnect(updateObject, policyDao.Enumerate(updateObject));
                    policyDao.Connect(updateObject, hadPolicyList);
                    trn.Commit();
                }
            }
            catch (Exception e)
            {
                ErrorMessage = string.Format(
                    CultureInfo.CurrentCulture, ZenvoNor.Core.Resource.FailedToUpdatePolicy);
                Logger(DLevel.ERR, e.Message);
                throw new Exception(ErrorMessage);
            }
        }

        /// <summary>
        /// Brings stored nodes in line with the file. Without force, it only adds file nodes whose
        /// names are not yet stored. With force, it also deletes stored nodes missing from the file
        /// and rewrites the tags of matching nodes whose id changed. All changes are collected
        /// first and applied in the order delete, create, retag.
        /// </summary>
        private static void UpdateCustomObjectNode(customobject xmlData, Model.CustomObject updateObject, bool force)
        {
            Dictionary<string, string> addNodeDictionary = new Dictionary<string, string>();
            Dictionary<Guid, string> updateNodeDictionary = new Dictionary<Guid, string>();
            List<CustomObjectNode> deleteNodeList = new List<CustomObjectNode>();

            bool sameFlag = false;

            IList<CustomObjectNode> hadNodeList = updateObject.Nodes;
            if(hadNodeList == null)
            {
                hadNodeList = new List<CustomObjectNode>();
            }

            // A file with no device or no nodes deletes every stored node only under force.
            // Otherwise the stored nodes are kept.
            if((xmlData.device == null) || (xmlData.device.node == null))
            {
                if(force == false)
                {
                    return;
                }
                foreach(CustomObjectNode hadNode in hadNodeList)
                {
                    deleteNodeList.Add(hadNode);
                }
                foreach(CustomObjectNode deleteNode in deleteNodeList)
                {
                    DataAccess.CustomObjectNode.Delete(deleteNode);
                }

                return;
            }

            // Example: stored n1 (tag "a") and n2, file n1 id "b" and n3 id "c". With force, n2 is
            // deleted, n3 is created with tag "c" and n1's tag becomes "b". Without force, only n3
            // is created.
            if(force == true)
            {
                foreach(CustomObjectNode hadNode in hadNodeList)
                {
                    sameFlag = false;
                    foreach(customobjectDeviceNode newNode in xmlData.device.node)
                    {
                        if(hadNode.Name.Equals(newNode.name, StringComparison.CurrentCultureIgnoreCase))
                        {
                            // tag check
                            using(Transaction trn = Cmdb.Default.GetTransaction())
                            {
                                // Only tags that already exist are rewritten, so a matched node
                                // that has no tag does not gain one from the file's id.
                                ZenvoNor.ConfigurationManagement.Dao.Tag nodeDao 
                                    = trn.GetDao<ZenvoNor.ConfigurationManagement.Dao.Tag>();
                                foreach(Model.Tag nodeTag in nodeDao.Enumerate(hadNode.Identifier))
                                {
                                    // An empty id in the file leaves the existing tag unchanged
                                    // rather than clearing it.
                                    if(!string.IsNullOrEmpty(newNode.id) && !string.Equals(nodeTag.Keyword, newNode.id, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        updateNodeDictionary.Add(nodeTag.Identifier, newNode.id);
                                    }
                                }
                            }

                            sameFlag = true;
                            break;
                        }
                    }

                    if(sameFlag == false)
                    {
                        deleteNodeList.Add(hadNode);
                    }
                }
            }

            // create   
            foreach(customobjectDeviceNode newNode in xmlData.device.node)
            {
                // This step runs whether or not force is set, so new names are always added.
                // Matching here is ordinal and case-insensitive.
                sameFlag = false;
                foreach(CustomObjectNode hadNode in hadNodeList)
                {
                    if(hadNode.Name.Equals(newNode.name, StringComparison.OrdinalIgnoreCase))
                    {
                        sameFlag = true;
                        break;
                    }
                }

                if(sameFlag == false)
                {
                    // The dictionary is keyed by name, so two new file nodes with the same name
                    // make Add throw. UpdatebyXml reports that as FailedToUpdateNode.
                    addNodeDictionary.Add(newNode.name, newNode.id);
                }
            }

            // delete
            foreach(CustomObjectNode deleteNode in deleteNodeList)
            {
                // Deletions run first, before any new nodes are created or tags rewritten.
                DataAccess.CustomObjectNode.Delete(deleteNode);
            }

            foreach(KeyValuePair<string, string> addNode in addNodeDictionary)
            {
                CreateCustomObjectNode(addNode.Key, addNode.Value, updateObject);
            }

            foreach(KeyValuePair<Guid, string> updateNode in updateNodeDictionary)
            {
                // Each tag rewrite commits in its own transaction, so rewrites that finished
                // before a failure stay saved.
                using(Transaction trn = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.Tag nodeDao 
                        = trn.GetDao<ZenvoNor.ConfigurationManagement.Dao.Tag>();
                    Model.Tag nodeTag = nodeDao.Read(updateNode.Key);
                    nodeTag.Keyword = updateNode.Value;
                    nodeDao.Update(nodeTag);
                    trn.Commit();
                }
            }
        }

        /// <summary>
        /// Keeps trying to create a ReserveResource over the given models until it succeeds or
        /// countMax attempts have failed. Returns null when all attempts fail. Only
        /// InvalidOperationException counts as "busy". Any other exception is passed to the caller.
        /// </summary>
        private static DataAccess.ReserveResource LockObject(List<ModelBase> modelBaseList, int countMax, int lockSleepTime)
        {
            DataAccess.ReserveResource rr = null;
            int lockCount = 0;

            while(true)
            {
                lockCount++;
                // With countMax 20, attempts 1 to 20 each sleep after failing, and the 21st pass
                // breaks, so the total wait is 20 × lockSleepTime.
                if(countMax < lockCount)
                {
                    Logger(DLevel.INFO, "Failed to lock CustomObject.");
                    break;
                }

                try
                {
                    rr = new DataAccess.ReserveResource(modelBaseList.ToArray());
                    break;
                }
                catch (System.InvalidOperationException)
                {
                    Logger(DLevel.INFO, string.Format(
                        CultureInfo.CurrentCulture, "Failed to get ReserveResource, waiting...(count={0}). ", lockCount));
                    Thread.Sleep(lockSleepTime);
                }
            }

            return rr;
        }

        /// <summary>
        /// Maps the XML class text to a topology node type, ignoring case. For example "FC-Switch"
        /// gives FCSwitch. Empty or unlisted values give Unknown.
        /// </summary>
        private static IntegratedTopologyNodeType convertCustomObjectClass(string xmlClass)
        {
            if (string.IsNullOrEmpty(xmlClass))
            {
                return IntegratedTopologyNodeType.Unknown;
            }

            // ToLower uses the current culture, so matching follows that culture's lowercase
            // rules.
            switch(xmlClass.ToLower())
            {
                case "fc-switch":
                    {
                        return IntegratedTopologyNodeType.FCSwitch;
                    }
                case "switch":
                    {
                        return IntegratedTopologyNodeType.Switch;
                    }
                case "diskarray":
                    {
                        return IntegratedTopologyNodeType.DiskArray;
                    }
                case "ups":
                    {
                        return IntegratedTopologyNodeType.Ups;
                    }
                case "emcard":
                    {
                        return IntegratedTopologyNodeType.Emcard;
                    }

            }

            return IntegratedTopologyNodeType.Unknown;
        }


        /// <summary>
        /// Deletes a registered custom object by name. It refuses while a readable XML file in the
        /// folder still has the same name and the same identifier as the stored address. Files that
        /// cannot be parsed are skipped.
        /// </summary>
        public static bool Delete(string customobjectName)
        {
            Model.CustomObject arcId = null;
            string ErrorMessage = string.Empty;
            if (string.IsNullOrEmpty(customobjectName))
            {
                Logger(DLevel.WARN, ZenvoNor.Core.Resource.NotSetNameTag);
                throw new Exception(ZenvoNor.Core.Resource.NotSetNameTag);
            }

            arcId = ZenvoNor.DataAccess.CustomObject.Read(customobjectName);
            if (arcId == null)
            {
                ErrorMessage = string.Format(CultureInfo.CurrentCulture, ZenvoNor.Core.Resource.NotRegisterCustomObject, customobjectName);
                Logger(DLevel.WARN, ErrorMessage);                
                throw new Exception(ErrorMessage);
            }

            System.IO.FileInfo[] customobjectFi = getCustomObjectFileInfo(@"*.xml");
            // When the folder path cannot be resolved, the file check is skipped and the delete
            // goes ahead after a warning.
            if (customobjectFi == null)
            {
                Logger(DLevel.WARN, ZenvoNor.Core.Resource.NotGetFileFromCustomObjectFolder);
            }
            else
            {
                foreach (System.IO.FileInfo fi in customobjectFi)
                {
                    XmlSerializer cojSerializer = new XmlSerializer(typeof(customobject));
                    customobject xmlData = null;
                    try
                    {
                        using (System.IO.FileStream fs = new System.IO.FileStream(fi.FullName, System.IO.FileMode.Open))
                        {
                            xmlData = (customobject)cojSerializer.Deserialize(fs);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger(DLevel.ERR, "Policy Template XML Format error : " + fi.Name + " : " + e.Message);
                        continue;
                    }
                    
                    if ((!string.IsNullOrEmpty(xmlData.name)) && 
                        (xmlData.name.Equals(arcId.Name, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "xmlData.name({0}) equals", xmlData.name));
                        // The identifier is compared as text with IPAddress.ToString(). A file
                        // that writes the address differently, such as "2001:0db8::1" when the
                        // stored text is "2001:db8::1", does not block the delete.
                        if((!string.IsNullOrEmpty(xmlData.identifier)) &&
                            (xmlData.identifier.Equals(arcId.IPAddress.ToString(), StringComparison.CurrentCultureIgnoreCase)))
                        {
                            ErrorMessage = string.Format(CultureInfo.CurrentCulture, ZenvoNor.Core.Resource.SameNameAndIdXmlExist , customobjectName);
                            Logger(DLevel.WARN, ErrorMessage);
                            throw new Exception(ErrorMessage);
                        }
                    }
                }
            }
            // Reached only when no matching file was found, or when the folder could not be
            // checked.
            ZenvoNor.DataAccess.CustomObject.Delete(arcId);

            Logger(DLevel.WARN, string.Format(CultureInfo.CurrentCulture, "Delete CustomObject({0})", customobjectName));
            return true;
        }


        /// <summary>
        /// Builds the customobject folder path under the configuration directory and lists the
        /// files that match the pattern. Returns null only when the configuration path is empty. A
        /// missing folder makes GetFiles throw, and that exception goes to the caller.
        /// </summary>
        private static System.IO.FileInfo[] getCustomObjectFileInfo(string fileNamePattern)
        {
            string pvmConfigDirPath = null;

            pvmConfigDirPath = Utility.GetConfDirectoryPath();
            if (string.IsNullOrEmpty(pvmConfigDirPath))
            {
                Logger(DLevel.ERR, " GetConfDirectoryPath() get from registry error...:");
                return null;
            }

            string cojFolderPath = pvmConfigDirPath + @"\customobject\";
            System.IO.DirectoryInfo di = new DirectoryInfo(cojFolderPath);
            System.IO.FileInfo[] FiArray = di.GetFiles(fileNamePattern);
            return FiArray;
        }

        /// <summary>
        /// Finds a custom object by the event's target device address. Returns null when the event
        /// has no target device or no address.
        /// </summary>
        public static Model.CustomObject SearchCustomObject(ResourceEvent item)
        {
            if (item.TargetDevice == null || item.TargetDevice.Ip == null)
                return null;
            else
                return ZenvoNor.DataAccess.CustomObject.Read(item.TargetDevice.Ip);

        }


        /// <summary>
        /// Returns the single running machine linked to the custom object, or null. Repeated rows
        /// for the same machine are only skipped when they come one after another. So A, A gives a
        /// count of 1, while A, B, A gives a count of 3 and therefore null.
        /// </summary>
        public static Model.Machine SearchRelatedMachine(Model.CustomObject customObject)
        {
            Machine oldItem = null;
            int count = 0;

            try
            {
                Logger(DLevel.INFO,
                    string.Format(
                         CultureInfo.CurrentCulture, "CustomObject={0}", customObject.IPAddress.ToString()));
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    Dao.Machine machineDao = t.GetDao<Dao.Machine>();
                    foreach(Model.Machine machine in machineDao.EnumerateFromCustomObject(customObject))
                    {
                        if(oldItem != null && oldItem.Identifier.Equals(machine.Identifier))
                        {
                            continue;
                        }
                        oldItem = machine;
                        count++;
                    }
                }
            }
            catch (Exception exc)
            {
                // Any error while enumerating, including a null customObject, is logged and gives
                // null.
                Logger(DLevel.ERR, exc.Message);
                return null;
            }

            // Two or more distinct machines, or one machine that is not RUNNING, give null.
            if (count == 1 &&
                oldItem.RunningStatus == ZenvoNor.RunningStatus.RUNNING)
            {
                Logger(DLevel.WARN, string.Format(
                    CultureInfo.CurrentCulture, "Machine(name={0}, uuid={1})", oldItem.Name, oldItem.Identifier.ToString()));
                return oldItem;
            }
            return null;

        }

        /// <summary>
        /// Same rule as the overload above, but the machines are found through a disk volume. Any
        /// other model, or a volume with an empty Guid, gives null at once. The as-cast here also
        /// accepts subclasses of DiskVolume.
        /// </summary>
        public static Model.Machine SearchRelatedMachine(ModelBase targetModel)
        {
            Machine oldItem = null;
            int count = 0;

            DiskVolume diskVolume = targetModel as DiskVolume;
            if(diskVolume == null)
            {
                return null;
            }

            if(diskVolume.Identifier == Guid.Empty)
            {
                return null;
            }

            try
            {
                Logger(DLevel.INFO,
                    string.Format(
                         CultureInfo.CurrentCulture, "Node={0}", diskVolume.Name));
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    Dao.Machine machineDao = t.GetDao<Dao.Machine>();
                    foreach(Machine machine in machineDao.Enumerate(diskVolume))
                    {
                        if(oldItem != null && oldItem.Identifier.Equals(machine.Identifier))
                        {
                            continue;
                        }
                        oldItem = machine;
                        count++;
                    }
                }
            }
            catch (Exception exc)
            {
                Logger(DLevel.ERR, exc.Message);
                return null;
            }

            if (count == 1 &&
                oldItem.RunningStatus == ZenvoNor.RunningStatus.RUNNING)
            {
                Logger(DLevel.WARN, string.Format(
                    CultureInfo.CurrentCulture, "Machine(name={0}, uuid={1})", oldItem.Name, oldItem.Identifier.ToString()));
                return oldItem;
            }
            return null;
        }

        /// <summary>
        /// Parses the identifier as an IPv4 or IPv6 address and logs and returns null on failure
        /// instead of throwing. IPAddress.Parse also accepts short forms, so "10.1" gives 10.0.0.1.
        /// </summary>
        private static IPAddress convertIdentifier(string identifier)
        {
            IPAddress ipAddress = null;
            try
            {
                ipAddress = IPAddress.Parse(identifier);
            }
            catch (Exception e)
            {
                Logger(DLevel.WARN,
                    string.Format(
                         CultureInfo.CurrentCulture, " Xml identifier format was false:{0}", e.Message));
                return null;
            }

            return ipAddress;
        }

        /// <summary>
        /// Checks a string against the rule for its type. Names need 1 to 32 characters and must
        /// match the name pattern. Product names, policies and node ids only need 1 to 100
        /// characters. For example, a 33-character name or a 101-character policy returns false.
        /// </summary>
        private static bool StringChecker(StringCheckType type, string checkString)
        {
            string allowedString = "";
            int minLength = -1;
            int maxLength = -1;
            bool ret = true;

            switch(type)
            {
                case StringCheckType.Productname :
                case StringCheckType.Policy :
                case StringCheckType.NodeId :
                    {
                        minLength = 1;
                        maxLength = 100;
                        break;
                    }
                case StringCheckType.Name:
                    {
                        minLength = 1;
                        maxLength = 32;
                        allowedString = AllowedStringForTaltanorResourceName;
                        break;
                    }
            }

            // Null or empty is always rejected, so minLength 1 only restates this.
            if(string.IsNullOrEmpty(checkString))
            {
                return false;
            }

            if(!string.IsNullOrEmpty(allowedString))
            {
                Regex regex = new Regex(allowedString, RegexOptions.IgnoreCase);
                ret = regex.Match(checkString).Success;
            }

            if((minLength > -1) && (checkString.Length < minLength))
            {
                ret = false;
            }

            if((maxLength > -1) && (checkString.Length > maxLength))
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Validates a file before registration, throwing at the first problem. It requires version
        /// and class, a well-formed name, and a well-formed product name and policy when present.
        /// The name and the address must not be registered yet. When a device element exists, its
        /// nodes must be present and well formed, with unique names and ids.
        /// </summary>
        private static void checkCustomObjectSetting(customobject xmlData, string cojName, IPAddress ipIdentifier)
        {
            string ErrorMessage = string.Empty;

            if (string.IsNullOrEmpty(xmlData.version) || string.IsNullOrEmpty(xmlData.@class))
            {
                Logger(DLevel.WARN, ZenvoNor.Core.Resource.VersionClassTagEmpty);
                throw new Exception(ZenvoNor.Core.Resource.VersionClassTagEmpty);
            }

            if (StringChecker(StringCheckType.Name, cojName) == false)
            {
                ErrorMessage = string.Format(CultureInfo.CurrentCulture, ZenvoNor.Core.Resource.NotFormatName, cojName);
                Logger(DLevel.WARN, ErrorMessage);
                throw new Exception(ErrorMessage);
            }

            if ((string.IsNullOrEmpty(xmlData.productname) == false) &&
                (StringChecker(StringCheckType.Productname, xmlData.productname) == false))
            {
                ErrorMessage = string.Format(CultureInfo.CurrentCulture, ZenvoNor.Core.Resource.NotFormatProductName, xmlData.productname);
                Logger(DLevel.WARN, ErrorMessage);                
                throw new Exception(ErrorMessage);
            }

            if ((string.IsNullOrEmpty(xmlData.policy) == false) &&
                (StringChecker(StringCheckType.Policy, xmlData.policy) == false))
            {
                ErrorMessage = string.Format(CultureInfo.CurrentCulture, ZenvoNor.Core.Resource.NotFormatPolicy, xmlData.policy);
                Logger(DLevel.WARN, ErrorMessage);
                throw new Exception(ErrorMessage);
            }


            // Both lookups are checked before anything is created. The catch logs the duplicate
            // message and rethrows it unchanged.
            try
            {
                Model.CustomObject coj = null;
                coj = ZenvoNor.DataAccess.CustomObject.Read(cojName);
                if (coj != null)
                {
                    ErrorMessage = string.Format(CultureInfo.CurrentCulture, ZenvoNor.Core.Resource.NameAlreadyExist , cojName);
                    throw new Exception(ErrorMessage);
                }

                coj = null;
                coj = ZenvoNor.DataAccess.CustomObject.Read(ipIdentifier);
                if (coj != null)
                {
                    ErrorMessage = string.Format(CultureInfo.CurrentCulture, ZenvoNor.Core.Resource.IdentifierAlreadyExist, ipIdentifier.ToString());
                    throw new Exception(ErrorMessage);
                }
            }
            catch (Exception e)
            {
                Logger(DLevel.WARN, e.Message);
                throw;
            }
            
            // check device node.
            List<string> nameList = new List<string>();
            // Collected while walking the nodes to detect repeats. List.Contains compares
            // ordinally and with case, so "n1" and "N1" both pass.
            List<string> idList = new List<string>();

            if (xmlData.device != null)
            {
                if (xmlData.device.node == null)
                {
                    Logger(DLevel.WARN, ZenvoNor.Core.Resource.NotSetNodeTag);
                    throw new Exception(ZenvoNor.Core.Resource.NotSetNodeTag);
                }

                foreach (customobjectDeviceNode node in xmlData.device.node)
                {
                    // The name checks run in order: present, not repeated, then well formed. A
                    // repeated name is reported before its format is checked.
                    if (string.IsNullOrEmpty(node.name))
                    {
                        Logger(DLevel.WARN, ZenvoNor.Core.Resource.NotSetNodeNameTag);
                        throw new Exception(ZenvoNor.Core.Resource.NotSetNodeNameTag);
                    }
                    else if (nameList.Contains(node.name) == true)
                    {
                        ErrorMessage = string.Format(CultureInfo.CurrentCulture, ZenvoNor.Core.Resource.NodeNameAlreadyExist , node.name);
                        Logger(DLevel.WARN, ErrorMessage);                        
                        throw new Exception(ErrorMessage);
                    }
                    else if (StringChecker(StringCheckType.Name, node.name) == false)
                    {
                        ErrorMessage = string.Format(CultureInfo.CurrentCulture, ZenvoNor.Core.Resource.NotFormatNodeName , node.name);
                        Logger(DLevel.WARN, ErrorMessage);                        
                        throw new Exception(ErrorMessage);
                    }

                    // The id is optional, but a given id must be unique among this file's nodes
                    // and 1 to 100 characters long.
                    if (string.IsNullOrEmpty(node.id) == false)
                    {
                        if (idList.Contains(node.id) == true)
                        {
                            ErrorMessage = string.Format(CultureInfo.CurrentCulture, ZenvoNor.Core.Resource.NodeIdAlreadyExist , node.id);
                            Logger(DLevel.WARN, ErrorMessage);                            
                            throw new Exception(ErrorMessage);
                        }
                        else if (StringChecker(StringCheckType.NodeId, node.id) == false)
                        {
                            ErrorMessage = string.Format(CultureInfo.CurrentCulture, ZenvoNor.Core.Resource.NotFormatNodeId , node.id);
                            Logger(DLevel.WARN, ErrorMessage);                            
                            throw new Exception(ErrorMessage);
                        }
                    }

                    nameList.Add(node.name);
                    // Empty ids are recorded too, but they never cause a duplicate error because
                    // the check only runs for non-empty ids.
                    idList.Add(node.id);
                }
            }
        }

        /// <summary>
        /// Returns the managed status to use for an event. Any status other than Registered, or a
        /// target that is not exactly a DiskVolume, gives the object's own status. For a DiskVolume
        /// target, the freshly read volume's status is used, and UnManaged if the volume is gone.
        /// </summary>
        public static ManagedStatus GetCustomObjectManagedStatus(Model.CustomObject customObject, ModelBase targetModel)
        {
            if(customObject.ManagedStatus != ManagedStatus.Registered)
            {
                return customObject.ManagedStatus;
            }

            if(targetModel == null)
            {
                return customObject.ManagedStatus;
            }

            // The check is on the exact type, so subclasses of DiskVolume also fall back to the
            // object's status.
            if(targetModel.GetType() != typeof(DiskVolume))
            {
                return customObject.ManagedStatus;
            }

            DiskVolume dv = targetModel as DiskVolume;
            if(dv == null)
            {
                return ManagedStatus.UnManaged;
            }
            // リソースイベント通知で指定されたアレイのディスクボリュームの最新情報を更新する
            dv = DataAccess.DiskVolume.Read(dv.Identifier);
            // The volume may have been removed since the event was raised. A missing record is
            // treated as UnManaged.
            if(dv == null)
            {
                return ManagedStatus.UnManaged;
            }
            return dv.ManagedStatus;
        }

        /// <summary>
        /// Converts an event severity into a hardware status and applies it. Unknown or unmapped
        /// severities leave every status as it is.
        /// </summary>
        public static void UpdateCustomObectHardwareStatus(Severity severity, Model.CustomObject customObject, 
            ModelBase targetModel)
        {
            HardwareStatus newHardwareStatus = HardwareStatus.UNKNOWN;
            newHardwareStatus = convertSettingHardwareStatus(severity);
            Logger(DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture, "Convert Severity:{0}->{1}.", severity.ToString(), newHardwareStatus.ToString()));

            if (newHardwareStatus == HardwareStatus.UNKNOWN)
            {
                Logger(DLevel.INFO, "Not change HardwareStatus.");
                return;
            }

            updateHardwareStatus(customObject, targetModel, newHardwareStatus);
        }

        /// <summary>
        /// Groups severities into three levels. Other, Information and Success give NORMAL.
        /// DegradedOrWarning and Minor give WARNING. The failure and outage severities give FATAL.
        /// Anything else gives UNKNOWN, which callers treat as "no change".
        /// </summary>
        private static HardwareStatus convertSettingHardwareStatus(Severity severity)
        {
            switch(severity)
            {
                case Severity.Other:
                case Severity.Information:
                case Severity.Success:
                    {
                        return HardwareStatus.NORMAL;
                    }
                case Severity.DegradedOrWarning:
                case Severity.Minor:
                    {
                        return HardwareStatus.WARNING;
                    }
                case Severity.Major:
                case Severity.Critical:
                case Severity.FatalOrNonRecoverable:
                case Severity.Error:
                case Severity.SecurityIssue:
                case Severity.ServiceUnavailable:
                    {
                        return HardwareStatus.FATAL;
                    }
                case Severity.Unknown:
                default:
                    {
                        return HardwareStatus.UNKNOWN;
                    }

            }
        }

        /// <summary>
        /// Applies the new status to one record only, chosen by precedence: a targeted DiskVolume,
        /// then a targeted StoragePool, then the object's source DiskArray, then its source
        /// NetworkDevice, and finally the custom object itself. The base record and the target are
        /// reserved together, re-read, and updated only when isUpdateHardwareStatus allows it.
        /// Errors are logged, not thrown.
        /// </summary>
        private static void updateHardwareStatus(Model.CustomObject customObjectModel, ModelBase targetModel, 
            HardwareStatus newHardwareStatus)
        {
            Model.CustomObject customObject = null;
            Model.DiskArray diskArray = null;
            Model.NetworkDevice networkDevice = null;
            Model.DiskVolume diskVolume = null;
            Model.StoragePool storagePool = null;
            HardwareStatus currentHardwareStatus = HardwareStatus.NORMAL;
            DataAccess.ReserveResource rr = null;
            List<ModelBase> modelBaseList = new List<ModelBase>();

            // A custom object backed by a disk array or a network device stores its status on that
            // source record, so the source record is what gets reserved and updated.
            if(customObjectModel.SrcDiskArray != null)
            {
                diskArray = customObjectModel.SrcDiskArray;
                modelBaseList.Add(diskArray);
            }
            else if(customObjectModel.SrcNetworkDevice != null)
            {
                networkDevice = customObjectModel.SrcNetworkDevice; 
                modelBaseList.Add(networkDevice);
            }
            else
            {
                customObject = customObjectModel;
                modelBaseList.Add(customObject);
            }

            if(targetModel != null)
            {
                getNodeModel(targetModel, modelBaseList, out diskVolume, out storagePool);
            }

            try
            {
                rr = LockObject(modelBaseList, 20, 3000);
                if(rr == null)
                {
                    // When the reservation cannot be obtained, the update is dropped. LockObject
                    // has already logged the failure.
                    return;
                }

                // Each record is re-read after the reservation is taken, so the decision uses the
                // value stored now and not the possibly stale model passed in.
                if(diskVolume != null)
                {
                    diskVolume = DataAccess.DiskVolume.Read(diskVolume.Identifier);
                    currentHardwareStatus = diskVolume.HardwareStatus;
                }
                else if(storagePool != null)
                {
                    storagePool = DataAccess.StoragePool.Read(storagePool.Identifier);
                    currentHardwareStatus = storagePool.HardwareStatus;
                }
                else if(diskArray != null)
                {
                    diskArray = DataAccess.DiskArray.Read(diskArray.Identifier);
                    currentHardwareStatus = diskArray.HardwareStatus;
                }
                else if(networkDevice != null)
                {
                    networkDevice = DataAccess.NetworkDevice.Read(networkDevice.Identifier);
                    currentHardwareStatus = networkDevice.HardwareStatus;
                }
                else
                {
                    customObject = DataAccess.CustomObject.Read(customObject.Identifier);
                    currentHardwareStatus = customObject.HardwareStatus;
                }

                // Status only ever rises. An equal or lower level is logged and left as it is.
                if (isUpdateHardwareStatus(currentHardwareStatus, newHardwareStatus) == false)
                {
                    Logger(DLevel.INFO, 
                        string.Format(CultureInfo.CurrentCulture, "Need not to update CustomObject({0}) HardwareStatus:{1}.",
                    customObjectModel.IPAddress.ToString(), currentHardwareStatus.ToString()));
                    return;
                }

                // Only the record that was read above is written, following the same precedence.
                if(diskVolume != null)
                {
                    Logger(DLevel.WARN, 
                        string.Format(CultureInfo.CurrentCulture, "Update DiskVolume({0}) HardwareStatus:{1}->{2}.",
                    diskVolume.Name, currentHardwareStatus.ToString(), newHardwareStatus.ToString()));
                    diskVolume.HardwareStatus = newHardwareStatus;
                    DataAccess.DiskVolume.Update(diskVolume);
                }
                else if(storagePool != null)
                {
                    Logger(DLevel.WARN, 
                        string.Format(CultureInfo.CurrentCulture, "Update StoragePool({0}) HardwareStatus:{1}->{2}.",
                    storagePool.Name, currentHardwareStatus.ToString(), newHardwareStatus.ToString()));
                    storagePool.HardwareStatus = newHardwareStatus;
                    DataAccess.StoragePool.Update(storagePool);
                }
                else if(diskArray != null)
                {
                    Logger(DLevel.WARN, 
                        string.Format(CultureInfo.CurrentCulture, "Update DiskArray({0}) HardwareStatus:{1}->{2}.",
                    diskArray.Name, currentHardwareStatus.ToString(), newHardwareStatus.ToString()));
                    diskArray.HardwareStatus = newHardwareStatus;
                    DataAccess.DiskArray.Update(diskArray);
                }
                else if(networkDevice != null)
                {
                    Logger(DLevel.WARN, 
                        string.Format(CultureInfo.CurrentCulture, "Update NetworkDevice({0}) HardwareStatus:{1}->{2}.",
                    networkDevice.Name, currentHardwareStatus.ToString(), newHardwareStatus.ToString()));
                    networkDevice.HardwareStatus = newHardwareStatus;
                    DataAccess.NetworkDevice.Update(networkDevice);
                }
                else
                {
                    Logger(DLevel.WARN, 
                        string.Format(CultureInfo.CurrentCulture, "Update CustomObject({0}) HardwareStatus:{1}->{2}.",
                    customObject.Name, currentHardwareStatus.ToString(), newHardwareStatus.ToString()));
                    customObject.HardwareStatus = newHardwareStatus;
                    DataAccess.CustomObject.Update(customObject);
                }
            }
            catch(Exception exp)
            {
                Logger(DLevel.ERR, 
                    string.Format(CultureInfo.CurrentCulture, "Failed to update CustomObject({0}) Hardwarestatus:{1}.",
                    customObjectModel.IPAddress.ToString(), exp.Message));
            }
            finally
            {
                if(rr != null)
                {
                    rr.Dispose();
                    Logger(DLevel.INFO, "Succeeded to unlock CustomObject.");
                }
            }
        }

        /// <summary>
        /// Returns a target that is exactly a DiskVolume or a StoragePool through the out
        /// parameters and adds it to the reservation list. Any other type leaves both out
        /// parameters null and the list unchanged.
        /// </summary>
        private static void getNodeModel(ModelBase targetModel, List<ModelBase> modelBaseList, 
            out Model.DiskVolume diskVolume, out Model.StoragePool storagePool)
        {
            diskVolume = null;
            storagePool = null;
            if(targetModel.GetType() == typeof(DiskVolume))
            {
                diskVolume = targetModel as DiskVolume;
                if(diskVolume != null)
                {
                    modelBaseList.Add(diskVolume);
                }
            }
            else if(targetModel.GetType() == typeof(StoragePool))
            {
                storagePool = targetModel as StoragePool;
                if(storagePool != null)
                {
                    modelBaseList.Add(storagePool);
                }
            }
        }

        /// <summary>
        /// Allows only increases: NORMAL to WARNING or FATAL, and WARNING to FATAL. FATAL never
        /// changes, and a current UNKNOWN or any other value is never updated. For example, current
        /// WARNING with new NORMAL returns false.
        /// </summary>
        private static bool isUpdateHardwareStatus(HardwareStatus currentHardwareStatus, 
            HardwareStatus newHardwareStatus)
        {
            switch(currentHardwareStatus)
            {
                case HardwareStatus.FATAL :
                    {
                        return false;
                    }
                case HardwareStatus.WARNING :
                    {
                        if(newHardwareStatus == HardwareStatus.FATAL)
                        {
                            return true;
                        }
                        return false;
                    }
                case HardwareStatus.NORMAL :
                    {
                        if(newHardwareStatus == HardwareStatus.FATAL ||
                           newHardwareStatus == HardwareStatus.WARNING)
                        {
                            return true;
                        }
                        return false;
                    }
                default :
                    {
                        return false;
                    }
            }
        }

        #endregion

        #region Local method

        /// <summary>
        /// Selects which length and pattern rule StringChecker applies.
        /// </summary>
        private enum StringCheckType
        {
            Name,
            Productname,
            Policy,
            NodeId,
        }
        
        /// <summary>
        /// Opens the shared log on first use and returns whether it is open. When opening throws
        /// PvmLogException, this returns false and the next call tries again.
        /// </summary>
        private static bool initLog()
        {
            if(logger != null)
            {
                return true;
            }

            try
            {
                // Log Open
                logger = new ZenvoNor.DebugLog(null
                    , ZenvoNor.ProcID.ResourceEvent, "CustomObject%d.log");
            }
            catch (ZenvoNor.PvmLogException)
            {
                // ログのオープンに失敗した場合
                return false;
            }

            return true;
        }

        /// <summary>
        /// ログの出力処理を行います。
        /// </summary>
        /// <param name="level">ログレベル</param>
        /// <param name="msg">出力内容</param>        
        internal static void Logger(DLevel level, string msg)
        {
            // When the log cannot be opened, the message is dropped. Logging never stops the
            // caller.
            if(!initLog())
            {
                return;
            }

            string methodName = logger.GetMethodName(2);
            try
            {
                // Write failures of type PvmLogException are swallowed, so callers never see them.
                logger.PutDebugLog(methodName, level, true, msg);
            }
            catch (ZenvoNor.PvmLogException)
            {
                //無視
            }
        }

        /// <summary>
        /// Logs an exception's message and then its stack trace, one line per frame, through the
        /// same lazily opened log. Failures are swallowed just as in Logger.
        /// </summary>
        internal static void LoggerOfException(DLevel level, Exception ee)
        {
            if(!initLog())
            {
                return;
            }

            string methodName = logger.GetMethodName(2);
            try
            {
                logger.PutDebugLog(methodName, level, true, "     Exception! : " + ee.Message);

                if(!string.IsNullOrEmpty(ee.StackTrace))
                {
                    // Each frame line of a .NET stack trace begins with a three-space indent, so
                    // splitting on that indent gives one entry per frame, and RemoveEmptyEntries
                    // drops the empty piece before the first frame.
                    string[] stacks = ee.StackTrace.Split(new string[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                    foreach(string stack in stacks)
                    {
                        logger.PutDebugLog(methodName, level, true, "      stacktrace: " + stack);
                    }
                }
            }
            catch (ZenvoNor.PvmLogException)
            {
                //無視
            }
        }

        #endregion
    }
}
