/*
 * Parses an inbound fixed-width message made of a FepHeader followed by an encrypted body of five
 * text fields. The constructor fills the shared offset table once. SetBytes lets the base class
 * read the header, then SEED-decrypts the rest and slices each field out of the plaintext by
 * offset and length into the fields behind the properties.
 */
using System.Text;
using welnerex.Util;

namespace welnerex.Net
{
	public class Fep451I : FepHeader
	{
		public static int OTP_SERIAL_NUMBER = 0;
		public static int OTP_ID = 1;
		public static int OTP_KEY = 2;
		public static int USER_HASH =3;
		public static int ISSUE_INFO = 4;
		/// <summary>
		/// Field widths in body order. They hide the FepHeader table, so FepHeader.SIZE still means
		/// the header length.
		/// </summary>
		new public static int[] FIELD_LENGTH = new int[] {20, 11, 40, 64, 80};
		new public static int[] FIELD_OFFSET = new int[FIELD_LENGTH.Length];
		new public static int SIZE = 0;

		public Fep451I() : base()
		{
			// SIZE is shared by every instance, so offsets are built only on the first
			// construction. Here the offsets are 0, 20, 31, 71 and 135, and SIZE is 215.
			if (SIZE == 0)
			{
				for (int i = 0; i < FIELD_OFFSET.Length; i++)
				{
					FIELD_OFFSET[i] = (i == 0) ? 0 : FIELD_OFFSET[i - 1] + FIELD_LENGTH[i - 1];
					SIZE += FIELD_LENGTH[i];
				}
			}
		}

		protected string _otpSerialNumber = string.Empty;
		public string OtpSerialNumber
		{
			get { return _otpSerialNumber; }
			set { _otpSerialNumber = value; }
		}
		
		protected int _otpId;
        public int OtpId
        {
            get { return _otpId; }
            set { _otpId = value; }
        }
		
		protected string _otpKey = string.Empty;
        public string OtpKey
        {
            get { return _otpKey; }
            set { _otpKey = value; }
        }
		
		protected string _userHash = string.Empty;
        public string UserHash
        {
            get { return _userHash; }
            set { _userHash = value; }
        }
		
		protected string _issueInfo = string.Empty;
        public string IssueInfo
        {
            get { return _issueInfo; }
            set { _issueInfo = value; }
        }

		public void SetBytes(byte[] b, int off, int len)
		{
			SetBytes(b, off, len, null);
		}

		public void SetBytes(byte[] b, int off, int len, string cipherKey)
		{
			base.SetBytes(b, off, len, cipherKey);

			if (!IsError())
			{
				byte[] cipher = new byte[len - FepHeader.SIZE];
				byte[] key = null;

				// A leading space in _sharedKey selects the caller's cipherKey text as the key;
				// otherwise _sharedKey is read as hex.
				if (_sharedKey[0] == ' ')
					key = Encoding.Default.GetBytes(cipherKey);
				else
					key = StringUtil.HexToBytes(_sharedKey);

				int cipherLen = SEED.Decrypt(key, key.Length, CIPHER_ROUND, b, off + FepHeader.SIZE, len - FepHeader.SIZE, cipher);

				// A failed decrypt leaves every field at its previous value.
				if (cipherLen <= 0)
				{
					return;
				}
				
				_otpSerialNumber = Encoding.Default.GetString(cipher, FIELD_OFFSET[OTP_SERIAL_NUMBER], FIELD_LENGTH[OTP_SERIAL_NUMBER]);

				// int.Parse throws FormatException unless the 11 characters are digits, apart from
				// surrounding spaces.
				_otpId = int.Parse(Encoding.Default.GetString(cipher, FIELD_OFFSET[OTP_ID], FIELD_LENGTH[OTP_ID]));

				_otpKey = Encoding.Default.GetString(cipher, FIELD_OFFSET[OTP_KEY], FIELD_LENGTH[OTP_KEY]);
				_userHash = Encoding.Default.GetString(cipher, FIELD_OFFSET[USER_HASH], FIELD_LENGTH[USER_HASH]);
				_issueInfo = Encoding.Default.GetString(cipher, FIELD_OFFSET[ISSUE_INFO], FIELD_LENGTH[ISSUE_INFO]);
			}			
		}
	}	
}
