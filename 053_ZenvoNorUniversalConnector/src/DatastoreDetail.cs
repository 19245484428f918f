/*
 * Carries one datastore's details across a WCF data contract: the partition, its setting, the
 * number of VMs using it, a tag, a template count and a location. Each public property is marked
 * DataMember and reads or writes its own private field with no checks or conversions, so the
 * serializer sees exactly what callers set. Fields left unset keep their defaults: null for the
 * objects and strings, zero for the counts.
 */
using System.Runtime.Serialization;

using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using CMDao = ZenvoNor.ConfigurationManagement.Dao;
using Model = ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// データストア情報応答クラス
    /// </summary>
    [DataContract]
    public class DatastoreDetail
    {
        /// <summary>
        /// datastore本体。主にNodeIdとして使用する
        /// </summary>
        private Model.DiskPartition datastore;

        /// <summary>
        /// dasatore情報本体
        /// </summary>
        private Model.DatastoreSetting datastoreSetting;

        /// <summary>
        /// データストアを参照しているVMの数。
        /// </summary>
        private int vmCount;

		/// <summary>
		/// データストアのタグ
		/// </summary>
		private string tag;

		/// <summary>
		/// テンプレート数
		/// </summary>
		int m_NumTemplateCount;

		/// <summary>
		/// 場所
		/// </summary>
		string m_Location;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public DatastoreDetail()
        {
        }

        /// <summary>
        /// データストア(DiskPartition)の取得
        /// </summary>
        [DataMember]
        public Model.DiskPartition Datastore
        {
            get { return datastore; }
            set { datastore = value; }
        }

        /// <summary>
        /// データストア設定(DatastoreSetting)の取得
        /// </summary>
        [DataMember]
        public Model.DatastoreSetting DatastoreSetting
        {
            get { return datastoreSetting; }
            set { datastoreSetting = value; }
        }

        /// <summary>
        /// データストアを参照しているVMの数の取得/設定
        /// </summary>
        [DataMember]
        public int VMCount
        {
            // Any int is stored, negative values included, and nothing ties this count to the
            // partition itself.
            get { return vmCount; }
            set { vmCount = value; }
        }

        /// <summary>
        /// データストアのタグの取得/設定
        /// </summary>
        [DataMember]
        public string Tag
        {
            get { return tag; }
            set { tag = value; }
        }

		/// <summary>
		/// テンプレート数
		/// </summary>
		[DataMember]
		public int NumTemplateCount
		{
			// Set independently of VMCount; no check links the two counts.
			get { return m_NumTemplateCount; }
			set { m_NumTemplateCount = value; }
		}

		/// <summary>
		/// データストアの場所プロパティ
		/// </summary>
		[DataMember]
		public string Location
		{
			get { return m_Location; }
			set { m_Location = value; }
		}
    }
}
