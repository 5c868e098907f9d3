/*
 * Exposes otpcore.dll functions that read a time value, set a time gap, and compute an int
 * password from an id and a seed buffer.
 */
using System.Runtime.InteropServices;

namespace welnerex.Util
{
    public class OtpCore
    {
        [DllImport("otpcore.dll")]
        public static extern int GetTime();

        [DllImport("otpcore.dll")]
        public static extern void setTimeGap(int nTimeGap);

        [DllImport("otpcore.dll")]
        public static extern int GetPassword(int oidValue,
		                     byte[] seedValue ,     // SHA-1 Digest:20 bytes
							 int seedLen);
        
    }
}
