/*
 * Answers keyboard-state questions for WPF code and converts WPF Key values to Win32 virtual keys
 * and scan codes. The modifier checks read the WPF Keyboard.Modifiers flags. The lock check and
 * both conversions first call KeyInterop.VirtualKeyFromKey, then hand the code to Windows Forms or
 * to the native MapVirtualKey call. Every member is static and keeps no state apart from the
 * logger, so the members can be called in any order.
 */
using System.Windows.Input;
using ZenvoNor.Gui.Logger;
using ZenvoNor.Gui.Natives;

namespace ZenvoNor.Gui.Helper
{
    /// <summary>キーに関して便利なメソッドを提供します。</summary>
    public class KeyHelper
    {
        /// <summary>
        /// The logger is shared by all the static members, but only the two conversion methods use
        /// it: they trace each mapping and log a failed scan-code lookup as an error.
        /// </summary>
        static private ILogger logger = LogManager.Default.GetLogger(typeof(KeyHelper));

        /// <summary>CtrlキーとAltキーの両方が押下されているかどうかを判定します。</summary>
        /// <returns>両方が押下されている場合に true。一方が押下されていない、あるいは両方が押下されていない場合に false。</returns>
        static public bool IsCtrlAndAltPressed { get { return IsCtrlPressed && IsAltPressed; } }

        /// <summary>Shiftキーが押下されているかどうかを判定します。</summary>
        /// <returns>Shiftが押下されている場合に true、されていない場合に false。</returns>
        static public bool IsShiftPressed { get { return IsModifierPressed(ModifierKeys.Shift); } }

        /// <summary>Ctrlキーが押下されているかどうかを判定します。</summary>
        /// <returns>Ctrlが押下されている場合に true、されていない場合に false。</returns>
        static public bool IsCtrlPressed { get { return IsModifierPressed(ModifierKeys.Control); } }

        /// <summary>Altキーが押下されているかどうかを判定します。</summary>
        /// <returns>Altが押下されている場合に true、されていない場合に false。</returns>
        static public bool IsAltPressed { get { return IsModifierPressed(ModifierKeys.Alt); } }

        /// <summary>CapsLockキーが押下され、CapsLockが効いているかどうかを判定します。</summary>
        /// <returns>CapsLockが効いている場合に true、効いていない場合に false。</returns>
        static public bool IsCapsLocked { get { return IsKeyLocked(Key.Capital); } }

        /// <summary>指定したキーが押下されているかどうかを判定します。</summary>
        /// <param name="keys">修飾キー</param>
        /// <returns>指定したキーが押下されている場合に true、されていない場合に false。</returns>
        static public bool IsModifierPressed(ModifierKeys keys)
        {
            // Every flag in keys must be down, not just one of them. With Control and Shift held,
            // passing Control gives (Control|Shift)&Control == Control, which is true. Passing
            // Control|Alt gives Control != Control|Alt, which is false. Passing ModifierKeys.None
            // is always true.
            return (Keyboard.Modifiers & keys) == keys;
        }

        /// <summary>指定したキーが効いているかどうかを判定します。</summary>
        /// <param name="key">キー</param>
        /// <returns>指定したキーが効いている場合に true、効いていない場合に false。</returns>
        static public bool IsKeyLocked(Key key)
        {
            // The WPF Key is first turned into a Win32 virtual-key code. That code is cast to the
            // Windows Forms Keys enum, whose plain key values use the same codes, so
            // Control.IsKeyLocked can query the toggle state.
            System.Windows.Forms.Keys vKey = (System.Windows.Forms.Keys) KeyInterop.VirtualKeyFromKey(key);
            return System.Windows.Forms.Control.IsKeyLocked(vKey);
        }

        /// <summary>指定したキーが修飾キーを表しているかどうかを判定します。</summary>
        /// <param name="key">キー</param>
        /// <returns>指定したキーが修飾キーを表している場合に true。それ以外の場合に false。</returns>
        static public bool IsModifierKey(Key key)
        {
            // Both the left and right variants of Shift, Ctrl and Alt count, but the Windows keys
            // do not.
            return key == Key.LeftShift || key == Key.RightShift || key == Key.LeftCtrl || key == Key.RightCtrl || key == Key.LeftAlt || key == Key.RightAlt;
        }

        /// <summary>指定したキーがアルファベットを表しているかどうかを判定します。</summary>
        /// <param name="key">キー</param>
        /// <returns>指定したキーがアルファベットを表している場合に true。それ以外の場合に false。</returns>
        static public bool IsLetterKey(Key key)
        {
            // This relies on Key.A through Key.Z being consecutive in the WPF enum, so digit keys
            // and numpad keys fall outside the range.
            return Key.A <= key && key <= Key.Z;
        }

        /// <summary>マスクされた WPF キー値を解除します。</summary>
        /// <param name="e"></param>
        /// <returns><see cref="KeyEventArgs.SystemKey"/> がキー「システム」でない場合、または <see cref="KeyEventArgs.ImeProcessedKey"/> がキー「IMEProcessed」でない場合は <see cref="KeyEventArgs.Key"/>。それ以外の場合は <see cref="KeyEventArgs.SystemKey"/> または <see cref="KeyEventArgs.ImeProcessedKey"/>。</returns>
        static public Key UnmaskKey(KeyEventArgs e)
        {
            // WPF reports keys pressed together with Alt, and F10, as Key.System and keeps the
            // real key in SystemKey. In the same way, keys taken by an IME arrive as
            // Key.ImeProcessed.
            if (e.Key == Key.System)
            {
                return e.SystemKey;
            }
            if (e.Key == Key.ImeProcessed)
            {
                return e.ImeProcessedKey;
            }
            return e.Key;
        }

        /// <summary>WPF の <see cref="Key"/> 値から <see cref="VirtualKey"/> 値に変換します。</summary>
        /// <param name="wpfKey">WPF キー値。</param>
        /// <returns>仮想キー値。</returns>
        static public VirtualKey VirtualKeyFromKey(Key wpfKey)
        {
            int vkey = KeyInterop.VirtualKeyFromKey(wpfKey);
            VirtualKey key = (VirtualKey)vkey;

            // {2:X2} writes the numeric code as at least two hex digits, so 65 is logged as 41.
            logger.Trace("WPF Key: {0} => VirtualKey: {1} ({2:X2})", wpfKey, key, vkey);
            return key;
        }

        /// <summary>WPF の <see cref="Key"/> 値からスキャンコード値（Make Code）に変換します。</summary>
        /// <param name="wpfKey"></param>
        /// <returns>スキャンコード値（Make Code）。</returns>
        static public int ScanCodeFromKey(Key wpfKey)
        {
            int vkey = KeyInterop.VirtualKeyFromKey(wpfKey);
            int scanCode = User32.MapVirtualKey(vkey, User32.MAPVK_VK_TO_VSC);

            // MapVirtualKey returns 0 when the virtual key has no scan-code mapping. The method
            // therefore treats 0 as a failure, logs it and raises it as a Win32Exception.
            if (scanCode == 0)
            {
                string message = string.Format("Failed to convert virtual key to scan code: WPFKey={0}, VirtualKey={1:D}({1:F}).", wpfKey, (VirtualKey)vkey);
                logger.Error(message);
                throw new System.ComponentModel.Win32Exception(message);
            }

            logger.Trace("WPF Key: {0} => VirtualKey: {1:X2}, ScanCode: {2:X2}", wpfKey, vkey, scanCode);
            return scanCode;
        }
    }
}
