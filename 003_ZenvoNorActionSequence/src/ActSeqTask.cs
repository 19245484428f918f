/*
 * Holds one serializable step of an action-sequence flow: its number, the provider and method to
 * call, argument tables, next-step numbers, and rollback and exception settings. The constructor
 * creates empty Parameter and BackupParameter tables, and both copy methods push KeyName, InOut
 * and SetName from each backup Argument onto the Parameter Argument under the same integer key.
 */
using System.Collections;
using System.Collections.Generic;

namespace ZenvoNor.ActionSequence
{
	/// <summary>
	/// ActSeqTask クラス。
	/// フロー情報の構成情報を格納する。
	/// </summary>
	[System.Serializable]
	public class ActSeqTask
	{
		public int Number;				//フロー番号
		public string Category;		//カテゴリ
		
		public string ProviderName;//プロバイダ名称

		public string Method;				//プロバイダのメソッド
		public string FunctionName;//実行したい機能名称

		//メソッドのパラメータ
		public Hashtable Parameter;

		//メソッドのパラメータ
		public Hashtable BackupParameter;

		public string Action = "OFF";

		public int Next1;
		public int Next2 = -1;

		public string RollBack = "NULL";

		public Hashtable RollBackParam;

		public int Exception;
		public bool IsExceptionTask;
		public string Group;          //グループ名称

        /// <summary>
        /// ステージ
        /// 
        /// スナップショット復元のイテレーションチェンジタスクにおいて、
        /// スナップショット復元対象のステージを格納する。
        /// </summary>
        public int Stage;


		public ActSeqTask()
		{
			Parameter = new Hashtable();
			BackupParameter = new Hashtable();
		}

		public void SetParam()
		{
			// Keys are read as ints 0 to Count-1, so both tables need an Argument under each of
			// those keys; a missing Parameter key yields null and the assignment throws.
			for(int i=0; i<this.BackupParameter.Count;i++)
			{
				Argument argument1 = (Argument) this.BackupParameter[i];
				Argument argument2 = (Argument) this.Parameter[i];
				argument2.KeyName = argument1.KeyName;
				argument2.InOut = argument1.InOut;
				argument2.SetName = argument1.SetName;
			}
		}

		public void SetData(Dictionary< string, object > Param)
		{
			for(int i=0; i<this.BackupParameter.Count;i++)
			{
				Argument argument1 = (Argument) this.BackupParameter[i];
				Argument argument2 = (Argument) this.Parameter[i];
				argument2.KeyName = argument1.KeyName;
				argument2.InOut = argument1.InOut;
				argument2.SetName = argument1.SetName;
			}
		}
	}
}
