/*
 * Builds a 454 request: the base header followed by a fixed-width 50-byte body of telco, OTP id,
 * handset model, handset id, two version numbers and the OTP. The constructor fills the static
 * field offsets once and takes telco and model from the device profile. GetBytes sends the body
 * plain when no shared key is set; otherwise it calls SetKey, which hashes the shared key with the
 * padded OTP into the SEED key, and then encrypts the body.
 */
using System;
using System.IO;
using System.Text;
using welnerex.Util;

namespace welnerex.Net
{
	public class Fep454O : FepHeader
	{
        protected byte[] _cipherKey;

		protected string _telId = string.Empty;
		protected string _otpId = string.Empty;
		protected string _hsetModel = string.Empty;
		protected string _hsetId = string.Empty;
		protected int _ver1 = MAJOR_VERSION;
        protected int _ver2 = MINOR_VERSION;
		protected string _otp = string.Empty;

		#region Field 설정
		public static int TEL_ID = 0;
		public static int OTP_ID = 1;
		public static int HSET_MODEL = 2;
		public static int HSET_ID = 3;
		public static int VER1 = 4;
		public static int VER2 = 5;
		public static int OTP = 6;
		/// <summary>
		/// Widths in bytes, indexed by the constants above; they sum to 50.
		/// </summary>
		public static int[] FIELD_LENGTH = new int[]{3, 11, 16, 4, 4, 4, 8};
		public static int[] FIELD_OFFSET = new int[FIELD_LENGTH.Length];
		public static int SIZE = 0;
		#endregion

		#region constructor
		public Fep454O() : base("454")
		{
			// Offsets are static and computed once: 0, 3, 14, 30, 34, 38, 42, leaving SIZE at 50.
			if (SIZE == 0)
			{
				for (int i = 0; i < FIELD_OFFSET.Length; i++)
				{
					FIELD_OFFSET[i] = (i == 0) ? 0 : FIELD_OFFSET[i - 1] + FIELD_LENGTH[i - 1];
					SIZE += FIELD_LENGTH[i];
				}
			}
			DeviceProfile dp = new DeviceProfile();

			if( dp.IsProfileOK() )
			{
				this._telId = dp.Telco;
				this._hsetModel = dp.Model;
                this._hsetId = "WM61";
			}
			else
			{
				// Construction fails outright when no device profile is available.
				throw new Exception("Device profile Fail");
			}
		}
		#endregion
	
		public string TelId
		{
			get{ return _telId;}
			set{ _telId = value;}
		}
		
		public string OtpId 
		{
			get{ return _otpId;}
			set{ _otpId = value;}
		}
		
		public string HsetModel 
		{
			get{ return _hsetModel;}
			set{ _hsetModel = value;}
		}
		
		public string HsetId 
		{
			get{ return _hsetId;}
			set{ _hsetId = value;}
		}
		
		public int Ver1
		{
			get{ return _ver1;}
			set{ _ver1 = value;}
		}
		
		public int Ver2
		{
			get{ return _ver2;}
			set{ _ver2 = value;}
		}
		
		public string Otp
		{
			get{ return _otp;}
			set{ _otp = value;}
		}
		
        public byte[] CipherKey
        {
            get { return _cipherKey; }
            set { _cipherKey = value; }
        }

		public byte[] GetBytes()
		{
			// Capacity is only a starting size; the stream grows as needed.
			MemoryStream ms = new MemoryStream(FepHeader.SIZE + ((_sharedKey == null || _sharedKey == string.Empty) ? SEED.EncryptLength(SIZE) : SIZE));
			MemoryStream msIn = new MemoryStream(SIZE);

			byte[] bBuf = base.GetBytes();
			ms.Write(bBuf, 0, bBuf.Length);

			// Each field is space-padded and written at exactly its width, so longer values are
			// cut to fit.
			msIn.Write(Encoding.Default.GetBytes(_telId.PadRight(FIELD_LENGTH[TEL_ID])), 0, FIELD_LENGTH[TEL_ID]);
			msIn.Write(Encoding.Default.GetBytes(_otpId.PadRight(FIELD_LENGTH[OTP_ID])), 0, FIELD_LENGTH[OTP_ID]);
            msIn.Write(Encoding.Default.GetBytes(_hsetModel.PadRight(FIELD_LENGTH[HSET_MODEL])), 0, FIELD_LENGTH[HSET_MODEL]);
            msIn.Write(Encoding.Default.GetBytes(_hsetId.PadRight(FIELD_LENGTH[HSET_ID])), 0, FIELD_LENGTH[HSET_ID]);
            // Versions are zero-padded to four digits, e.g. 1 becomes "0001".
            msIn.Write(Encoding.Default.GetBytes(_ver1.ToString("0000")), 0, FIELD_LENGTH[VER1]);
            msIn.Write(Encoding.Default.GetBytes(_ver2.ToString("0000")), 0, FIELD_LENGTH[VER2]);
            string sOtp = _otp;
            // An OTP of "123" becomes "0000123 ": zero-padded to seven characters, then one
            // trailing space fills the eighth byte.
            sOtp = sOtp.PadLeft(7, '0');
            sOtp = sOtp.PadRight(FIELD_LENGTH[OTP], ' ');
			msIn.Write(Encoding.Default.GetBytes(sOtp), 0, FIELD_LENGTH[OTP]);

			bBuf = msIn.ToArray();

			if (_sharedKey == null || _sharedKey == string.Empty)
			{
                ms.Write(bBuf, 0, bBuf.Length);
			}
			else
			{
                SetKey();

				byte[] encData = new byte[SEED.EncryptLength(SIZE)];

				// Any length other than the full encrypted size makes GetBytes return null instead
				// of a packet.
				if (SEED.Encrypt(_cipherKey, _cipherKey.Length, CIPHER_ROUND, bBuf, bBuf.Length, encData) != encData.Length)
				{
					return null;
				}
				ms.Write(encData, 0, encData.Length);
			}
			return ms.ToArray();
		}

        public void SetKey()
        {
            string sOtp = _otp;
            sOtp = sOtp.PadLeft(7, '0');
            sOtp = sOtp.PadRight(FIELD_LENGTH[OTP], ' ');

            int length = 32;

            MemoryStream ms = new MemoryStream(length);
            // Takes the first 32 bytes of the hex-decoded shared key, so it must decode to at
            // least that many.
            ms.Write(StringUtil.HexToBytes(_sharedKey), 0, length);
            // The OTP is padded exactly as in GetBytes, so the 40 hashed bytes match the OTP field
            // that is sent.
            ms.Write(Encoding.Default.GetBytes(sOtp), 0, FIELD_LENGTH[OTP]);

            byte[] tBuf = ms.ToArray();
            // The SHA-1 digest of those 40 bytes becomes the SEED key, and the hash handle is
            // released afterwards.
            int hashHandle = SHA1.CreateSHA1();
            SHA1.SHA1_Init(hashHandle);
            SHA1.SHA1_Update(hashHandle, tBuf, tBuf.Length);
            byte[] cipherKey = new byte[SHA1.SHA1_GET_DIGEST_LEN()];
            SHA1.SHA1_DoFinal(hashHandle, cipherKey);
            SHA1.DestroySHA1(hashHandle);

            _cipherKey = cipherKey;
        }
	}
}
