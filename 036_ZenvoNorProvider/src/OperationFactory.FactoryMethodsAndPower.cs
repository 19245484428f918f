using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// Static class for creating an operation. Create a suitable operation from plugins.
    /// </summary>
    public static partial class OperationFactory
    {
        #region Methods

        /// <summary>
        /// Create an operation from Managers table data. 
        /// </summary>
        /// <typeparam name="TFactory">Factory type for an operation.</typeparam>
        /// <typeparam name="TOperation">Operation type.</typeparam>
        /// <param name="managers">Managers table data.</param>
        /// <param name="priorities">Priority table.</param>
        /// <param name="createOperation">Delegate for creating an operation.</param>
        /// <returns>Created operation.</returns>
        private static TOperation CreateOperation<TFactory, TOperation>(ICollection<Manager> managers, PriorityTable priorities, CreateOperationDelegate<TFactory, TOperation> createOperation)
            where TFactory : class, IOperationFactory
            where TOperation : class, IOperation
        {
            // Create the operation list.
            var operationList = CreateOperationList<TFactory, TOperation>(managers, priorities, createOperation);

            // If there's no operation in the list, returns null.
            if (operationList.Count <= 0)
            {
                // An empty result gives null here, not an exception.
                return null;
            }

            // Return the first item in the list.
            return operationList[0];
        }

        /// <summary>
        /// Create operations from Managers table data. 
        /// </summary>
        /// <typeparam name="TFactory">Factory type for an operation.</typeparam>
        /// <typeparam name="TOperation">Operation type.</typeparam>
        /// <param name="managers">Managers table data. [managers == null] Return an empty array.</param>
        /// <param name="createOperation">Delegate for creating an operation.</param>
        /// <returns>Array of created operations.</returns>
        private static TOperation[] CreateOperations<TFactory, TOperation>(ICollection<Manager> managers, CreateOperationDelegate<TFactory, TOperation> createOperation)
            where TFactory : class, IOperationFactory
            where TOperation : class, IOperation
        {
            // With no table given, PrioritiesManagerBasedFirst is the default.
            return CreateOperations<TFactory, TOperation>(managers, PrioritiesManagerBasedFirst, createOperation);
        }

        /// <summary>
        /// Create operations from Managers table data. 
        /// </summary>
        /// <typeparam name="TFactory">Factory type for an operation.</typeparam>
        /// <typeparam name="TOperation">Operation type.</typeparam>
        /// <param name="managers">Managers table data. [managers == null] Return an empty array.</param>
        /// <param name="priorities">Priority table.</param>
        /// <param name="createOperation">Delegate for creating an operation.</param>
        /// <returns>Array of created operations.</returns>
        private static TOperation[] CreateOperations<TFactory, TOperation>(ICollection<Manager> managers, PriorityTable priorities, CreateOperationDelegate<TFactory, TOperation> createOperation)
            where TFactory : class, IOperationFactory
            where TOperation : class, IOperation
        {
            return CreateOperationList<TFactory, TOperation>(managers, priorities, createOperation).ToArray();
        }

        /// <summary>
        /// Create an operation for Managerless Provider.
        /// </summary>
        /// <typeparam name="TFactory">Factory type for an operation.</typeparam>
        /// <typeparam name="TOperation">Operation type.</typeparam>
        /// <param name="createOperation">Delegate for creating an operation.</param>
        /// <returns>Created operation.</returns>
        private static TOperation CreateOperation<TFactory, TOperation>(CreateManagerlessOperationDelegate<TFactory, TOperation> createOperation)
            where TFactory : class, IOperationFactory
            where TOperation : class, IOperation
        {
            // Passing a null table means no priority is set and no sort is done, so the first
            // provider in ProviderList wins.
            return CreateOperation<TFactory, TOperation>(null, createOperation);
        }

        /// <summary>
        /// Create an operation for Managerless Provider.
        /// </summary>
        /// <typeparam name="TFactory">Factory type for an operation.</typeparam>
        /// <typeparam name="TOperation">Operation type.</typeparam>
        /// <param name="priorities">Priority table.</param>
        /// <param name="createOperation">Delegate for creating an operation.</param>
        /// <returns>Created operation.</returns>
        private static TOperation CreateOperation<TFactory, TOperation>(PriorityTable priorities, CreateManagerlessOperationDelegate<TFactory, TOperation> createOperation)
            where TFactory : class, IOperationFactory
            where TOperation : class, IOperation
        {
            // Create the operation list.
            var operationList = CreateOperationList<TFactory, TOperation>(priorities, createOperation);

            // If there's no operation in the list, returns null.
            if (operationList.Count <= 0)
            {
                // An empty result gives null here, not an exception.
                return null;
            }

            // Return the first item in the list.
            return operationList[0];
        }

        /// <summary>
        /// Create operations for Managerless Provider.
        /// </summary>
        /// <typeparam name="TFactory">Factory type for an operation.</typeparam>
        /// <typeparam name="TOperation">Operation type.</typeparam>
        /// <param name="createOperation">Delegate for creating an operation.</param>
        /// <returns>Created operation.</returns>
        private static TOperation[] CreateOperations<TFactory, TOperation>(CreateManagerlessOperationDelegate<TFactory, TOperation> createOperation)
            where TFactory : class, IOperationFactory
            where TOperation : class, IOperation
        {
            // Passing a null table means the result stays in ProviderList order.
            return CreateOperations<TFactory, TOperation>(null, createOperation);
        }

        /// <summary>
        /// Create operations for Managerless Provider.
        /// </summary>
        /// <typeparam name="TFactory">Factory type for an operation.</typeparam>
        /// <typeparam name="TOperation">Operation type.</typeparam>
        /// <param name="priorities">Priority table.</param>
        /// <param name="createOperation">Delegate for creating an operation.</param>
        /// <returns>Created operation.</returns>
        private static TOperation[] CreateOperations<TFactory, TOperation>(PriorityTable priorities, CreateManagerlessOperationDelegate<TFactory, TOperation> createOperation)
            where TFactory : class, IOperationFactory
            where TOperation : class, IOperation
        {
            return CreateOperationList<TFactory, TOperation>(priorities, createOperation).ToArray();
        }

        /// <summary>
        /// Create an operation for multi targets.
        /// </summary>
        /// <typeparam name="TFactory">Factory type for an operation.</typeparam>
        /// <typeparam name="TOperation">Operation type.</typeparam>
        /// <typeparam name="TTarget">Target data type.</typeparam>
        /// <param name="targets">Target list.</param>
        /// <param name="priorities">Priority table.</param>
        /// <param name="getManagers">Delegate for getting a managers list.</param>
        /// <param name="createOperation">Delegate for creating an operation.</param>
        /// <returns>Created operation.</returns>
        private static TOperation[] CreateOperations<TFactory, TOperation, TTarget>(ICollection<TTarget> targets, PriorityTable priorities, GetManagersDelegate<TTarget> getManagers, CreateMultiTargetOperationDelegate<TFactory, TOperation, TTarget> createOperation)
            where TFactory : class, IOperationFactory
            where TOperation : class, IOperation
            where TTarget : ModelBase
        {
            // Create the list.
            List<Manager> managers = new List<Manager>();
            Dictionary<Guid, List<TTarget>> targetLists = new Dictionary<Guid, List<TTarget>>();
            foreach (TTarget target in targets)
            {
                // Get Managers.
                var baseList = getManagers(target);
                // A target with no managers is skipped and produces no operation.
                if (baseList.Count <= 0)
                {
                    continue;
                }

                // Sorts by priority.
                if (1 < baseList.Count)
                {
                    // Sorts highest priority first. The comparer subtracts m1's value from m2's,
                    // so a priority of 3 against 1 gives -2 and the priority-3 manager comes
                    // first.
                    baseList.Sort((m1, m2) => priorities[m2.Type] - priorities[m1.Type]);
                }
                // Each target is assigned only to its top-priority manager. The other managers of
                // that target are not used.
                Manager deployMgr = baseList[0];
                // Targets that share the same top manager are grouped so that they end up in a
                // single operation.
                if (targetLists.ContainsKey(deployMgr.Identifier))
                {
                    targetLists[deployMgr.Identifier].Add(target);
                    continue;
                }

                var list = new List<TTarget>();
                list.Add(target);
                targetLists[deployMgr.Identifier] = list;
                // The managers list keeps the order in which each distinct manager was first seen,
                // and it sets the order of the returned operations.
                managers.Add(deployMgr);                             
            }

            var operations = new List<TOperation>();
            foreach (var manager in managers)
            {
                // The lambda looks up this manager's target group by identifier. Every manager in
                // the list was given an entry in targetLists in the loop above, so the lookup
                // always finds one.
                var operation = CreateOperation<TFactory, TOperation>(manager, (factory, m) => createOperation(factory, m, targetLists[m.Identifier]));
                if(operation != null)
                {
                    operations.Add(operation);
                }               
            }

            // The result holds at most one operation per distinct top manager. Managers whose
            // creation returned null are left out.
            return operations.ToArray();
        }

        /// <summary>
        /// Create an operation list from Managers table data. 
        /// </summary>
        /// <typeparam name="TFactory">Factory type for an operation.</typeparam>
        /// <typeparam name="TOperation">Operation type.</typeparam>
        /// <param name="managers">Managers table data. [managers == null] Return an empty list.</param>
        /// <param name="priorities">Priority table.</param>
        /// <param name="createOperation">Delegate for creating an operation.</param>
        /// <returns>Created operation list.</returns>
        private static List<TOperation> CreateOperationList<TFactory, TOperation>(ICollection<Manager> managers, PriorityTable priorities, CreateOperationDelegate<TFactory, TOperation> createOperation)
            where TFactory : class, IOperationFactory
            where TOperation : class, IOperation
        {
            // Create the operation list.
            var operationList = new List<TOperation>();

            // manager == null, returns an empty operation list.
            if (managers == null)
            {
                // A null collection gives an empty list. An empty collection still lets
                // managerless providers add operations.
                return operationList;
            }

            // Searches from known Providers.
            // If found, add operations to list.
            foreach (var provider in ProviderList)
            {
                var factory = provider as TFactory;
                if (factory == null)
                {
                    continue;
                }

                // Checks the Provider is a manager-based one.
                if (provider.IsManagerBased)
                {
                    // Manager-based Provider.

                    // Checks the Manager is found.
                    foreach (var manager in managers)
                    {
                        if (provider.IsResponsible(manager))
                        {
                            // Create an operation for the Manager.
                            var operation = createOperation(factory, manager);
                            // Operations are checked against the not-supported list before they
                            // are prioritised. A rejected operation is dropped without any error.
                            if (operation != null && IsSupportFunction(operation, typeof(TOperation)))
                            {
                                // Set the execution priority to the operation.
                                SetPriorityToOperation(operation, provider, priorities);
                                operationList.Add(operation);

                                // Because one Provider pairs one manager, break here.
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Managerless Provider.

                    // Create an operation once.
                    var operation = createOperation(factory, null);
                    // A managerless provider is called once with a null manager, whatever the
                    // managers collection holds.
                    if (operation != null && IsSupportFunction(operation, typeof(TOperation)))
                    {
                        // Set the execution priority to the operation.
                        SetPriorityToOperation(operation, provider, priorities);
                        operationList.Add(operation);
                    }
                }
            }

            // Sorts by the execution priority, if there're two or more items.
            if (operationList.Count > 1 && priorities != null)
            {
                // Sorting happens only when a table was given. Without one the list stays in
                // ProviderList order.
                operationList.Sort(CompareOperations);
            }

            return operationList;
        }

        /// <summary>
        /// Create an operation list for Managerless Provider.
        /// </summary>
        /// <typeparam name="TFactory">Factory type for an operation.</typeparam>
        /// <typeparam name="TOperation">Operation type.</typeparam>
        /// <param name="priorities">Priority table.</param>
        /// <param name="createOperation">Delegate for creating an operation.</param>
        /// <returns>Created operation list.</returns>
        private static List<TOperation> CreateOperationList<TFactory, TOperation>(PriorityTable priorities, CreateManagerlessOperationDelegate<TFactory, TOperation> createOperation)
            where TFactory : class, IOperationFactory
            where TOperation : class, IOperation
        {
            // Create the operation list.
            var operationList = new List<TOperation>();

            // Searches from known Providers.
            // If found, add operations to list.
            foreach (var provider in ProviderList)
            {
                var factory = provider as TFactory;
                if (factory == null)
                {
                    continue;
                }

                // Create an operation once.
                var operation = createOperation(factory);
                if (operation != null && IsSupportFunction(operation, typeof(TOperation)))
                {
                    // Set the execution priority to the operation.
                    SetPriorityToOperation(operation, provider, priorities);
                    operationList.Add(operation);
                }
            }

            // Sorts by the execution priority, if there're two or more items.
            if (operationList.Count > 1 && priorities != null)
            {
                operationList.Sort(CompareOperations);
            }

            return operationList;
        }

        /// <summary>
        /// Set the execution priority to the operation.
        /// </summary>
        /// <param name="operation">Target operation for setting.</param>
        /// <param name="provider">Provider to create an operation.</param>
        /// <param name="priorities">Priority table.</param>
        private static void SetPriorityToOperation(IOperation operation, IProvider provider, PriorityTable priorities)
        {
            if (priorities != null)
            {
                // The priority depends on both the provider and the operation's manager. If the
                // table is null, the operation keeps the priority it already had.
                operation.Priority = priorities[provider, operation.Manager];
            }
        }

        /// <summary>
        /// Compare between operations (Sorts by the execution priority).
        /// </summary>
        /// <param name="operation1">Operation to compare.</param>
        /// <param name="operation2">Operation to compare.</param>
        /// <returns>The number of compare-result.</returns>
        private static int CompareOperations(IOperation operation1, IOperation operation2)
        {
            // Sorts in descending order: priorities 5 and 2 give -3, so the priority-5 operation
            // comes first and index 0 is the preferred one.
            return operation2.Priority - operation1.Priority;
        }

        /// <summary>
        /// Retrieves the Manager specified by the Manager ID from the CMDB. 
        /// </summary>
        /// <param name="managerId">Manager ID.</param>
        /// <returns>The Manager specified by the Manager ID.</returns>
        private static Manager GetManager(Guid managerId)
        {
            try
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    var manager = transaction.GetDao<Dao.Manager>().Read(managerId);
                    CheckValueReadIsNotNull(manager, "managerId");
                    return manager;
                }
            }
            catch (ArgumentException)
            {
                // A missing record reaches the caller as the ArgumentException from
                // CheckValueReadIsNotNull and is not wrapped as a database failure.
                throw;
            }
            catch (System.Threading.ThreadAbortException)
            {
                // A thread abort is passed on unchanged instead of being wrapped.
                throw;
            }
            catch (Exception e)
            {
                // Any other failure, including a failure to open the transaction, reaches the
                // caller as CmdbOperationException.
                throw new CmdbOperationException(e);
            }
        }

        /// <summary>
        /// Retrieves the list of Managers defined for the Machine from the CMDB. 
        /// </summary>
        /// <param name="machine">Machine which has a Manager.</param>
        /// <returns>Manager list defined for the machine.</returns>
        private static List<Manager> GetManagerList(Machine machine)
        {
            try
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    // The list is built while the transaction is still open, so the enumeration
                    // finishes before the transaction is disposed.
                    return new List<Manager>(transaction.GetDao<Dao.Manager>().Enumerate(machine));
                }
            }
            catch (ArgumentException)
            {
                // The same exception rules apply as in GetManager. Argument errors and thread
                // aborts pass through, and everything else is wrapped.
                throw;
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new CmdbOperationException(e);
            }
        }

        /// <summary>
        /// Retrieves the list of Managers defined for the PhysicalGroup from the CMDB. 
        /// </summary>
        /// <param name="physicalGroup">PhysicalGroup which has a Manager.</param>
        /// <returns>Manager list defined for the physicalGroup.</returns>
        private static List<Manager> GetManagerList(PhysicalGroup physicalGroup)
        {
            try
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    return new List<Manager>(transaction.GetDao<Dao.Manager>().Enumerate(physicalGroup));
                }
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new CmdbOperationException(e);
            }
        }

        /// <summary>
        /// Retrieves the list of Managers defined for the Scenario from the CMDB. 
        /// </summary>
        /// <param name="scenario">Scenario which has a Manager.</param>
        /// <returns>Manager list defined for the scenario.</returns>
        private static List<Manager> GetManagerList(Scenario scenario)
        {
            try
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    return new List<Manager>(transaction.GetDao<Dao.Manager>().Enumerate(scenario));
                }
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new CmdbOperationException(e);
            }
        }

        /// <summary>
        /// Retrieves the list of Managers defined for the Network Device from the CMDB. 
        /// </summary>
        /// <param name="networkDevice">NetworkDevice which has a Manager.</param>
        /// <returns>Manager list defined for the networkDevice.</returns>
        private static List<Manager> GetManagerList(NetworkDevice networkDevice)
        {
            try
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    return new List<Manager>(transaction.GetDao<Dao.Manager>().Enumerate(networkDevice));
                }
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new CmdbOperationException(e);
            }
        }

        /// <summary>
        /// Whether the machine is a virtual machine.
        /// </summary>
        /// <param name="machine">Target machine.</param>
        /// <returns>true:virtual machine / false:physical machine</returns>
        private static bool IsVM(Machine machine)
        {
            // All bits of VIRTUAL must be set. A type that shares only some of those bits counts
            // as physical.
            return (machine.Type & MachineType.VIRTUAL) == MachineType.VIRTUAL;
        }

        /// <summary>
        /// Whether the machine is a VM host's machine.
        /// </summary>
        /// <param name="machine">Target machine.</param>
        /// <returns>true:vmhost machine / false:other machine</returns>
        private static bool IsVMServer(Machine machine)
        {
            return (machine.Type & MachineType.VM) == MachineType.VM;
        }

        /// <summary>
        /// Whether the scenario uses virtual machines.
        /// </summary>
        /// <param name="scenario">Target scenario.</param>
        /// <returns>true:virtual machine / false:physical machine</returns>
        private static bool IsVMScenario(Scenario scenario)
        {
            ScenarioType type = ScenarioType.Virtualization | ScenarioType.Operating;
            // Both Virtualization and Operating must be set. Either flag alone gives false.
            return (scenario.Type & type) == type;
        }

        /// <summary>
        /// Check whether a value of an argument is null.
        /// </summary>
        /// <param name="value">Value of an argument.</param>
        /// <param name="parameterName">Name of an argument.</param>
        private static void CheckArgumentIsNotNull(object value, string parameterName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }

        /// <summary>
        /// Check whether a value of an argument is null.
        /// </summary>
        /// <param name="value">Value of an argument.</param>
        /// <param name="parameterName">Name of an argument.</param>
        private static void CheckValueReadIsNotNull(object value, string parameterName)
        {
            if (value == null)
            {
                // Used for values read from the database. It throws ArgumentException rather than
                // ArgumentNullException, so the GetManager catch lets it through unwrapped.
                throw new ArgumentException(Resource.ArgumentException_Default, parameterName);
            }
        }

        /// <summary>
        /// Checks whether the value of the argument has the number of elements.
        /// </summary>
        /// <typeparam name="T">Type of the collection.</typeparam>
        /// <param name="collection"> collection. </param>
        /// <param name="parameterName">Name of an argument.</param>
        private static void CheckCollectionHasElements<T>(ICollection<T> collection, string parameterName)
        {
            // Checks the specified Collection has the number of elements or not.
            if (collection.Count == 0)
            {
                // The collection must not be null, because Count is read directly.
                throw new ArgumentException(Resource.ArgumentException_CollectionHasNoElements, parameterName);
            }
        }

        #endregion

        #region CheckFunctionQualifiers

        /// <summary>
        /// Gets the list of forbidden functions.
        /// </summary>
        private static Dictionary<TALTANORSupportFeatures, List<NotSupportedFeature>> NotSupportedList
        {
            get
            {
                // The list is loaded on first use. If that read fails, the field is left null, so
                // each later access tries to load again.
                if(notSupportedList == null)
                {
                    //If the list hasn't necessary, it is read
                    ReadNotSupportList();
                }
                return notSupportedList;
            }
        }

        /// <summary>
        /// Reads the list of forbidden functions.
        /// </summary>
        private static void ReadNotSupportList()
        {
            try
            {
                //If there isn't a list, initialize the saving domain.
                if (notSupportedList == null)
                {
                    notSupportedList = new Dictionary<TALTANORSupportFeatures, List<NotSupportedFeature>>();
                }

                // The dictionary is cleared and refilled under its own lock. Readers that take the
                // same lock never see it half filled.
                lock (notSupportedList)
                {
                    //It clears because it is reading.
                    notSupportedList.Clear();

                    var dataBase = Cmdb.Default;
                    using (var trans = dataBase.GetTransaction())
                    {
                        var nsList = new List<NotSupportedFeature>(trans.GetDao<Dao.NotSupportedFeature>().Enumerate());
                        foreach (var item in nsList)
                        {
                            //Remaining data which isn't machine type needs to extract machine type from NotSupport function value.
                            TALTANORSupportFeatures targetFunc = item.NotSupportValue & TALTANORSupportFeatures.FourBitLimitMask;

                            //Checks whether reading target data has the same TALTANORSupportFunctions in the memory's list.
                            if (notSupportedList.ContainsKey(targetFunc))
                            {
                                //If it has the same data, the item is added to the matched list.
                                notSupportedList[targetFunc].Add(item);                                
                                continue;
                            }
                            // Several entries can share one key. They are kept together in one
                            // list and all checked in turn.
                            notSupportedList[targetFunc] = new List<NotSupportedFeature> { item };                            
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // After a failed read the list is null. IsSupportFunction then treats every
                // feature as supported until a later read succeeds.
                notSupportedList = null;
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Gets the list of forbidden functions.
        /// And checks the indication function value whether it is an forbidden function.
        /// </summary>
        /// <param name="val">the indication function value.</param>
        /// <param name="mac">Machine.</param>
        public static bool IsSupportFunction(TALTANORSupportFeatures val, Machine mac)
        {
            // Wraps the value in a new attribute so it goes through the same lookup as class
            // attributes.
            return IsSupportFunction(new FeatureQualifierAttribute(val), mac);
        }

        /// <summary>
        /// The setting value of ISDR_SupportFunction.xml file is re-loaded.
        /// </summary>
        public static void ReloadNotSuppotedFunction()
        {
            // Replaces the current contents with a fresh read from the database.
            ReadNotSupportList();
        }

        /// <summary>
        /// The interface set by the class is specified.
        /// This method confirms whether the operation of the class is effective.
        /// </summary>
        /// <param name="ope">operation.</param>
        /// <param name="opeif">The interface set by the class.</param>
        private static bool IsSupportFunction(IOperation ope, Type opeif)
        {
            //-----------------------
            // Confirm indication function value attributes.
            //-----------------------
            FeatureQualifierAttribute[] classAttrs =
                (ClassFeatureQualifierAttribute[])Attribute.GetCustomAttributes(ope.GetType(), typeof(ClassFeatureQualifierAttribute));
            // A class without a qualifier attribute is always treated as supported.
            if (classAttrs == null || classAttrs.Length == 0)
            {
                Logger.Verbose("isSupportedFunction End [True:FunctionQualifierAttribute is null]");
                //Indication function value attributes don't exist.
                //Normally return the function.
                return true;
            }

            // Search the FeatureQualifierAttribute which is specified the operation interface.
            FeatureQualifierAttribute classAttr = null;
            foreach (var item in classAttrs)
            {
                // Use the attribute whose interface is unspecified or matches the operation interface.
                if (item.OperationInterface == null || opeif.Equals(item.OperationInterface))
                {
                    classAttr = item;
                    break;
                }
            }

            // Attributes exist, but none is for this interface, so the operation is treated as
            // supported.
            if (classAttr == null)
            {
                // Normally return the function, If FeatureQualifierAttribute isn't specified the operation interface.
                Logger.Verbose("isSupportedFunction End [True:OperationInterface is not match]");
                return true;
            }

            Machine targetMachine;
            //It is only available to machine type, the target machine will be searched.
            if (ope is ISupportCheckMachine)
            {
                var provE = ope as ISupportCheckMachine;
                targetMachine = provE.SupportCheckMachine;
            }
            else
            {
                targetMachine = null;
            }
            return IsSupportFunction(classAttr, targetMachine);
        }

        /// <summary>
        /// Gets the list of forbidden functions.
        /// And checks the indication function value whether it is an forbidden function.
        /// </summary>
        /// <param name="attr">the indication function value.</param>
        /// <param name="mac">Machine that becomes the object of a function.</param>
        private static bool IsSupportFunction(FeatureQualifierAttribute attr, Machine mac)
        {
            // Reading NotSupportedList triggers the lazy load. Null here means loading failed.
            if (NotSupportedList == null)
            {
                Logger.Verbose("isSupportedFunction End [True:not supported data is null]");
                //The setting value of ISDR_SupportFunction.xml file is the indeterminate, normally return the function.
                return true;
            }
            // Enable is used only when there is no machine. In that case the machine-type
            // comparison below is never reached.
            TALTANORSupportFeatures machineType = TALTANORSupportFeatures.Enable;
            if (mac != null)
            {
                if ((mac.Type & MachineType.VIRTUAL) == MachineType.VIRTUAL)
                {
                    //VM
                    machineType = TALTANORSupportFeatures.TypeVirtual;
                }
                else if ((mac.MachineSubType & MachineSubType.DPServer) == MachineSubType.DPServer)
                {
                    //DP server
                    machineType = TALTANORSupportFeatures.TypeDp;
                }
                else
                {
                    //Normal server
                    machineType = TALTANORSupportFeatures.TypeNormal;
                }
                Logger.Verbose("isSupportedFunction Target Machine [{0}]", mac.Name);
                Logger.Verbose("isSupportedFunction Target Machine Type [{0}]", machineType);
            }            
            
            //Combine the feature value and the component value.
            TALTANORSupportFeatures indicateFunction = attr.FeatureValue | attr.ComponentValue;

            List<NotSupportedFeature> list = null;
            lock (NotSupportedList)
            {
                if (NotSupportedList.ContainsKey(indicateFunction))
                {
                    list = NotSupportedList[indicateFunction];
                }
            }

            if (list != null)
            {
                // Checks whether there is a function that is forbidden in fetched list.
                foreach (var item in list)
                {
                    // An entry tied to this exact machine forbids the feature regardless of its
                    // type bits.
                    if (mac != null && item.ParentId == mac.Identifier)
                    {
                        //It returns forbidden function as specified function.
                        Logger.Info("isSupportedFunction End [False:specific machine not supported {0}] Machine({1})", item.NotSupportValue, mac.Name);
                        return false;
                    }

                    if (item.ParentId == Guid.Empty)
                    {
                        // An entry forbids the feature for every machine whose type matches the
                        // type bits.
                        if (mac != null && (item.NotSupportValue & TALTANORSupportFeatures.MachineTypeMask) == machineType)
                        {
                            //It returns forbidden function as a machine type.
                            Logger.Info("isSupportedFunction End [False:specific machine type not supported {0}] Type({1})", item.NotSupportValue, machineType);
                            return false;
                        }

                        // An entry with no machine-type bits forbids the feature for all machines,
                        // including when no machine is known.
                        if ((item.NotSupportValue & TALTANORSupportFeatures.MachineTypeMask) == 0)
                        {
                            //It returns forbidden function as a common value.
                            Logger.Info("isSupportedFunction End [False:all machine not supported] {0}", item.NotSupportValue);
                            return false;
                        }
                    }

                }
            }

            Logger.Verbose("CheckFunctionQualifier End [True:not supported data not found]");

            // If this method doesn't return, 
            // it is valid as the specified operation or forbidden function doesn't exist.
            return true; 
        }

        /// <summary>
        /// Whether it executes.
        /// </summary>
        /// <param name="val">The indication function value.</param>
        public static bool IsControlSuppotedFunction(TALTANORSupportFeatures val)
        {
            // Searches all providers.
            foreach (var provider in ProviderList)
            {
                // Obtains an assembly of the file.
                var asm = System.Reflection.Assembly.GetAssembly(provider.GetType());
                // Searchs all classes in an assembly.
                foreach (var type in asm.GetTypes())
                {
                    // Whether FeatureQualifierAttribute exists.
                    var classAttrs = type.GetCustomAttributes(typeof(FeatureQualifierAttribute), false);
                    if (classAttrs.Length == 0)
                    {
                        continue;
                    }

                    foreach (FeatureQualifierAttribute classAttr in classAttrs)
                    {
                        // The value is masked first, so any machine-type bits in val do not affect
                        // the match. Attributes are found only where they are declared directly,
                        // because inherited ones are excluded by the false argument.
                        if ((val & TALTANORSupportFeatures.FourBitLimitMask) == (classAttr.FeatureValue | classAttr.ComponentValue))
                        {
                            return true;
                        }
                    }
                }
            }

            // Returns false when no type in any provider assembly declares a matching attribute.
            return false;
        }
        #endregion

        #region Operation factories

        /// <summary>
        /// A power activation operation is created.
        /// </summary>
        /// <param name="machine">A Machine instance..</param>
        public static IPowerOn[] PowerOn(Machine machine)
        {
            // Check whether the argument value is empty.
            CheckArgumentIsNotNull(machine, "machine");
            // Virtual machines prefer virtual managers, and physical machines prefer physical
            // ones.
            return CreateOperations<IPowerOnFactory, IPowerOn>(
                GetManagerList(machine),
                IsVM(machine) ? PrioritiesVirtualFirst : PrioritiesPhysicalFirst,
                (factory, manager) => factory.PowerOn(manager, machine));
        }

        /// <summary>
        /// A power activation operation request is created.
        /// </summary>
        /// <param name="machine">A Machine instance..</param>
        public static IPowerOnRequest[] PowerOnRequest(Machine machine)
        {
            // Check whether the argument value is empty.
            CheckArgumentIsNotNull(machine, "machine");
            return CreateOperations<IPowerOnRequestFactory, IPowerOnRequest>(
                GetManagerList(machine),
                IsVM(machine) ? PrioritiesVirtualFirst : PrioritiesPhysicalFirst,
                (factory, manager) => factory.PowerOnRequest(manager, machine));
        }

        /// <summary>
        /// A power supply cutoff operation is created.
        /// </summary>
        /// <param name="machine">A Machine instance.</param>
        public static IPowerOff[] PowerOff(Machine machine)
        {
            // Check whether the argument value is empty.
            CheckArgumentIsNotNull(machine, "machine");
            return CreateOperations<IPowerOffFactory, IPowerOff>(
                GetManagerList(machine),
                IsVM(machine) ? PrioritiesVirtualFirst : PrioritiesPhysicalFirst,
                (factory, manager) => factory.PowerOff(manager, machine));
        }

        /// <summary>
        /// The reset operation is created.
        /// </summary>
        /// <param name="machine">Machine instance</param>
        public static IReset[] Reset(Machine machine)
        {
            CheckArgumentIsNotNull(machine, "machine");
            return CreateOperations<IResetFactory, IReset>(
                GetManagerList(machine),
                IsVM(machine) ? PrioritiesVirtualFirst : PrioritiesPhysicalFirst,
                (factory, manager) => factory.Reset(manager, machine));
        }

        /// <summary>
        /// The reset operation request is created.
        /// </summary>
        /// <param name="machine">Machine instance</param>
        public static IResetRequest[] ResetRequest(Machine machine)
        {
            CheckArgumentIsNotNull(machine, "machine");
            return CreateOperations<IResetRequestFactory, IResetRequest>(
                GetManagerList(machine),
                IsVM(machine) ? PrioritiesVirtualFirst : PrioritiesPhysicalFirst,
                (factory, manager) => factory.ResetRequest(manager, machine));
        }

        /// <summary>
        /// A service start operation is created.
        /// </summary>
        /// <param name="machine">Machine instance</param>
        public static IStartup[] Startup(Machine machine)
        {
            CheckArgumentIsNotNull(machine, "machine");
            // Virtual-first is always used here, whatever the machine type.
            return CreateOperations<IStartupFactory, IStartup>(
                GetManagerList(machine),
                PrioritiesVirtualFirst,
                (factory, manager) => factory.Startup(manager, machine));
        }

        /// <summary>
        /// The quick start up operation is created.
        /// </summary>
        /// <param name="machine">Machine instance</param>
        public static IStartup[] QuickStartup(Machine machine)
        {
            CheckArgumentIsNotNull(machine, "machine");
            // A different factory interface is used, but the result is the same IStartup type.
            // IsSupportFunction is checked against IStartup.
            return CreateOperations<IQuickStartupFactory, IStartup>(
                GetManagerList(machine),
                PrioritiesVirtualFirst,
                (factory, manager) => factory.QuickStartup(manager, machine));
        }
        
        /// <summary>
        /// The shut down operation is created.
        /// </summary>
        /// <param name="machine">Machine instance</param>
        public static IShutdown[] Shutdown(Machine machine)
        {
            CheckArgumentIsNotNull(machine, "machine");
            return CreateOperations<IShutdownFactory, IShutdown>(
                GetManagerList(machine),
                PrioritiesVirtualFirst,
                (factory, manager) => factory.Shutdown(manager, machine));
        }

        /// <summary>
        /// The shutdown operation request is created.
        /// </summary>
        /// <param name="machine">Machine instance</param>
        public static IShutdownRequest[] ShutdownRequest(Machine machine)
        {
            CheckArgumentIsNotNull(machine, "machine");
            return CreateOperations<IShutdownRequestFactory, IShutdownRequest>(
                GetManagerList(machine),
                PrioritiesVirtualFirst,
                (factory, manager) => factory.ShutdownRequest(manager, machine));
        }

        /// <summary>
        /// The safe shutdown operation is created.
        /// </summary>
        /// <param name="machine">Machine instance</param>
        public static IShutdown[] SafeShutdown(Machine machine)
        {
            CheckArgumentIsNotNull(machine, "machine");
            // Like QuickStartup, this returns IShutdown. The attribute lookup therefore matches on
            // IShutdown, not on the factory interface.
            return CreateOperations<ISafeShutdownFactory, IShutdown>(
                GetManagerList(machine),
                PrioritiesVirtualFirst,
                (factory, manager) => factory.SafeShutdown(manager, machine));
        }

        /// <summary>
        /// The ACPI shutdown operation is created.
        /// </summary>
        /// <param name="machine">Machine instance</param>
        public static IAcpiShutdown[] AcpiShutdown(Machine machine)
        {
            CheckArgumentIsNotNull(machine, "machine");
            return CreateOperations<IAcpiShutdownFactory, IAcpiShutdown>(
                GetManagerList(machine),
                PrioritiesVirtualFirst,
                (factory, manager) => factory.AcpiShutdown(manager, machine));
        }
                
        /// <summary>
        /// The restarting operation is created.
        /// </summary>
        /// <param name="machine">Machine instance</param>
        public static IReboot[] Reboot(Machine machine)
        {
            CheckArgumentIsNotNull(machine, "machine");
            return CreateOperations<IRebootFactory, IReboot>(
                GetManagerList(machine), 
                PrioritiesVirtualFirst,
                (factory, manager) => factory.Reboot(manager, machine));
        }
        
        /// <summary>
        /// The quick restarting operation is created.
        /// </summary>
        /// <param name="machine">Machine instance</param>
        public static IReboot[] QuickReboot(Machine machine)
        {
            CheckArgumentIsNotNull(machine, "machine");
            return CreateOperations<IQuickRebootFactory, IReboot>(
                GetManagerList(machine), 
                PrioritiesVirtualFirst,
                (factory, manager) => factory.QuickReboot(manager, machine));
        }
        
        /// <summary>
        /// The restarting operation request is created.
        /// </summary>
        /// <param name="machine">Machine instance</param>
        public static IRebootRequest[] RebootRequest(Machine machine)
        {
            CheckArgumentIsNotNull(machine, "machine");
            return CreateOperations<IRebootRequestFactory, IRebootRequest>(
                GetManagerList(machine), 
                PrioritiesVirtualFirst, 
                (factory, manager) => factory.RebootRequest(manager, machine));
        }

        /// <summary>
        /// Conveys Machine information to Provider in order to create an Subspend (machine hibernation) operation.
        /// </summary>
        /// <param name="machine">Machine instance</param>
        public static ISuspend[] Suspend(Machine machine)
        {
            if (machine == null)
            {
                throw new ArgumentNullException("machine");
            }

            // The null check has the same effect as CheckArgumentIsNotNull.
            return CreateOperations<ISuspendFactory, ISuspend>(GetManagerList(machine), PrioritiesVirtualFirst, (factory, manager) => factory.Suspend(manager, machine));
        }

        /// <summary>
        /// The power status getting operation is created.
        /// </summary>
        /// <param name="machine">Machine instance</param>
        public static IGetPowerStatus[] GetPowerStatus(Machine machine)
        {
            CheckArgumentIsNotNull(machine, "machine");
            // Like power on/off, this picks the priority table by machine type.
            return CreateOperations<IGetPowerStatusFactory, IGetPowerStatus>(
                GetManagerList(machine),
                IsVM(machine) ? PrioritiesVirtualFirst : PrioritiesPhysicalFirst,
                (factory, manager) => factory.GetPowerStatus(manager, machine));
        }
        #endregion
    }
}
