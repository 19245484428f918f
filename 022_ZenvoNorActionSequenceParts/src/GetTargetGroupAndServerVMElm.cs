/*
 * Holds one allocation result: the server definition, the VMS machine with its manager, the
 * storage partition, a DPM flag, a scenario template and an image list. Setting VMS also fills
 * VmsManager through a lookup, so the order of assignments decides which manager stays. All
 * reference setters except Template and ImageList ignore null, so once set, those values cannot be
 * cleared through the properties.
 */
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 台数割り当て結果情報クラス
    /// </summary>
    class GetTargetGroupAndServerVMElm
    {
        /// <summary>
        /// サーバ定義情報プロパティ
        /// </summary>
        private ServerDefinition serverDefinition;
        public ServerDefinition ServerDefinition
        {
            get { return this.serverDefinition; }
            set
            {
                // A null assignment is dropped and the previous definition is kept.
                if (value != null)
                {
                    this.serverDefinition = value;
                }
            }
        }

        /// <summary>
        /// VMSプロパティ
        /// </summary>
        private Machine vms;
        public Machine VMS
        {
            get { return this.vms; }
            set
            {
                if (value != null)
                {
                    // The manager found for this machine replaces any VmsManager set earlier, so
                    // VmsManager must be assigned after VMS to override it. The lookup result goes
                    // straight into the field, bypassing the null guard of VmsManager.
                    this.vms = value;
                    // VMSに対応するVmsManagerを取得
                    this.vmsManager = DataAccess.Manager.Find(this.vms);
                }
            }
        }

        /// <summary>
        /// VmsManagerプロパティ
        /// </summary>
        private Manager vmsManager;
        public Manager VmsManager
        {
            get
            {
                return this.vmsManager;
            }
            set
            {
                // Null is ignored here, but a later VMS assignment still overwrites this value.
                if (value != null)
                {
                    this.vmsManager = value;
                }
            }

        }
 

        /// <summary>
        /// 外部記憶装置プロパティ
        /// </summary>
        private DiskPartition vmfs;
        public DiskPartition VMFS
        {
            get { return this.vmfs; }
            set
            {
                if (value != null)
                {
                    this.vmfs = value;
                }
            }
        }

        /// <summary>
        /// DPMフラグプロパティ
        /// </summary>
        private bool scenarioOfDPM;
        public bool ScenarioOfDPM
        {
            get { return this.scenarioOfDPM; }
            set { this.scenarioOfDPM = value; }
        }

        /// <summary>
        /// シナリオテンプレートプロパティ
        /// </summary>
        private ScenarioCollection template;
        public ScenarioCollection Template
        {
            get { return this.template; }
            // Unlike the guarded properties, Template and ImageList accept null.
            set { this.template = value; }
        }

        /// <summary>
        /// イメージのリスト
        /// </summary>
        private List<ScenarioImage> imageList;
        public List<ScenarioImage> ImageList
        {
            get { return this.imageList; }
            set { this.imageList = value; }
        }
 
    }
}
