/*
 * Converts a bool to an integer flag: true gives 1 and false gives 0, with no other results.
 */
namespace Caltetix.SystemMonitor.Performance
{
	public class RmBool
	{
		#region ConvertToInt
		/// <summary>
		/// bool値を数値に変換します
		/// </summary>
		/// <param name="boolean">bool値</param>
		/// <returns>数値</returns>
        public static int ConvertToInt(bool boolean)
		{
			if(boolean)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}
		#endregion

	}
}
