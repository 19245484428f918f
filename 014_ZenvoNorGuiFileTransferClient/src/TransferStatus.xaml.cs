/*
 * Code-behind for a user control whose constructor only loads its markup; it holds no logic or
 * state.
 */
using System.Windows.Controls;
using ZenvoNor.Gui.Logger;

namespace ZenvoNor.Gui.FileTransferClient
{
	/// <summary>
	/// Interaction logic for TransferStatus.xaml
	/// </summary>
	public partial class TransferStatus : UserControl
	{
		/// <summary>Initializes a new instance of the TransferStatus class.</summary>
		public TransferStatus()
		{
			InitializeComponent();
		}
	}
}
