/*
 * Reads a message made of the base header followed by a 4-byte OTP time. The base class parses the
 * header first, and the time is decoded only when no error was reported and enough bytes remain.
 */
using System;

using welnerex.Util;

namespace welnerex.Net
{
	public class Fep407I : FepHeader
	{
		public Fep407I()
		{
			// FIELD_OFFSET and SIZE are static, so only the first instance fills them. With one
			// 4-byte field this gives FIELD_OFFSET {0} and SIZE 4.
			if(SIZE == 0)
			{
				for(int i = 0; i < FIELD_OFFSET.Length; i++)
				{
					FIELD_OFFSET[i] = i == 0? 0 : FIELD_OFFSET[i-1]+FIELD_LENGTH[i-1];
					SIZE += FIELD_LENGTH[i];
				}
			}
		}

		public int OtpTime
		{
			get
			{
				return _otpTime;
			}
			set
			{
				_otpTime = value;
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
			SetBytes(b, off, len, null);
		}

		public void SetBytes(byte[] b, int off, int len, string cipherKey)
		{
			base.SetBytes(b, off, len, cipherKey);

			if(!IsError())
			{
				if(len - FepHeader.SIZE >= 4 && b != null && b.Length >= off + FepHeader.SIZE + 4)
				{
					byte[] tmp;
					tmp = new byte[4];
					// The bytes are reversed so that a big-endian value on the wire reads
					// correctly through BitConverter on a little-endian host.
					for(int i = 0; i < 4; i++)
					{
						tmp[4 - i - 1] = b[off + FepHeader.SIZE + i];
					}
					
					_otpTime = BitConverter.ToInt32(tmp, 0);
				}
			}
		}

		public static int OTP_TIME = 0;

		public static int[] FIELD_LENGTH = { 4 };

		public static int[] FIELD_OFFSET = new int[FIELD_LENGTH.Length];

		public static int SIZE = 0;

		protected int _otpTime;

		protected byte[] _cipherKey;
	}
}
