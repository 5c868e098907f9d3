/*
 * Builds the outbound "451" request: a FepHeader followed by a 42-byte body of six fixed-width
 * text fields. The constructor computes the shared offsets once and fills carrier, model and
 * handset id from DeviceProfile. GetBytes writes the header and packs each field, padded or cut to
 * its width. It then either appends the body as is or SEED-encrypts it with the given key text.
 */
using System;
using System.Text;
using System.IO;
using welnerex.Util;

namespace welnerex.Net
{
	public class Fep451O : FepHeader
	{
		public static int TEL_ID = 0;
		public static int OTP_ID = 1;
		public static int HSET_MODEL =2;
		public static int HSET_ID = 3;
		public static int VER1 = 4;
		public static int VER2 = 5;
		new public static int[] FIELD_LENGTH = new int[] {3, 11, 16, 4, 4, 4};
		new public static int[] FIELD_OFFSET = new int[FIELD_LENGTH.Length];
		new public static int SIZE = 0;

		public Fep451O() : base("451")
		{
			// On first construction only, offsets become 0, 3, 14, 30, 34 and 38, and SIZE becomes
			// 3+11+16+4+4+4 = 42.
			if (SIZE == 0)
			{
				for (int i = 0; i < FIELD_OFFSET.Length; i++)
				{
					FIELD_OFFSET[i] = (i == 0) ? 0 : FIELD_OFFSET[i - 1] + FIELD_LENGTH[i - 1];
					SIZE += FIELD_LENGTH[i];
				}
			}

            DeviceProfile dp = new DeviceProfile();
            // Construction throws when the device profile cannot be read, so no instance exists
            // without carrier and model.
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

		public byte[] GetBytes()
		{
			return GetBytes(null);
		}

		public byte[] GetBytes(string cipherKey)
		{			
			MemoryStream bos = new MemoryStream(FepHeader.SIZE + (cipherKey == null ? SEED.EncryptLength(SIZE) : SIZE));
			MemoryStream bos2 = new MemoryStream(SIZE);			

			byte[] tmpBytes = base.GetBytes();
			bos.Write(tmpBytes, 0, tmpBytes.Length);
			
			// PadRight fills short values with spaces, and writing only FIELD_LENGTH bytes cuts
			// longer ones, so every field lands at exactly its offset.
			bos2.Write(Encoding.Default.GetBytes(_telId.PadRight(FIELD_LENGTH[TEL_ID])), 0, FIELD_LENGTH[TEL_ID]);
			bos2.Write(Encoding.Default.GetBytes(_otpId.PadRight(FIELD_LENGTH[OTP_ID])), 0, FIELD_LENGTH[OTP_ID]);
			bos2.Write(Encoding.Default.GetBytes(_hsetModel.PadRight(FIELD_LENGTH[HSET_MODEL])), 0, FIELD_LENGTH[HSET_MODEL]);
			bos2.Write(Encoding.Default.GetBytes(_hsetId.PadRight(FIELD_LENGTH[HSET_ID])), 0, FIELD_LENGTH[HSET_ID]);
			// Versions are zero-filled to four digits, so 3 becomes "0003".
			bos2.Write(Encoding.Default.GetBytes(_ver1.ToString("0000")), 0, FIELD_LENGTH[VER1]);
			bos2.Write(Encoding.Default.GetBytes(_ver2.ToString("0000")), 0, FIELD_LENGTH[VER2]);

			tmpBytes = bos2.ToArray();
			if (cipherKey == null)
			{
				bos.Write(tmpBytes, 0, tmpBytes.Length);
			}
			else
			{
				byte[] cipher = new byte[SEED.EncryptLength(SIZE)];
				byte[] key = Encoding.Default.GetBytes(cipherKey);
				int cipherLen = SEED.Encrypt(key, key.Length, CIPHER_ROUND, tmpBytes, tmpBytes.Length, cipher);

				// Returns null when the encrypted length is not the expected
				// SEED.EncryptLength(SIZE).
				if (cipherLen != cipher.Length)
				{
					return null;
				}

				bos.Write(cipher, 0, cipher.Length);				
			}
			
            return bos.ToArray();
		}
	}
}
