/*
 * Builds names for scenario images and their replica VMs, and works out the next free sequence
 * numbers for them. Image names take the form master-template-image-base. The private parsing
 * chain strips the master VM prefix, reads the two leading numbers and takes the maxima over a set
 * of images, so the public Create methods can add one to them. Edge cache replica names end in
 * -cache-N. The next N is the higher of the numbers found in the CMDB and on the hypervisor under
 * the top manager. Each method opens and disposes its own CMDB transaction, and nothing but the
 * compiled regexes is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
        /// <summary>
        /// Holds no mutable state, so each call works only from its arguments and fresh CMDB reads.
        /// </summary>
        internal class ReplicaNameBuilder
    {

        /// <summary>
        /// Group names used to read the captures out of imagePattern and replicaPattern.
        /// </summary>
        private const string TEMPLATETYPE = "template";
        private const string IMAGETYPE = "image";
        private const string REPLICATYPE = "replica";



        /// <summary>
        /// Matched against a name after the master VM prefix is removed. The two leading digit runs
        /// are the template and image numbers, so 2-3-base gives 2 and 3, and whatever follows them
        /// is ignored.
        /// </summary>
        private const string imagePattern = @"^(?<template>\d+)-(?<image>\d+)";
        /// <summary>
        /// Takes the digits only when they end the name after -cache-, so Replica-img-cache-4 gives
        /// 4, while a name with anything after the digits does not match.
        /// </summary>
        private const string replicaPattern = @".*(-cache-(?<replica>\d+))$";

        /// <summary>
        /// The arguments go in the order master VM, template number, image number, base name, which
        /// is the layout the parsing methods take apart.
        /// </summary>
        const string IMAGE_FORMAT = "{0}-{1}-{2}-{3}";
        const string MasterReplica_FORMAT = "Replica-{0}";
        const string EdgeCacheReplica_FORMAT = "Replica-{0}-cache-{1}";
        const string EdgeCacheReplicaWithoutNumber_FORMAT = "Replica-{0}-cache-";
        /// <summary>
        /// The longest replica VM name accepted; a longer name makes the Create methods throw
        /// instead of returning.
        /// </summary>
        const int MAX_REPLICANAME = 80;

        private readonly Regex imageEx = new Regex(imagePattern,RegexOptions.IgnoreCase);
        private readonly Regex replicaEx = new Regex(replicaPattern, RegexOptions.IgnoreCase);
        /// <summary>
        /// Starts a new template for the master VM. The template number is one more than the larger
        /// of the highest parsed template number and the scenario count minus one, and the image
        /// number restarts at 1.
        /// </summary>
        public string CreateImageNameForNewTemplate(string baseImageName, Machine masterVm, out string masterVmName, out int templateNum, out int imageNum)
        {
            // Throws on a blank base name or on a missing or blank master VM name before anything
            // is read.
            if (string.IsNullOrWhiteSpace(baseImageName)||masterVm==null||string.IsNullOrWhiteSpace(masterVm.Name))
            {
                throw new ArgumentException("The name of image or master vm is not specified.");
            }

            using (var transaction = Cmdb.Default.GetTransaction())
            {
                var scenarios = VMOperationUtil.GetScenarioByMasterVm(transaction, masterVm);
                var images =
                    VMOperationUtil.GetScenarioImageByMasterVm(transaction, masterVm).Where(s => s.Name != null).ToArray();
                TryGetLatestNumber(images, null, out templateNum, out imageNum);
                // Example: the parsed names give template 2 but there are five scenarios, so
                // templateNum becomes 4 and the returned name uses 5; with no parsable images and
                // no scenarios it stays 0 and becomes 1.
                if (scenarios.Length - 1 > templateNum)
                {
                    templateNum = scenarios.Length - 1;
                }
                masterVmName = masterVm.Name;

                templateNum = templateNum + 1;
                imageNum = 1;
                
                return CreateImageName(masterVmName, baseImageName, templateNum, imageNum);
            }
        }

        /// <summary>
        /// Uses the given image's own master name and reads nothing from the CMDB. When that
        /// image's name parses, its template number is kept and the image number is reset to 1;
        /// otherwise both become 1.
        /// </summary>
        public string CreateImageNameForNewTemplateWithoutMasterVm(ScenarioImage image   ,string baseImageName, out string masterVmName, out int templateNum, out int imageNum)
        {
            masterVmName = image.MasterMachineName;
            if (TryGetNumber(image, masterVmName, out templateNum, out imageNum))
            {
                //imageNumがずれていた
                imageNum = 1;
            }else
            {
                //既存のイメージがない
              

                templateNum = 1;
                imageNum = 1;
            }
            return CreateImageName(masterVmName, baseImageName, templateNum, imageNum);
        }
        /// <summary>
        /// Adds the next image to an existing template. The template's image names are parsed
        /// against the master name of its oldest generation, and the result uses the highest
        /// template number with the image number raised by one.
        /// </summary>
        public string CreateImageNameForExistTemplate(Scenario template, string baseImageName, out string masterVmName, out int templateNum,out int imageNum)
        {



            using (var transaction = Cmdb.Default.GetTransaction())
            {
                var images = VMOperationUtil.GetScenarioImageByTemplate(transaction, template).Where(s => s.Name != null).ToArray();

                //イメージがないのはおかしい
                if (images.Length == 0)
                {
                    throw new ArgumentException(string.Format("The template {0} has not images", template.Name));
                }


                // Ordering by GenerationNumber makes the earliest image the source of the master
                // name; First cannot fail here because the empty case threw above.
                masterVmName = images.OrderBy(s => s.GenerationNumber).First().MasterMachineName;
                
                

                // Fails when no image name starts with this master name followed by two numbers,
                // which is the case the fallback below handles.
                if (!TryGetLatestNumber(images, masterVmName, out templateNum, out imageNum))
                {
                    //master VMが前のイメージに登録したのと違う、
                    if (template.MachineId != Guid.Empty)
                    {

                        var tmpBaseName = default(string);
                        // Looks up the machine recorded on the template and that machine's images,
                        // so names written under an earlier master VM can still be matched.
                        var imagesByOldMasterVM =
                            VMOperationUtil.GetScenarioImageByMasterVm(transaction,
                                                                       VMOperationUtil.ReadMachine(transaction,
                                                                                                   template.MachineId));

                        //旧master VMから、templateとimage番号をパースできるイメージを探す
                        var validImage =
                            imagesByOldMasterVM.FirstOrDefault(i => TryParseBaseName(i, out tmpBaseName));
                        
                        //同じイメージがある場合、master名を同じにしておく。
                        if (validImage == null || !TryGetLatestNumber(images, validImage.MasterMachineName, out templateNum, out imageNum))
                        {
                            // Falls back to template 1 when no image of the old master parses, or
                            // when the template's images don't carry that master's prefix either.
                            templateNum = 1;
                        }else
                        {
                            // Keeps the old master's name so the new image continues the same
                            // prefix and numbering.
                            masterVmName = validImage.MasterMachineName;
                        }
                    }else
                    {
                        //旧template情報がない場合
                        templateNum = 1;
                    }
                }
                // imageNum is raised to at least the image count, so three images whose highest
                // parsed number is 2 give 4. On the fallback paths it still holds whatever maximum
                // the last parse attempt found.
                if (images.Length > imageNum)
                {
                    imageNum = images.Length;
                }
                imageNum = imageNum + 1;
                
                
                return CreateImageName(masterVmName, baseImageName, templateNum, imageNum);
            }
        }
        
        /// <summary>
        /// Prefixes the image name with Replica-, logs it, and throws when the result is longer
        /// than MAX_REPLICANAME.
        /// </summary>
        public string CreateMasterReplicaVmName(string imageName)
        {
            var newName = string.Format(MasterReplica_FORMAT, imageName);
            PartsLog.Logger(DLevel.INFO,"2nd:NewReplicaVmName[{0}]",newName);
            if (newName.Length > MAX_REPLICANAME)
            {
                throw new FailOperationException(Resource.ReplicaNameIsOver);

            }
            return newName;
        }
        /// <summary>
        /// Numbers a new edge cache replica one past the highest -cache-N in the CMDB, then raises
        /// that number past any hypervisor VM that shares the Replica-base-cache- prefix. Example:
        /// the CMDB has cache-1 and cache-2, giving 3; the hypervisor also holds cache-5, so the
        /// name ends in cache-6.
        /// </summary>
        public string CreateEdgeReplicaVmName(ScenarioImage image, Manager vmsManager)
        {
            var baseName = image.Name;
            var edgeCacheReplicaNames = GetEdgeCacheReplicaVmNames(image);
            var newNum = CreateReplicaNewNumber(edgeCacheReplicaNames);
            var newName = string.Format(EdgeCacheReplica_FORMAT, baseName, newNum);
            PartsLog.Logger(DLevel.INFO, "1st:NewReplicaVmName[{0}]", newName);
            //edge用ハイパーバイザの名前重複チェック
            if (vmsManager == null)
            {
                // The first name is only logged before this check, because the hypervisor lookup
                // below needs the manager.
                throw new FailOperationException(Resource.Part_ManagerInfo);
            }
            // A prefix without a number, used as a case-sensitive StartsWith filter over
            // hypervisor VM names.
            var newReplicaWithoutNumber = string.Format(EdgeCacheReplicaWithoutNumber_FORMAT, baseName);
            var duplicateReplicas = CheckDuplicateReplicaName(vmsManager, newReplicaWithoutNumber, newName);
            if (duplicateReplicas.Count > 0)
            {
                // When names already exist on the hypervisor, the number is the higher of the
                // CMDB-based number and the number from the hypervisor names.
                newNum = Math.Max(newNum, CreateReplicaNewNumber(duplicateReplicas));
                newName = string.Format(EdgeCacheReplica_FORMAT, baseName, newNum);
            }

            PartsLog.Logger(DLevel.INFO, "2nd:NewReplicaVmName[{0}]", newName);
            // Checked on the final name, since a larger number can add digits.
            if (newName.Length > MAX_REPLICANAME)
            {
                throw new FailOperationException(Resource.ReplicaNameIsOver);

            }
            return newName;
        }

        /// <summary>
        /// Resolves the machine the manager is installed on, then the first virtual manager for it.
        /// Returns the names of virtual machines under that manager that start with the given
        /// prefix, and throws if either lookup finds nothing.
        /// </summary>
        private List<string> CheckDuplicateReplicaName(Manager vmsManager, string baseFormat,string newReplicaName)
        {
            var vmServer = DataAccess.Machine.Read(vmsManager.InstalledMachineId);
            if (vmServer == null)
            {
                throw new FailOperationException("virtual machine server is invalid.");
            }
            var topManager = VMOperationUtil.GetVirtualManager(vmServer).FirstOrDefault();
            if (topManager == null)
            {
                throw new FailOperationException("Failed to find top manager.");
            }

            var list = GetVirtualMachines(topManager);
            var replicaSameNameReplicas = new List<string>();
            list.ForEach(vm =>
            {
                // Unnamed VMs are skipped so StartsWith is never called on null.
                if (string.IsNullOrEmpty(vm.Name))
                {
                    return;
                }
                if (! vm.Name.StartsWith(baseFormat))
                {
                    return;
                }

                replicaSameNameReplicas.Add(vm.Name);
            });
            return replicaSameNameReplicas;
        }

        /// <summary>
        /// Enumerates the machines under the manager in its own transaction and keeps only those
        /// whose type has the Virtual flag set.
        /// </summary>
        private List<Machine> GetVirtualMachines(Manager topManager)
        {
            using (var transaction = Cmdb.Default.GetTransaction())
            {
                var list = new List<Machine>(transaction.GetDao<ConfigurationManagement.Dao.Machine>().Enumerate(topManager));
                list.RemoveAll(m => (m.Type & MachineType.Virtual) != MachineType.Virtual);
                return list;
            }
        }

        /// <summary>
        /// Example: master vm1, template 5, image 1 and base web give vm1-5-1-web; apart from
        /// logging, nothing else happens.
        /// </summary>
        public string CreateImageName(string masterVMName, string baseImageName, int templateNum, int imageNum)
        {
            var imageName = string.Format(IMAGE_FORMAT, masterVMName, templateNum, imageNum, baseImageName);

            PartsLog.Logger(DLevel.INFO, "NewImageName[{0}]", imageName);
            return imageName;
        }

        /// <summary>
        /// Both lists are seeded with 0 so Max works on an empty array. The method returns false
        /// unless both maxima are non-zero, but the out values hold the maxima either way. The two
        /// maxima are taken independently and may come from different images.
        /// </summary>
        private bool TryGetLatestNumber(ScenarioImage[] images,string masterVmName,out int templateNum,out int imageNum)
        {

            var templateNums = new List<int>(){0};
            var imageNums = new List<int>() { 0 };

            foreach (var image in images)
            {
                var tNum = 0;
                var iNum = 0;
                if (TryGetNumber(image, masterVmName, out tNum, out iNum))
                {
                    templateNums.Add(tNum);
                    imageNums.Add(iNum);
                }

            }
            templateNum = templateNums.Max();
            imageNum = imageNums.Max();

            return templateNum != 0 && imageNum != 0;
        }

        /// <summary>
        /// Succeeds only when the name starts with the master prefix and the rest begins with two
        /// numbers; both outs are 0 on failure.
        /// </summary>
        private bool TryGetNumber(ScenarioImage image, string masterVmName, out int templateNum, out int imageNum)
        {
            templateNum = 0;
            imageNum = 0;
            var nameWithoutMasterVm = default(string);
            if (TryRemoveMasterVmName(image, masterVmName, out nameWithoutMasterVm))
            {
                if (TryParseNumber(nameWithoutMasterVm, out templateNum, out imageNum))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Collects the names of the image's replica VMs that the CMDB reports and that
        /// VMOperationUtil classes as edge cache replicas, skipping null names.
        /// </summary>
        private List<string> GetEdgeCacheReplicaVmNames(ScenarioImage image)
        {
            var result = new List<string>();
            using (var transaction = Cmdb.Default.GetTransaction())
            {
                var dao = transaction.GetDao<ConfigurationManagement.Dao.Machine>();
                foreach (var m in dao.EnumerateReplicaVM(image))
                {
                    if (m.Name != null && VMOperationUtil.IsEdgeCacheReplicaVm(m))
                    {
                        result.Add(m.Name);
                    }
                }
            }
                
            return result;
        }

        /// <summary>
        /// Returns 1 for an empty list, otherwise one more than the highest parsed number. Names
        /// without a trailing -cache-N count as 0, so a list made only of such names also yields 1.
        /// </summary>
        private int CreateReplicaNewNumber(List<string> replicaNames)
        {
            if (replicaNames.Count == 0)
            {
                return 1;
            }

            var latestReplicaNum = GetLatestReplicaNumber(replicaNames);
            return latestReplicaNum + 1;
        }
        private int GetLatestReplicaNumber(List<string> replicaNames)
        {

            var maxReplicaNum = 0;
            foreach (var name in replicaNames)
            {
                var mc = replicaEx.Match(name);
                if (mc.Success)
                {
                    // Keeps the larger of the running maximum and this name's number.
                    maxReplicaNum  = maxReplicaNum< Convert.ToInt32(mc.Groups[REPLICATYPE].Value)? Convert.ToInt32(mc.Groups[REPLICATYPE].Value) : maxReplicaNum;
                }
            }
            return maxReplicaNum;

        }
        /// <summary>
        /// A null masterVmName means the image's own master name is used, and a null master name
        /// becomes empty, so the pattern then needs a leading hyphen. The name is escaped so it
        /// matches literally, and case is ignored. Example: vm1-2-3-base gives 2-3-base.
        /// </summary>
        private bool TryRemoveMasterVmName(ScenarioImage image,string masterVmName,out string result)
        {
   
                result = null;
                var currentMaster = masterVmName == null ? image.MasterMachineName : masterVmName;
                var masterEx = string.Format(@"^({0})-",Regex.Escape(currentMaster ?? string.Empty));
                var regex = new Regex(masterEx, RegexOptions.IgnoreCase);
                var m = regex.Match(image.Name);
                if (!m.Success)
                {
                    return false;
                }
                result = regex.Replace(image.Name, "");
                return true;
        }

        /// <summary>
        /// Both outs are 0 when the name does not begin with two hyphen-separated numbers.
        /// </summary>
        private bool TryParseNumber(string nameWithoutMasterVmName, out int templateNum,out int imageNum)
        {
            templateNum = 0;
            imageNum = 0;
            var m = imageEx.Match(nameWithoutMasterVmName);
            if (!m.Success)
            {
                return false;
            }

            templateNum = Convert.ToInt32(m.Groups[TEMPLATETYPE].Value);
            imageNum = Convert.ToInt32(m.Groups[IMAGETYPE].Value);
            return true;
        }

        /// <summary>
        /// Returns the part after master-template-image-, using the image's own master name, so
        /// vm1-2-3-base gives base. The string.Replace is case-sensitive and removes that text
        /// wherever it occurs, unlike the case-insensitive prefix match.
        /// </summary>
        internal bool TryParseBaseName(ScenarioImage image, out string baseName)
        {
            baseName = null;
            var nameWithoutMasterVm = default(string);
            if (TryRemoveMasterVmName(image, null, out nameWithoutMasterVm))
            {
                var templateNum = 0;
                var imageNum = 0;

                if (TryParseNumber(nameWithoutMasterVm, out templateNum, out imageNum))
                {
                    var firstName = string.Format("{0}-{1}-{2}-", image.MasterMachineName, templateNum, imageNum);
                    baseName = image.Name.Replace(firstName,"");
                    return true;
                }
            }
            return false;
        }

    }
}
