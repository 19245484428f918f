/*
 * Identifies a cached screenshot by identifier, width and height, with value equality so equal
 * keys hit the same dictionary entry. Its ToString output is also hashed to form the cache file
 * name.
 */
using System;

namespace ZenvoNor.Core.CacheManager {
    public class ScreenshotCacheKey {
        public Guid Identifier { get; private set; }
        public Int32 Width { get; private set; }
        public Int32 Height { get; private set; }

        public ScreenshotCacheKey(Guid identifier, Int32 width, Int32 height) {
            Identifier = identifier;
            Width = width;
            Height = height;
        }

        public override Boolean Equals(Object obj) {
            if (obj == null || GetType() != obj.GetType()) return false;

            ScreenshotCacheKey t = (ScreenshotCacheKey) obj;
            return (Identifier == t.Identifier) && (Width == t.Width) && (Height == t.Height);
        }
        public override Int32 GetHashCode() {
            // Combines the fields with a seed and a multiplier. Arithmetic is unchecked by
            // default, so overflow wraps around instead of throwing.
            Int32 hash = 0x11;
            hash = (hash * 0x25) + Identifier.GetHashCode();
            hash = (hash * 0x25) + Width;
            hash = (hash * 0x25) + Height;

            return hash;
        }
        /// <summary>
        /// Equal keys give the same string and therefore the same file name. For example, one
        /// identifier at 640 by 480 gives "&lt;identifier&gt;-640-480".
        /// </summary>
        public override String ToString() { return String.Format("{0}-{1}-{2}", Identifier, Width, Height); }
    }
}
