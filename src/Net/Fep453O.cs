/*
 * Builds a request: first the base header with code "453", then a 55-byte fixed-width body. The
 * constructor derives the static offsets once and takes the carrier and model from DeviceProfile.
 * Callers set the remaining fields through properties. GetBytes writes each field padded or cut to
 * its width. The body is appended as plain text when no shared key is set, and otherwise
 * SEED-encrypted under a key that SetKey derives from the shared key and the OTP.
 */
using System;
using System.Text;
using System.IO;
using welnerex.Util;

namespace welnerex.Net
{
	public class Fep453O : FepHeader
	{
		public static int TEL_ID					= 0;
		public static int OTP_ID					= 1;
		public static int HSET_MODEL				= 2;
		public static int HSET_ID					= 3;
		public static int VER1						= 4;
		public static int VER2						= 5;
		public static int PAGE_NO					= 6;
		public static int PERIOD_NO				= 7;
		public static int OTP						= 8;

		/// <summary>
		/// The derived offsets are 0, 3, 14, 30, 34, 38, 42, 46, 47, and SIZE is 55.
		/// </summary>
		public static int[] FIELD_LENGTH			= {3, 11, 16, 4, 4, 4, 4, 1, 8};
		public static int[] FIELD_OFFSET			= new int[FIELD_LENGTH.Length];

		public static int SIZE						= 0;		
		
		
		protected string _telId = string.Empty;
		protected string _otpId = string.Empty;
		protected string _hsetModel = string.Empty;
		protected string _hsetId = string.Empty;
		protected int _ver1 = FepHeader.MAJOR_VERSION;
		protected int _ver2 = FepHeader.MINOR_VERSION;
		protected int _pageNo = 1;
		protected string _periodNo = string.Empty;
		protected string _otp = string.Empty;
		protected byte[] _cipherKey = null;
				
		public Fep453O()
			: base("453")
		{
			if (SIZE == 0)
			{
				for (int i = 0; i < FIELD_OFFSET.Length; i++)
				{
					FIELD_OFFSET[i] = (i == 0) ? 0 : FIELD_OFFSET[i - 1] + FIELD_LENGTH[i - 1];
					SIZE += FIELD_LENGTH[i];
				}
			}

			DeviceProfile device = new DeviceProfile();
			// The handset ID is a fixed value and is not read from the device.
			if (device.IsProfileOK())
			{
				_telId = device.Telco;
				_hsetModel = device.Model;
				_hsetId = "WM61";
			}
			else
				throw new Exception("Device profile Fail");
		}

		public string TelId
		{
			get { return _telId; }
			set { _telId = value; }
		}

		public string OtpId
		{
			get { return _otpId; }
			set { _otpId = value; }
		}

		public string HsetModel
		{
			get { return _hsetModel; }
			set { _hsetModel = value; }
		}

		public string HsetId
		{
			get { return _hsetId; }
			set { _hsetId = value; }
		}

		public int Ver1
		{
			get { return _ver1; }
			set { _ver1 = value; }
		}

		public int Ver2
		{
			get { return _ver2; }
			set { _ver2 = value; }
		}

		public int PageNo
		{
			get { return _pageNo; }
			set { _pageNo = value; }
		}

		public string PeriodNo
		{
			get { return _periodNo; }
			set { _periodNo = value; }
		}

		public string Otp
		{
			get { return _otp; }
			set { _otp = value; }
		}

		public byte[] CipherKey
		{
			get { return _cipherKey; }
			set { _cipherKey = value; }
		}

		public byte[] GetBytes()
		{
			// The buffer is never written to; its length only sets the starting capacity of
			// stream, which grows as needed.
			byte[] buffer = new byte[FepHeader.SIZE + ((_sharedKey == null || _sharedKey == string.Empty) ? SEED.EncryptLength(SIZE) : SIZE)];
			MemoryStream stream = new MemoryStream(buffer.Length);
			// String fields are space-padded on the right, and Write copies just FIELD_LENGTH
			// bytes, so longer text gets cut.
			MemoryStream ms = new MemoryStream(SIZE);
			byte[] tmp;

			tmp = base.GetBytes();
			stream.Write(tmp, 0, tmp.Length);

			// Telephone Corp Indicator
			ms.Write(Encoding.Default.GetBytes(_telId.PadRight(FIELD_LENGTH[TEL_ID])), 0, FIELD_LENGTH[TEL_ID]);

			// OTP ID
			ms.Write(Encoding.Default.GetBytes(_otpId.PadRight(FIELD_LENGTH[OTP_ID])), 0, FIELD_LENGTH[OTP_ID]);

			// Handset model
			ms.Write(Encoding.Default.GetBytes(_hsetModel.PadRight(FIELD_LENGTH[HSET_MODEL])), 0, FIELD_LENGTH[HSET_MODEL]);

			// Handset ID
			ms.Write(Encoding.Default.GetBytes(_hsetId.PadRight(FIELD_LENGTH[HSET_ID])), 0, FIELD_LENGTH[HSET_ID]);

			// Version
			ms.Write(Encoding.Default.GetBytes(_ver1.ToString("0000")), 0, FIELD_LENGTH[VER1]);
			// Numbers are zero-filled to four digits, so 2 becomes "0002". Longer values keep only
			// their first four characters, so 12345 becomes "1234".
			ms.Write(Encoding.Default.GetBytes(_ver2.ToString("0000")), 0, FIELD_LENGTH[VER2]);

			// Page No
			ms.Write(Encoding.Default.GetBytes(_pageNo.ToString("0000")), 0, FIELD_LENGTH[PAGE_NO]);

			// Use Period No
			ms.Write(Encoding.Default.GetBytes(_periodNo.PadRight(FIELD_LENGTH[PERIOD_NO])), 0, FIELD_LENGTH[PERIOD_NO]);

			// OTP
			string str = _otp;
			// For example, "1234" becomes "0001234 ". SetKey builds these same eight bytes.
			str = str.PadLeft(7, '0');
			str = str.PadRight(FIELD_LENGTH[OTP], ' ');
			ms.Write(Encoding.Default.GetBytes(str), 0, FIELD_LENGTH[OTP]);

			tmp = ms.ToArray();
			if (_sharedKey == null || _sharedKey == string.Empty)
				stream.Write(tmp, 0, tmp.Length);
			else
			{
				// The key is derived again on every call, replacing the previous CipherKey.
				SetKey();

				byte[] encBody = new byte[SEED.EncryptLength(SIZE)];
				// Any count other than EncryptLength(55) makes GetBytes return null.
				if (SEED.Encrypt(_cipherKey, _cipherKey.Length, CIPHER_ROUND, tmp, tmp.Length, encBody) != encBody.Length)
					return null;

				stream.Write(encBody, 0, encBody.Length);
			}

			return stream.ToArray();
		}

		public void SetKey()
		{
			string str = _otp;
			str = str.PadLeft(7, '0');
			str = str.PadRight(FIELD_LENGTH[OTP], ' ');

			int sharedKeyLen = 32;
			int len = sharedKeyLen + FIELD_LENGTH[OTP];
			MemoryStream ms = new MemoryStream(len);
	
			// Only the first 32 bytes (64 hex digits) are used. A shorter key makes this Write
			// throw.
			ms.Write(StringUtil.HexToBytes(_sharedKey), 0, sharedKeyLen);
			ms.Write(Encoding.Default.GetBytes(str), 0, FIELD_LENGTH[OTP]);
			byte[] buffer = ms.ToArray();

			// The SHA-1 digest of these 40 bytes becomes the cipher key.
			int hashHandle = SHA1.CreateSHA1();
			SHA1.SHA1_Init(hashHandle);
			SHA1.SHA1_Update(hashHandle, buffer, buffer.Length);
			byte[] hash = new byte[SHA1.SHA1_GET_DIGEST_LEN()];
			SHA1.SHA1_DoFinal(hashHandle, hash);
			SHA1.DestroySHA1(hashHandle);

			_cipherKey = hash;
		}
	}
}
