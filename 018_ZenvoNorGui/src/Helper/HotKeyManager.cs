/*
 * Keeps a list of hotkeys and matches each key event against it. Process unmasks the key, ignores
 * bare modifier keys and finds the first hotkey defined for that key. It then raises that hotkey's
 * pressed or released handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Gui.Helper;
using System.Windows.Input;
using ZenvoNor.Gui.Logger;

namespace ZenvoNor.Gui.Helper
{
	public class HotKeyManager
	{
		private static readonly ILogger logger = LogManager.Default.GetLogger(typeof(HotKeyManager));

		private List<HotKey> HotKeys { get; set; }

		public HotKeyManager()
		{
			HotKeys = new List<HotKey>();
		}

		public HotKey DefineHotKey(Key key, EventHandler<HotKeyEventArgs> pressed, EventHandler<HotKeyEventArgs> released)
		{
			var hotkey = new HotKey(key);
			hotkey.Pressed += pressed;
			hotkey.Released += released;
			HotKeys.Add(hotkey);
			return hotkey;
		}

		/// <summary>
		/// Returns true only when a hotkey's pressed or released handler ran.
		/// </summary>
		public bool Process(KeyEventArgs e)
		{
			var key = KeyHelper.UnmaskKey(e);
			// 修飾キーだけが押されているときは、ホットキー処理を行わないので
			if (KeyHelper.IsModifierKey(key))
			{
				return false;
			}

			// Only the first hotkey with this key is used, so a later definition of the same key
			// is never reached here.
			var hotkey = HotKeys.FirstOrDefault(h => h.Key == key);
			if (hotkey == null)
			{
				return false;
			}

			if (hotkey.IsPressed(e))
			{
				logger.Trace("HotKey pressed: Key: {0}, Alt={1}, Ctrl={2}, Shift={3}", hotkey, KeyHelper.IsAltPressed, KeyHelper.IsCtrlPressed, KeyHelper.IsShiftPressed);
				hotkey.OnPressed();
				return true;
			}
			else if (hotkey.IsReleased(e))
			{
				logger.Trace("HotKey released: Key: {0}, Alt={1}, Ctrl={2}, Shift={3}", hotkey, KeyHelper.IsAltPressed, KeyHelper.IsCtrlPressed, KeyHelper.IsShiftPressed);
				hotkey.OnReleased();
				return true;
			}

			return false;
		}
	}
}
