/*
 * Exposes an otpcore.dll call returning a phone number as an unmanaged pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace welnerex.Util
{
    public class Phone
    {
        [DllImport("otpcore.dll")]
        public static extern IntPtr GetPhoneNumber();
    }
}
