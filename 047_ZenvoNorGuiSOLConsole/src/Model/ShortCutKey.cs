/*
 * A keyboard shortcut made of a key plus Alt, Shift and Ctrl flags, with value equality so equal
 * combinations match as dictionary or set keys.
 */
using System.Windows.Input;

namespace ZenvoNor.Gui.SOLConsole.Model
{
    public class ShortCutKey
    {
        public bool Alt;
        public bool Shift;
        public bool Ctrl;
        public Key Key;

        public ShortCutKey(bool alt, bool shift, bool ctrl, Key key)
        {
            Alt = alt;
            Shift = shift;
            Ctrl = ctrl;
            Key = key;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || this.GetType() != obj.GetType())
                return false;

            var rhs = obj as ShortCutKey;
            if ( Alt == rhs.Alt && Shift == rhs.Shift && Ctrl == rhs.Ctrl && Key == rhs.Key )
                return true;

            return false;
        }

        public override int GetHashCode()
        {
            // Each modifier XORs a distinct nonzero constant into the key value, so the same key
            // with and without Ctrl always hashes differently.
            return (int)Key ^ (Alt ? 1000 : 0) ^ (Shift ? 10000 : 0) ^ (Ctrl ? 100000 : 0);
        }
    }
}
