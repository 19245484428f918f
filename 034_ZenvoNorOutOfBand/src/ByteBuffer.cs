using System;
namespace ZenvoNor.OutOfBand
{
	/// <summary>
	/// Bit and Byte Server Access with Checking Buffer Overflow
	/// </summary>
	public class ByteBuffer
	{
		/// <summary>
		/// The host byte order is read once and compared on every multi-byte pack and unpack to
		/// decide whether the bytes must be reversed.
		/// </summary>
		private static readonly ByteOrder systemEndian =
			BitConverter.IsLittleEndian ? ByteOrder.LITTLE_ENDIAN : ByteOrder.BIG_ENDIAN;


		public class LittleEndian
		{
			public static ByteBuffer Wrap( byte[] v ) { return ByteBuffer.Wrap( v, ByteOrder.LITTLE_ENDIAN ); }
			public static ByteBuffer Allocate( Int64 size ) { return ByteBuffer.Allocate( size, ByteOrder.LITTLE_ENDIAN ); }
		}
		public class BigEndian
		{
			public static ByteBuffer Wrap( byte[] v ) { return ByteBuffer.Wrap( v, ByteOrder.BIG_ENDIAN ); }
			public static ByteBuffer Allocate( Int64 size ) { return ByteBuffer.Allocate( size, ByteOrder.BIG_ENDIAN ); }
		}
		/// <summary>
		/// NETWORK is an alias of BIG_ENDIAN, so the two compare equal and cannot be told apart.
		/// </summary>
		public enum ByteOrder { BIG_ENDIAN, LITTLE_ENDIAN, NETWORK = BIG_ENDIAN }


		private byte[] array;

		/// <summary>
		/// This returns the live backing array, not a copy, so writes through it bypass the range
		/// checks.
		/// </summary>
		public byte[] Array
		{
			get { return array; }
		}
		private Int64 cursor;

		public Int64 Cursor
		{
			get { return cursor; }
			// The setter does no range check; the next checkCursorRange call is what catches a bad
			// value.
			set { cursor = value; }
		}

		public Int64 Length
		{
			get { return array.LongLength; }
		}
		private ByteOrder endian;
		public ByteOrder Endian
		{
			get { return endian; }
		}

		/// <summary>
		/// Create an empty ByteBuffer (need Cursor check) 
		/// </summary>
		/// <param name="cap">Capacity</param>
		/// <param name="endian">Endian</param>
		/// <returns></returns>
		public static ByteBuffer Allocate( Int64 cap, ByteOrder endian )
		{
			// A new buffer is all zeros with the cursor at 0, so reads succeed even before
			// anything has been packed.
			return new ByteBuffer( new byte[cap], endian );
		}
		/// <summary>
		/// Create a ByteBuffer by using a byte array.
		/// </summary>
		/// <param name="array">The alloced array</param>
		/// <param name="endian">Endian</param>
		/// <returns></returns>
		public static ByteBuffer Wrap( byte[] array, ByteOrder endian )
		{
			return new ByteBuffer( array, endian );
		}

		private ByteBuffer( byte[] array, ByteOrder endian )
		{
			if( array == null )
			{
				// Throwing here means Length and every other member can rely on array being
				// non-null.
				throw new NullReferenceException( "array was null" );
			}
			this.array = array;
			this.endian = endian;
			this.cursor = 0;
		}



		/// <summary>
		/// Rewind cursor to first.
		/// </summary>
		/// <returns>This instance</returns>
		public ByteBuffer Rewind()
		{
			cursor = 0;
			return this;
		}

		/// <summary>
		/// Skip cursor with a length, absolute value cannot be huge positive or negative.
		/// </summary>
		/// <param name="size">Skip value[byte]</param>
		/// <returns>This instance</returns>
		public ByteBuffer Skip( int size )
		{
			// The check runs before the move, so a failed Skip leaves the cursor unchanged. A
			// negative size is allowed as long as the result stays at 0 or above.
			checkCursorRange( size );
			cursor += size;
			return this;
		}

		/// <summary>
		/// Move cursor to the index if less than the Length.
		/// </summary>
		/// <param name="offset">Move position</param>
		/// <returns>This instance</returns>
		public ByteBuffer Move( int offset )
		{
			// Because the cursor is reset first, an invalid offset leaves it at 0, not at its old
			// position.
			Rewind();
			checkOffset( offset );
			this.cursor = offset;
			return this;
		}

		/// <summary>
		/// Bit operation after a bit access.(usually GetBit(), UnpackByte())
		/// </summary>
		/// <param name="msb">Most sagnificant bit of byte[Cursor]</param>
		/// <param name="lsb">Least sagnificant bit of byte[Cursor]</param>
		/// <param name="value">The value to set</param>
		/// <returns>This instance</returns>
		public ByteBuffer SetBits( int msb, int lsb, byte value )
		{
			// This uses the cursor without checking it; the cursor is expected to point at a valid
			// byte, usually left there by the last indexed read.
			byte b = array[cursor];
			array[cursor] = BitOperator.SetBits( b, value, msb, lsb );
			return this;
		}

		/// <summary>
		/// Bit operation
		/// </summary>
		/// <param name="offset">index in the buffer (0 origine, 1 means the second, minus value is illegal)</param>
		/// <param name="msb">MSb within the byte</param>
		/// <param name="lsb">LSb within the byte</param>
		/// <param name="value"></param>
		/// <returns>This instance</returns>
		public ByteBuffer SetBits( int offset, int msb, int lsb, byte value )
		{
			checkOffset( offset );
			// Indexed accessors also move the cursor, so a later cursor-based SetBits works on the
			// same byte.
			this.cursor = offset;
			byte b = array[offset];
			array[offset] = BitOperator.SetBits( b, value, msb, lsb );
			return this;
		}

		/// <summary>
		/// Packs bytes in order from current cursor position.
		/// </summary>
		/// <param name="v">Packing byte</param>
		/// <returns>This instance</returns>
		public ByteBuffer PackByte( params byte[] v )
		{
			// A packed run may end exactly at Length, since the check allows cursor + size ==
			// Length.
			checkCursorRange( v.LongLength );
			System.Array.Copy( v, 0, array, cursor, v.LongLength );
			cursor += v.LongLength;
			return this;
		}

		/// <summary>
		/// Packs byte[2] in order from current cursor position by using System.BitConverter.GetByte(UInt16)
		/// </summary>
		/// <param name="values">Input UInt16 value</param>
		/// <returns>This instance</returns>
		public ByteBuffer PackUInt16( params UInt16[] values )
		{
			foreach( UInt16 v in values )
			{
				// BitConverter gives bytes in host order, and PackValue reverses them when the
				// buffer order differs.
				PackValue( BitConverter.GetBytes( v ) );
			}
			return this;
		}

		/// <summary>
		/// Packs byte[4] in order from current cursor position by using System.BitConverter.GetByte(UInt32)
		/// </summary>
		/// <param name="values">Input UInt32 value.</param>
		/// <returns>This instance</returns>
		public ByteBuffer PackUInt32( params UInt32[] values )
		{
			foreach( UInt32 v in values )
			{
				PackValue( BitConverter.GetBytes( v ) );
			}
			return this;
		}

		/// <summary>
		/// Packs bytes[8] in order from current cursor position.
		/// </summary>
		/// <param name="values">Input UInt64 value.</param>
		/// <returns>This instance</returns>
		public ByteBuffer PackUInt64( params UInt64[] values )
		{
			foreach( UInt64 v in values )
			{
				PackValue( BitConverter.GetBytes( v ) );
			}
			return this;
		}

		/// <summary>
		/// Packs value corresponding to its Endian.
		/// </summary>
		/// <param name="v">Input value.</param>
		/// <returns>This instance</returns>
		private ByteBuffer PackValue( byte[] v )
		{
			// The caller's array is reversed in place; this is harmless only because every caller
			// passes a fresh GetBytes result.
			if( systemEndian != endian ) System.Array.Reverse( v );
			PackByte( v );
			return this;
		}

		/// <summary>
		/// Access a bit value. 
		/// </summary>
		/// <param name="offset">The index of array (0 origin)</param>
		/// <param name="bit">The Bit to access</param>
		/// <returns>bit state as bool value.</returns>
		public Boolean Test( int offset, int bit )
		{
			checkOffset( offset );
			cursor = offset;
			return ( GetBit( offset, bit ) != 0 );
		}

		/// <summary>
		/// Access a bit value. 
		/// </summary>
		/// <param name="offset">The index of array (0 origin)</param>
		/// <param name="bit">The Bit to access</param>
		/// <returns>bit value by bit state.</returns>
		public byte GetBit( int offset, int bit )
		{
			checkOffset( offset );
			cursor = offset;
			return GetBits( offset, bit, bit );
		}

		/// <summary>
		/// Bit access after indexing the byte array.
		/// </summary>
		/// <param name="offset">index in the buffer (0 origine, 1 means the second, minus value is illegal)</param>
		/// <param name="msb">MSb within the byte</param>
		/// <param name="lsb">LSb within the byte</param>
		/// <returns>The bits value.</returns>
		public byte GetBits( int offset, int msb, int lsb )
		{
			checkOffset( offset );
			cursor = offset;
			return BitOperator.GetBits( array[offset], msb, lsb );
		}

		/// <summary>
		/// Access a byte value
		/// </summary>
		/// <param name="offset">The index of array (0 origin)</param>
		/// <returns>byte value</returns>
		public byte UnpackByte( int offset )
		{
			checkOffset( offset );
			cursor = offset;
			return array[offset];
		}

		/// <summary>
		/// Access a byte array value
		/// </summary>
		/// <param name="offset">The index of array (0 origin)</param>
		/// <param name="size">array length</param>
		/// <returns>byte value</returns>
		public byte[] UnpackBytes( Int64 offset, Int64 size )
		{
			checkOffset( offset );
			cursor = offset;
			// The range check runs from the cursor, which was just set to offset, so it verifies
			// that offset + size fits in the buffer.
			checkCursorRange( size );
			var tmp = new byte[size];
			// Returns a copy, so changes to the result do not touch the buffer.
			System.Array.Copy( array, offset, tmp, 0, size );
			return tmp;
		}

		/// <summary>
		/// Depending on the endian, the byte[2] data packet at the specified position is converted to UInt16 type. 
		/// </summary>
		/// <param name="offset"> The index of array (0 origin)</param>
		/// <returns>UInt16 value of converted value.</returns>
		public UInt16 UnpackUInt16( int offset )
		{
			return BitConverter.ToUInt16( UnpackValue( offset, 2 ), 0 );
		}

		/// <summary>
		/// Depending on the endian, the byte[4] data packet at the specified position is converted to UInt32 type. 
		/// </summary>
		/// <param name="offset">The index of array (0 origin)</param>
		/// <returns>UInt32 value of converted value.</returns>
		public UInt32 UnpackUInt32( int offset )
		{
			return BitConverter.ToUInt32( UnpackValue( offset, 4 ), 0 );
		}

		/// <summary>
		/// Depending on the endian, the byte[8] data packet at the specified position is converted to UInt64 type. 
		/// </summary>
		/// <returns>UInt64 value of converted value.</returns>
		public UInt64 UnpackUInt64( int offset )
		{
			return BitConverter.ToUInt64( UnpackValue( offset, 8 ), 0 );
		}

		/// <summary>
		/// Gets subset of bytes in order from the offset
		/// </summary>
		/// <param name="offset">The index of source array start</param>
		/// <param name="length"> Length to be copied after the offset </param>
		/// <returns>ByteBuffer value of subset value.</returns>
		public ByteBuffer GetSubsetByteBuffer( int offset, int length )
		{
			checkOffset( offset );
			try
			{
				// This path does not check length; a negative or oversized length surfaces from
				// the allocation or the copy and is rewrapped below as an argument exception.
				var tmp = new byte[length];
				System.Array.Copy( array, offset, tmp, 0, length );
				return ByteBuffer.Wrap( tmp, this.endian );
			}
			catch( Exception e )
			{
				string message = "Argument Exception. offset = " + offset + " length= " + length + " : " + e.StackTrace;
				Logging.Write( Loglevel.Error, message );
				throw new PimIpmiArgumentException( message );
			}
		}

		/// <summary>
		/// Gets subset of bytes in order from the offset to the end
		/// </summary>
		/// <param name="offset">The index of source array start</param>
		/// <returns>ByteBuffer value of subset value.</returns>
		public ByteBuffer GetSubsetByteBuffer( int offset )
		{
			// An offset equal to Length is rejected by checkOffset, so this overload can never
			// return an empty buffer.
			return GetSubsetByteBuffer( offset, array.Length - offset );
		}

		/// <summary>
		/// Access a value corresponding to its Endian.
		/// </summary>
		/// <param name="offset">The index of array (0 origin)</param>
		/// <param name="size">byte size of value to read</param>
		/// <returns>Converted value.</returns>
		private byte[] UnpackValue( Int64 offset, Int64 size )
		{
			checkOffset( offset );
			cursor = offset;
			checkCursorRange( size );
			byte[] tmp = UnpackBytes( offset, size );
			// The reversal leaves the bytes in host order so that BitConverter decodes them
			// correctly; for example big-endian 01 02 read on a little-endian host gives 0x0102.
			if( systemEndian != endian ) System.Array.Reverse( tmp );
			return tmp;
		}

		/// <summary>
		/// Checks negative and object array range.
		/// </summary>
		/// <param name="offset">The index of array (0 origin)</param>
		private void checkOffset( Int64 offset )
		{
			// The upper bound is exclusive, so an empty buffer rejects every offset.
			if( 0 > offset || offset >= this.Length )
			{
				throw new PimIpmiArgumentException( "Invalid Offset (length: " + Length + ", cursor: " + this.cursor + ", offset " + offset + ")" );
			}
		}

		/// <summary>
		/// Checks negative and object array range with skip size.
		/// </summary>
		/// <param name="require"> Check length</param>
		private void checkCursorRange( Int64 require )
		{
			// Both negative results and results beyond Length are rejected; the end position may
			// equal Length.
			Int64 tmp = cursor + require;
			if( 0 > tmp || tmp > this.Length )
			{
				throw new PimIpmiArgumentException( "Buffer overflow (length: " + Length + ", cursor: " + this.cursor + ", require " + require + ")" );
			}
		}
	}
}
