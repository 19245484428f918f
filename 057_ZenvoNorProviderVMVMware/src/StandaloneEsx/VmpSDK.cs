/*
 * Thin wrappers around vSphere Web Services calls made through a Connection, each with trace
 * logging. Setup and wait calls (create, filter, reset, wait) log failures and rethrow them.
 * Cleanup calls (cancel, destroy, logout) and readNextEvents only log failures; readNextEvents
 * then returns null.
 */
using System;
using System.Net;
using vim = VimApi;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    class VmpSDK
    {
        /// <summary>
        /// An empty EventFilterSpec sets no criteria, so the collector gathers events of every
        /// kind.
        /// </summary>
        internal static vim.ManagedObjectReference createEventHistoryCollector(Connection conn)
        {
            Logger.Out.Trace5("in");

            vim.EventFilterSpec spec = new vim.EventFilterSpec();
            vim.ManagedObjectReference returnMobj = null;

            try
            {
                returnMobj = conn.VimService.CreateCollectorForEvents(
                    conn.ServiceContent.eventManager, spec);
            }
            catch (Exception exc)
            {
                Logger.Out.Exception(exc);
                throw;
            }
            Logger.Out.Trace5("out");
            return returnMobj;
        }

        /// <summary>
        /// Watches only the collector's latestPage, so WaitForUpdates returns when new events reach
        /// that page. The filter reference is not kept, and the collector reference is returned
        /// unchanged.
        /// </summary>
        internal static vim.ManagedObjectReference setPropertyFilter(vim.ManagedObjectReference mobj, Connection conn)
        {
            Logger.Out.Trace5("in");

            vim.PropertyFilterSpec spec = new vim.PropertyFilterSpec();
            spec.objectSet = new vim.ObjectSpec[] { new vim.ObjectSpec() };
            spec.propSet = new vim.PropertySpec[] { new vim.PropertySpec() };
            spec.objectSet[0].obj = mobj;
            spec.objectSet[0].skip = false;
            spec.propSet[0].allSpecified = false;
            spec.propSet[0].type = mobj.type;
            spec.propSet[0].pathSet = new string[] { "latestPage" };

            try
            {
                conn.VimService.CreateFilter(conn.ServiceContent.propertyCollector, spec, false);
            }
            catch (Exception exc)
            {
                Logger.Out.Exception(exc);
                throw;
            }
            Logger.Out.Trace5("out");
            return mobj;
        }

        /// <summary>
        /// Moves the collector's scrollable view to its latest page, so the next ReadNextEvents
        /// starts from there.
        /// </summary>
        internal static void resetCollector(vim.ManagedObjectReference mobj, Connection conn)
        {
            Logger.Out.Trace5("in");
            try
            {
                conn.VimService.ResetCollector(mobj);
            }
            catch (Exception exc)
            {
                Logger.Out.Exception(exc);
                throw;
            }
            Logger.Out.Trace5("out");
        }

        /// <summary>
        /// With a previous version the server returns only later changes; null requests the initial
        /// state. On failure the pending wait is cancelled before rethrowing, and version is
        /// written back only on success.
        /// </summary>
        internal static vim.UpdateSet waitForPropertyUpdate(Connection conn, ref string version)
        {
            Logger.Out.Trace5("in");
            vim.UpdateSet updateSet = null;
            try
            {
                updateSet = conn.VimService.WaitForUpdates(conn.ServiceContent.propertyCollector, version);
                version = updateSet.version;
            }
            catch (WebException exc)
            {
                Logger.Out.Trace5(exc.Message);
                cancelWaitForUpdates(conn);
                throw;
            }
            catch (System.Web.Services.Protocols.SoapException exc)
            {
                Logger.Out.Exception(exc);
                cancelWaitForUpdates(conn);
                throw;
            }
            catch (Exception exc)
            {
                Logger.Out.Exception(exc);
                cancelWaitForUpdates(conn);
                throw;
            }
            Logger.Out.Trace5("out");
            return updateSet;
        }

        /// <summary>
        /// Unblocks a WaitForUpdates call on the connection's property collector. Failures are only
        /// logged, so it can be called after the connection has failed.
        /// </summary>
        internal static void cancelWaitForUpdates(Connection conn)
        {
            Logger.Out.Trace5("in");
            try
            {
                conn.VimService.CancelWaitForUpdates(conn.ServiceContent.propertyCollector);
            }
            catch (Exception exc)
            {
                Logger.Out.Exception(exc);
            }
            Logger.Out.Trace5("out");
        }

        internal static void destroyCollector(vim.ManagedObjectReference mobj, Connection conn)
        {
            Logger.Out.Trace5("in");

            try
            {
                conn.VimService.DestroyCollector(mobj);
            }
            catch (Exception exc)
            {
                Logger.Out.Exception(exc);
            }

            Logger.Out.Trace5("out");
        }

        internal static void logout(Connection conn)
        {
            Logger.Out.Trace5("in");

            try
            {
                conn.VimService.Logout(conn.ServiceContent.sessionManager);
            }
            catch (Exception exc)
            {
                Logger.Out.Exception(exc);
            }

            Logger.Out.Trace5("out");
        }

        /// <summary>
        /// Reads at most count events forward from the collector's current position and returns
        /// null on failure instead of throwing.
        /// </summary>
        internal static vim.Event[] readNextEvents(vim.ManagedObjectReference mobj, int count, Connection conn)
        {
            Logger.Out.Trace5("in");
            vim.Event[] retEvents = null;

            try
            {
                retEvents = conn.VimService.ReadNextEvents(mobj, count);
            }
            catch (Exception exc)
            {
                Logger.Out.Exception(exc);
            }
            Logger.Out.Trace5("out");
            return retEvents;
        }
    }
}
