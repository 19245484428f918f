using System;
using System.Windows.Input;

namespace ZenvoNor.Gui.Helper
{
	/// <summary>
	/// A key defined on the <see cref="HotKeyManager"/>, with the handlers raised when it goes down and up.
	/// </summary>
	public class HotKey
	{
		public Key Key { get; private set; }

		public event EventHandler<HotKeyEventArgs> Pressed;
		public event EventHandler<HotKeyEventArgs> Released;

		public HotKey(Key key)
		{
			Key = key;
		}

		public bool IsPressed(KeyEventArgs e)
		{
			return e.IsDown;
		}

		public bool IsReleased(KeyEventArgs e)
		{
			return e.IsUp;
		}

		public void OnPressed()
		{
			var handler = Pressed;
			if (handler != null)
				handler(this, new HotKeyEventArgs(Key, true));
		}

		public void OnReleased()
		{
			var handler = Released;
			if (handler != null)
				handler(this, new HotKeyEventArgs(Key, false));
		}

		public override string ToString()
		{
			return Key.ToString();
		}
	}
}
