/*
 * Static helpers for the IPMI code: exception filtering, decoding of type/length-prefixed strings,
 * checksums and sub-array slicing. Also caller-name lookup through stack frames for logging, hex
 * dumps, and sign extension and rounding of numbers. The string decoders slice with
 * GetDumpSubsetBySize and then call EncodeString.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace ZenvoNor.OutOfBand
{
	/// <summary>
	/// Util クラス
	/// </summary>
    public static class Utility
    {

		#region Exception

		/// <summary>
		/// ThreadAbortExceptionチェック
		/// </summary>
		/// <param name="e"></param>
		internal static void CheckThreadAbortException( Exception e )
		{
			Exception te = e;
			// Walks the exception and its inner exceptions and rethrows the first whose type is
			// exactly ThreadAbortException. Derived types don't match, and with no match the
			// method returns normally.
			while( te != null )
			{
				if( te.GetType() == typeof( ThreadAbortException ) )
				{
					throw te;
				}
				else
				{
					te = te.InnerException;
				}
			}
		}
		#endregion

        #region 変換メソッド

		/// <summary>
		/// 指定したエンコード形式でString値に文字列を変換する
		/// </summary>
		/// <param name="type"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		internal static string EncodeString( EncodeType type, byte[] data )
		{
			// Null or empty input logs a warning and returns an empty string for every encoding
			// type.
			if( data == null || data.Length == 0 )
			{
				Logging.Write( Utility.GetMethodName(), Loglevel.Warning, "data.Length=0 or null" );
				return "";
			}
			string outstr = "";
			switch( type )
			{
				case EncodeType.BcdPlus:
					foreach( byte b in data )
					{
						// Each byte is read whole, not as two nibbles: 0x0 to 0x9 become digits,
						// 0xA to 0xF punctuation, larger bytes are dropped, so {0x01, 0x0B, 0x02}
						// gives "1-2".
						switch( b )
						{
							case 0xa:
								outstr += " ";
								break;
							case 0xb:
								outstr += "-";
								break;
							case 0xc:
								outstr += ".";
								break;
							case 0xd:
								outstr += ":";
								break;
							case 0xe:
								outstr += ",";
								break;
							case 0xf:
								outstr += "_";
								break;
							default:
								if( b >= 0x0 && b <= 0x9 )
								{
									outstr += (int)b;
								}
								else
								{
									outstr += "";
								}
								break;
						}
					}
					break;
				case EncodeType.Binary:
					foreach( byte b in data ) outstr += String.Format( "{0:X2}", b );
					break;
				case EncodeType.Unicode:
					outstr = System.Text.Encoding.Unicode.GetString( data );
					break;
				case EncodeType.SixBitAscii:
					// Three bytes hold 24 bits, exactly four 6-bit characters, so other lengths
					// are rejected with an empty string.
					if( data.Length % 3 != 0 )
					{
						Logging.Write( Utility.GetMethodName(), Loglevel.Warning, "6bit Ascii Encode Error. " + BytesToString( data ) );
						return "";
					}
					System.Collections.BitArray b6 = new System.Collections.BitArray( data );
					var byteList = new System.Collections.ArrayList();
					byte bits = 0;
					// BitArray index 0 is the lowest bit of the first byte. Each group of six is
					// built lowest bit first and offset by 0x20, so {0x01, 0x00, 0x00} gives "!"
					// and three spaces.
					for( int loop = 0 ; loop < b6.Count ; loop += 6 )
					{
						for( int bitpos = loop ; bitpos < loop + 6 ; bitpos++ )
						{
							if( b6[bitpos] ) bits |= (byte)( 1 << ( bitpos - loop ) );
						}
						byteList.Add( bits );
						bits = 0x0;
					}
					byte[] byteArray = new byte[byteList.Count];
					for( int loop = 0 ; loop < byteArray.Length ; loop++ ) byteArray[loop] = (byte)( ( (byte)byteList[loop] ) + 0x20 );
					outstr = System.Text.Encoding.ASCII.GetString( byteArray );
					break;
				case EncodeType.EightBitAscii:
					outstr = System.Text.Encoding.ASCII.GetString( data );
					break;
				default:
					outstr = "";
					break;
			}
			return outstr;
		}

		/// <summary>
		/// FRU, Sensor用のType/ String変換メソッド
		/// </summary>
		/// <param name="data"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		internal static string GetFruEncodeString( byte[] data, int index )
		{
			byte typeLen = data[index++];
			// The type stays unshifted in the top two bits and is cast straight to EncodeType,
			// while the low six bits give the length. For 0xC5 that is type 0xC0 and length 5.
			// Type 0 decodes as Binary, and trailing NULs are trimmed.
			byte type = (byte)( 0xc0 & typeLen );
			byte len = (byte)( 0x3f & typeLen );
			if( type == 0 )
			{
				return EncodeString( EncodeType.Binary, GetDumpSubsetBySize( data, index, len ) ).TrimEnd( new char[] { (char)0x00 } );
			}
			else
			{
				return EncodeString( (EncodeType)type, GetDumpSubsetBySize( data, index, len ) ).TrimEnd( new char[] { (char)0x00 } );
			}
		}

		/// <summary>
		/// MC, PEF, LAN用のType/ String変換メソッド
		/// </summary>
		/// <param name="data"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		internal static string GetIpmiEncodeString( byte[] data, int index )
		{
			byte typeLen = data[index++];
			byte type = (byte)( 0xc0 & typeLen );
			// Unlike the FRU variant, only the low five bits give the length (at most 31), so bit
			// 5 is ignored; type 0 decodes as Unicode.
			byte len = (byte)( 0x1f & typeLen );
			if( type == 0 )
			{
				return EncodeString( EncodeType.Unicode, GetDumpSubsetBySize( data, index, len ) ).TrimEnd( new char[] { (char)0x00 } );
			}
			else
			{
				return EncodeString( (EncodeType)type, GetDumpSubsetBySize( data, index, len ) ).TrimEnd( new char[] { (char)0x00 } );
			}
		}

		/// <summary>
		/// チェックサムをチェックする
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		internal static bool Checksum( byte[] data )
		{
			// Passes when the byte sum is a multiple of 256, so {0x10, 0xF0} passes and an empty
			// array also passes.
			long tmp = 0;
			for( int i = 0 ; i < data.Length ; i++ )
			{
				tmp += data[i];
			}
			if( tmp % 0x100 == 0 )
				return true;
			else
				return false;
		}

		/// <summary>
		/// dumpデータをsubsetに分割して取得する 指定したstart位置からend位置までのbyte配列を返す
		/// </summary>
		/// <param name="dump"></param>
		/// <param name="start"></param>
		/// <param name="end"></param>
		/// <returns></returns>
		internal static byte[] GetDumpSubsetByIndex( byte[] dump, int start, int end )
		{
			// End is inclusive: start 2 and end 4 copy three bytes.
			int size = end - start + 1;
			byte[] result = new byte[size];
			Array.Copy( dump, start, result, 0, size );
			return result;
		}

		/// <summary>
		/// dumpデータをsubsetに分割して取得する 指定したstart位置から size の大きさで byte配列を返す
		/// </summary>
		/// <param name="dump"></param>
		/// <param name="start"></param>
		/// <param name="size"></param>
		internal static byte[] GetDumpSubsetBySize( byte[] dump, int start, int size )
		{
			byte[] result = new byte[size];
			Array.Copy( dump, start, result, 0, size );
			return result;
		}

		/// <summary>
		/// 2つの1バイトデータをリトルエンディアンの2バイト値にまとめる。
		/// </summary>
		/// <param name="s1"></param>
		/// <param name="s2"></param>
		/// <returns></returns>
		internal static ushort GetUShort( byte s1, byte s2 )
		{
			// s1 is the low byte and s2 the high byte, so (0x34, 0x12) gives 0x1234.
			return (ushort)( ( 0xff & s1 ) + ( s2 << 8 ) );
		}

        #endregion

		#region Debug治具

		/// <summary>
		/// 呼出し元のメソッドのクラス名を得る。
		/// </summary>
		internal static string GetClassName()
		{
			// Frame 1 is this helper's caller; the declaring type's ReflectedType name is used
			// when non-null.
			StackFrame sf = new StackFrame( 1 );
			MethodBase mb = sf.GetMethod();
			if( mb.DeclaringType.ReflectedType != null )
				return mb.DeclaringType.ReflectedType.Name;
			else
				return mb.DeclaringType.Name;
		}
		/// <summary>
		/// 呼出し元のメソッド名を取得する。
		/// </summary>
		/// <returns>ClassName.MethodName</returns>
		internal static string GetMethodName()
		{
			StackFrame sf = new StackFrame( 1 );
			MethodBase mb = sf.GetMethod();
			if( mb.DeclaringType.ReflectedType != null )
				return String.Format( null, "{0}.{1}", mb.DeclaringType.ReflectedType.Name, mb.Name );
			else
				return String.Format( null, "{0}.{1}", mb.DeclaringType.Name, mb.Name );
		}

		/// <summary>
		/// Byte配列を文字列化する
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static string BytesToString( byte[] data )
		{
			// Null gives the text "null" and an empty array an empty string; {0x0A, 0xFF} gives
			// "0A FF".
			if( data == null )
				return "null";
			var list = new List<string>();
			foreach( Byte b in data )
				list.Add( String.Format( "{0:X2}", b ) );
			return String.Join( " ", list.ToArray() );
		}

		#endregion

		#region 旧Util

		/// <summary>
		/// 指定ビット幅の符号付き値に変換する
		/// </summary>
		/// <param name="x"></param>
		/// <param name="bit"></param>
		/// <returns></returns>
		internal static short ConvertSignedBit( short x, int bit )
		{
			// The shift moves the field's top bit to bit 15, and dividing back keeps the sign: bit
			// 4 with x 0x000F gives 0xF000, or -4096, then -1.
			var a = (short)( x << ( 16 - bit ) );
			a = (short)( a / (int)System.Math.Pow( 2, 16 - bit ) );
			return a;
		}

		/// <summary>
		/// 指定した小数点以下の桁までを四捨五入する
		/// </summary>
		/// <param name="dValue">丸め対象数値</param>
		/// <param name="iDigits">小数点以下の丸め桁数</param>
		/// <returns>丸め処理を行った値</returns>
		internal static double ToHalfAdjust( double dValue, int iDigits )
		{
			double dCoef = System.Math.Pow( 10, iDigits );

			// Rounds half away from zero: 1.25 to one digit gives Floor(13.0) / 10 = 1.3, and
			// -1.25 gives -1.3.
			return ( dValue > 0 ) ? System.Math.Floor( dValue * dCoef + 0.5 ) / dCoef : System.Math.Ceiling( dValue * dCoef - 0.5 ) / dCoef;
		}

		/// <summary>
		/// 補数にして数値変換する
		/// </summary>
		/// <param name="val"></param>
		/// <param name="bits"></param>
		/// <returns></returns>
		internal static int Convert2sComplement( int val, int bits )
		{
			return (int)Convert2sComplement( (long)val, bits );
		}

		internal static long Convert2sComplement( long val, int bits )
		{
			// With the sign bit clear the value is returned as is; otherwise OR-ing with the
			// negated sign bit sets all higher bits, so bits 8 and 0xFF give -1.
			if( ( val & ( 1 << ( bits - 1 ) ) ) == 0 )
				return val;
			return -( val & ( 1 << ( bits - 1 ) ) ) | val;
		}

		#endregion
    }
}
