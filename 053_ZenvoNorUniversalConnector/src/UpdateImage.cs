/*
 * Updates the master machine password stored on an existing scenario image, but only when the
 * caller asks for it. With the flag false, InvokeImpl returns at once and writes no event log.
 * Otherwise, under a lock on the server type, it reads the stored image, reserves it, sets or
 * clears the password and updates it, then releases the reservation in finally. An Info event is
 * logged with the image name after that.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ScenarioImageDao = ZenvoNor.ConfigurationManagement.Dao.ScenarioImage;

namespace ZenvoNor.UniversalConnector
{
    class UpdateImage : OperationContract<object>
    {
        private String scenarioImageKey = "scenarioImageKey";
        private ScenarioImage sourceScenarioImage;
        /// <summary>
        /// Also passed to dao.Update, where it is always true because InvokeImpl returns early when
        /// it is false.
        /// </summary>
        private bool updatePasswordFlag;

        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }

        protected sealed override bool UseEvent
        {
            get { return true; }
        }

        public UpdateImage(ScenarioImage scenarioImage ,bool isUpdateRootPassword)
        {
            ParameterList[scenarioImageKey] = scenarioImage;
            updatePasswordFlag = isUpdateRootPassword;
        }

        protected override object InvokeImpl()
        {
            if (updatePasswordFlag == false)
            {
                return null; 
            }

            Model.Reservation[] arReservation = null;
            try
            {
                // Locking on the UniversalConnectorServer type serializes this update with any
                // other code that locks the same type object.
                lock (typeof(UniversalConnectorServer))
                {
                    using (ZenvoNor.ConfigurationManagement.Transaction session = Cmdb.Default.GetTransaction())
                    {
                        
                        sourceScenarioImage = (ScenarioImage)ParameterList[scenarioImageKey];
                        ScenarioImageDao dao = session.GetDao<ScenarioImageDao>();

                        ScenarioImage scenarioImage = dao.Read(sourceScenarioImage.Identifier);
                        // Missing images are reported by the name from the caller's object, with
                        // "null" used when that name is null.
                        if (scenarioImage == null)
                        {
                            throw new ArgumentNullException(
                                string.Format(                                    
                                    Culture,
                                    Resource.ArgumentExceptionMessageSpecifyNotExistOrAlreadyDeleted,
                                    sourceScenarioImage.Name ?? "null"));
                        }

                        //予約する
                        arReservation = this.LockResource(new Guid[] { scenarioImage.Identifier });
                        String newPassword = sourceScenarioImage.MasterMachinePassword;
                        // A null password clears the stored value. A non-null one is checked with
                        // Utility.CheckLinuxPassword and stored in encoded form.
                        if (newPassword == null)
                        {
                            scenarioImage.MasterMachinePassword = null;
                        }
                        else
                        {
                            Utility.CheckLinuxPassword(newPassword);
                            scenarioImage.MasterMachinePassword = Encoding.Encode(newPassword);
                        }
                        dao.Update(scenarioImage, updatePasswordFlag);
                        session.Commit();
                    }
                }
            }
            finally
            {
                // Runs even when reading or validation throws, in which case arReservation may
                // still be null.
                UnlockResource(arReservation);
            }
            // Not reached when the body throws, so the event is logged only after the commit.
            if (sourceScenarioImage != null)
            {
                InformationLog(EventHistoryLevel.Info, ActionLog.GetMessageWithTarget(
                    EventData.EventHistory, ZenvoNor.UniversalConnector.Resource.TargetImage,
                    sourceScenarioImage.Name, ZenvoNor.UniversalConnector.Resource.ActionEdit));
            }
            return null;
        }
    }
}
