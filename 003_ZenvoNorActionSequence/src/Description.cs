namespace ZenvoNor.ActionSequence
{
	/// <summary>
	/// Description
	/// 
	/// 各アクションシーケンスに実装する「PvmApplicationPartAttribute::PvmDescription」
	/// には本クラスをシリアライズした文字列として保持される。
	/// </summary>
	public class Description
	{
		/// <summary>
		/// An Argument's Usage string is expected to name one of these members; the numbers let a
		/// stored value map back to a member.
		/// </summary>
		public enum Usage : int
        {
			/// <summary>
			/// 設定なし
			/// </summary>
			None = 0,
			/// <summary>
			/// 「Target」操作対象
			/// </summary>
			Target = 1,
			/// <summary>
			/// 「TargetSupplement」補助対象
			/// </summary>
			TargetSupplement = 2,
			/// <summary>
			/// 「Option」拡張属性
			/// </summary>
			Option = 3
        }

		/// <summary>
		/// Names the kind of node a parameter may take. Group covers both physical and virtual
		/// groups, while PhysicalGroup and VMGroup narrow it to one kind.
		/// </summary>
		public enum Constraint : int
        {
			/// <summary>
			/// 設定なし
			/// </summary>
			None = 0,
			/// <summary>
			/// 「VM」仮想ノード
			/// </summary>
			VM = 1,
			/// <summary>
			/// 「Physical」物理ノード
			/// </summary>
			Physical = 2,
			/// <summary>
			/// 「VMS」仮想ノードグループ
			/// </summary>
			VMS = 3,
			/// <summary>
			/// 「Machine」ノード
			/// </summary>
			Machine = 4,
			/// <summary>
			/// 「VMSGroup」仮想ノードグループ
			/// </summary>
			VMSGroup = 5,
			/// <summary>
			/// 「PhysicalGroup」物理ノードグループ
			/// </summary>
			PhysicalGroup = 6,
			/// <summary>
			/// 「VMGroup」仮想ノードグループ
			/// </summary>
			VMGroup = 7,
			/// <summary>
			/// 「Group」物理ノードグループ、仮想ノードグループ
			/// </summary>
			Group = 8,
		};
        

		/// <summary>
		/// The parameter arrays are meant to line up by index, so entry i of each array describes
		/// the same parameter; nothing here checks that their lengths match.
		/// </summary>
		private string actionSequenceDescription;	// アクションシーケンスの説明
		private string cultureName;					// カルチャ名
		private string[] parameterNameList;			// パラメータ名一覧
		private string[] parameterDescriptionList;	// パラメータ説明一覧
		private string[] parameterUsageList;		// パラメータ使用用途一覧
		private string[] parameterConstraintList;	// パラメータ制約一覧

		/// <summary>
		/// アクションシーケンスの説明
		/// </summary>
		public string ActionSequenceDescription
		{
			get
			{
				return this.actionSequenceDescription;
			}
		}

		/// <summary>
		/// カルチャ名
		/// </summary>
		public string CultureName
		{
			get
			{
				return this.cultureName;
			}
		}

		/// <summary>
		/// パラメータ名一覧
		/// </summary>
		public string[] ParameterNameList
		{
			get
			{
				return this.parameterNameList;
			}
		}

		/// <summary>
		/// パラメータ説明一覧
		/// </summary>
		public string[] ParameterDescriptionList
		{
			get
			{
				return this.parameterDescriptionList;
			}
		}

		/// <summary>
		/// パラメータ使用用途一覧
		/// </summary>
		public string[] ParameterUsageList
		{
			get
			{
				return this.parameterUsageList;
			}
		}

		/// <summary>
		/// パラメータ制約一覧
		/// </summary>
		public string[] ParameterConstraintList
		{
			get
			{
				return this.parameterConstraintList;
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="cultureName"></param>
		/// <param name="description"></param>
		/// <param name="parameterNames"></param>
		/// <param name="parameterDescriptions"></param>
		/// <param name="parameterUsages"></param>
		/// <param name="parameterConstraints"></param>
		public Description(string cultureName, string description, string[] parameterNames, string[] parameterDescriptions, string[] parameterUsages, string[] parameterConstraints)
		{
			// 初期化
			this.Initialize(cultureName, description, parameterNames, parameterDescriptions, parameterUsages, parameterConstraints);
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="cultureName"></param>
		/// <param name="description"></param>
		/// <param name="parameterNames"></param>
		/// <param name="parameterDescriptions"></param>
		/// <param name="parameterUsages"></param>
		public Description(string cultureName, string description, string[] parameterNames, string[] parameterDescriptions, string[] parameterUsages)
		{
			// 初期化
			this.Initialize(cultureName, description, parameterNames, parameterDescriptions, parameterUsages, null);
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="cultureName"></param>
		/// <param name="description"></param>
		/// <param name="parameterNames"></param>
		/// <param name="parameterDescriptions"></param>
		public Description(string cultureName, string description, string[] parameterNames, string[] parameterDescriptions)
		{
			// 初期化
			this.Initialize(cultureName, description, parameterNames, parameterDescriptions, null, null);

		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="cultureName"></param>
		/// <param name="description"></param>
		/// <param name="parameterNames"></param>
		public Description(string cultureName, string description, string[] parameterNames)
		{
			// 初期化
			this.Initialize(cultureName, description, parameterNames, null, null, null);

		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="cultureName"></param>
		/// <param name="description"></param>
		/// <param name="parameterNames"></param>
		/// <param name="parameterDescriptions"></param>
		/// <param name="parameterUsages"></param>
		/// <param name="parameterConstraints"></param>
		private void Initialize(string cultureName, string description, string[] parameterNames, string[] parameterDescriptions, string[] parameterUsages, string[] parameterConstraints)
		{
			// The arrays are stored as given, not copied, so a caller who changes an array
			// afterwards also changes this description.
			this.cultureName = cultureName;
			this.actionSequenceDescription = description;
			this.parameterNameList = parameterNames;
			this.parameterDescriptionList = parameterDescriptions;
			this.parameterUsageList = parameterUsages;
			this.parameterConstraintList = parameterConstraints;

		}
	}
}
