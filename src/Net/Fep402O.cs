/*
 * Builds the outgoing 402 request. The constructor fills the telco, phone number and handset model
 * from the device profile. GetBytes writes the header followed by a 50-byte body of fixed-width
 * text fields. When the header carries a shared key, SetKey hashes it with the padded OTP into
 * _cipherKey, replacing any CipherKey the caller set, and the body is SEED-encrypted; without a
 * shared key the body goes out as plain text.
 */
namespace welnerex.Net
{
	using System.IO;
	using welnerex.Util;

	public class Fep402O : FepHeader
	{
		public static  int TEL_ID   = 0;
		public static  int OTP_ID   = 1;
		public static  int HSET_MODEL = 2;
		public static  int HSET_ID  = 3;
		public static  int VER1     = 4;
		public static  int VER2     = 5;
		public static  int OTP      = 6;

		public static  int[] FIELD_LENGTH = { 3, 11, 16, 4, 4, 4, 8 };
		public static  int[] FIELD_OFFSET = new int [FIELD_LENGTH.Length];
		public static  int SIZE = 0;

		protected string _telId = string.Empty;
		protected string _otpId = string.Empty;
		protected string _hsetModel = string.Empty;
		protected string _hsetId = string.Empty;
		protected int _ver1 = MAJOR_VERSION;
		protected int _ver2 = MINOR_VERSION;
		protected string _otp = string.Empty;
		protected byte[] _cipherKey;

		public Fep402O() : base("402")
		{
			// Offsets become 0, 3, 14, 30, 34, 38, 42 and SIZE 50, computed on the first
			// construction only.
			if (SIZE==0) for (int i=0; i<FIELD_OFFSET.Length; i++) {
				FIELD_OFFSET[i] = (i==0?0:FIELD_OFFSET[i-1]+FIELD_LENGTH[i-1]);
				SIZE += FIELD_LENGTH[i];
			}
            DeviceProfile dp = new DeviceProfile();
            // Construction throws when the profile is not usable, so no instance exists without
            // device data.
            if (dp.IsProfileOK())
            {
				_telId = dp.Telco;
				_otpId = dp.PhoneNumber;
				_hsetModel = dp.Model;
				_hsetId = "WM61";
			}
			else
			{
				throw new System.Exception("Device profile Fail");
			}
		}

		public string TelId 
		{
			get
			{
				return _telId;
			}
			set
			{
				_telId = value;
			}
		}
		public string OtpId 
		{
			get
			{
				return _otpId;
			}
			set
			{
				_otpId = value;
			}
		}
		public string HsetModel 
		{
			get
			{
				return _hsetModel;
			}
			set
			{
				_hsetModel = value;
			}
		}
		public string HsetId 
		{
			get
			{
				return _hsetId;
			}
			set
			{
				_hsetId = value;
			}
		}
		public int Ver1 
		{
			get
			{
				return _ver1;
			}
			set
			{
				_ver1 = value;
			}
		}
		public int Ver2 
		{
			get
			{
				return _ver2;
			}
			set
			{
				_ver2 = value;
			}
		}
		public string Otp 
		{
			get
			{
				return _otp;
			}
			set
			{
				_otp = value;
			}
		}
		public byte[] CipherKey 
		{
			get
			{
				return _cipherKey;
			}
			set
			{
				_cipherKey = value;
			}
		}

		public byte[] GetBytes()
		{
			// encryption
			MemoryStream os = new MemoryStream(FepHeader.SIZE + (_sharedKey==null || _sharedKey==string.Empty?SEED.EncryptLength(SIZE):SIZE));
			MemoryStream osBefore = new MemoryStream(SIZE);

			byte[] b = base.GetBytes();
			os.Write(b, 0, b.Length);
			// Each field is right-padded with spaces and only its width in bytes is written, so a
			// longer value is cut; a telco of "AB" becomes "AB ".
			osBefore.Write(System.Text.Encoding.Default.GetBytes(_telId.PadRight(FIELD_LENGTH[TEL_ID])), 0, FIELD_LENGTH[TEL_ID]);
			int c = 0;
			// Like the other fields this one is padded, so a 10-digit number also gives 11 bytes.
			osBefore.Write(System.Text.Encoding.Default.GetBytes(c.ToString(_otpId).PadRight(FIELD_LENGTH[OTP_ID])), 0, FIELD_LENGTH[OTP_ID]);
			osBefore.Write(System.Text.Encoding.Default.GetBytes(_hsetModel.PadRight(FIELD_LENGTH[HSET_MODEL])), 0, FIELD_LENGTH[HSET_MODEL]);
			osBefore.Write(System.Text.Encoding.Default.GetBytes(_hsetId.PadRight(FIELD_LENGTH[HSET_ID])), 0, FIELD_LENGTH[HSET_ID]);
			// Versions are zero-padded to four digits, so MAJOR_VERSION 2 is written as "0002".
			osBefore.Write(System.Text.Encoding.Default.GetBytes(_ver1.ToString("0000")), 0, FIELD_LENGTH[VER1]);
			osBefore.Write(System.Text.Encoding.Default.GetBytes(_ver2.ToString("0000")), 0, FIELD_LENGTH[VER2]);
			string tempOtp = _otp;
			// The OTP is zero-filled to seven characters and a space is appended, so "1234"
			// becomes "0001234 "; SetKey builds the same string, and the two must stay alike.
			tempOtp = tempOtp.PadLeft(FIELD_LENGTH[OTP]-1,'0');
			tempOtp = tempOtp.PadRight(FIELD_LENGTH[OTP], ' ');
			osBefore.Write(System.Text.Encoding.Default.GetBytes(tempOtp), 0, FIELD_LENGTH[OTP]);

			b = osBefore.ToArray();
			if (_sharedKey==null || _sharedKey==string.Empty) {
				os.Write(b, 0, b.Length);
			} else {
				SetKey();
				byte[] b2 = new byte[SEED.EncryptLength(SIZE)];

                // A ciphertext length other than EncryptLength(50) makes GetBytes return null
                // rather than a partial message.
                if (SEED.Encrypt(_cipherKey, _cipherKey.Length, CIPHER_ROUND, b, b.Length, b2) != b2.Length) 
				{
					return null;
				}
				os.Write(b2, 0, b2.Length);
			}

			return os.ToArray();
		}

		public void SetKey() 
		{
			string tempOtp = _otp;
			tempOtp = tempOtp.PadLeft(FIELD_LENGTH[OTP]-1,'0');
			tempOtp = tempOtp.PadRight(FIELD_LENGTH[OTP], ' ');
			int hexKeyLen = 32;
			int len = hexKeyLen + FIELD_LENGTH[OTP];
			MemoryStream os = new MemoryStream(len);
			// The key material is 32 bytes from the hex shared key plus the 8 OTP bytes, 40 in
			// all; MemoryStream.Write throws if the converted key is shorter than 32 bytes.
			os.Write(StringUtil.HexToBytes(_sharedKey), 0, hexKeyLen);
			os.Write(System.Text.Encoding.Default.GetBytes(tempOtp), 0, FIELD_LENGTH[OTP]);
			byte[] tempKey = os.ToArray();
            // The hash handle is created, initialised, fed, finalised and destroyed in that order,
            // and its digest becomes the SEED key.
            int hashHandle = SHA1.CreateSHA1();
            SHA1.SHA1_Init(hashHandle);
            SHA1.SHA1_Update(hashHandle, tempKey, tempKey.Length);
			byte[] tempCipherKey = new byte[SHA1.SHA1_GET_DIGEST_LEN()];
            SHA1.SHA1_DoFinal(hashHandle, tempCipherKey);
            SHA1.DestroySHA1(hashHandle);
			_cipherKey = tempCipherKey;
		}
	}
}
