/*
 * Code-behind for a user control whose constructor only loads its markup; it holds no logic or
 * state.
 */
using System.Windows.Controls;

namespace ZenvoNor.Gui.FileTransferClient
{
	/// <summary>
	/// Interaction logic for SelectingFilePath.xaml
	/// </summary>
	public partial class SelectingFilePath : UserControl
	{
		/// <summary>Initializes a new instance of the SelectingFilePath class.</summary>
		public SelectingFilePath()
		{
			InitializeComponent();
		}
	}
}
