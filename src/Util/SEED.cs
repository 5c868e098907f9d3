using System.Runtime.InteropServices;

namespace welnerex.Util
{
    /// <summary>
    /// The CBC and KISA pairs take the same parameters. bo must be allocated by the caller before
    /// the call, because the native side writes into it.
    /// </summary>
    public class SEED
    {
        #region CBC MODE
        [DllImport("otpcore.dll")]
        public static extern int EncryptLength(int len);
        [DllImport("otpcore.dll")]
        public static extern int Encrypt(
            byte[] key,           // 비밀키
            int pkeylen,
            int iter,
            byte[] bi,            // 암호화할 data
            int bilen,            // data의 길이
            byte[] bo);          // 암호화된 data가 들어갈 버퍼
        /// <summary>
        /// Unlike Encrypt, this also takes an offset into bi as well as the length to read.
        /// </summary>
        [DllImport("otpcore.dll")]
        public static extern int Decrypt(
            byte[] key,           // 비밀키
            int pkeylen,
            int iter,
            byte[] bi,            // 복호화할 data
            int offset,
            int bilen,            // data의 길이
            byte[] bo);          // 복호화된 data가 들어갈 버퍼
        #endregion

        #region KISA
        /// <summary>
        /// Same signature as Encrypt, so callers can switch between the two modes without changing
        /// arguments.
        /// </summary>
        [DllImport("otpcore.dll")]
        public static extern int Encrypt2(
            byte[] key,           // 비밀키
            int pkeylen,
            int iter,
            byte[] bi,            // 암호화할 data
            int bilen,            // data의 길이
            byte[] bo);          // 암호화된 data가 들어갈 버퍼
        [DllImport("otpcore.dll")]
        public static extern int Decrypt2(
            byte[] key,           // 비밀키
            int pkeylen,
            int iter,
            byte[] bi,            // 복호화할 data
            int offset,
            int bilen,            // data의 길이
            byte[] bo);          // 복호화된 data가 들어갈 버퍼
        #endregion
    }
}
