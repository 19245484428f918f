/*
 * Lists every combination of num elements from input, in index order, and hands each one to
 * OnFound. A handler that returns true stops the search. num is capped at the length of input.
 * OnFound is invoked directly, so it needs a subscriber. The same output array is reused for every
 * result, so a handler must copy it to keep one.
 */
namespace ZenvoNor.OptimalPlacement.TaltanorDev
{
	/// <summary>
	/// コンビネーションクラス
	/// </summary>
	public class Combination<T>
	{
		/// <summary>
		/// 通知ハンドラ
		/// </summary>
		/// <param name="output">見つかった組み合わせ</param>
		/// <returns>true=探索中止、false=探索継続</returns>
		public delegate bool NotifyHandler( T[] output );
		public event NotifyHandler OnFound;

		T[] output;
		T[] input;

		public Combination( T[] input, int num )
		{
			this.input = input;
			if( input.Length < num )
			{
				num = input.Length;
			}
			output = new T[num];
		}

		public void Search()
		{
			Search( 0, 0 );
		}

		private bool Search(int rightMost, int depth)
		{
			// Example: 4 inputs and num 2 yield (0,1), (0,2), (0,3), (1,2), (1,3), (2,3).
			int rem = output.Length - depth;
			if ( rem == 0 )
			{
				return OnFound( output );
			}
			bool ret = false;
			for ( int i = rightMost; i + rem <= input.Length; i++ )
			{
				output[depth] = input[i];
				ret = Search( i + 1, depth + 1 );
				if ( ret )
				{
					break;
				}
			}
			return ret;
		}
	}
}
