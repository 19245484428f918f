using System;

using System.Collections;

using ZenvoNor;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.ActionSequence
{
	/// <summary>
	/// ActSeqTaskArray ジョブクラスで実行するフロー情報を格納（ジョブマネージャへの送信に用いる）
	/// ActSeqTaskなどは同じ名前空間にあるという前提でクラス名のみで参照
	/// </summary>
	/// 
	[Serializable()]
	public class ActSeqTaskArray
	{
		//ReplaceItemTableの中身を保管する列
		public Hashtable ParamList;
		//ActSeqTaskの中身を保管する列
		public ArrayList TaskArrayList;
		//レジストリ読み出しの取得結果を一時格納するリスト
		public Hashtable RetParamList;

        /// コンストラクタ。列の初期化  
		public ActSeqTaskArray()
		{
			// All three tables are created here so Copy can add to a fresh target without null
			// checks.
			ParamList = new Hashtable();
			TaskArrayList = new ArrayList();
			RetParamList = new Hashtable();
		}

        ///  
        /// ActSeqTaskの中身をコピーする
        ///   
		/// <param name="From">コピー元</param>
		/// <param name="To">コピー先</param>
		public void Copy(ActSeqTaskArray From, ActSeqTaskArray To)
		{
            //ReplaceItemTableの中身のコピー
			foreach (DictionaryEntry entry in From.ParamList)
			{
				// Hashtable.Add throws on a key already present, so the target should start empty;
				// copying into a filled array with an overlapping key fails partway.
				To.ParamList.Add(entry.Key, entry.Value);
			}

            //ActSeqTaskの中身のコピー
			for (int i = 0; i < From.TaskArrayList.Count; ++i)
			{
				// Each task is rebuilt field by field, but the Hashtables and Argument objects are
				// shared by reference, so editing a copied task's parameters also changes the
				// source.
				ActSeqTask task = new ActSeqTask();
				ActSeqTask srcTask = (ActSeqTask)From.TaskArrayList[i];
				task.Action = srcTask.Action;
				task.BackupParameter = srcTask.BackupParameter;
				task.Category = srcTask.Category;
				task.Exception = srcTask.Exception;
				task.FunctionName = srcTask.FunctionName;
				task.Group = srcTask.Group;
				task.IsExceptionTask = srcTask.IsExceptionTask;
				task.Method = srcTask.Method;
				task.Next1 = srcTask.Next1;
				task.Next2 = srcTask.Next2;
				task.Number = srcTask.Number;
				task.Parameter = srcTask.Parameter;
				task.ProviderName = srcTask.ProviderName;
				task.RollBack = srcTask.RollBack;
				task.RollBackParam = srcTask.RollBackParam;
				task.Stage = srcTask.Stage;
				To.TaskArrayList.Add(task);
			}

            //レジストリ読み出しの取得結果を一時格納するリストのコピー
			foreach (DictionaryEntry entry in From.RetParamList)
			{
				// Values here are shared by reference, as with ParamList.
				To.RetParamList.Add(entry.Key, entry.Value);
			}
			
		}

	}
}
