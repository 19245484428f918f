/*
 * Carries a hotkey's key and whether it went down, settable only within this assembly.
 */
using System;
using System.Windows.Input;
using ZenvoNor.Gui.Helper;

namespace ZenvoNor.Gui.Helper
{
	public class HotKeyEventArgs
		: EventArgs
	{
		public Key Key { get; internal set; }
		public bool IsDown { get; internal set; }

		internal HotKeyEventArgs(Key key, bool isDown)
		{
			Key = key;
			IsDown = isDown;
		}
	}
}
