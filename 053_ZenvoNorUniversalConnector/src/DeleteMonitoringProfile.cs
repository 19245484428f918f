/*
 * Deletes the monitoring profiles whose Identifiers are passed in, unless a profile with a
 * TargetId shares the name. Under the UniversalConnectorServer type lock and one transaction, it
 * groups every profile that has a TargetId by name. It then sorts each requested profile into
 * deletable or blocked. If any profile is blocked, it throws one combined message before deleting
 * anything, so either all found profiles are deleted or none. Identifiers that are no longer
 * stored are skipped silently.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Model;
using ArgumentException = System.ArgumentException;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// Operation for delete monitoring profile.
	/// </summary>
	internal class DeleteMonitoringProfile : OperationContract<Object>
	{
		private List<Guid> deleteProfileList;
		
		protected override UserAccountType Authority
		{ get { return UserAccountType.System; }}
		
		protected sealed override bool UseEvent
		{ get { return true; }}
		
		public DeleteMonitoringProfile(List<Guid> deleteProfileList)
		{
			this.deleteProfileList = deleteProfileList;
		}
		
		protected override void ValidateParameter()
		{
			if (deleteProfileList == null)
			{
				throw new ArgumentException(String.Format(this.GetLocalizedMessage(ArgumentExceptionResourceKey), "deleteProfileList"));
			}
		}

		/// <summary>
		/// Doing the Dao actually.
		/// </summary>
		protected override object InvokeImpl()
		{
			// An empty list returns at once with no transaction and no event entry; a null list
			// has already been rejected by ValidateParameter.
			if (deleteProfileList == null || deleteProfileList.Count == 0)
			{
				return null;
			}
			List<String> deletedList = new List<String>();
			lock (typeof(UniversalConnectorServer))
			{
				using (ConfigurationManagement.Transaction transaction = ConfigurationManagement.Cmdb.Default.GetTransaction())
				{
					Dao.MonitoringProfile dao = transaction.GetDao<Dao.MonitoringProfile>();
					Logger.DebugLogging(DLevel.WARNING, String.Format(CultureInfo.CurrentCulture, "Delete Monitoring Profile"));
					// Maps a name to the profiles with a TargetId that carry it; a requested
					// profile whose name is a key here is still in use. Keys compare with the
					// default case-sensitive string comparer.
					Dictionary<String, List<MonitoringProfile>> nameProfileHostList = new Dictionary<String, List<MonitoringProfile>>();
					foreach (MonitoringProfile profile in dao.Enumerate())
					{
						if (profile.TargetId == Guid.Empty)
						{
							continue;
						}
						if (!nameProfileHostList.ContainsKey(profile.Name))
						{
							nameProfileHostList.Add(profile.Name, new List<MonitoringProfile>());
						}
						nameProfileHostList[profile.Name].Add(profile);
						
					}
					
					// Gathers one line per blocked profile, separated by Environment.NewLine, so
					// every blocked name is reported in a single exception.
					String msg = "";
					//Create a list of Profiles to be deleted.
					List<MonitoringProfile> deletingProfileList = new List<MonitoringProfile>();
					foreach (Guid profileId in this.deleteProfileList)
					{
						MonitoringProfile profileToDelete = dao.Read(profileId);
						
						if (profileToDelete == null)
						{
							continue;
						}
						if (nameProfileHostList.ContainsKey(profileToDelete.Name))
						{
							//if the profile is a reference type and using by other profiles, do not delete
							string name = MonitoringProfileUtility.GetTargetName(MonitoringProfileUtility.GetTargetList(nameProfileHostList[profileToDelete.Name], transaction));
							
							if (!String.IsNullOrEmpty(msg))
							{
								msg += Environment.NewLine;
							}
							msg += String.Format(this.Culture,
							                           Resource.ExecuteExceptionCannotDeleteInGroup,
							                           profileToDelete.Name,
							                           name);
						}
						else
						{
							deletingProfileList.Add(profileToDelete);
							deletedList.Add(profileToDelete.Name);
						}
					}
					if (!String.IsNullOrEmpty(msg))
					{
						// Thrown before any Delete call, so one blocked profile cancels the whole
						// request.
						throw new ArgumentException(msg);
					}

					//Delete.
					foreach (MonitoringProfile profile in deletingProfileList)
					{
						dao.Delete(profile);
						Logger.DebugLogging(DLevel.WARNING, String.Format(CultureInfo.CurrentCulture, "  Delete : {0}", String.IsNullOrEmpty(profile.Name) ? "no name" : profile.Name));
					}
					transaction.Commit();
				}
			}
			
			// Only the names of profiles actually deleted and committed appear in the event entry.
			this.InformationLog(EventHistoryLevel.INFO, ActionLog.GetMessageWithTarget(EventData.EventHistory, Resource.TargetMonitorProfile, ActionLog.GetTargets(deletedList), Resource.ActionDelete));
			return null;
		}
	}
}
