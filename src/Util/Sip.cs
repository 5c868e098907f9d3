/*
 * Wraps the Windows CE soft input panel through coredll P/Invoke. SetType and SetPosition each
 * read the current SIPINFO with SipGetInfo, change a few members and write it back with
 * SipSetInfo, so members they leave alone keep the system's values. Visible shows or hides the
 * panel and remembers the last value set.
 */
using  System;
using  System.Runtime.InteropServices;

namespace  welnerex.Util
{
        public class Sip
        {
                 /// <summary>
                 /// Cached state for Visible. It starts false whatever the panel is actually doing
                 /// and is never read back from the system.
                 /// </summary>
                 static bool pvtVisible = false;
                 public static readonly Guid ClsidKeyboard = new Guid("42429667-ae04-11d0-a4f8-00aa00a749b9");
                 public static readonly Guid ClsidLargeKB = new Guid("a523dfc7-1a7e-4af6-991a-510e75847828");
                 public static readonly Guid ClsidMOA = new Guid("4DDFD05A-AE44-41aa-95E9-78B9847B6037");
                 public static readonly Guid ClsidIN = new Guid("427bcef5-245b-4f72-9143-773a27da358f");

                 public static void SetType(int type)
                {
                        // pvImData is assigned again after SipGetInfo because that call fills the
                        // whole struct and may overwrite it.
                        SIPINFO SipInfo = new SIPINFO();
                        SipInfo.pvImData = type;
                        // cbSize must hold the marshalled size of SIPINFO before SipGetInfo, so
                        // the native side knows how much to fill.
                        SipInfo.cbSize = Marshal.SizeOf(typeof(SIPINFO));
                        Sip.WinApi.SipGetInfo(ref SipInfo);
                        SipInfo.fdwFlags = 1;
                        SipInfo.dwImDataSize = 1;
                        SipInfo.pvImData = type;
                        Sip.WinApi.SipSetInfo(ref SipInfo);
                }

                 void Show()
                {
                       Sip.WinApi.SipShowIM(SIPStatus.SIPF_ON);
                }

                void Hide()
                {
                        Sip.WinApi.SipShowIM(SIPStatus.SIPF_OFF);
                }

                 public static void SetPosition(int top)
                {
                    SetPosition(top, 0);
                }

                 /// <summary>
                 /// Keeps the current right edge and forces a height of 80, so top 200 gives bottom
                 /// 280.
                 /// </summary>
                 public static void SetPosition(int top, int left)
                {
                      SIPINFO info = new SIPINFO();
                      info.cbSize = Marshal.SizeOf(typeof(SIPINFO));
                      Sip.WinApi.SipGetInfo(ref info);
                      info.rcSipRect.top = top;
                      info.rcSipRect.left = left;
                      info.rcSipRect.bottom = top + 80;
                      Sip.WinApi.SipSetInfo(ref info);
                }

                private class WinApi
                {
                        [DllImport("coredll.dll")]
                        public static extern int SipShowIM(SIPStatus i);

                        [DllImport("coredll.dll")]
                        public static extern bool SipSetInfo(ref SIPINFO pSipInfo);

                        [DllImport("coredll.dll")]
                        public static extern bool SipGetInfo(ref SIPINFO pSipInfo);

                        /// <summary>
                        /// SetLastError lets a failure code from SipSetCurrentIM be read afterwards
                        /// with Marshal.GetLastWin32Error.
                        /// </summary>
                        [DllImport("coredll.dll", SetLastError=true)]
                        public static extern bool SipSetCurrentIM(byte[] clsid);
                }
                
                // Struct RECT: for SipInfo
                private struct RECT
                {
                        public int left, top, right, bottom;
                }

                // Struct SIPINFO: for SipGetInfo & SipSetInfo
                private struct SIPINFO
                {
                        /// <summary>
                        /// Member order and types must match the native struct, since the
                        /// marshaller lays members out in declaration order.
                        /// </summary>
                        public int cbSize;
                        public int fdwFlags;
                        public RECT rcVisibleDesktop;
                        public RECT rcSipRect;
                        public int dwImDataSize;
                        public int pvImData;
                }
                
                // Enum SIPStatus: for SipShowIM
                private enum SIPStatus
                {
                        SIPF_OFF = 0,
                        SIPF_ON = 1
                }
                
                /// <summary>
                /// Setting shows or hides the panel. Reading returns only the cached last setting,
                /// so changes made elsewhere are not seen.
                /// </summary>
                public static bool Visible
                {
                        set
                        {
                                if(value)
                                {
                                        WinApi.SipShowIM(SIPStatus.SIPF_ON);
                                }
                                else
                                {
                                         WinApi.SipShowIM(SIPStatus.SIPF_OFF);
                                }
                                pvtVisible=value;
                        }
                        get
                        {
                                return pvtVisible;
                        }
                }
        }
}
