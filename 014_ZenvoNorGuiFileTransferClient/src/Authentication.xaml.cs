/*
 * Password-entry control. It watches its password box, switches the box to the PasswordStyle
 * resource while it is empty, and passes each non-null SecurePassword to OnPasswordChanged
 * listeners.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Security;

namespace ZenvoNor.Gui.FileTransferClient
{
	/// <summary>
	/// Interaction logic for Authentication.xaml
	/// </summary>
	public partial class Authentication : UserControl
	{
		/// <summary>パスワード変更通知.</summary>
		public event Action<SecureString> OnPasswordChanged = s => { };

		/// <summary>Initializes a new instance of the Authentication class.</summary>
		public Authentication()
		{
			InitializeComponent();
			// The event starts with an empty handler, so raising it never needs a null check; the
			// style is applied once here so an empty box shows PasswordStyle before any typing.
			Password.PasswordChanged += RaisePasswordChanged;
			this.ChangePasswordBoxStyle();
		}

		/// <summary>画面をリセットします.</summary>
		public void Reset()
		{
			// Clearing a non-empty box raises PasswordChanged, which restores the empty style and
			// sends listeners an empty password.
			Password.Clear();
			Account.Focus();
		}

		/// <summary>Select all text.</summary>
		private void SelectAll(object o, RoutedEventArgs e)
		{
			// Acts on whichever TextBox or PasswordBox raised the event; other sources are
			// ignored.
			var textBoxSource = e.Source as TextBox;
			if (textBoxSource != null)
			{
				textBoxSource.SelectAll();
				return;
			}

			var passwordBoxSource = e.Source as PasswordBox;
			if (passwordBoxSource != null)
			{
				passwordBoxSource.SelectAll();
			}
		}

		/// <summary>パスワード変更を検知したら通知します.</summary>
		private void RaisePasswordChanged(object o, RoutedEventArgs e)
		{
			if (Password.SecurePassword == null)
			{
				return;
			}

			ChangePasswordBoxStyle();
			OnPasswordChanged(Password.SecurePassword);
		}

		/// <summary>パスワードの未入力、入力時でスタイルを切り替えます.</summary>
		private void ChangePasswordBoxStyle()
		{
			if (Password.SecurePassword.Length == 0)
			{
				Password.Style = this.Resources["PasswordStyle"] as Style;
				return;
			}

			Password.Style = null;
		}
	}
}
