using System;
using System.Collections;
using System.Security.Cryptography;

namespace ZenvoNor.OutOfBand.Rmcp
{
	/// <summary> The class that performs data encryption and decryption.</summary>
	/// <remarks>Depending on the version of RMCP +.
	/// <p>RMCP + Version is 2.0 specification uses AES-128.</p>
	/// <p>RMCP + Version is 2.0 specification uses HMAC-SHA-96.</p></remarks>
	internal class Encryptions
	{
		/// <summary> The constructor of the <see cref="Encryptions"/>.</summary>
		public Encryptions ()
		{
			
		}
		
		/// <summary>Perform HMAC-SHA1 encryption decoding.</summary>
		/// <param name="key">The key used in HMAC-SHA1.</param>
		/// <param name="encryptedData">The data that was encrypted.</param>
		/// <param name="sourceData">The data before the encryption.</param>
		/// <returns>Returns <c>true</c> if compared two data is same, Otherwise returns false.</returns>
		public bool HmacSha1Decode(byte[] key, byte[] encryptedData, byte[] sourceData)
		{
			try
			{
				Logging.Write(Logging.Loglevel.Debug,"Entering HmacSha1Decode");
				Logging.Write(Logging.Loglevel.Debug,"encryptedData = " + Utility.BytesToString(encryptedData));
				Logging.Write(Logging.Loglevel.Debug,"sourceData = " + Utility.BytesToString(sourceData));
				// Every failure, including a null key or null data, is logged and reported as
				// false rather than thrown, so callers cannot tell a bad hash from bad input.
				HMACSHA1 hmacsha1 = new HMACSHA1(key);
				byte[] hashAfter = hmacsha1.ComputeHash(sourceData);
				// Only the first hashAfter.Length (20) bytes of encryptedData are compared; a
				// shorter encryptedData throws and the catch turns it into false, while extra
				// trailing bytes are ignored.
				for(int i=0; i < hashAfter.Length;i++)
				{
					if( hashAfter[i] != encryptedData[i])
					{
						Logging.Write(Logging.Loglevel.Error,"Hash NG");
						return false;
					}
				}
				Logging.Write(Logging.Loglevel.Debug,"Hash OK.");
				return true;
			}
			catch(Exception e)
			{
				Logging.Write(Logging.Loglevel.Error,"HmacSha1Decode hits system exception Exception is" + e.Message);
				return false;
			}
		}
		
		/// <summary>Performs HMAC-SHA encryption.</summary>
		/// <param name="key">the key used in HMAC-SHA1.</param>
		/// <param name="sourceData">The data that is subject to encryption.</param>
		/// <returns>Return the encrypted data as byte sequence.</returns>
		public byte[] HmacSha1Enecode (byte[] key, byte[] sourceData)
		{
			try
			{
				Logging.Write(Logging.Loglevel.Debug,"Entering HmacSha1Enecode()");
				Logging.Write(Logging.Loglevel.Debug,"source data = " + Utility.BytesToString(sourceData));
				HMACSHA1 hmacsha1		 = new HMACSHA1(key);
				byte[] hashAfter		 = hmacsha1.ComputeHash(sourceData);
				return hashAfter;
			}
			catch( ArgumentException)
			{
				string message = string.Format("Encryption.HmacSha1Enecode: Parameter is Null");
				Logging.Write(Logging.Loglevel.Error, message);
				throw new IpmiDetailException(message, (int)IpmiStatusCode.PARAMETER_OUT_OF_RANGE);
			}
			catch(NullReferenceException nre)
			{
				string message = string.Format("Encryption.HmacSha1Enecode: Key is Null");
				Logging.Write(Logging.Loglevel.Error, message);
				throw new IpmiDetailException(message, (int)IpmiStatusCode.NODE_BUSY, nre);
			}
			catch(Exception e)
			{
				string message = string.Format("Encryption.HmacSha1Enecode: Encode Fatal Error");
				Logging.Write(Logging.Loglevel.Error, message);
				throw new IpmiDetailException(message, (int)IpmiStatusCode.NODE_BUSY, e);
			}
		}
		
		/// <summary>Performs HMAC-SHA1-96 coding.</summary>
		/// <param name="key">The key used in HMAC-SHA1-96.</param>
		/// <param name="sourceData">The data that is subject to coding.</param>
		/// <returns>Return the coding data in byte columns</returns>	
		/// <remarks> HMAC-SHA1-96 coding consists of two steps HMAC-SHA and take the first 12 bytes in front of them.
		///</remarks>
		/// <seealso cref="HmacSha1Enecode(byte[], byte[])"/>
		public byte[] HmacSha1_96Enecode (byte[] key, byte[] sourceData)
		{
			try
			{
				// HMAC-SHA1 yields 20 bytes; only the first 12 are kept, so a 20-byte output
				// becomes a 12-byte authentication code.
				HMACSHA1 hmacsha1		 = new HMACSHA1(key);
				byte[] encryptedData = hmacsha1.ComputeHash(sourceData);
				byte[] enecode		 = new Byte[12];
				Array.Copy(encryptedData, 0, enecode, 0, enecode.Length);
				return enecode;
			}
			catch( ArgumentException)
			{
				string message = string.Format("Encryption.HmacSha1_96Enecode: Parameter is Null");
				Logging.Write(Logging.Loglevel.Error, message);
				throw new IpmiDetailException(message, (int)IpmiStatusCode.PARAMETER_OUT_OF_RANGE);
			}
			catch(NullReferenceException nre)
			{
				string message = string.Format("Encryption.HmacSha1Enecode: Key is Null");
				Logging.Write(Logging.Loglevel.Error, message);
				throw new IpmiDetailException(message, (int)IpmiStatusCode.NODE_BUSY, nre);
			}
			catch(Exception e)
			{
				string message = string.Format("Encryption.HmacSha1_96Enecode: Encode Fatal Error");
				Logging.Write(Logging.Loglevel.Error, message);
				throw new IpmiDetailException(message, (int)IpmiStatusCode.NODE_BUSY, e);
			}
		}
		
		/// <summary>Decodes HMAC-SHA1-96.</summary>
		/// <param name="key">The key used in HMAC-SHA1-96.</param>
		/// <param name="encryptedData">The data that was encrypted.</param>
		/// <param name="sourceData">The data before encryption.</param>
		/// <returns>Return from <c>true</c> If the data after encryption and encrypted data is the same,	otherwise returns <c>false</c>.</returns>
		public bool HmacSha1_96Decode (byte[] key, byte[] encryptedData, byte[] sourceData)
		{
			try
			{
				Logging.Write(Logging.Loglevel.Debug,"Entering HmacSha1_96Decode()");
				Logging.Write(Logging.Loglevel.Debug,"encryptedData = " + Utility.BytesToString(encryptedData));
				Logging.Write(Logging.Loglevel.Debug,"sourcedata = " + Utility.BytesToString(sourceData));
				HMACSHA1 hmacsha1		 = new HMACSHA1(key);
				byte[] encryptedData2	 = hmacsha1.ComputeHash(sourceData);
				byte[] sourceData2		 = new Byte[12];
				Array.Copy(encryptedData2, 0, sourceData2, 0, sourceData2.Length);
				// The comparison walks only the 12 truncated bytes, so encryptedData must hold at
				// least 12 bytes or the catch returns false.
				for(int i=0;i < sourceData2.Length;i++)
				{
					if( sourceData2[i] != encryptedData[i])
					{
						Logging.Write(Logging.Loglevel.Error,"Hash NG");
						return false;
					}
				}
				Logging.Write(Logging.Loglevel.Debug,"Hash OK.");
				return true;
			}
			catch(Exception e)
			{
				Logging.Write(Logging.Loglevel.Error,"HmacSha1_96Decode hits system decode Exception is" + e.Message);
				return false;
			}
		}
		
		/// <summary>Performs SIK generation.</summary>
		/// <param name="key">The key used in SIK generation.</param>
		/// <param name="rmtRand">The Remote Console Random Number.</param>
		/// <param name="mngRand">The BMC Random Number.</param>
		/// <param name="roll">The maximum privilege value of the account to the BMC is connected.</param>
		/// <param name="user_len">The user name length of account.</param>
		/// <param name="user">The user name of account.</param>
		/// <returns>Return the SIK.</returns>
		/// <remarks>SIK generation second step is performed the HMAC-SHA computations.
		/// the data set to be calculated arel same as RAKP Message 2 and 3
		/// exceptand is the user level only.</remarks>
		public byte[] CreateSIK (byte[] key, byte[] rmtRand, byte[] mngRand, byte[] roll, byte[] user_len, byte[] user)
		{
			try
			{
				Logging.Write(Logging.Loglevel.Debug,"Entering CreateSIK()");
				Logging.Write(Logging.Loglevel.Debug,"mngRnad = " + Utility.BytesToString(mngRand));
				Logging.Write(Logging.Loglevel.Debug,"roll = " + Utility.BytesToString(roll));
				Logging.Write(Logging.Loglevel.Debug,"user_len = " + Utility.BytesToString(user_len));
				Logging.Write(Logging.Loglevel.Debug,"user = " + Utility.BytesToString(user));
				// The HMAC input order is rmtRand, mngRand, roll, user_len, then user; changing
				// the order changes the derived key and the BMC will not agree with it.
				ArrayList tempList = new ArrayList();
				tempList.AddRange(rmtRand);
				tempList.AddRange(mngRand);
				tempList.AddRange(roll);
				tempList.AddRange(user_len);
				// A null user is allowed and simply contributes no bytes, while a null in any
				// other part raises ArgumentNullException and is rethrown as
				// PARAMETER_OUT_OF_RANGE.
				if(user!=null)
				{
					tempList.AddRange(user);
				}
				byte[] temp  = new Byte[tempList.Count];
				for ( int i=0; i<tempList.Count; i++)
				{
					temp[i] = (byte)tempList[i];
				}
				HMACSHA1 hmacsha1 = new HMACSHA1(key);
				byte[] sik = hmacsha1.ComputeHash(temp);
				return sik;
			}
			catch( ArgumentException ae)
			{
				string message = string.Format("Encryption.CreateSIK: Parameter is Null");
				Logging.Write(Logging.Loglevel.Error, message);
				throw new IpmiDetailException(message, (int)IpmiStatusCode.PARAMETER_OUT_OF_RANGE, ae);
			}
			catch(NullReferenceException nre)
			{
				string message = string.Format("Encryption.CreateSIK: Key is Null");
				Logging.Write(Logging.Loglevel.Error, message);
				throw new IpmiDetailException(message, (int)IpmiStatusCode.NODE_BUSY, nre);
			}
			catch(Exception e)
			{
				string message = string.Format("Encryption.CreateSIK: Encode Fatal Error");
				Logging.Write(Logging.Loglevel.Error, message);
				throw new IpmiDetailException(message, (int)IpmiStatusCode.NODE_BUSY, e);
			}
		}
		
		/// <summary>Perform AES-CBC-128 encryption.</summary>
		/// <param name="key">The key used in AES-CBC-128 encryption.</param>
		/// <param name="lawData">The data that is subject to encryption.</param>
		/// <returns>Return the encrypted data as byte sequence.</returns>
		/// <remarks>IV is added to the front of the encrypted data generated.</remarks> 
		public byte[] AES_CBC_128Encryption (byte[] key, byte[] lawData)
		{
			try
			{
				// The IV comes from GenerateIV, so each call picks a new IV and the same input
				// encrypts to different output.
				RijndaelManaged RMCrypto = new RijndaelManaged();
				RMCrypto.BlockSize = 128;
				RMCrypto.GenerateIV();
				// Padding is turned off because Pad below already brings the data to a whole
				// number of 16-byte blocks; leaving the library padding on as well would add a
				// second pad the receiver does not strip.
				RMCrypto.Padding = PaddingMode.None;
				byte[] IV = RMCrypto.IV;
				// BlockSize is in bits, so 128/8 gives the 16-byte block length that Pad works to.
				byte[] rawDataPad= Pad(lawData,RMCrypto.BlockSize/8);
				System.IO.MemoryStream ms = new System.IO.MemoryStream();
				CryptoStream encStream = new CryptoStream(ms,RMCrypto.CreateEncryptor(key, IV), CryptoStreamMode.Write);
				encStream.Write(rawDataPad, 0, rawDataPad.Length);
				encStream.FlushFinalBlock();
				byte[] encryptedData = ms.ToArray();
				// The result is the 16-byte IV followed by the ciphertext, so its length is 16
				// plus a multiple of 16; the receiver takes the IV from the front.
				ArrayList tempList = new ArrayList();
				tempList.AddRange(IV);
				tempList.AddRange(encryptedData);
				byte[] encryptedDataWithIV = new Byte[tempList.Count];
				for ( int i=0; i<tempList.Count; i++)
				{
					encryptedDataWithIV[i] = (byte)tempList[i];
				}
				return encryptedDataWithIV;
			}
			catch( IpmiDetailException dete)
			{
				throw dete;
			}
			catch( ArgumentException ae)
			{
				string message = string.Format("Encryption.AES_CBC_128Encryption: Parameter is Null");
				Logging.Write(Logging.Loglevel.Error, message);
				throw new IpmiDetailException(message, (int)IpmiStatusCode.PARAMETER_OUT_OF_RANGE, ae);
			}
			catch(NullReferenceException nre)
			{
				string message = string.Format("Encryption.CreateSIK: Key is Null");
				Logging.Write(Logging.Loglevel.Error, message);
				throw new IpmiDetailException(message, (int)IpmiStatusCode.NODE_BUSY, nre);
			}
			catch(Exception e)
			{
				string message = string.Format("Encryption.AES_CBC_128Encryption: Encode Fatal Error");
				Logging.Write(Logging.Loglevel.Error, message);
				throw new IpmiDetailException(message, (int)IpmiStatusCode.NODE_BUSY, e);
			}
		}
		
		/// <summary>Encrypted data is padded to an integer multiple of the block length.</summary>
		/// <param name="payload">The encrypted data.</param>
		/// <param name="blockSize">The block length to be encrypted.</param>
		/// <returns>The data that was padded to an integer multiple of the block length.</returns>
		public byte[] Pad (byte[] payload, int blockSize)
		{
			try
			{
				// The length always grows by at least one byte, since the last byte holds the pad
				// count; for example, 20 bytes with block 16 become 32 bytes, and 32 bytes become
				// 48.
				byte[] tempData	= new Byte[payload.Length/blockSize*blockSize+blockSize];
				Array.Copy(payload, 0, tempData, 0, payload.Length);
				int i		 = 0;
				int j		 = 0;
				// Pad bytes count up 1, 2, 3 and so on, and the final byte holds how many were
				// added. For 20 bytes, positions 20 to 30 get 1 to 11 and position 31 gets 11.
				for(i=payload.Length; i<(tempData.Length-1); i++)
				{
					tempData[i] = (byte)++j;
				}
				// After the loop i is the last index and j is the number of pad bytes, so the
				// trailer reads as the pad length. Input that is one byte short of a block gets
				// only this byte, set to 0.
				tempData[i]		= (byte)j;
				return tempData;
			}
			catch(Exception e)
			{
				string message = string.Format("Encryption.Pad: Padding error");
				Logging.Write(Logging.Loglevel.Error, message);
				throw new IpmiDetailException(message, (int)IpmiStatusCode.DESTINATION_UNAVAILABLE, e);
			}
		}
		
		/// <summary>Removed padding bytes inserted in the <see cref="Pad(byte[],int)"/> Metthod Data.</summary>
		/// <param name="payload">The data should removed padding bytes.</param>
		/// <returns>UnPaded data.</returns>
		/// <seealso cref="Pad(byte[],int)"/> 
		public byte[] Unpad (byte[] payload)
		{
			try
			{
				// The last byte is read as the pad count, and that many bytes plus the count byte
				// are dropped; for 32 bytes ending in 11, 20 bytes are kept.
				int paddingCount  = payload[payload.Length-1];
				int dataLength	 = payload.Length-paddingCount-1;
				// A count larger than the payload gives a negative length, and an empty payload
				// gives a bad index; both land in the catch and are reported as
				// DESTINATION_UNAVAILABLE.
				byte[] unPaddedPayload = new byte[dataLength];
				Array.Copy(payload, 0, unPaddedPayload, 0, unPaddedPayload.Length);
				return unPaddedPayload;
			}
			catch(Exception e)
			{
				string message = string.Format("Encryption.UnPad: UnPadding error");
				Logging.Write(Logging.Loglevel.Error, message);
				throw new IpmiDetailException(message, (int)IpmiStatusCode.DESTINATION_UNAVAILABLE, e);
			}
		}
		
		/// <summary>Performs AES-CBC-128 decoding.</summary>
		/// <param name="key">The key used in AES-CBC-128 decoding.</param>
		/// <param name="iv">IV value used AES-CBC-128 decoding.</param>
		/// <param name="payload">The data that is subject to decoding.</param>
		/// <returns>Return the decoded data as byte.</returns>
		public byte[] AES_CBC_128Decryption (byte[] key, byte[] iv, byte[] payload)
		{
			try
			{
				RijndaelManaged RMCrypto = new RijndaelManaged();
				RMCrypto.BlockSize = 128;
				// Padding is turned off here too, so payload must be a whole number of 16-byte
				// blocks, and any pad is left in the output for Unpad to remove.
				RMCrypto.Padding = PaddingMode.None;
				System.IO.MemoryStream ms = new System.IO.MemoryStream();
				CryptoStream encStream = new CryptoStream(ms,RMCrypto.CreateDecryptor(key, iv), CryptoStreamMode.Write);
				encStream.Write(payload, 0, payload.Length);
				encStream.FlushFinalBlock();
				byte[] decryptedData = ms.ToArray();
				return decryptedData;
			}
			catch( IpmiDetailException dete)
			{
				throw dete;
			}
			catch( ArgumentException ae)
			{
				string message = string.Format("Encryption.AES_CBC_128Decryption: Parameter is Null");
				Logging.Write(Logging.Loglevel.Error, message);
				throw new IpmiDetailException(message, (int)IpmiStatusCode.INSUFFICIENT_PRIVILEGE_LEVEL, ae);
			}
			catch(NullReferenceException nre)
			{
				string message = string.Format("Encryption.CreateSIK: Key is Null");
				Logging.Write(Logging.Loglevel.Error, message);
				throw new IpmiDetailException(message, (int)IpmiStatusCode.NODE_BUSY, nre);
			}
			catch(Exception e)
			{
				string message = string.Format("Encryption.AES_CBC_128Decryption: Encode Fatal Error");
				Logging.Write(Logging.Loglevel.Error, message);
				throw new IpmiDetailException(message, (int)IpmiStatusCode.COMMAND_PARAMETER_OUT_OF_RANGE, e);
			}
		}
		
		/// <summary>Performs MD5 Check Value computations.</summary>
		/// <param name="passwdBytesAry">The password stored in BMC with this console.</param>
		/// <param name="sessionid">The session is issued during the Activate Session command.</param>
		/// <param name="ipmiMessage">The IPMI message.</param>
		/// <param name="sessionSeqNum">Seessionn sequence number.</param>
		/// <returns>Return Calculation Check Value.</returns>
		/// <remarks><p>The MD5 digest is computed over the password, the session ID, the IPMI message,
		/// the session sequence number and the password again.</p>
		/// <p>Ipmi message hash into a string with the syntax: 
		/// IpmiMessage = netFn + responder's LUN + checksum1 + requestor's SWID(Software ID) + reqSeq + requestor's LUN + command + request data(except command data only)</p></remarks>
		public byte[] CalcMD5 (byte[] passwdBytesAry, byte[] sessionid, byte[] ipmiMessage, byte[] sessionSeqNum)
		{
			try
			{
				Logging.Write(Logging.Loglevel.Debug,"Entering CalcMD5() : Check Value");
				Logging.Write(Logging.Loglevel.Debug,"sessionid = " + Utility.BytesToString(sessionid));
				Logging.Write(Logging.Loglevel.Debug,"ipmiMessage = " + Utility.BytesToString(ipmiMessage));
				Logging.Write(Logging.Loglevel.Debug,"Session Sequence Number = " + Utility.BytesToString(sessionSeqNum));

				// The password goes in both first and last, enclosing session ID, message and
				// sequence number; changing this order gives a check value the BMC will reject.
				ArrayList tempList = new ArrayList();
				tempList.AddRange(passwdBytesAry);
				tempList.AddRange(sessionid);
				tempList.AddRange(ipmiMessage);
				tempList.AddRange(sessionSeqNum);
				tempList.AddRange(passwdBytesAry);
				byte[] temp  = new Byte[tempList.Count];
				for ( int i=0; i<tempList.Count; i++)
				{
					temp[i] = (byte)tempList[i];
				}
				return new MD5CryptoServiceProvider().ComputeHash(temp);
			}
			catch (ArgumentNullException ane)
			{
				string message = string.Format("Encryption.CalcMD5: Hash Error. tempList.Addrange() Add NULL Value.");
				Logging.Write(Logging.Loglevel.Error, message);
				throw new IpmiDetailException(message, (int)IpmiStatusCode.INVALID_DATA_FIELD, ane);
			}
			catch (Exception e)
			{
				string message = string.Format("Encryption.CalcMD5: Hash Error");
				Logging.Write(Logging.Loglevel.Error, message);
				throw new IpmiDetailException(message, (int)IpmiStatusCode.NODE_BUSY, e);
			}
		}
	}
}
