/*
 * Serializes a message with code "407" by writing the base header bytes into a stream.
 */
using System;
using System.IO;

using welnerex.Util;

namespace welnerex.Net
{
	public class Fep407O : FepHeader
	{
		public Fep407O() : base("407")
		{
		}

		public byte[] GetBytes()
		{
			// The capacity is only a starting size for the stream.
			MemoryStream output = new MemoryStream(FepHeader.SIZE + 
				(_sharedKey == null || _sharedKey == String.Empty? 
				SEED.EncryptLength(FepHeader.SIZE) : FepHeader.SIZE));

			byte[] tmp = base.GetBytes();

			output.Write(tmp, 0, tmp.Length);

			return output.ToArray();
		}
	}
}
