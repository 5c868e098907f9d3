/*
 * Wraps otpcore.dll SHA-2 functions with the same handle-based shape as the SHA-1 wrapper.
 * CreateSHA2 yields the int handle used by Init, Update, DoFinal, DigestToHexString and
 * DestroySHA2. Input can be hashed in several Update calls. The final digest is written into a
 * caller-allocated array whose size comes from SHA2_GET_DIGEST_LEN.
 */
using System;
using System.Runtime.InteropServices;

namespace welnerex.Util
{
    public class SHA2
     {
        /* SHA-256을 쉽게 쓸 수 있는 PInvoke함수들 */
        [DllImport("otpcore.dll")]
        public static extern int CreateSHA2();
        [DllImport("otpcore.dll")]
        public static extern void DestroySHA2(int _hSHA);
        /// <summary>
        /// The returned IntPtr points to native text and must be marshaled to a string by the
        /// caller.
        /// </summary>
        [DllImport("otpcore.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SHA2_DigestToHexString(
            int _hSHA,
            byte[] _psrc,       // Digest 할 Data 집합
            int _len);
        [DllImport("otpcore.dll")]
        public static extern void SHA2_Init(int _hSHA);
        [DllImport("otpcore.dll")]
        public static extern void SHA2_Update(
            int _hSHA,
            byte[] _psrc,    // Data 집합의 배열
            int _len);       // Data의 길이
        /// <summary>
        /// _outo carries no length, so allocate it with SHA2_GET_DIGEST_LEN bytes before calling.
        /// </summary>
        [DllImport("otpcore.dll")]
        public static extern void SHA2_DoFinal(int _hSHA, byte[] _outo);

        [DllImport("otpcore.dll")]
        public static extern void FreeBytePtr(byte[] _ptr);
        [DllImport("otpcore.dll")]
        public static extern int SHA2_GET_DIGEST_LEN();
    }
}
