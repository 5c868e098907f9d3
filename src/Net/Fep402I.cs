/*
 * Reads the incoming 402 message: the base class parses the header, then the body is
 * SEED-decrypted with CipherKey, which must be set first, and split into four fixed-width text
 * fields. This class's static FIELD_OFFSET and SIZE describe only the body and hide the header's,
 * which is reached as FepHeader.SIZE.
 */
namespace welnerex.Net
{
	using welnerex.Util;
    using System;

	public class Fep402I : FepHeader
	{
		public static  int OTP_ID = 0;
		public static  int OTP_KEY = 1;
		public static  int PARTNER_INFO = 2;
		public static  int OTP = 3;

		public static  int[] FIELD_LENGTH = { 11, 40, 80, 8 };
		public static  int[] FIELD_OFFSET = new int [FIELD_LENGTH.Length];
		public static  int SIZE = 0;

		protected int _otpId;
		protected string _otpKey = string.Empty;
		protected string _partnerInfo = string.Empty;
		protected string _otp = string.Empty;
		protected byte[] _cipherKey;

		public Fep402I()
		{
			// The first instance fills offsets 0, 11, 51, 131 and SIZE 139; later instances skip
			// this because SIZE is no longer 0.
			if (SIZE==0) for (int i=0; i<FIELD_OFFSET.Length; i++) 
			{
				FIELD_OFFSET[i] = (i==0?0:FIELD_OFFSET[i-1]+FIELD_LENGTH[i-1]);
				SIZE += FIELD_LENGTH[i];
			}
		}

		public int OtpId 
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
		public string OtpKey 
		{
			get
			{
				return _otpKey;
			}
			set
			{
				_otpKey = value;
			}
		}
		public string PartnerInfo 
		{
			get
			{
				return _partnerInfo;
			}
			set
			{
				_partnerInfo = value;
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
		public void SetBytes(byte[] b, int off, int len)
		{
			SetBytes(b,off,len,null);
		}

		public void SetBytes(byte[] b, int off, int len, string cipherKey)
		{
			base.SetBytes(b, off, len, cipherKey);
			if (!IsError())
			{
				byte[] temp = new byte[len - FepHeader.SIZE];
                int reallen = 0;
                // The result is used only if it is positive, spans the 139-byte layout and fits
                // the buffer; otherwise the fields keep their earlier values.
                if ((reallen = SEED.Decrypt(_cipherKey, _cipherKey.Length, CIPHER_ROUND, b, off + FepHeader.SIZE, len - FepHeader.SIZE, temp)) > 0
                    && reallen >= SIZE && reallen <= temp.Length)
				{
					// Int32.Parse accepts surrounding spaces but throws on other characters or on
					// values above Int32.MaxValue; the string fields keep their padding.
					_otpId        = Int32.Parse(System.Text.Encoding.Default.GetString(temp, FIELD_OFFSET[OTP_ID]        , FIELD_LENGTH[OTP_ID]));
					_otpKey       = System.Text.Encoding.Default.GetString(temp, FIELD_OFFSET[OTP_KEY]       , FIELD_LENGTH[OTP_KEY]);
					_partnerInfo  = System.Text.Encoding.Default.GetString(temp, FIELD_OFFSET[PARTNER_INFO]  , FIELD_LENGTH[PARTNER_INFO]);
					_otp          = System.Text.Encoding.Default.GetString(temp, FIELD_OFFSET[OTP]          , FIELD_LENGTH[OTP]);
				}
			}
		}
	}
}
