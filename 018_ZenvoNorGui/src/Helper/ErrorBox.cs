/*
 * Shows a modal Windows Forms error dialog with an OK button.
 */
using System.Windows;
using System.Windows.Forms;

namespace ZenvoNor.Gui.Helper
{
	public class ErrorBox
	{
		/// <summary>
		/// 指定したテキストでエラー・ダイアログを表示します。
		/// </summary>
		/// <param name="format">テキスト形式</param>
		/// <param name="args">テキストに使用するオブジェクトの書式設定</param>
		public static void Show(string format, params object[] args)
		{
			// Formatting is skipped when no args are given, so text containing braces is shown as
			// is.
			string text = args == null || args.Length == 0 ? format : string.Format(format, args);
			System.Windows.Forms.MessageBox.Show(
				text,
				"Error",
				MessageBoxButtons.OK,
				MessageBoxIcon.Error);
		}
	}
}
