/*
 * Holds conditional action units in one list and hands out only those whose Executable flag is
 * set, so a unit can wait in the list until its time comes. Put adds a unit, signals requestEvent
 * and raises OnRequestAccepted. Get first drops and completes every unit whose Enable is false. It
 * then takes the first executable unit, or waits up to the interval for a new Put and tries again.
 * The list object is the lock for every access to it. After Stop, incoming units are completed at
 * once instead of being stored.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class ConditionalActionRequestManager : IActionRequestProvider, IActionRequestReceiver<IConditionalActionUnit>, IActionRequestOwner, IRunable
    {
        #region properties<IActionRequestProvider>
        /// <summary>
        /// Starts with an empty handler, so raising the event never needs a null check.
        /// </summary>
        public event EventHandler<System.EventArgs> OnRequestAccepted = (object s, System.EventArgs a) => { };

        public bool StopRequested
        {
            get;
            private set;
        }
        #endregion

        #region properties<IActionRequestOwner>
        public int RequestNumber
        {
            get
            {
                // RequestNumber is also read inside Put's and GetWithLock's locked blocks; Monitor
                // locks are re-entrant on the same thread, so that nesting does not deadlock.
                lock (list)
                {
                    return list.Count;
                }
            }
        }
        #endregion

        #region fields
        private static Predicate<IConditionalActionUnit> IsDisable = (IConditionalActionUnit i) => { return i.Enable == false; };
        private static Predicate<IConditionalActionUnit> IsExecutable = (IConditionalActionUnit i) => { return i.Executable; };
        private List<IConditionalActionUnit> list;
        private int interval;
        private ManualResetEvent requestEvent;
        #endregion

        #region methods
        internal ConditionalActionRequestManager(int intervalSecond)
        {
            // Seconds are converted to milliseconds for WaitOne; for example, 5 becomes 5000.
            interval = intervalSecond * 1000;
            list = new List<IConditionalActionUnit>();
            requestEvent = new ManualResetEvent(false);
            requestEvent.Reset();
        }
        #endregion

        #region methods<IActionRequestProvider>
        public void Put(IConditionalActionUnit action)
        {
            if (action == null)
            {
                return;
            }

            // A unit arriving after Stop is completed immediately, so its OnCompleted listeners
            // still run even though it is never queued.
            if (StopRequested)
            {
                action.RaiseCompleted();
                return;
            }

            lock (list)
            {
                list.Add(action);
                // Setting the event wakes a Get that is waiting out its interval, so the new unit
                // is checked at once.
                requestEvent.Set();
                Logger.Out.Trace1("current list size : {0}", RequestNumber);
            }
            // The event is raised after the lock is released, so handlers run without holding the
            // list.
            OnRequestAccepted(this, new EventArgs());
        }

        public IActionUnit Get()
        {
            // Returns null only when the list is empty. While units remain but none is executable,
            // the caller is blocked for up to one interval per pass. For example, with one unit
            // whose Next is 3 seconds away and an interval of 1000, Get waits about three times
            // and then returns that unit.
            while (RequestNumber != 0)
            {
                RemoveDisableAction();
                IConditionalActionUnit action = GetWithLock();
                if (action != null)
                {
                    return action;
                }
                // The wait ends early if Put sets the event.
                requestEvent.WaitOne(interval);
            }
            return null;
        }

        public void Clear()
        {
            List<IConditionalActionUnit> pending;
            lock (list)
            {
                // A copy is taken so that RaiseCompleted handlers run without holding the lock and
                // may call back into Put.
                pending = new List<IConditionalActionUnit>(list);
                list.Clear();
            }
            foreach (IConditionalActionUnit action in pending)
            {
                action.RaiseCompleted();
            }
        }
        #endregion

        #region methods
        public void Start()
        {
            StopRequested = false;
        }

        public void Stop()
        {
            StopRequested = true;
        }

        private void RemoveDisableAction()
        {
            List<IConditionalActionUnit> disableActions;
            lock (list)
            {
                // FindAll returns a separate list, so removing from list inside this foreach does
                // not disturb the enumeration.
                disableActions = list.FindAll(IsDisable);
                foreach (IConditionalActionUnit action in disableActions)
                {
                    list.Remove(action);
                    // The dropped unit is completed so that its owner still learns it has
                    // finished.
                    action.RaiseCompleted();
                    Logger.Out.Trace1("drop : {0}", action);
                }
            }
        }

        private IConditionalActionUnit GetWithLock()
        {
            lock (list)
            {
                // The event is reset inside the lock, before the search. A Put made earlier is
                // already visible to Find. A Put made after the lock is released sets the event
                // again, so the next WaitOne returns at once.
                requestEvent.Reset();
                // Find returns the first executable unit in insertion order; units that are not
                // yet due stay in place.
                IConditionalActionUnit action = list.Find(IsExecutable);
                if (action == null)
                {
                    return null;
                }

                list.Remove(action);
                Logger.Out.Trace1("current list size : {0}", RequestNumber);
                return action;
            }
        }
        #endregion

    }
}
