/*
 * Code-behind for a user control whose constructor only loads its markup; it holds no logic or
 * state of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenvoNor.Gui.FileTransferClient
{
	/// <summary>
	/// Interaction logic for SelectingDirectoryPath.xaml
	/// </summary>
	public partial class SelectingDirectoryPath : UserControl
	{
		/// <summary>Initializes a new instance of the SelectingDirectoryPath class.</summary>
		public SelectingDirectoryPath()
		{
			InitializeComponent();
		}
	}
}
