/*
 * Fetches tag clouds from the WCF service and turns them into view objects. Each public query
 * method follows the same path: build a default TagCloudSpec, turn the JSON list of selected tags
 * into TagCloudHistory entries, then pass both, with that method's own filters, to the matching
 * WcfClient call. ToViewObject parses the same JSON again into droplets and pairs them with a
 * returned cluster, so the view carries the same tags the query was filtered by when both get the
 * same selection string.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using log4net;
using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using WebConsole.Serialize;
using WebConsole.Serialize.TagCloud;
using WebConsole.Web.Util;

namespace WebConsole.Business
{
	public class TagCloudManager : AbstractManager,ITagCloudManager
	{
		/// <summary>
		/// The managed status is fixed to ManagedStatus.Managed rather than taken from the caller.
		/// </summary>
		public TagCloudCluster GetTagCloudClusterBySmartGroupIdAndManagedStatus(Guid smartGroupId, String jsonSelectedTags)
		{
			try 
			{
				TagCloudSpec spec = GetTagCloudSpec();
				// A null or empty selection string gives an empty history array, so no history
				// entries are sent with the request.
				TagCloudHistory[] histories = ConventToTagCloudHistory(jsonSelectedTags);
				TagCloudCluster cluster = WcfClient.GetTagCloudClusterBySmartGroupIdAndManagedStatus(spec, smartGroupId, ManagedStatus.Managed, histories);
				return cluster;

			}
			catch (System.ServiceModel.FaultException ex)
			{
				// Service faults are rewrapped as TALTANORException so callers handle one exception
				// type; other exceptions, including JSON parse errors, pass through unwrapped.
				throw new TALTANORException(ex);
			}
		}
		/// <summary>
		/// Same steps as the smart-group query, but no group id is passed to the service.
		/// </summary>
		public TagCloudCluster GetTagCloudClusterByManagedStatus(String jsonSelectedTags)
		{
			try
			{
				TagCloudSpec spec = GetTagCloudSpec();
				TagCloudHistory[] histories = ConventToTagCloudHistory(jsonSelectedTags);
				TagCloudCluster cluster = WcfClient.GetTagCloudClusterByManagedStatus(spec, ManagedStatus.Managed, histories);
				return cluster;

			}
			catch (System.ServiceModel.FaultException ex)
			{
				throw new TALTANORException(ex);
			}
		}

		public TagCloudCluster GetTagCloudClusterByPhysicalGroupId(Guid physicalGroupId, String jsonSelectedTags)
		{
			try
			{
				TagCloudSpec spec = GetTagCloudSpec();
				TagCloudHistory[] histories = ConventToTagCloudHistory(jsonSelectedTags);
				TagCloudCluster cluster = WcfClient.GetTagCloudClusterByPhysicalGroupId(spec, physicalGroupId, histories);
				return cluster;

			}
			catch (System.ServiceModel.FaultException ex)
			{
				throw new TALTANORException(ex);
			}
		}

		public TagCloudCluster GetOperationTagCloudClusterByServerGroupId(Guid serverGroupId, String jsonSelectedTags)
		{
			try
			{
				TagCloudSpec spec = GetTagCloudSpec();
				TagCloudHistory[] histories = ConventToTagCloudHistory(jsonSelectedTags);
				TagCloudCluster cluster = WcfClient.GetOperationTagCloudClusterByServerGroupId(spec, serverGroupId, histories);
				return cluster;

			}
			catch (System.ServiceModel.FaultException ex)
			{
				throw new TALTANORException(ex);
			}
		}

		/// <summary>
		/// runningStatus may be null and is passed on unchanged, together with machineType, to the
		/// smart-group-and-machine-type call.
		/// </summary>
		public TagCloudCluster GetVirtualTagCloudClusterBySmartGroupId(Guid smartGroupId, MachineType machineType, RunningStatus? runningStatus, String jsonSelectedTags)
		{
			try
			{
				TagCloudSpec spec = GetTagCloudSpec();
				TagCloudHistory[] histories = ConventToTagCloudHistory(jsonSelectedTags);
				return WcfClient.GetTagCloudClusterBySmartGroupIdAndMachineType(spec,smartGroupId,machineType,runningStatus,histories);
			}
			catch (System.ServiceModel.FaultException ex)
			{
				throw new TALTANORException(ex);
			}
		}

		/// <summary>
		/// Unlike the virtual-machine query, runningStatus here cannot be null.
		/// </summary>
		public TagCloudCluster GetTagCloudClusterByManagerId(Guid managerId, RunningStatus runningStatus, String jsonSelectedTags)
		{
			try
			{
				TagCloudSpec spec = GetTagCloudSpec();
				TagCloudHistory[] histories = ConventToTagCloudHistory(jsonSelectedTags);
				return WcfClient.GetTagCloudClusterByManagerId(spec, managerId, runningStatus, histories);
			}
			catch (System.ServiceModel.FaultException ex)
			{
				throw new TALTANORException(ex);
			}
		}

		public TagCloudCluster GetTagCloudClusterByVMServerId(Guid vmServerId, RunningStatus runningStatus, String jsonSelectedTags)
		{
			try
			{
				TagCloudSpec spec = GetTagCloudSpec();
				TagCloudHistory[] histories = ConventToTagCloudHistory(jsonSelectedTags);
				return WcfClient.GetTagCloudClusterByVMServerId(spec, vmServerId, runningStatus, histories);
			}
			catch (System.ServiceModel.FaultException ex)
			{
				throw new TALTANORException(ex);
			}
		}

		/// <summary>
		/// Re-parses jsonSelectedTags instead of reusing the histories sent to the service, so the
		/// droplets go through the same factory and duplicate removal as in the query.
		/// </summary>
		public TALTANORTagCloud ToViewObject(TagCloudCluster cluster, String jsonSelectedTags)
		{
			TALTANORTagCloudDroplet[] droplets = ConventToTALTANORTagCloudDroplet(jsonSelectedTags);
			TALTANORTagCloud taltanorTagCloud = new TALTANORTagCloud(cluster, droplets);
			return taltanorTagCloud;
		}
		
		/// <summary>
		/// Returns a new default spec on every call, with no properties set.
		/// </summary>
		private TagCloudSpec GetTagCloudSpec()
		{
			TagCloudSpec spec = new TagCloudSpec();
			return spec;
		}

		private TALTANORTagCloudDroplet[] ConventToTALTANORTagCloudDroplet(String jsonSelectedTags)
		{
			List<TALTANORTagCloudDroplet> droplets = new List<TALTANORTagCloudDroplet>();
			// Null or empty input skips parsing entirely and yields an empty array.
			if (!String.IsNullOrEmpty(jsonSelectedTags)){
				TALTANORTagCloudDroplet[] selectedDroplets = JsonSerializer.GetInstance().ArrayFromJson<TALTANORTagCloudDroplet>(jsonSelectedTags);
				foreach(TALTANORTagCloudDroplet selectedDroplet in selectedDroplets){
					TagCloudConfigManager tagCloudConfigManager = TagCloudConfigManager.Instance;
					// Each parsed droplet is replaced by the one the config manager's factory
					// builds from it, so duplicates are judged on the configured droplets.
					TALTANORTagCloudDroplet configedSelectedDroplet = tagCloudConfigManager.TALTANORTagCloudDropletFactory(selectedDroplet);
					// Contains relies on the droplet type's Equals; the first occurrence is kept
					// and order is preserved, e.g. selections A, B, A give the array A, B.
					if (!droplets.Contains(configedSelectedDroplet))
					{
						droplets.Add(configedSelectedDroplet);
					}
				}
			}
			return droplets.ToArray();
		}

		private TagCloudHistory[] ConventToTagCloudHistory(String jsonSelectedTags)
		{
			TALTANORTagCloudDroplet[] droplets = ConventToTALTANORTagCloudDroplet(jsonSelectedTags);
			
			List<TagCloudHistory> histories = new List<TagCloudHistory>();
			// One history per de-duplicated droplet, in the same order, built by the config
			// manager's history factory.
			foreach (TALTANORTagCloudDroplet droplet in droplets)
			{
				TagCloudConfigManager tagCloudConfigManager = TagCloudConfigManager.Instance;
				TagCloudHistory history = tagCloudConfigManager.TagCloudHistoryFactory(droplet);
				histories.Add(history);
			}
			return histories.ToArray();	
		}
		private static readonly Regex SPACE_PLUS_PATTERN = new Regex(" +");
	}
}
