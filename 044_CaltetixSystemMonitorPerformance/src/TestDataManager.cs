/*
 * Supplies synthetic performance values for a test mode. TestDataCollectionFactory loads a
 * TestDataCollection from a given file, Get picks the first TestData matching a counter ID and
 * server name, and TestDataMaker turns that entry into a value sequence. RepeatData cycles through
 * Value. RepeatDataWithRandom treats Value[0] as a spread, cycles through the remaining values and
 * adds noise. Init restarts a sequence at its first value.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// テストデータのデータファイル内容を扱うFactoryとクラス
	/// </summary>
	public class TestDataCollectionFactory
	{
		private Type[] ExtraType;
		private Type Type;
		private string FileName;

		public TestDataCollectionFactory(string filename)
		{
			this.ExtraType = new Type[] {typeof(TestData)};
			this.Type = typeof(TestDataCollection) ;
			this.FileName = filename ;
		}

		public void Save(TestDataCollection data)
		{
			SettingFile sfl = new SettingFile(this.FileName, this.Type, this.ExtraType);
			sfl.Save(data) ;
		}
		public TestDataCollection Load()
		{
			SettingFile sfl = new SettingFile(this.FileName, this.Type, this.ExtraType);
			TestDataCollection data = (TestDataCollection)sfl.Load();
			return data;
		}
	}

	[Serializable]
	public class TestDataCollection
	{
		public TestData[] TestDatas;

		public TestData Get(Int32 id,String serverName)
		{
			foreach (TestData w in this.TestDatas)
			{
				// ID 0 and server "*" act as wildcards, and server names compare
				// case-insensitively. The first match in array order wins, so a wildcard entry
				// placed early hides the more specific entries after it.
				if (w.ID == 0 || id == w.ID)
				{
					if (w.ServerName=="*" || String.Compare(serverName,w.ServerName,true)==0)
					{
						return w;
					}
				}
			}
			return null;
		}
	}
	[Serializable]
	public class TestData
	{
		/// <summary>
		/// Counter ID。<br />
		/// ０ の場合、すべてのカウンタが対象となる。
		/// </summary>
		public Int32 ID;
		/// <summary>
		/// サーバ名。"*" の場合は、あらゆる名前と成す。
		/// </summary>
		public String ServerName;
		/// <summary>
		/// 生成方法。
		/// </summary>
		public MakeDataType Type;
		/// <summary>
		/// データ。<br />
		///	Type ＝ RepeatData    の場合 ： 生成する数値。<br />
		///	Type ＝ RepeatDataWithRandom    の場合 ： 生成する random 値の幅、生成する数値。<br />
		/// </summary>
		public Single[] Value;
	}
	public class TestDataMaker
	{
		/// <summary>
		/// 生成元のテストデータ。
		/// </summary>
		public TestData Data;
		public Int32 Index;
		public Int32 BeginIndex;
		public Int32 EndIndex;
		public Single Base;
		public Single Range;
		public Random Random;

		/// <summary>
		/// Checks lengths up front: RepeatData needs at least one value and RepeatDataWithRandom at
		/// least two. Other types set nothing, and Next then returns 0.
		/// </summary>
		public TestDataMaker(TestData data)
		{
			this.Data = data;
			switch (this.Data.Type)
			{
			case MakeDataType.RepeatData:
				if (this.Data.Value.Length < 1)
				{
					throw new Exception();
				}
				this.Index = 0;
				this.BeginIndex = 0;
				this.EndIndex = this.Data.Value.Length - 1;
				break;
			case MakeDataType.RepeatDataWithRandom:
				if (this.Data.Value.Length < 2)
				{
					throw new Exception();
				}
				this.Index = 1;
				this.BeginIndex = 1;
				this.EndIndex = this.Data.Value.Length - 1;
				this.Range = this.Data.Value[0];
				this.Random = new Random();
				break;
			default:
				break;
			}
		}

		public void Init()
		{
			this.Index=this.BeginIndex;						
		}

		public Single Next()
		{
			switch (this.Data.Type)
			{
				case MakeDataType.RepeatData:
					// The post-increment reads the current value, then the index wraps back once
					// it passes EndIndex. With Value {5,7}, successive calls return 5, 7, 5, 7.
					this.Base = this.Data.Value[this.Index++];	
					if (this.Index > this.EndIndex)
					{
						this.Index = this.BeginIndex ;		
					}
					return this.Base ;
				case MakeDataType.RepeatDataWithRandom:
					this.Base = this.Data.Value[this.Index++];	
					if (this.Index > this.EndIndex)
					{
						this.Index = this.BeginIndex ;			
					}
                    Single d = (Single)Random.NextDouble();         // random
                    // Adds uniform noise centred on Base. With Range 10 and Base 50, d in [0,1)
                    // gives a result in [45,55). Any result below zero is clamped to 0.
                    Single result = (Single)(this.Base + this.Range * d - this.Range / 2);
					if (result < 0)
					{
						result = 0;
					}
					return result;
				default:
					return 0;
			}
		}
	}
}
