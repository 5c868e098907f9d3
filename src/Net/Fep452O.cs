/*
 * Builds the outbound "452" request, which extends the 451 layout with an 8-character OTP field
 * for a 50-byte body. The constructor fills offsets and device data the same way Fep451O does.
 * GetBytes sends the body in plain text when _sharedKey is empty. Otherwise it first calls SetKey,
 * which hashes the shared key together with the OTP into _cipherKey, and encrypts with that. The
 * derived key stays readable through CipherKey after the call.
 */
using System;
using System.Text;
using System.IO;
using welnerex.Util;

namespace welnerex.Net
{
	public class Fep452O : FepHeader
	{
		public static int TEL_ID = 0;
		public static int OTP_ID = 1;
		public static int HSET_MODEL =2;
		public static int HSET_ID = 3;
		public static int VER1 = 4;
		public static int VER2 = 5;
		public static int OTP = 6;
		new public static int[] FIELD_LENGTH = new int[] {3, 11, 16, 4, 4, 4, 8};
		new public static int[] FIELD_OFFSET = new int[FIELD_LENGTH.Length];
		new public static int SIZE = 0;

		protected byte[] _cipherKey = null;
		
		public Fep452O() : base("452")
		{
			// On first construction only, offsets become 0, 3, 14, 30, 34, 38 and 42, and SIZE
			// becomes 50.
			if (SIZE == 0)
			{
				for (int i = 0; i < FIELD_OFFSET.Length; i++)
				{
					FIELD_OFFSET[i] = (i == 0) ? 0 : FIELD_OFFSET[i - 1] + FIELD_LENGTH[i - 1];
					SIZE += FIELD_LENGTH[i];
				}
			}

            DeviceProfile dp = new DeviceProfile();
            if (dp.IsProfileOK())
            {
                _telId = dp.Telco;
                _hsetModel = dp.Model;
                _hsetId = "WM61";
                
            }
            else
            {
                throw new Exception("Device profile Fail");
            }
		}

		protected string _telId = string.Empty;
		public string TelId
		{
			get { return _telId; }
			set { _telId = value; }
		}
		
		protected string _otpId = string.Empty;
		public string OtpId
		{
			get { return _otpId; }
			set { _otpId = value; }
		}
		
		protected string _hsetModel = string.Empty;
		public string HsetModel
		{
			get { return _hsetModel; }
			set { _hsetModel = value; }
		}
		
		protected string _hsetId = string.Empty;
		public string HsetId
		{
			get { return _hsetId; }
			set { _hsetId = value; }
		}
		
		protected int _ver1 = MAJOR_VERSION;
		public int Ver1
		{
			get { return _ver1; }
			set { _ver1 = value; }
		}
		
		protected int _ver2 = MINOR_VERSION;
		public int Ver2
		{
			get { return _ver2; }
			set { _ver2 = value; }
		}
		
		protected string _otp = string.Empty;
		public string Otp
		{
			get { return _otp; }
			set { _otp = value; }
		}
		
		public byte[] CipherKey
		{
			get { return _cipherKey;  }
			set { _cipherKey = value; }
		}
		
		public byte[] GetBytes()
		{			
			MemoryStream bos = new MemoryStream(FepHeader.SIZE + ((_sharedKey == null || _sharedKey == string.Empty) ? SEED.EncryptLength(SIZE) : SIZE));
			MemoryStream bos2 = new MemoryStream(SIZE);			

			byte[] tmpBytes = base.GetBytes();
			bos.Write(tmpBytes, 0, tmpBytes.Length);
			
			bos2.Write(Encoding.Default.GetBytes(_telId.PadRight(FIELD_LENGTH[TEL_ID])), 0, FIELD_LENGTH[TEL_ID]);
			bos2.Write(Encoding.Default.GetBytes(_otpId.PadRight(FIELD_LENGTH[OTP_ID])), 0, FIELD_LENGTH[OTP_ID]);
			bos2.Write(Encoding.Default.GetBytes(_hsetModel.PadRight(FIELD_LENGTH[HSET_MODEL])), 0, FIELD_LENGTH[HSET_MODEL]);
			bos2.Write(Encoding.Default.GetBytes(_hsetId.PadRight(FIELD_LENGTH[HSET_ID])), 0, FIELD_LENGTH[HSET_ID]);
			bos2.Write(Encoding.Default.GetBytes(_ver1.ToString("0000")), 0, FIELD_LENGTH[VER1]);
			bos2.Write(Encoding.Default.GetBytes(_ver2.ToString("0000")), 0, FIELD_LENGTH[VER2]);
			
			// The OTP is zero-filled to seven digits, then space-padded to the 8-byte field, so
			// "1234" becomes "0001234 ".
			string otpStr = _otp;
			otpStr = otpStr.PadLeft(7, '0');
			otpStr = otpStr.PadRight(FIELD_LENGTH[OTP], ' ');
			bos2.Write(Encoding.Default.GetBytes(otpStr),0, FIELD_LENGTH[OTP]);

			tmpBytes = bos2.ToArray();
			// A null or empty shared key sends the body unencrypted and skips key derivation.
			if (_sharedKey == null || _sharedKey == string.Empty)
			{
				bos.Write(tmpBytes, 0, tmpBytes.Length);
			}
			else
			{
				// SetKey must run here, after _otp is final, since the cipher key depends on the
				// OTP text.
				SetKey();

				byte[] cipher = new byte[SEED.EncryptLength(SIZE)];
				int cipherLen = SEED.Encrypt(_cipherKey, _cipherKey.Length, CIPHER_ROUND, tmpBytes, tmpBytes.Length, cipher);

				// Returns null when the encrypted length differs from SEED.EncryptLength(SIZE).
				if (cipherLen != cipher.Length)
				{
					return null;
				}

				bos.Write(cipher, 0, cipher.Length);
			}
			
            return bos.ToArray();
		}

		/// <summary>
		/// Derives the body key from the first 32 bytes of the hex-decoded _sharedKey followed by
		/// the 8 OTP bytes, formatted as in GetBytes. These 40 bytes in all are run through the
		/// SHA1 handle API, and the digest becomes _cipherKey. _sharedKey must therefore decode to
		/// at least 32 bytes.
		/// </summary>
		public void SetKey()
		{
			string otpStr = _otp;
			otpStr = otpStr.PadLeft(7, '0');
			otpStr = otpStr.PadRight(FIELD_LENGTH[OTP]);

			int seedKeyLen = 32;
			int keyLen = seedKeyLen + FIELD_LENGTH[OTP];
			
            MemoryStream bos = new MemoryStream(keyLen);

            bos.Write(StringUtil.HexToBytes(_sharedKey), 0, seedKeyLen);
            bos.Write(Encoding.Default.GetBytes(otpStr), 0, FIELD_LENGTH[OTP]);
            byte[] key = bos.ToArray();

            // The handle is created, initialised, fed and finalised in that order, then destroyed
            // to release it.
            Int32 hashHandle = SHA1.CreateSHA1();
            SHA1.SHA1_Init(hashHandle);
            SHA1.SHA1_Update(hashHandle, key, key.Length);

			byte[] cipherKey = new byte[SHA1.SHA1_GET_DIGEST_LEN()];
            SHA1.SHA1_DoFinal(hashHandle, cipherKey);

            SHA1.DestroySHA1(hashHandle);
			_cipherKey = cipherKey;
		}		
	}
}
