/*
 * Wraps otpcore.dll SHA-1 functions that work on an int handle. CreateSHA1 returns the handle that
 * Init, Update, DoFinal, DigestToHexString and DestroySHA1 take. Data can be fed in pieces through
 * SHA1_Update with an explicit length. SHA1_DoFinal writes the digest into a buffer the caller
 * allocates, sized from SHA1_GET_DIGEST_LEN.
 */
using System;
using System.Runtime.InteropServices;

namespace welnerex.Util
{
    public class SHA1
    {
        /* SHA1을 쉽게 쓸 수 있는 PInvoke함수들 */
        [DllImport("otpcore.dll")]
        public static extern int CreateSHA1();
        [DllImport("otpcore.dll")]
        public static extern void DestroySHA1(int hSHA1);
        /// <summary>
        /// The hex digest comes back as an unmanaged pointer, which the caller converts with
        /// Marshal before use.
        /// </summary>
        [DllImport("otpcore.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SHA1_DigestToHexString(
            int hSHA1,
            byte[] psrc,       // Digest 할 Data 집합
            int len);
        [DllImport("otpcore.dll")]
        public static extern void SHA1_Init(int hSHA);
        [DllImport("otpcore.dll")]
        public static extern void SHA1_Update(
            int hSHA1,
            byte[] psrc,    // Data 집합의 배열
            int len);       // Data의 길이
        /// <summary>
        /// outo is passed as a raw pointer with no length, so it must already hold at least
        /// SHA1_GET_DIGEST_LEN bytes.
        /// </summary>
        [DllImport("otpcore.dll")]
        public static extern void SHA1_DoFinal(int hSHA, byte[] outo);

        [DllImport("otpcore.dll")]
        public static extern void FreeBytePtr(byte[] ptr);
        [DllImport("otpcore.dll")]
        public static extern int SHA1_GET_DIGEST_LEN();
    }
}
