/*
 * Switches one feature on or off for one machine by deleting or adding a not-supported-feature
 * record in the configuration database. The constructor keeps the feature value in ParameterList
 * and the machine id and enable flag in fields. ValidateParameter rejects feature values that
 * OperationFactory does not allow to be controlled. InvokeImpl locks the machine, checks that it
 * exists and changes the record inside a transaction. Only a real change is committed and followed
 * by a reload of OperationFactory's not-supported flags, so repeating the same request writes
 * nothing.
 */
using System;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// This class has the feature in control of software that is not supported.
    /// </summary>
    internal class ControlFeature : OperationContract<object>
    {
        /// <summary>
        /// API authority level.
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operators; }
        }

        #region private field

        // key for parameter value.
        private const String NotSupportValueParamKey = "funcValue";

        /// <summary>
        /// These two names are used only to build the error text in ValidateParameter; they are not
        /// keys into ParameterList.
        /// </summary>
        private const String NotSupportValueParamKey_functionName = "functionName";
        private const String NotSupportValueParamKey_componentName = "componentName";
        /// <summary>
        /// True makes the feature supported by deleting its record; false marks it not supported by
        /// creating one.
        /// </summary>
        private Boolean enableSts = false;
        #endregion

        #region private field
        /// <summary>
        /// With Guid.Empty, InvokeImpl takes no lock, skips the machine existence check and works
        /// on records whose parent id is Guid.Empty.
        /// </summary>
        private Guid machineId = Guid.Empty;
        #endregion

        #region internal constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="machineIdentifier">server identifier</param>
        /// <param name="funcValue">function value</param>
        /// <param name="enable">enable/disable</param>
        internal ControlFeature(Guid machineIdentifier, TALTANORSupportFeatures funcValue, Boolean enable)
        {
            machineId = machineIdentifier;
            // The feature value is stored in ParameterList, and both ValidateParameter and
            // InvokeImpl read it back with a cast to TALTANORSupportFeatures.
            ParameterList[NotSupportValueParamKey] = funcValue;
            enableSts = enable;
        }
        #endregion

        #region protected method

        /// <summary>
        /// Authorized processing
        /// </summary>
        /// <returns>Always null.</returns>
        protected override Object InvokeImpl()
        {
            TALTANORSupportFeatures funcValue = (TALTANORSupportFeatures)ParameterList[NotSupportValueParamKey];
            Logger.DebugLogging(DLevel.INFO, String.Format("MachineId[{0}], TALTANORSupportFunctions[{1}], enable[{2}]",
                machineId, funcValue, enableSts));

            // This stays null when no lock is taken; the outer finally passes it to UnlockResource
            // only under the same non-empty machine condition.
            Model.Reservation[] keys = null;

            // Resource lock
            if (machineId != Guid.Empty)
            {
                keys = this.LockResource(machineId);
            }
            try
            {
                // The inner finally disposes the transaction even when an exception is thrown, so
                // nothing is committed unless the Commit call is reached.
                Transaction trans = Cmdb.Default.GetTransaction();
                try
                {
                    // Machine
                    if (machineId != Guid.Empty)
                    {
                        Machine machineVal = trans.GetDao<ConfigurationManagement.Dao.Machine>().Read(machineId);

                        // A missing machine raises ArgumentException before any record is touched,
                        // and the outer finally still releases the lock.
                        if (machineVal == null)
                        {
                            // Exception because it is not possible to transmit the account with RAISE ERROR if the Machine account does not exist.
                            throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                        }
                    }

                    bool updated = false;

                    //dao
                    ConfigurationManagement.Dao.NotSupportedFeature dao = trans.GetDao<ConfigurationManagement.Dao.NotSupportedFeature>();

                    NotSupportedFeature wkDeleteNotSupportedFunction = null;
                    // Only the first record returned is kept, so enabling deletes at most one
                    // record per call.
                    foreach (NotSupportedFeature svalue in dao.Enumerate(machineId, funcValue))
                    {
                        wkDeleteNotSupportedFunction = svalue;

                        //support Feature count is after one piece
                        break;
                    }

                    #region Unsupport
                    // For example, enable true with an existing record deletes it and sets
                    // updated. Enable true with no record, or enable false with a record already
                    // present, changes nothing and commits nothing.
                    if (enableSts)
                    {
                        //enable
                        if (wkDeleteNotSupportedFunction != null)
                        {
                            //existig
                            //removed from database
                            dao.Delete(wkDeleteNotSupportedFunction);

                            updated = true;
                        }
                    }
                    #endregion Unsupport

                    #region Support
                    else
                    {
                        //disable
                        if (wkDeleteNotSupportedFunction == null)
                        {
                            // not exist

                            // inessential
                            wkDeleteNotSupportedFunction = new NotSupportedFeature();

                            // machine Id
                            wkDeleteNotSupportedFunction.ParentId = machineId;

                            // function Id
                            wkDeleteNotSupportedFunction.NotSupportValue = funcValue;

                            // registry 
                            dao.Create(wkDeleteNotSupportedFunction);

                            updated = true;
                        }
                    }
                    #endregion Support

                    // When nothing changed, Commit is skipped and the not-supported flags are not
                    // reloaded.
                    if (updated)
                    {
                        // commitment
                        trans.Commit();

                        // Refresh Not SuppotedFunction Flag
                        OperationFactory.ReloadNotSuppotedFunction();
                    }
                }
                finally
                {
                    // object release
                    if (trans != null)
                    {
                        trans.Dispose();
                    }
                }
            }
            finally
            {
                //Unlock Resources
                if (machineId != Guid.Empty)
                {
                    // The lock is released whether the work succeeded or threw.
                    this.UnlockResource(keys);
                }
            }

            // The result is always null; success is shown only by the absence of an exception.
            return null;
        }
        #endregion

        #region Private Method

        /// <summary>
        /// Check value.
        /// </summary>
        protected override void ValidateParameter()
        {
            TALTANORSupportFeatures funcValue = (TALTANORSupportFeatures)ParameterList[NotSupportValueParamKey];
            // A feature value that OperationFactory does not report as controllable is rejected
            // with an ArgumentException whose message names functionName or componentName.
            if (!OperationFactory.IsControlSuppotedFunction(funcValue))
            {
                // Unavailable OperationCode
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotUsed
                    , String.Format(CultureInfo.CurrentCulture, Resource.OrParamFormat, NotSupportValueParamKey_functionName, NotSupportValueParamKey_componentName)));
            }
        }
        #endregion
    }}
