/*
 * Holds the 71-byte message header used by the 402 messages: a 64-character shared key, a
 * 4-character error code and a 3-character transaction code. GetBytes writes these fields padded
 * to width. SetBytes reads them back and, when the error code signals a failure, turns the
 * remaining bytes into an error message, decrypting them with SEED when a key is available. The
 * static helpers check the 6-byte prefix that is read ahead of a message.
 */
namespace welnerex.Net
{
	using welnerex.Util;
	using System.IO;

	public class FepHeader
	{
		public static  string SCODE = "S";
		public static  byte SCODE_BYTE = (byte) 'S';
		public static  int SCODE_LENGTH = 1;

		public static  int SIZE_OF_TR_LENGTH = 5;
		public static  int CIPHER_ROUND = 5;

		public static  int MAJOR_VERSION = 2;
		public static  int MINOR_VERSION = 0;
		
		public static  int SHARED_KEY = 0;
		public static  int ERROR_CODE = 1;
		public static  int TR_CODE = 2;

		public static  int[] FIELD_LENGTH = {64, 4, 3};
		public static  int[] FIELD_OFFSET = new int [FIELD_LENGTH.Length];
		public static  int SIZE = 0;

		protected string _sharedKey = string.Empty;
		protected string _errorCode = "0000";
		protected string _trCode = string.Empty;

 	// extra
		protected string _errorMesg = string.Empty;

		public FepHeader()
		{
			// Offsets 0, 64, 68 and SIZE 71 are computed on the first construction; both
			// constructors repeat this step.
			if (SIZE==0) for (int i=0; i<FIELD_OFFSET.Length; i++) 
			{
				FIELD_OFFSET[i] = (i==0?0:FIELD_OFFSET[i-1]+FIELD_LENGTH[i-1]);
				SIZE += FIELD_LENGTH[i];
			}
		}

		public FepHeader(string trCode)
		{
			if (SIZE==0) for (int i=0; i<FIELD_OFFSET.Length; i++) 
			{
				FIELD_OFFSET[i] = (i==0?0:FIELD_OFFSET[i-1]+FIELD_LENGTH[i-1]);
				SIZE += FIELD_LENGTH[i];
			}
			_trCode = trCode;
		}

		public string SharedKey 
		{
			get {return _sharedKey;}
			set {_sharedKey = value;}
		}
		public string ErrorCode 
		{
			get {return _errorCode;}
			set {_errorCode = value;}
		}
		public string TrCode 
		{
			get {return _trCode;}
			set {_trCode = value;}
		}

		public string ErrorMesg 
		{
			get {return _errorMesg;}
			set {_errorMesg = value;}
		}

		public byte[] GetBytes()
		{
			MemoryStream os = new MemoryStream(SIZE);

			os.Write(System.Text.Encoding.Default.GetBytes(_sharedKey.PadRight(FIELD_LENGTH[SHARED_KEY])), 0, FIELD_LENGTH[SHARED_KEY]);
			os.Write(System.Text.Encoding.Default.GetBytes(_errorCode.PadRight(FIELD_LENGTH[ERROR_CODE])), 0, FIELD_LENGTH[ERROR_CODE]);
			os.Write(System.Text.Encoding.Default.GetBytes(_trCode.PadRight(FIELD_LENGTH[TR_CODE])), 0, FIELD_LENGTH[TR_CODE]);

			return os.ToArray();
		}

		public bool IsError()
		{
			// An empty code or "0000" means success; any other code, even four spaces, counts as
			// an error.
			return _errorCode!=null && _errorCode!=string.Empty && !"0000".Equals(_errorCode);
		} 

		public static int preReadLength() {
			return SCODE_LENGTH+SIZE_OF_TR_LENGTH;
		}

		public static bool isHeaderAvailable(byte[] preReadBytes) {
			// The prefix is the 'S' byte plus SIZE_OF_TR_LENGTH (5) bytes, 6 in all; only the
			// length and the first byte are checked.
			if (preReadBytes==null || preReadBytes.Length!=preReadLength()) return false;
			if (preReadBytes[0]!=SCODE_BYTE) return false; 
			return true;
		}

		public void SetBytes(byte[] b, int off, int len, string cipherKey)
		{
			if (b == null || off < 0 || len < SIZE || off > b.Length - len)
			{
				throw new System.ArgumentOutOfRangeException("len");
			}
			_sharedKey = System.Text.Encoding.Default.GetString(b, off+FIELD_OFFSET[SHARED_KEY], FIELD_LENGTH[SHARED_KEY]);
			// A key whose first character is a space is kept untrimmed; that leading space later
			// marks the header as carrying no key.
			if (_sharedKey[0]!=' ') _sharedKey = System.Text.Encoding.Default.GetString(b, off+FIELD_OFFSET[SHARED_KEY], FIELD_LENGTH[SHARED_KEY]).Trim();
			_errorCode = System.Text.Encoding.Default.GetString(b, off+FIELD_OFFSET[ERROR_CODE], FIELD_LENGTH[ERROR_CODE]);
			_trCode = System.Text.Encoding.Default.GetString(b, off+FIELD_OFFSET[TR_CODE], FIELD_LENGTH[TR_CODE]);
			if (IsError()) {
				// With no header key and no cipherKey, the error text is read as plain text.
				// Otherwise it is decrypted with whichever hex key is present, and left unchanged
				// if decryption returns 0 or less.
				if (_sharedKey[0] == ' ' && cipherKey == null) {
					_errorMesg = System.Text.Encoding.Default.GetString(b,off+SIZE,len-SIZE);
				} else {
					byte[] temp = new byte[len - SIZE];
					string key = null;
					if (_sharedKey[0] == ' ') {
						key = cipherKey;
					} else {
						key = _sharedKey;
					}
					int reallen = 0;
					if ((reallen = SEED.Decrypt(welnerex.Util.StringUtil.HexToBytes(key),welnerex.Util.StringUtil.HexToBytes(key).Length, CIPHER_ROUND, b, off+SIZE, len-SIZE, temp)) > 0) {
						_errorMesg = System.Text.Encoding.Default.GetString(temp, 0, reallen);
					}
				}
			}
		}
	}
}
