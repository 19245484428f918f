/*
 * Thin wrappers over vSphere web service calls for event collection. They create an event history
 * collector, register a property filter on its latestPage, reset, read and destroy the collector,
 * wait for or cancel property updates, and log out. The create, filter, reset and wait calls log
 * and rethrow failures. readNextEvents, cancelWaitForUpdates, destroyCollector and logout log
 * failures and swallow them. setPropertyFilter needs the reference that
 * createEventHistoryCollector returns.
 */
using System;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class VmpSDK
    {
        internal static VimApi.ManagedObjectReference createEventHistoryCollector(Connection conn)
        {
            Logger.Out.Trace5("in");
            // The filter spec is sent with none of its fields set here.
            var eventFilterSpec = new VimApi.EventFilterSpec();
            VimApi.ManagedObjectReference returnValue = null;
            try
            {
                returnValue = conn.VimService.CreateCollectorForEvents(conn.ServiceContent.eventManager, eventFilterSpec);
            }
            catch (Exception e)
            {
                Logger.Out.Exception(e);
                Logger.Out.Trace5("out");
                throw;
            }

            Logger.Out.Trace5("out");
            return returnValue;
        }

        internal static VimApi.ManagedObjectReference setPropertyFilter(VimApi.ManagedObjectReference mobj, Connection conn)
        {
            Logger.Out.Trace5("in");
            var filter = new VimApi.PropertyFilterSpec();

            // One object spec and one property spec are used: they watch only the collector's
            // latestPage property, and skip false keeps the collector object itself in the set.
            filter.objectSet = new VimApi.ObjectSpec[] { new VimApi.ObjectSpec() };
            filter.propSet = new VimApi.PropertySpec[] { new VimApi.PropertySpec() };
            filter.objectSet[0].obj = mobj;
            filter.objectSet[0].skip = false;
            filter.propSet[0].allSpecified = false;
            filter.propSet[0].type = mobj.type;
            filter.propSet[0].pathSet = new String[] { "latestPage" };
            try
            {
                // The false argument asks for whole property values rather than partial updates.
                // The method returns the collector reference it was given.
                conn.VimService.CreateFilter(conn.ServiceContent.propertyCollector, filter, false);
            }
            catch (Exception e)
            {
                Logger.Out.Exception(e);
                Logger.Out.Trace5("out");
                throw;
            }

            Logger.Out.Trace5("out");
            return mobj;
        }

        internal static void resetCollector(VimApi.ManagedObjectReference mobj, Connection conn)
        {
            Logger.Out.Trace5("in");
            try
            {
                conn.VimService.ResetCollector(mobj);
            }
            catch (Exception e)
            {
                Logger.Out.Exception(e);
                Logger.Out.Trace5("out");
                throw;
            }

            Logger.Out.Trace5("out");
        }

        internal static VimApi.Event[] readNextEvents(VimApi.ManagedObjectReference mobj, int count, Connection conn)
        {
            Logger.Out.Trace5("in");
            VimApi.Event[] returnValue = null;
            try
            {
                // Any failure is logged and null is returned, which getEvents treats as no events.
                returnValue = conn.VimService.ReadNextEvents(mobj, count);
            }
            catch (Exception e)
            {
                Logger.Out.Exception(e);
            }

            Logger.Out.Trace5("out");
            return returnValue;
        }

        internal static VimApi.UpdateSet waitForPropertyUpdate(Connection conn, ref String version)
        {
            Logger.Out.Trace5("in");
            VimApi.UpdateSet retSet = null;

            try
            {
                // The version sent tells the server which updates the caller has already seen.
                // Writing the reply's version back through ref makes the next call return only
                // later changes.
                retSet = conn.VimService.WaitForUpdates(conn.ServiceContent.propertyCollector, version);
                version = retSet.version;
            }
            catch (System.Net.WebException webEx)
            {
                Logger.Out.Trace5(webEx.Message);
                Logger.Out.Trace5("out");
                cancelWaitForUpdates(conn);
                throw;
            }
            catch (System.Web.Services.Protocols.SoapException soapEx)
            {
                Logger.Out.Exception(soapEx);
                Logger.Out.Trace5("out");
                cancelWaitForUpdates(conn);
                throw;
            }
            catch (Exception e)
            {
                Logger.Out.Exception(e);
                Logger.Out.Trace5("out");
                cancelWaitForUpdates(conn);
                throw;
            }

            Logger.Out.Trace5("out");
            return retSet;
        }

        internal static void cancelWaitForUpdates(Connection conn)
        {
            Logger.Out.Trace5("in");
            // Failures here are logged and swallowed, so the caller's original exception is the
            // one that propagates.
            try
            {
                conn.VimService.CancelWaitForUpdates(conn.ServiceContent.propertyCollector);
            }
            catch (Exception e)
            {
                Logger.Out.Exception(e);
            }

            Logger.Out.Trace5("out");
        }

        internal static void destroyCollector(VimApi.ManagedObjectReference mobj, Connection conn)
        {
            Logger.Out.Trace5("in");
            // Failure is logged and swallowed, so teardown can go on.
            try
            {
                conn.VimService.DestroyCollector(mobj);
            }
            catch (Exception e)
            {
                Logger.Out.Exception(e);
            }

            Logger.Out.Trace5("out");
        }

        internal static void logout(Connection conn)
        {
            Logger.Out.Trace5("in");
            // Failure is logged and swallowed, so the caller continues whether or not the session
            // ended cleanly.
            try
            {
                conn.VimService.Logout(conn.ServiceContent.sessionManager);
            }
            catch (Exception e)
            {
                Logger.Out.Exception(e);
            }

            Logger.Out.Trace5("out");
        }
    }
}
