/*
 * Tests whether each host's datastores can be written and reports a status per datastore. Check
 * walks every host on the connection and gathers results from CheckHostWriteDisk, which retries
 * the datastores that report Error. IsValidResult tells the caller whether Check finished without
 * an exception.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ZenvoNor.Core;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    class EventWatcher
    {
        private string url;
        private Connection conn;
        private ZenvoNor.Model.Manager target;
        private bool isValidResult = true;

        internal bool IsValidResult
        {
            get { return isValidResult; }
        }       

        internal EventWatcher(Connection conn, ZenvoNor.Model.Manager target)
        {
            this.conn = conn;
            this.url = conn.Url.ToString();
            this.target = target;
        }

        /// <summary>
        /// isValidResult is reset on each call. Any exception, including a thread abort (which is
        /// reset), makes it false, but results gathered before the failure are still returned.
        /// </summary>
        internal EventInfo[] Check()
        {
            Logger.Out.Trace5("in : " + this.url);

            List<EventInfo> infos = new List<EventInfo>();

            this.isValidResult = true;

            try
            {
                HostSystem[] hosts = HostSystem.FindAll(this.conn);

                foreach (HostSystem host in hosts)
                {
                    EventInfo[] result = this.CheckHostWriteDisk(host);
                    if (result != null)
                    {
                        infos.AddRange(result);
                    }
                }
            }
            catch (ThreadAbortException)
            {
                this.isValidResult = false;
                Logger.Out.Trace1("Abort : " + this.url);
                Thread.ResetAbort(); // Durableチャネル対応
            }
            catch (Exception exc)
            {
                this.isValidResult = false;
                Logger.Out.Exception(exc);
            }

            Logger.Out.Trace5("out : " + infos.Count);
            return infos.ToArray();
        }

        /// <summary>
        /// Returns null when the host has no datastores. CheckDiskRetryCount sets the number of
        /// passes (default 1) and CheckDiskRetryTimeSpan the seconds between them (default 5).
        /// </summary>
        private EventInfo[] CheckHostWriteDisk(HostSystem host)
        {
            Logger.Out.Trace5("in : " + this.url);

            List<EventInfo> infos = new List<EventInfo>();

            Datastore[] datastores = host.GetAssociatedDatastores();
            if (datastores == null || datastores.Length == 0)
            {
                Logger.Out.Trace1("out : not check : " + this.url);
                return null;
            }

            Datastore[] target = datastores;

            Dictionary<Datastore, GeneralStatus> all = new Dictionary<Datastore, GeneralStatus>();

            // For DatastoreAccess
            int retryCount = RegistryUtility.TryGetDword("CheckDiskRetryCount", 1);
            bool isLogWebException = false;
            if (RegistryUtility.TryGetDword("CheckDiskWebException", 1) == 1)
            {
                isLogWebException = true;
            }

            // The first pass tests every datastore; later passes test only those that reported
            // Error, overwriting their earlier status. If A fails on pass 1 and succeeds on pass
            // 2, A is reported with the pass-2 status. A count of 0 or less returns an empty
            // array.
            for (int retry = 0; retry < retryCount; retry++)
            {
                if (retry != 0)
                {
                    int interval = RegistryUtility.TryGetDword("CheckDiskRetryTimeSpan", 5);
                    Thread.Sleep(interval * 1000); // 待機
                }

                Dictionary<Datastore, GeneralStatus> resultDict = host.CheckWritableDisk(target, isLogWebException);
                if (resultDict == null)
                {
                    // A null result aborts the whole Check, which then marks its result invalid.
                    throw new OperationException("Unknown Error.");
                }
                List<Datastore> errors = new List<Datastore>();
                foreach (KeyValuePair<Datastore, GeneralStatus> pair in resultDict)
                {
                    all[pair.Key] = pair.Value;
                    if (Equals(pair.Value, GeneralStatus.Error))
                    {
                        errors.Add(pair.Key);
                    }
                }

                target = errors.ToArray();
            }

            foreach (KeyValuePair<Datastore, GeneralStatus> pair in all)
            {
                infos.Add(new EventInfo(pair.Key, VMwareEvnetCategoryType.DatastoreAccess, pair.Value));
            }

            Logger.Out.Trace5("out : " + infos.Count);
            return infos.ToArray();
        }
    }
}
