/*
 * Parses an inbound message whose encrypted body holds one 8-character field. The base reads the
 * header, then the body is SEED-decrypted with the key held in CipherKey and the field is sliced
 * out.
 */
using System.Text;
using welnerex.Util;

namespace welnerex.Net
{
	public class Fep452I : FepHeader
	{
		public static int OTP = 0;
		new public static int[] FIELD_LENGTH = new int[] {8};
		new public static int[] FIELD_OFFSET = new int[FIELD_LENGTH.Length];
		new public static int SIZE = 0;
		
		/// <summary>
		/// Must be assigned through CipherKey before SetBytes; the cipherKey argument only reaches
		/// the header parse.
		/// </summary>
		protected byte[] _cipherKey = null;
		
		public Fep452I() : base()
		{
			if (SIZE == 0)
			{
				for (int i = 0; i < FIELD_OFFSET.Length; i++)
				{
					FIELD_OFFSET[i] = (i == 0) ? 0 : FIELD_OFFSET[i - 1] + FIELD_LENGTH[i - 1];
					SIZE += FIELD_LENGTH[i];
				}
			}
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
				int cipherLen = SEED.Decrypt(_cipherKey, _cipherKey.Length, CIPHER_ROUND, b, off + FepHeader.SIZE, len - FepHeader.SIZE, cipher);
				// On a failed decrypt, Otp keeps its previous value.
				if (cipherLen <= 0)
				{
					return;
				}

				_otp = Encoding.Default.GetString(cipher, FIELD_OFFSET[OTP], FIELD_LENGTH[OTP]);				
			}			
		}
	}	
}
