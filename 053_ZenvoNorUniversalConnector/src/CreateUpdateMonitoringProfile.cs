/*
 * Creates or updates a monitoring profile that has no TargetId, and carries its name, description
 * and settings over to every profile that has a TargetId and uses the old name. InvokeImpl runs
 * under a lock on the UniversalConnectorServer type and inside one CMDB transaction. It reads the
 * stored profile by the incoming Identifier and collects the linked profiles that share its name.
 * It then rejects duplicate names, missing direct-access credentials, tenant changes and invalid
 * settings, copies the fields onto the stored profile, and creates or updates it. Any exception
 * thrown before Commit leaves the transaction uncommitted.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ArgumentException = System.ArgumentException;

using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// Operation for create or update a monitoring profile.
	/// </summary>
	internal class CreateUpdateMonitoringProfile : OperationContract<MonitoringProfile>
	{
		/// <summary>
		/// Incoming profile. Its Identifier selects the stored profile to update; when no stored
		/// profile matches, a fresh profile is built and filled from it.
		/// </summary>
		private MonitoringProfile targetProfile;
		/// <summary>
		/// Value returned by the Name property, set by one of the two constructors.
		/// </summary>
		private string apiName = String.Empty;
		
		protected override UserAccountType Authority
		{ get { return UserAccountType.System; } }
		
		protected sealed override bool UseEvent
		{ get { return true; } }
		
		protected override string Name
		{ get { return this.apiName; } }
		
		/// <summary>
		/// Initializes a new instance of the CreateUpdateMonitoringProfile class.
		/// </summary> 
		/// <param name="monitorProfile">Profile entity</param>
		public CreateUpdateMonitoringProfile(MonitoringProfile monitorProfile)
		{
			this.targetProfile = monitorProfile;
			// Without an explicit name, the API name is taken from Utility.GetMethodName(2).
			this.apiName = Utility.GetMethodName(2);
            Logger.DebugLogging(DLevel.WARNING, "apiName=" + this.apiName);
		}
		
		public CreateUpdateMonitoringProfile(MonitoringProfile monitorProfile, string ApiName)
		{
			this.targetProfile = monitorProfile;
			this.apiName = ApiName;
            Logger.DebugLogging(DLevel.WARNING, "apiName=" + this.apiName);
		}
		
		/// <summary>
		/// Validate parameter of this operation.
		/// </summary>
		protected override void ValidateParameter()
		{
			if (this.targetProfile == null)
			{
				throw new ArgumentException(String.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "monitorProfile"));
			}
		}
		
		/// <summary>
		///　Core processing of this operaiton.
		/// </summary>
		/// <returns>Result profile entity.</returns>
		protected override MonitoringProfile InvokeImpl()
		{
			MonitoringProfile retProfile = null;
			String action = Resource.ActionEdit;
			// DeleteMonitoringProfile takes the same type lock, so the name scan and the writes
			// below never interleave with a concurrent create, update or delete.
			lock (typeof(UniversalConnectorServer))
			{
				using (ConfigurationManagement.Transaction tran = ConfigurationManagement.Cmdb.Default.GetTransaction())
				{
					Dao.MonitoringProfile dao = tran.GetDao<Dao.MonitoringProfile>();
					// Null when the Identifier is not stored, so the scan below collects no linked
					// profiles.
					retProfile = dao.Read(this.targetProfile.Identifier);
					//already exists the name of reference profile and the reference profile is updated.
					List<MonitoringProfile> RefProfiles = new List<MonitoringProfile>();
                    // This is one pass over every stored profile. Profiles with a TargetId whose
                    // name matches the stored profile's old name, ignoring case, are collected as
                    // linked profiles. A profile without a TargetId that already uses the
                    // requested name but has another Identifier aborts the call. Example: renaming
                    // "A" to "B" while another targetless profile is named "b" throws the
                    // already-registered error.
                    foreach (MonitoringProfile profile in dao.Enumerate())
                    {
                        if (profile.TargetId != Guid.Empty)
                        {
                            if (retProfile != null && 
                                profile.Name.Equals(retProfile.Name, StringComparison.CurrentCultureIgnoreCase))
                            {
                                RefProfiles.Add(profile);
                            }
                        }
                        else if (profile.Name.Equals(this.targetProfile.Name, StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (profile.Identifier != this.targetProfile.Identifier)
                            {
                                throw new ArgumentException(String.Format(this.Culture, Resource.ArgumentExceptionMessageAlreadyRegistered, this.targetProfile.Name));
                            }
                        }
                    }

					// A new profile here is what makes the later Guid.Empty check choose Create
					// instead of Update.
					if (retProfile == null)
					{
						retProfile = new MonitoringProfile();
					}
					else
					{
						//Is there any profile using the name of the host directly accessing the chosen profile? 
						foreach (MonitoringSetting targetSetting in this.targetProfile.MonitoringSettings)
						{
							// The check runs only when at least one incoming setting's MetricId is
							// in directAccessList. Each linked profile must then hold non-empty
							// SysmonPerfAccountName and SysmonPerfAccountPassword entries. The
							// first profile missing either raises an error that names the targets
							// of all linked profiles.
							if (MonitoringProfileUtility.directAccessList.Contains(targetSetting.MetricId))
							{
								foreach (MonitoringProfile profile in RefProfiles)
								{
									if (!profile.ExtendedParameters.ContainsKey
										("SysmonPerfAccountName") ||
										String.IsNullOrEmpty
										(profile.ExtendedParameters["SysmonPerfAccountName"]) ||
										!profile.ExtendedParameters.ContainsKey
										("SysmonPerfAccountPassword") ||
										String.IsNullOrEmpty
										(profile.ExtendedParameters["SysmonPerfAccountPassword"]))
									{
										//If the chosen profile is daccessed from the host,
										//the name of the host is needed for the account to direct access.
										throw new ArgumentException(
											String.Format(this.Culture,
											              Resource.ExecuteExceptionHostNeedsAccessDirectly,
											              profile.Name,
											              MonitoringProfileUtility.GetTargetName(MonitoringProfileUtility.GetTargetList(RefProfiles, tran))));
									}
								}
								// One matching setting is enough, because the linked-profile check
								// has already run once for all of them.
								break;
							}
						}
					}
					if (retProfile.Name != this.targetProfile.Name)
					{
						retProfile.Name = this.targetProfile.Name;
					}
					if (retProfile.ResourcePoolType != this.targetProfile.ResourcePoolType)
					{
						retProfile.ResourcePoolType = this.targetProfile.ResourcePoolType;
					}
					if (retProfile.TenantId != this.targetProfile.TenantId)
					{
						// A tenant change is refused while any linked profile exists; only with
						// none is the new TenantId copied.
						if (RefProfiles.Count > 0)
						{
							throw new ArgumentException(
								String.Format(this.Culture,
								              Resource.ArgumentExceptionMessageCannotChangeAlreadySet,
								              MonitoringProfileUtility.GetTargetName(MonitoringProfileUtility.GetTargetList(RefProfiles, tran)),
								              this.targetProfile.Name));
						}
						retProfile.TenantId = this.targetProfile.TenantId;
					}
					// This runs after ResourcePoolType and TenantId are copied, so it tests the
					// combined result: a Common pool profile must end with a null TenantId.
					if (retProfile.ResourcePoolType == ResourcePoolType.Common && retProfile.TenantId != null)
					{
						throw new ArgumentException(
							String.Format(this.Culture,
						              Resource.ArgumentExceptionMessageCannotChangeTenantId));
					}
					
					if (retProfile.Description != this.targetProfile.Description)
					{
						retProfile.Description = this.targetProfile.Description;
					}
					
					if (retProfile.Enabled != this.targetProfile.Enabled)
					{
						retProfile.Enabled = this.targetProfile.Enabled;
					}
					if (retProfile.TakeOverFlag != this.targetProfile.TakeOverFlag)
					{
						retProfile.TakeOverFlag = this.targetProfile.TakeOverFlag;
					}
					
					// Validation happens before any Create or Update, so invalid settings still
					// leave the store untouched.
					if (!MonitoringProfileUtility.CheckMonitoringProfile(this.targetProfile.MonitoringSettings))
					{
						throw new ArgumentException(
						String.Format(this.Culture,
						              Resource.ArgumentExceptionMessageInputDataIsInvalid,
						              this.targetProfile.Name));
					}
					
					// The incoming settings replace the stored ones as a whole rather than being
					// merged.
					retProfile.MonitoringSettings = this.targetProfile.MonitoringSettings;

					// Guid.Empty marks a profile not yet stored. It is created with a UserSetting
					// entry, and the logged action switches from Edit to Add.
					if (retProfile.Identifier == Guid.Empty)
					{
						retProfile.ExtendedParameters.Add("UserSetting", "true");
						dao.Create(retProfile);
						action = Resource.ActionAdd;
					}
					else
					{
						dao.Update(retProfile);
						// Each linked profile takes the new name and description and the settings
						// read back from the profile just updated. Every setting's Identifier is
						// set to Guid.Empty before that linked profile is updated.
						foreach (MonitoringProfile profile in RefProfiles)
						{
							if (profile.Name != retProfile.Name)
							{
								profile.Name = retProfile.Name;
							}
							if (profile.Description != retProfile.Description)
							{
								profile.Description = retProfile.Description;
							}
							profile.MonitoringSettings = dao.Read(retProfile.Identifier).MonitoringSettings;
							foreach (MonitoringSetting setting in profile.MonitoringSettings)
							{
								setting.Identifier = Guid.Empty;
							}
							
							dao.Update(profile);
						}
					}

					// Commit comes only after the profile and all linked profiles are written, so
					// the whole change is stored together or not at all.
					tran.Commit();
				}
			}
			
			if (retProfile != null)
			{
				// The event entry is written after the lock is released, using the Add or Edit
				// action chosen above.
				this.InformationLog(EventHistoryLevel.INFO, ActionLog.GetMessageWithTarget(EventData.EventHistory, Resource.TargetMonitorProfile, retProfile.Name, action));
			}
			return retProfile;
		}
	}
}
