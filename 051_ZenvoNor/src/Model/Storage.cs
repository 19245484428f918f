using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	#region Storage

	/// <summary>
	/// A plain data holder. NumTotalTemplates is stored, not computed, and nothing keeps it equal
	/// to the sum of the four clone counts (for example 2 + 1 + 0 + 3 = 6).
	/// </summary>
	[DataContract]
	public class Storage
	{
		#region Property

		/// <summary>
		/// 格納先名称
		/// </summary>
		[DataMember]
		public string Name
		{
			get;
			set;
		}
		/// <summary>
		/// 格納先ディスクタイプ
		/// </summary>
		[DataMember]
		public DiskType DiskType
		{
			get;
			set;
		}
		/// <summary>
		/// 格納先内VMの台数
		/// </summary>
		[DataMember]
		public int VMCount
		{
			get;
			set;
		}
		/// <summary>
		/// 格納先内の動作中VMの台数
		/// </summary>
		[DataMember]
		public int RunningVMCount
		{
			get;
			set;
		}

		/// <summary>
		/// フルクローンの台数
		/// </summary>
		[DataMember]
		public int NumFullCloneTemplates
		{
			get;
			set;
		}

		/// <summary>
		/// HWプロファイルクローンの台数
		/// </summary>
		[DataMember]
		public int NumHWProfileCloneTemplates
		{
			get;
			set;
		}

		/// <summary>
		/// 差分クローンの台数
		/// </summary>
		[DataMember]
		public int NumDiffCloneTemplates
		{
			get;
			set;
		}

		/// <summary>
		/// ディスクのみクローンの台数
		/// </summary>
		[DataMember]
		public int NumDiskCloneTemplates
		{
			get;
			set;
		}

		/// <summary>
		/// すべてのテンプレートの台数
		/// </summary>
		[DataMember]
		public int NumTotalTemplates
		{
			get;
			set;
		}
		/// <summary>
		/// 格納先の容量
		/// </summary>
		[DataMember]
		public int Size
		{
			get;
			set;
		}
		/// <summary>
		/// 格納先の使用量
		/// </summary>
		[DataMember]
		public float Usage
		{
			get;
			set;
		}
		/// <summary>
		/// 格納先のパス
		/// </summary>
		[DataMember]
		public string Location
		{
			get;
			set;
		}

		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Storage()
		{
			// NaN marks usage as not set, apart from a real 0. Test it with float.IsNaN, since NaN
			// == NaN is false. Deserialization skips this constructor.
			Usage = float.NaN;
		}
	}

	#endregion
}
