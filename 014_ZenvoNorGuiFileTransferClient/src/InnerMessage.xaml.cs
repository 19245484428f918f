/*
 * Code-behind for a user control whose constructor only loads its markup; it holds no logic or
 * state of its own.
 */
using System.Windows.Controls;
using ZenvoNor.Gui.Logger;

namespace ZenvoNor.Gui.FileTransferClient
{
	using System.Windows.Threading;

	/// <summary>
	/// Interaction logic for InnerMessage.xaml
	/// </summary>
	public partial class InnerMessage : UserControl
	{
		/// <summary>Initializes a new instance of the InnerMessage class.</summary>
		public InnerMessage()
		{
			InitializeComponent();
		}
	}
}
