using System;

namespace ZenvoNor.OutOfBand
{
	/// <summary>
	/// Bit Operator Class
	/// </summary>
	public class BitOperator
	{
		/// <summary>
		/// The private constructor means the class is only used through its static members.
		/// </summary>
		private BitOperator() {}

		#region Bit Access

		/// <summary>
		/// Extracts a value from the field with the specified bit-range.
		/// </summary>
		/// 
		/// These are the extracting methods from some kind of field.
		/// The parameter type determines the data width.
		/// <example>
		/// BitOperator.GetBits( 0x12345678U, 23, 16 ) will return 0x34.
		/// </example>
		/// 
		/// <param name="fields">The source value to extract from.</param>
		/// <param name="msb">The most significant bit position that is specified.</param>
		/// <param name="lsb">The least significant bit position that is specified.</param>
		/// <returns>The extracted value shifted by lsb bits.</returns>
		public static UInt64 GetBits( UInt64 fields, int msb, int lsb )
		{
			// Masking before the shift keeps bits above msb out of the result; the mask is built
			// in 64 bits, so the narrower overloads below share this one body.
			return ( fields & MakeMask( msb, lsb ) ) >> lsb;
		}
		/// <summary>
		/// Extracts a value from the field with the specified bit-range.
		/// </summary>
		/// 
		/// These are the extracting methods from some kind of field.
		/// The parameter type determines the data width.
		/// <example>
		/// BitOperator.GetBits( 0x12345678U, 23, 16 ) will return 0x34.
		/// </example>
		/// 
		/// <param name="fields">The source value to extract from.</param>
		/// <param name="msb">The most significant bit position that is specified.</param>
		/// <param name="lsb">The least significant bit position that is specified.</param>
		/// <returns>The extracted value shifted by lsb bits.</returns>
		public static UInt32 GetBits( UInt32 fields, int msb, int lsb )
		{
			// Widening to 64 bits cannot change the value, and the result fits back into 32 bits
			// as long as msb stays below 32.
			return (UInt32)( GetBits( (UInt64)fields, msb, lsb ) );
		}
		/// <summary>
		/// Extracts a value from the field with the specified bit-range.
		/// </summary>
		/// 
		/// These are the extracting methods from some kind of field.
		/// The parameter type determines the data width.
		/// <example>
		/// BitOperator.GetBits( 0x12345678U, 23, 16 ) will return 0x34.
		/// </example>
		/// 
		/// <param name="fields">The source value to extract from.</param>
		/// <param name="msb">The most significant bit position that is specified.</param>
		/// <param name="lsb">The least significant bit position that is specified.</param>
		/// <returns>The extracted value shifted by lsb bits.</returns>
		public static UInt16 GetBits( UInt16 fields, int msb, int lsb )
		{
			return (UInt16)( GetBits( (UInt64)fields, msb, lsb ) );
		}
		/// <summary>
		/// Extracts a value from the field with the specified bit-range.
		/// </summary>
		/// 
		/// These are the extracting methods from some kind of field.
		/// The parameter type determines the data width.
		/// <example>
		/// BitOperator.GetBits( 0x12345678U, 23, 16 ) will return 0x34.
		/// </example>
		/// 
		/// <param name="fields">The source value to extract from.</param>
		/// <param name="msb">The most significant bit position that is specified.</param>
		/// <param name="lsb">The least significant bit position that is specified.</param>
		/// <returns>The extracted value shifted by lsb bits.</returns>
		public static byte GetBits( byte fields, int msb, int lsb )
		{
			// With msb above 7 the mask reaches past the byte, but the widened source has no bits
			// there, so the result is still correct.
			return (byte)( GetBits( (UInt64)fields, msb, lsb ) );
		}

		/// <summary>
		/// Changes some bits of the field in the range from msb to lsb with the specified value.
		/// </summary>
		/// 
		/// These are the updating methods for a field.
		/// The parameter type determines the data width.
		/// <example>
		/// BitOperator.SetBits( 0x12345678U, 0xAA, 23, 16 ) will return 0x12AA5678.
		/// </example>
		/// 
		/// <param name="fields">The target field to set bits.</param>
		/// <param name="value">The data or bit field to set.</param>
		/// <param name="msb">The most significant bit position that is specified.</param>
		/// <param name="lsb">The least significant bit position that is specified.</param>
		/// <returns>Updated field value.</returns>
		public static UInt64 SetBits( UInt64 fields, UInt64 value, int msb, int lsb )
		{
			// The mask must be built before the merge, because the same mask both clears the old
			// bits and clips the new value.
			UInt64 mask = MakeMask( msb, lsb );
			// Bits of value wider than msb - lsb + 1 are dropped by the mask; for example
			// SetBits(0x00, 0x1FF, 3, 0) yields 0x0F.
			return ( fields & ~mask ) | ( ( value << lsb ) & mask );
		}
		/// <summary>
		/// Changes some bits of the field in the range from msb to lsb with the specified value.
		/// </summary>
		/// 
		/// These are the updating methods for a field.
		/// The parameter type determines the data width.
		/// <example>
		/// BitOperator.SetBits( 0x12345678U, 0xAA, 23, 16 ) will return 0x12AA5678.
		/// </example>
		/// 
		/// <param name="fields">The target field to set bits.</param>
		/// <param name="value">The data or bit field to set.</param>
		/// <param name="msb">The most significant bit position that is specified.</param>
		/// <param name="lsb">The least significant bit position that is specified.</param>
		/// <returns>Updated field value.</returns>
		public static UInt32 SetBits( UInt32 fields, UInt32 value, int msb, int lsb )
		{
			// The cast back to 32 bits is lossless only while msb is below 32; a higher msb sets
			// bits that the cast then drops.
			return (UInt32)( SetBits( (UInt64)fields, value, msb, lsb ) );
		}
		/// <summary>
		/// Changes some bits of the field in the range from msb to lsb with the specified value.
		/// </summary>
		/// 
		/// These are the updating methods for a field.
		/// The parameter type determines the data width.
		/// <example>
		/// BitOperator.SetBits( 0x12345678U, 0xAA, 23, 16 ) will return 0x12AA5678.
		/// </example>
		/// 
		/// <param name="fields">The target field to set bits.</param>
		/// <param name="value">The data or bit field to set.</param>
		/// <param name="msb">The most significant bit position that is specified.</param>
		/// <param name="lsb">The least significant bit position that is specified.</param>
		/// <returns>Updated field value.</returns>
		public static UInt16 SetBits( UInt16 fields, UInt16 value, int msb, int lsb )
		{
			return (UInt16)( SetBits( (UInt64)fields, value, msb, lsb ) );
		}
		/// <summary>
		/// Changes some bits of the field in the range from msb to lsb with the specified value.
		/// </summary>
		/// 
		/// These are the updating methods for a field.
		/// The parameter type determines the data width.
		/// <example>
		/// BitOperator.SetBits( 0x12345678U, 0xAA, 23, 16 ) will return 0x12AA5678.
		/// </example>
		/// 
		/// <param name="fields">The target field to set bits.</param>
		/// <param name="value">The data or bit field to set.</param>
		/// <param name="msb">The most significant bit position that is specified.</param>
		/// <param name="lsb">The least significant bit position that is specified.</param>
		/// <returns>Updated field value.</returns>
		public static byte SetBits( byte fields, byte value, int msb, int lsb )
		{
			// The byte overload lets ByteBuffer change part of one byte without touching its
			// neighbours.
			return (byte)( SetBits( (UInt64)fields, value, msb, lsb ) );
		}
		
		#endregion

		#region Bit Mask

		/// <summary>
		/// Creates a bit mask.
		/// </summary>
		/// 
		/// Produces a bit mask that specifies the range from msb (upper bound) to lsb (lower bound).
		/// For example, MakeMask( 15, 8 ) creates 0x0000FF00.
		/// <example>
		/// MakeMask( 15, 8 ) returns 0x0000FF00.
		/// </example>
		/// 
		/// <param name="msb">The most significant bit position that is specified.</param>
		/// <param name="lsb">The least significant bit position that is specified.</param>
		/// <returns>The created bit mask</returns>
		public static UInt64 MakeMask( int msb, int lsb )
		{
			// Clears every bit below lsb from the mask that covers 0..msb; for MakeMask(15, 8)
			// that is 0xFFFF & ~0xFF = 0xFF00. The range only works when msb >= lsb, otherwise the
			// mask is empty.
			return MakeMask0( msb ) & ~( MakeMask0( lsb ) >> 1 );
		}

		/// <summary>
		/// Produces a bit mask with the bits from 0 to len set.
		/// </summary>
		/// 
		/// This makes a bit mask used for extracting bits from some kind of bit fields.
		/// For example, the method returns 0x0001FFFFU for the argument 16.
		/// <example>
		/// MakeMask0( 16 ) returns 0x0001FFFF.
		/// </example>
		/// 
		/// <param name="len">upper bit position. must be within 0 to 63 (inclusive).</param>
		/// <returns>Makes a mask with lower len + 1 bits on.</returns>
		public static UInt64 MakeMask0( int len )
		{
			// The OR puts back bit len itself. Shifting by 63 leaves all 64 bits set, which is why
			// len is capped at 63; C# masks the shift count to 6 bits, so len 64 behaves like len
			// 0.
			return ~(UInt64.MaxValue << len ) | ( (UInt64)1U << len );
		}
		#endregion

	}
}
