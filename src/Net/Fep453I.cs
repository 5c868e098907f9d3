/*
 * Parses a paged reply: once the base class has read the header, the body is SEED-decrypted with
 * the byte key in CipherKey and split into fixed-width fields. It holds five summary fields, then
 * up to nine usage records. Every width comes from the static FIELD_LENGTH. The first constructor
 * call derives FIELD_OFFSET and SIZE from those widths, so SetBytes depends on an instance having
 * been built.
 */
using System;
using System.Text;

namespace welnerex.Net
{
	public class Fep453I : FepHeader
	{
		public static int ST_DATE					= 0;
		public static int ED_DATE					= 1;
		public static int TOTAL_PAGE				= 2;
		public static int CUR_PAGE				= 3;
		public static int DATA_NUM					= 4;

		public static int USE_DATE				= 5;
		public static int USE_TIME					= 6;
		public static int USE_FLAG					= 7;
		public static int USE_NAME				= 8;
		public static int OTP						= 9;

		/// <summary>
		/// Widths in bytes, in the index order of the constants above. The four USE_* widths add up
		/// to one 98-byte record, and SetBytes never reads the OTP field.
		/// </summary>
		public static int[]	FIELD_LENGTH		= {10, 10, 4, 4, 2, 10, 8, 40, 40, 8};
		public static int[]	FIELD_OFFSET		= new int[FIELD_LENGTH.Length];

		public static int SIZE						= 0;

		protected string		_stDate = string.Empty;
		protected string		_edDate = string.Empty;
		protected int				_totalPage; 
		protected int				_curPage; 
		protected int				_dataNum;
		

		/// <summary>
		/// Parallel arrays, where slot i holds record i. Their length of nine caps the record
		/// count, and slots past DataNum keep their old contents.
		/// </summary>
		public	string[]				_useDate = new string[9];
		public	string[]				_useTime = new string[9];
		public	string[]				_useFlag = new string[9];
		public	string[]				_useName = new string[9];
		
		protected string			_otp = string.Empty;
		
		/// <summary>
		/// Must be set through CipherKey before SetBytes is called, because the string key passed
		/// to SetBytes goes only to the base class.
		/// </summary>
		protected byte[]			_cipherKey = null;

		public Fep453I()
		{
			// Offsets run 0, 10, 20, 24, 28, 30, 40, 48, 88, 128 and SIZE reaches 136. After that,
			// SIZE is nonzero and later instances skip the loop.
			if (SIZE == 0)
			{
				for (int i = 0; i < FIELD_OFFSET.Length; i++)
				{
					FIELD_OFFSET[i] = (i == 0) ? 0 : FIELD_OFFSET[i - 1] + FIELD_LENGTH[i - 1];
					SIZE += FIELD_LENGTH[i];
				}
			}
		}

		public string StDate
		{
			get { return _stDate; }
			set { _stDate = value; }
		}

		public string EdDate
		{
			get { return _edDate; }
			set { _edDate = value; }
		}

		public int TotalPage
		{
			get { return _totalPage; }
			set { _totalPage = value; }
		}

		public int CurPage
		{
			get { return _curPage; }
			set { _curPage = value; }
		}

		public int DataNum
		{
			get { return _dataNum; }
			set { _dataNum = value; }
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

		public void SetBytes(byte[] b, int off, int len)
		{
			SetBytes(b, off, len, null);
		}

		public void SetBytes(byte[] b, int off, int len, string cipherKey)
		{
			base.SetBytes(b, off, len, cipherKey);
			if (!IsError())
			{
				byte[]		enc = new byte[len - FepHeader.SIZE];

				// A result of zero or less means decryption failed, and every field keeps its
				// previous value.
				if (welnerex.Util.SEED.Decrypt(_cipherKey, _cipherKey.Length, CIPHER_ROUND, b, off + FepHeader.SIZE, len - FepHeader.SIZE, enc) <= 0)
					return;

				_stDate = System.Text.Encoding.Default.GetString(enc, FIELD_OFFSET[ST_DATE], FIELD_LENGTH[ST_DATE]);
				_edDate = System.Text.Encoding.Default.GetString(enc, FIELD_OFFSET[ED_DATE], FIELD_LENGTH[ED_DATE]);
				// int.Parse throws FormatException unless the field holds only an optional sign,
				// digits and blanks. For example, "  12" parses to 12.
				_totalPage = int.Parse(System.Text.Encoding.Default.GetString(enc, FIELD_OFFSET[TOTAL_PAGE], FIELD_LENGTH[TOTAL_PAGE]));
				_curPage = int.Parse(System.Text.Encoding.Default.GetString(enc, FIELD_OFFSET[CUR_PAGE], FIELD_LENGTH[CUR_PAGE]));
				_dataNum = int.Parse(System.Text.Encoding.Default.GetString(enc, FIELD_OFFSET[DATA_NUM], FIELD_LENGTH[DATA_NUM]));

				// Records begin right after the count, at body byte 30. The layout relies only on
				// the USE_* widths, not on their offsets.
				int idx = FIELD_OFFSET[DATA_NUM] + FIELD_LENGTH[DATA_NUM];				
				int recLen = FIELD_LENGTH[USE_DATE] + FIELD_LENGTH[USE_TIME] + FIELD_LENGTH[USE_FLAG] + FIELD_LENGTH[USE_NAME];
				// The record count is bounded by the 9-slot arrays and by the decrypted length.
				// Nine records need 30 + 9 * 98 = 912 bytes. Out of range, the count
				// becomes 0 and no records are read, but the dates and pages stay set.
				if (_dataNum < 0 || _dataNum > _useDate.Length || idx < 0 || idx + _dataNum * recLen > enc.Length)
				{
					_dataNum = 0;
					return;
				}
				for (int i = 0; i < _dataNum; i++)
				{
					_useDate[i] = System.Text.Encoding.Default.GetString(enc, idx, FIELD_LENGTH[USE_DATE]);		idx += FIELD_LENGTH[USE_DATE];
					_useTime[i] = System.Text.Encoding.Default.GetString(enc, idx, FIELD_LENGTH[USE_TIME]);		idx += FIELD_LENGTH[USE_TIME];
					// Flag and name are trimmed, while date and time keep any padding.
					_useFlag[i] = System.Text.Encoding.Default.GetString(enc, idx, FIELD_LENGTH[USE_FLAG]).Trim();	idx += FIELD_LENGTH[USE_FLAG];
					_useName[i] = System.Text.Encoding.Default.GetString(enc, idx, FIELD_LENGTH[USE_NAME]).Trim();	idx += FIELD_LENGTH[USE_NAME];
				}
			}
		}
	}
}
