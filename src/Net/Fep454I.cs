/*
 * Parses a 454 reply. The base header is read first. The body after it is SEED-decrypted with
 * CipherKey, decoded as text and split into a help message and a trailing 8-character OTP.
 * CipherKey must be set first, because the decrypt reads its length.
 */
using System;
using System.Text;
using welnerex.Util;


namespace welnerex.Net
{
	public class Fep454I : FepHeader
	{
        public Fep454I()
			: base()
		{}

		public static int[] FIELD_OFFSET = new int[FIELD_LENGTH.Length];
		public static int SIZE = 0;

		protected byte[] _cipherKey;

		protected string _helpMsg = string.Empty;
		protected string _otp = string.Empty;
		
		public string HelpMsg
		{
			get{ return _helpMsg;}
			set{ _helpMsg = value;}
		}
		
		public string Otp
		{
			get{ return _otp;}
			set{ _otp = value;}
		}
		
		public byte[] CipherKey
		{
			get{ return _cipherKey;}
			set{ _cipherKey = value;}
		}
			
		#region Method

		/// <summary>
		/// Passes a null string key to the header parse, while the body still decrypts with
		/// CipherKey.
		/// </summary>
		public void SetBytes(byte[] b, int off, int len)
		{	
			SetBytes(b, off, len, null);
		}
	
		public void SetBytes(byte[] b, int off, int len, string cipherKey)
		{	
			base.SetBytes( b, off, len, cipherKey);

			if(!IsError() && b != null && off >= 0 && len > FepHeader.SIZE && off + len <= b.Length)
			{
                byte[] data = new byte[len - FepHeader.SIZE];

                // Only a positive result counts as success; otherwise HelpMsg and Otp keep their
                // earlier values.
                if (SEED.Decrypt(_cipherKey, _cipherKey.Length, CIPHER_ROUND, b, off + FepHeader.SIZE,
                    len - FepHeader.SIZE, data) > 0)
                {
                    string sData = Encoding.Default.GetString(data, 0, data.Length);

                    sData = sData.Replace("\n", "");

                    char chData = ' ';
                    int trail = 0;
                    //뒤에 Null이 들어오지 않도록(OTP가 숫자로 끝나는것으로 가정)
                    while (trail < sData.Length)
                    {
                        chData = sData[sData.Length - trail - 1];
                        if (char.IsDigit(chData))
                            break;
                        trail++;
                    }

                    // With no trailing non-digits, trail is 0 and the whole string stays; with
                    // "…5678XY", trail is 2 and the cut keeps through "X".
                    sData = sData.Substring(0, Math.Min(sData.Length, sData.Length - trail + 1));

                    // The last 8 characters are the OTP and the rest is the help message, whose
                    // "|" separators become line breaks; shorter text is ignored.
                    if (sData.Length >= 8)
                    {
                        _helpMsg = sData.Substring(0, sData.Length - 8);
                        _helpMsg = _helpMsg.Replace("|", "\r\n");
                        _otp = sData.Substring(sData.Length - 8, 8);
                    }
                }
			}
		}
		#endregion
	}
}
