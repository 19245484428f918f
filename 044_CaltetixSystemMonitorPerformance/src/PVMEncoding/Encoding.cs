/*
 * Turns a string into a reversible Base64 form and back. Encode converts the text to bytes with
 * the default text encoding and zero-pads them to whole 4-byte blocks. It then writes a 4-byte
 * header that holds the byte length and two clock-derived keys, and scrambles each block with bit
 * rotations, a byte reordering picked by the row key, and an added col key. Decode reads the
 * header and undoes the same steps in reverse order. Both ends must share this table and the same
 * default encoding.
 */
using System;
using System.Text;

namespace Caltetix.SystemMonitor.Performance.PVMEncoding
{
	/// <summary>
	/// 添字、シフト値のエンコードを行うクラスです。
	/// このクラスは rm_svif で使用するために、rm_common.Encoding からコピーしたものです。
	/// 複数の場所で、RM_COMMON のアセンブリを参照するのは、バージョン管理が複雑となるので、
	/// ここで使用するメソッドに関しては、コピーして、文字コードの変換は行わないようにしています。
	/// また、メソッドの名称も、どのクラスのメソッドを使用しているのか分かり難くなるため、
	/// rm_common.Encoding のメソッドのと同じ名称としています。
	/// </summary>
	public static class Encoding
	{
        /// <summary>
        /// Encode and Decode must index this identically. The header's row value picks one row, and
        /// that row sets where each of a block's four bytes is written.
        /// </summary>
        private static readonly int[,] table = new int[,] {
            { 1, 2, 0, 3 }, { 2, 3, 1, 0 }, { 0, 2, 3, 1 }, { 3, 1, 0, 2 },
            { 0, 2, 1, 3 }, { 1, 3, 0, 2 }, { 3, 0, 2, 1 }, { 2, 0, 3, 1 },
            { 2, 1, 0, 3 }, { 1, 0, 3, 2 }, { 3, 1, 2, 0 }, { 0, 3, 1, 2 },
            { 1, 3, 2, 0 }, { 2, 0, 1, 3 }, { 3, 2, 1, 0 }, { 0, 3, 2, 1 }
		};

		/// <summary>
		/// エンコードを行います。
		/// </summary>
		/// <param name="src">変換前文字列を指定してください。</param>
		/// <returns>変換した文字列が返ります。長すぎる場合は例外が発生します。</returns>
		public static string Encode(string src)
		{
			if (src == null) return null;
			if (src == string.Empty) return string.Empty;

			// 変換元のテキストをSJISエンコードされたバイト配列に変換します。
			byte[] srcBytes = System.Text.Encoding.Default.GetBytes(src);
			int bytesLength = srcBytes.Length;
			// The length header has two bytes, so 65535 bytes is the most it can record. The limit
			// counts encoded bytes, not characters.
			if (bytesLength > 65535) {
				throw new ArgumentException("too long.", "src");
			}

			// The keys come from the clock, so the same text encodes differently at different
			// times. At 12:10:37, row = 37 % 16 = 5 and col = 37 + 10 = 47. col is at most 59 + 59
			// = 118, so it fits under the 0x80 flag bit and within Decode's limit of 120.
			DateTime dt = DateTime.Now;
			int row = dt.Second % 16;
			int col = dt.Second + dt.Minute;

			// Resizing fills with zeros up to a multiple of 4, so 5 bytes become 8. The output is
			// then 4 header bytes plus the padded length.
			System.Array.Resize(ref srcBytes, ((bytesLength + 3) / 4) * 4);
			byte[] dstBytes = new byte[srcBytes.Length + 4];

			// 配列にサイズとランダム値を格納します。
			int i = 0;
			dstBytes[i++] = (byte)(0x00ff & (bytesLength >> 0));
			dstBytes[i++] = (byte)(0x00ff & (bytesLength >> 8));
			dstBytes[i++] = (byte)(row);
			dstBytes[i++] = (byte)(0x80 | col);

			for (int j = 0; j < srcBytes.Length; j += 4) {
				uint value = (uint)(srcBytes[j + 0] << 0) |
							 (uint)(srcBytes[j + 1] << 8) |
							 (uint)(srcBytes[j + 2] << 16) |
							 (uint)srcBytes[j + 3] << 24;
				// Rotates the 32-bit little-endian word left by one bit. Decode rotates it right
				// by one.
				value = (value << 1) | (value >> 31);

				byte[] block = new byte[4];
				block[0] = (byte)(0x000000ff & (value >> 0));
				block[1] = (byte)(0x000000ff & (value >> 8));
				block[2] = (byte)(0x000000ff & (value >> 16));
				block[3] = (byte)(0x000000ff & (value >> 24));

				// Each byte is rotated left by 2, 3, 5 and 6 bits. Decode reverses this with left
				// rotations of 6, 5, 3 and 2.
				block[0] = (byte)((block[0] << 2) | (block[0] >> 6));
				block[1] = (byte)((block[1] << 3) | (block[1] >> 5));
				block[2] = (byte)((block[2] << 5) | (block[2] >> 3));
				block[3] = (byte)((block[3] << 6) | (block[3] >> 2));

				for (int k = 0; k < 4; k++) {
					// The byte cast makes the addition wrap modulo 256. Decode subtracts col with
					// the same wrap.
					dstBytes[i++] = (byte)(block[table[row, k]] + col);
				}
			}

			return Convert.ToBase64String(dstBytes);
		}

		/// <summary>
		/// デコードを行います。
		/// </summary>
		/// <param name="src">デコード前文字列を指定してください。</param>
		/// <returns>変換した文字が帰ります。不正なデータの場合は例外が発生します。</returns>
		public static string Decode(string src)
		{
			if (src == null) return null;
			if (src == string.Empty) return string.Empty;

			byte[] srcBytes = Convert.FromBase64String(src);

			// The flag bit is masked off col so that Decode gets back the value Encode added.
			int size = srcBytes[0] | (srcBytes[1] << 8);
			int row = srcBytes[2];
			int col = srcBytes[3] & 0x7f;

			// Rejects a header that claims more bytes than the payload holds, a row outside the
			// table's 16 rows, or a col above what Encode can produce.
			if (size > srcBytes.Length - 4) {
				throw new Exception();
			}
			if (row > 15) {
				throw new Exception();
			}
			if (col > 120) {
				throw new Exception();
			}

			byte[] dstBytes = new byte[srcBytes.Length - 4];

			// Undoes Encode in reverse order: subtract col, restore the byte order, rotate the
			// bytes back, then rotate the word right one bit with (value << 31) | (value >> 1).
			for (int i = 0; i < srcBytes.Length - 4; i += 4) {
				byte[] block = new byte[4];
				for (int j = 0; j < 4; j++) {
					block[table[row, j]] = (byte)(srcBytes[i + j + 4] - col);
				}

				block[0] = (byte)((block[0] << 6) | (block[0] >> 2));
				block[1] = (byte)((block[1] << 5) | (block[1] >> 3));
				block[2] = (byte)((block[2] << 3) | (block[2] >> 5));
				block[3] = (byte)((block[3] << 2) | (block[3] >> 6));

				uint value = (uint)(block[0] << 0) |
							 (uint)(block[1] << 8) |
							 (uint)(block[2] << 16) |
							 (uint)block[3] << 24;
				value = (value << 31) | (value >> 1);

				dstBytes[i + 0] = (byte)(0x000000ff & (value >> 0));
				dstBytes[i + 1] = (byte)(0x000000ff & (value >> 8));
				dstBytes[i + 2] = (byte)(0x000000ff & (value >> 16));
				dstBytes[i + 3] = (byte)(0x000000ff & (value >> 24));
			}

			// Only the first size bytes are decoded, which drops the zero padding.
			return System.Text.Encoding.Default.GetString(dstBytes, 0, size);
		}
	}
}
