/*
 * Wraps the server's license assignment manager, built from the reference held by a
 * LicenseManager. Both operations send the target entity's reference Value string as the entity
 * ID. Both trace the failure reason and turn any failure except a thread abort into
 * OperationException. No properties of its own are registered, so only the base property table
 * applies.
 */
using System;
using System.Collections.Generic;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class LicenseAssignmentManager : ManagedObject
    {
        /// <summary>
        /// LicenseAssignmentManager を LicenseManager から作成する
        /// 必ずLicenseManagerを取得してから
        /// </summary>
        /// <returns></returns>
        internal static LicenseAssignmentManager GetLicenseAssignmentManager(LicenseManager licMgr)
        {
            // Uses the LicenseManager's connection and its LicenseAssignmentManager reference;
            // licMgr must not be null.
            return new LicenseAssignmentManager(licMgr.Conn, licMgr.LicenseAssignmentManager);
        }
        /// <summary>
        /// ライセンスをquerryするメソッド
        /// </summary>
        /// <param name="mor"></param>
        /// <returns></returns>
        internal LicenseAssignmentManagerLicenseAssignment[] QueryAssignedLicenses(ManagedObjectReference mor)
        {
            try
            {
                // Only mor.Value, the entity ID string, is sent. It is read inside the try, so a
                // null mor also surfaces as OperationException. The result lists the license
                // assignments the server reports for that entity.
                return this.Conn.VimService.QueryAssignedLicenses(this.Self, mor.Value);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (System.Exception e)
            {
                ManagedClass.Trace.Log("VMware QueryAssignedLicenses API failed. Reason : " + e.Message);
                string message = string.Format(Resource.VimApiExecutionError, e.Message);
                throw new Provider.OperationException(message, e);
            }
        }

        /// <summary>
        /// 仮想マシンにライセンスを割り当てるメソッド
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="licenseKey"></param>
        /// <param name="entityDisplayName"></param>
        /// <returns></returns>
        internal LicenseManagerLicenseInfo UpdateAssignedLicense(ManagedEntity entity , string licenseKey , string entityDisplayName )
        {
            ManagedClass.Info.Log("called");

            try
            {
                // Sends the entity ID, the license key and the display name in one call and
                // returns the license information the server reports. entity and entity.Self are
                // read inside the try, so a null there also becomes OperationException.
                return this.Conn.VimService.UpdateAssignedLicense(this.Self,entity.Self.Value,licenseKey,entityDisplayName);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (System.Exception e)
            {
                ManagedClass.Trace.Log("VMware UpdateAssignedLicense API failed. Reason : " + e.Message);
                string message = string.Format(Resource.VimApiExecutionError, e.Message);
                throw new Provider.OperationException(message, e);
            }
        }


        #region CLASS

        /// <summary>
        /// LicenseAssignmentManager のタイプ名を表します。
        /// </summary>
        public static string CLASS { get { return "LicenseAssignmentManager"; } }
        #endregion

        #region INSTANCE

        public LicenseAssignmentManager(Connection conn, ManagedObjectReference mor) : base(conn, mor) { }
        /// <summary>
        /// Stores oc.propSet in the cache, though no properties beyond the base table are
        /// registered for this type.
        /// </summary>
        public LicenseAssignmentManager(Connection conn, ObjectContent oc) : base(conn, oc.obj)
        {
            this.UpdateProperties(oc.propSet);
        }

        #endregion

        /// <summary>
        /// Returns the base table unchanged; this type adds no cached properties.
        /// </summary>
        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            Dictionary<string, Type> propTable = base.CreatePropertyTable();
            return propTable;
        }

        #region CreateArray

        /// <summary>
        /// LicenseAssignmentManager[] を作成します。
        /// </summary>
        /// <param name="conn">接続</param>
        /// <param name="mors">ManagedObjectReference</param>
        /// <returns>LicenseAssignmentManager[]</returns>
        public static LicenseAssignmentManager[] CreateArray(Connection conn, ManagedObjectReference[] mors)
        {
            // Converts each reference through conn.CreateLicenseAssignmentManager in order; a null
            // array makes Array.ConvertAll throw ArgumentNullException.
            return Array.ConvertAll<ManagedObjectReference, LicenseAssignmentManager>(mors, conn.CreateLicenseAssignmentManager);
        }
        /// <summary>
        /// LicenseAssignmentManager[] を作成します。
        /// </summary>
        /// <param name="conn">接続</param>
        /// <param name="ocs">ObjectContent</param>
        /// <returns>LicenseAssignmentManager[]</returns>
        public static LicenseAssignmentManager[] CreateArray(Connection conn, ObjectContent[] ocs)
        {
            return Array.ConvertAll<ObjectContent, LicenseAssignmentManager>(ocs, conn.CreateLicenseAssignmentManager);
        }
        #endregion
    }


}
