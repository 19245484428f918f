/*
 * Searches for where to create the resource and keeps its capacity reserved until unlock.
 * GetWorkflow first lets a subclass build a workflow directly; in that case the resource set is
 * reserved in the first pool with room. Otherwise it creates the engine and runs its search while
 * holding a lock on the shared ResourcePoolReservation instance. Pools are fetched on first use
 * and filtered to those with room for the increment, which also sets the required and
 * multiple-pool flags. Unlock releases the engine's reservations and the pool reservation, and
 * Cleanup releases the engine.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.OptimalPlacement;
using System.Collections.Generic;

namespace ZenvoNor.ActionSequence.Parts
{
    public abstract class OptimizedCreateParts : ExecuteWorkflowParts
    {
        #region fields

        /// <summary>
        /// Created only on the engine path of GetWorkflow, and otherwise left null, which Cleanup
        /// and Unlock check for.
        /// </summary>
        IEngine_Create engine;

        List<ResourcePoolSummary> resourcePools;

        /// <summary>
        /// Set by RetrieveResourcePools: true when a pool was given explicitly, and otherwise as
        /// reported for the model group.
        /// </summary>
        bool requiredResourcePool = false;
        /// <summary>
        /// True when more than one pool was retrieved, counted before filtering; it turns per-pool
        /// notifications on.
        /// </summary>
        bool multipleResourcePools = false;

        /// <summary>
        /// The pool that ReserveVMResource used, so Unlock releases the same pool.
        /// </summary>
        ResourcePoolSummary reservedResourcePool = null;

        #endregion



        #region pure virtual methods

        protected abstract IEngine_Create CreateEngine();
        
        protected abstract string CreateType { get; }

        protected abstract string SearchTarget { get; }

        protected abstract string VMName { get; }

        protected abstract ServerDefinition VMDefinition { get; }

        protected abstract ResourceSet VMResource { get; }

        protected abstract ResourceSet VMResourceIncrement { get; }

        protected abstract List<ResourcePoolSummary> RetrieveResourcePools();

        /// <summary>
        /// RetrieveResourcePools is evaluated as the argument, so the required flag is set before
        /// AvailableResourcePools tests it. A failure thrown during filtering leaves the field
        /// unset.
        /// </summary>
        protected List<ResourcePoolSummary> ResourcePools
        {
            get
            {
                if (resourcePools == null)
                {
                    resourcePools = AvailableResourcePools(RetrieveResourcePools(), VMResourceIncrement);
                }
                return resourcePools;
            }
        }

        protected bool RequiredResourcePool
        {
            get { return requiredResourcePool; }
            set { requiredResourcePool = value; }
        }

        protected bool MultipleResourcePools
        {
            get { return multipleResourcePools; }
            set { multipleResourcePools = value; }
        }

        #endregion



        #region execute workflow

        protected override Workflow GetWorkflow()
        {
            Trace.Log("called");

            // A workflow built by the subclass skips the search, and its resources are reserved
            // here because no engine exists on this path.
            Workflow workflow = GetWorkflowWithoutEngine();
            if (workflow != null)
            {
                ReserveVMResource();
                return workflow;
            }

            if (IsCanceled)
            {
                ThrowCancelException();
            }

            NotifyAndLog(EventHistoryLevel.Normal, Resource.Create_SearchSolution, SearchTarget);
            // Holding the reservation instance lock for the search prevents ReserveVMResource, and
            // any other code locking the same instance, from changing reservations mid-search.
            lock (ResourcePoolReservation.Instance)
            {
                engine = CreateEngine();
                SetReportingEvent(engine);
                workflow = engine.ImFeelingLucky();
            }
            if (workflow == null)
            {
                ThrowFailOperationException(string.Format(Resource.Create_Failed, CreateType, VMName, string.Format(Resource.Create_Detail_NoSolution, SearchTarget)));
            }
            return workflow;
        }

        void ReserveVMResource()
        {
            // Nothing is reserved when either set is missing, the increment is zero or no pool
            // remains.
            if (VMResource == null || VMResourceIncrement == null)
            {
                return;
            }
            if (VMResourceIncrement.IsZero)
            {
                return;
            }

            lock (ResourcePoolReservation.Instance)
            {
                if (ResourcePools.Count <= 0)
                {
                    return;
                }
                // The first filtered pool, in retrieval order, receives the reservation.
                ResourcePoolReservation.Instance.Reserve(ResourcePools[0].Model, VMDefinition, VMResource);
                reservedResourcePool = ResourcePools[0];
            }
            Trace.Log("reserved {0} at {1}", VMDefinition.HostName, reservedResourcePool.Name);
        }

        protected virtual Workflow GetWorkflowWithoutEngine()
        {
            return null;
        }

        protected override void Cleanup()
        {
            base.Cleanup();
            
            if (this.engine != null)
            {
                this.engine.Cleanup();
            }
        }

        public override void Unlock()
        {
            base.Unlock();
            
            if (this.engine != null)
            {
                this.engine.UnreserveResources();
            }

            if (reservedResourcePool != null)
            {
                // Released by pool model and definition, matching the Reserve call.
                ResourcePoolReservation.Instance.Unreserve(reservedResourcePool.Model, VMDefinition);
            }
        }

        #endregion

        /// <summary>
        /// An explicitly given pool makes pools required; otherwise the transaction reports whether
        /// the model group requires one.
        /// </summary>
        protected List<ResourcePoolSummary> RetrieveResourcePools(ResourcePoolCompound specified, ServerGroup model)
        {
            List<ResourcePoolSummary> result;
            using (MyTransaction t = MyTransaction.Begin())
            {
                if (specified != null)
                {
                    result = t.GetResourcePools(specified);
                    requiredResourcePool = true;
                }
                else
                {
                    result = t.GetAssignedResourcePools(model, out requiredResourcePool);
                }
            }
            Trace.Log("requiredResourcePool={0}", requiredResourcePool);
            return result;
        }

        List<ResourcePoolSummary> AvailableResourcePools(List<ResourcePoolSummary> rpList, ResourceSet increment)
        {
            // Having no pools is an error only when pools are required; otherwise an empty list
            // lets subclasses place without a pool.
            if (rpList == null || rpList.Count <= 0)
            {
                if (requiredResourcePool)
                {
                    ThrowFailOperationException(string.Format(Resource.Create_Failed, CreateType, VMName, Resource.Create_Detail_NoResourcePools));
                }
                return new List<ResourcePoolSummary>();
            }
            multipleResourcePools = rpList.Count > 1;

            // Without an increment, every pool is kept unchecked.
            if (increment == null)
            {
                // backward compatibility
                return rpList;
            }

            List<ResourcePoolSummary> result = new List<ResourcePoolSummary>();
            string message = null;
            foreach (ResourcePoolSummary rp in rpList)
            {
                LogResorucePool(rp);
                List<string> whichResourceNotEnough;
                if (CheckResourcePool(rp, increment, out whichResourceNotEnough))
                {
                    result.Add(rp);
                    continue;
                }
                message = string.Format(Resource.Create_Detail_ResourcePoolNotEnough, CreateType, rp.Name, string.Join(",", whichResourceNotEnough), VMName);
                // Each insufficient pool is notified only when there are several. For example, if
                // two pools are both short, the failure uses the generic not-enough detail; if the
                // only pool is short, its own message listing the short resources becomes the
                // detail.
                if (multipleResourcePools)
                {
                    NotifyAndLog(EventHistoryLevel.Normal, Resource.Create_ResourcePoolNotCandidate, rp.Name, message);
                }
            }
            if (result.Count <= 0)
            {
                ThrowFailOperationException(string.Format(Resource.Create_Failed, CreateType, VMName, (multipleResourcePools || message == null) ? string.Format(Resource.Create_Detail_NoResourcePoolsEnough, CreateType, VMName) : message));
            }
            return result;
        }
        
        bool CheckResourcePool(ResourcePoolSummary rp, ResourceSet increment, out List<string> notEnoughResources)
        {
            // The count from GetAvailableCount is stored as the pool's Score, and the pool is kept
            // only when that count is above zero.
            long available = rp.GetAvailableCount(increment, out notEnoughResources);
            rp.Score = available;

            Trace.Log("{0} : available={1}", rp.Name, available);
            return available > 0;
        }

        void LogResorucePool(ResourcePoolSummary rp)
        {
            EngineLogger.Trace1.Log("{0} : root={1}", rp.Name, rp.IsRoot);
            EngineLogger.Trace1.Log("{0} : capacity={1}, mconsumed={2}, remaining={3}", rp.Name, rp.AdjustedCapacity, rp.MergedConsumed, rp.AdjustedRemaining);
            EngineLogger.Trace5.Log("{0} : reserved={1}, consumed={2}, used={3}", rp.Name, rp.Reserved, rp.Consumed, rp.Used);
            if (rp.UnlimitedResources.Count > 0)
            {
                EngineLogger.Trace1.Log("{0} : unlimited=({1})", rp.Name, string.Join(",", rp.UnlimitedResources));
            }
        }
    }
}
