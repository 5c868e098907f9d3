/*
 * Checks the pieces the screens rest on, each on its own. This covers FEP reply parsing of header
 * error texts and body records, FepIO framing over a loopback socket, StringUtil, DeviceProfile
 * fed by environment variables, and MainForm's data-file and password rules. Replies are assembled
 * locally. Reply writes a FepHeader with a shared key and error code and appends a body, Seal
 * encrypts text with SEED under a key, and Field pads text to a byte width. Shifted puts three
 * bytes ahead of a reply so parsers must honour the offset they are given. Peer swaps the test
 * server for a one-shot listener on the same port and then brings it back.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using welnerex;
using welnerex.Net;
using welnerex.Util;
using Xunit;

namespace Security.Tests
{
    /// <summary>The rules, branches and error paths the jobs rest on.</summary>
    public class RuleTests : App
    {
        /// <summary>
        /// 64 hex digits, giving a 32-byte key. The same text is used both as the header's shared
        /// key and, once decoded, as the SEED key.
        /// </summary>
        static readonly string HexKey = "00112233445566778899aabbccddeeff00112233445566778899aabbccddeeff";

        [Fact]
        public void FepHeaderErrorTextIsPlainOrDecryptedWithHeaderOrCallerKey()
        {
            FepHeader h = new FepHeader();
            // With no key in the header and none passed in, the error body comes back as plain
            // text.
            h.SetBytes(Reply("", "9001", Encoding.Default.GetBytes("평문 오류")), 0, Reply("", "9001", Encoding.Default.GetBytes("평문 오류")).Length, null);
            Assert.Equal("평문 오류", h.ErrorMesg);

            // One sealed body is read twice. The first time the key travels in the header, and the
            // second time the header key is empty and the key is passed to SetBytes.
            byte[] sealedText = Seal(StringUtil.HexToBytes(HexKey), "암호 오류");
            byte[] b = Reply(HexKey, "9002", sealedText);
            h = new FepHeader();
            h.SetBytes(b, 0, b.Length, null);
            Assert.Equal("암호 오류", h.ErrorMesg);

            b = Reply("", "9002", sealedText);
            h = new FepHeader();
            h.SetBytes(b, 0, b.Length, HexKey);
            Assert.Equal("암호 오류", h.ErrorMesg);

            // Under code 0000 the reply is not an error and ErrorMesg is empty, even though a body
            // follows.
            b = Reply("", "0000", Encoding.Default.GetBytes("본문"));
            h = new FepHeader();
            h.SetBytes(b, 0, b.Length, null);
            Assert.False(h.IsError());
            Assert.Equal("", h.ErrorMesg);
        }

        [Fact]
        public void FepIoFramesRequestAndReadsReplyInPieces()
        {
            byte[] reply = Peer(delegate (NetworkStream s)
            {
                // A request is framed as 'S', a five-digit payload length and the payload, so
                // "ping" arrives as "S00004ping".
                byte[] head = ReadAll(s, 6);
                Assert.Equal("S00004", Encoding.ASCII.GetString(head));
                Assert.Equal("ping", Encoding.ASCII.GetString(ReadAll(s, 4)));
                // The reply declares five bytes but sends only two, waits 100 ms, then sends the
                // other three. SendReceive must keep reading until the declared length is
                // complete.
                s.Write(Encoding.ASCII.GetBytes("S00005he"), 0, 8);
                s.Flush();
                Thread.Sleep(100);
                s.Write(Encoding.ASCII.GetBytes("llo"), 0, 3);
            });
            Assert.Equal("hello", Encoding.ASCII.GetString(reply));
        }

        [Fact]
        public void FepIoGivesNullOnRefusedConnectionOrBadReply()
        {
            // With the server stopped, the connection is refused and SendReceive gives null.
            Server.Stop();
            Server = null;
            try
            {
                Assert.Null(FepIO.SendReceive(new byte[] { 1 }, 0, 1));
                // The three bad replies are a wrong lead letter, a header cut short before the
                // connection closes, and a declared length of 9 with only 3 bytes sent.
                foreach (string bad in new[] { "X00001a", "S000", "S00009abc" })
                    Assert.Null(Peer(delegate (NetworkStream s)
                    {
                        ReadAll(s, 7);
                        s.Write(Encoding.ASCII.GetBytes(bad), 0, bad.Length);
                    }));
            }
            finally
            {
                // The finally block restarts the shared server even when an assertion fails,
                // because Server was set to null above.
                StartServer(0);
            }
        }

        [Fact]
        public void Fep453IReadsRecordsOnlyWithinBounds()
        {
            // The page header holds the start and end dates, ten characters each, and then two
            // four-digit numbers, the first read as TotalPage. A two-digit record count follows.
            string head = "2026-12-012026-12-14" + "0002" + "0001";
            // Each record is a date (10), a time (8), a 40-byte flag and a 40-byte name, 98 bytes
            // in all.
            string record = "2026-12-14" + "10:20:30" + Field("정상", 40) + Field("이용내역 조회", 40);
            Fep453I i = Page(head + "02" + record + record);
            Assert.Equal(2, i.DataNum);
            Assert.Equal("정상", i._useFlag[1]);
            Assert.Equal("이용내역 조회", i._useName[1]);
            Assert.Equal("10:20:30", i._useTime[0]);

            // When the body holds fewer records than the count says, DataNum stays 0, but the
            // header fields are still read.
            i = Page(head + "02" + record);
            Assert.Equal(0, i.DataNum);
            Assert.Equal(2, i.TotalPage);
            i = Page(head + "10" + record);
            Assert.Equal(0, i.DataNum);
            Assert.Equal("2026-12-01", i.StDate);
        }

        [Fact]
        public void Fep454ISplitsHelpTextFromOtp()
        {
            // A 20-byte all-zero key is enough here, since encrypt and decrypt only need to agree.
            byte[] key = new byte[20];
            Fep454I i = new Fep454I();
            i.CipherKey = key;
            // The body is help text followed by the eight-character OTP "0012345 ". In the help
            // text, '|' becomes CRLF and '\n' is dropped.
            byte[] b = Reply("", "0000", Seal(key, "첫 줄 30초|둘째\n줄0012345 "));
            i.SetBytes(b, 0, b.Length);
            Assert.Equal("첫 줄 30초\r\n둘째줄", i.HelpMsg);
            Assert.Equal("0012345 ", i.Otp);
        }

        [Fact]
        public void FepRepliesAreReadWhereTheyStandInTheBuffer()
        {
            byte[] key = new byte[20];
            Fep453I page = new Fep453I();
            page.CipherKey = key;
            byte[] b = Shifted(Reply("", "0000", Seal(key, "2026-12-012026-12-14" + "0001" + "0001" + "00")));
            // Each reply is placed three bytes into the buffer and handed over with offset 3 and
            // length − 3. Every parser must read from that offset and not from 0.
            page.SetBytes(b, 3, b.Length - 3);
            Assert.Equal("2026-12-01", page.StDate);

            Fep454I help = new Fep454I();
            help.CipherKey = key;
            b = Shifted(Reply("", "0000", Seal(key, "도움말0012345 ")));
            help.SetBytes(b, 3, b.Length - 3);
            Assert.Equal("도움말", help.HelpMsg);

            Fep452I reset = new Fep452I();
            reset.CipherKey = key;
            b = Shifted(Reply("", "0000", Seal(key, "0012345 ")));
            reset.SetBytes(b, 3, b.Length - 3);
            Assert.Equal("0012345 ", reset.Otp);

            Fep451I issue = new Fep451I();
            // Issue body fields: serial (20), an 11-digit number, 40 and 64 blank bytes, and a
            // service name (80). It is sealed under HexKey, which the header also carries.
            string body = Field("1234567890123456", 20) + "00000000042" + Field("", 40) + Field("", 64) + Field("서비스", 80);
            b = Shifted(Reply(HexKey, "0000", Seal(StringUtil.HexToBytes(HexKey), body)));
            issue.SetBytes(b, 3, b.Length - 3);
            // The serial keeps its padding: 16 digits plus 4 spaces.
            Assert.Equal("1234567890123456    ", issue.OtpSerialNumber);

            Fep407I clock = new Fep407I();
            // The clock body is four raw bytes read most significant first, so 0,0,1,2 gives 1 ×
            // 256 + 2 = 258.
            b = Shifted(Reply("", "0000", new byte[] { 0, 0, 1, 2 }));
            clock.SetBytes(b, 3, b.Length - 3);
            Assert.Equal(258, clock.OtpTime);
        }

        [Fact]
        public void StringUtilGroupsTextAndReadsHex()
        {
            // ChangeText puts the separator after every n characters from the left and none at the
            // end. An empty string stays empty and null stays null.
            Assert.Equal("123-456-78", StringUtil.ChangeText("12345678", 3, "-"));
            Assert.Equal("1234-5678", StringUtil.ChangeText("12345678", 4, "-"));
            Assert.Equal("", StringUtil.ChangeText("", 4, "-"));
            Assert.Null(StringUtil.ChangeText(null, 4, "-"));
            // Odd-length hex is read as if a leading 0 were added, so "ABC" gives 0x0a, 0xbc.
            // Letters may be either case.
            Assert.Equal(new byte[] { 0x0a, 0xbc }, StringUtil.HexToBytes("ABC"));
            Assert.Equal(new byte[] { 0x00, 0xff }, StringUtil.HexToBytes("00fF"));
            Assert.Null(StringUtil.HexToBytes(null));
            Assert.Throws<FormatException>(() => StringUtil.HexToBytes("zz"));
        }

        /// <summary>
        /// setenv and unsetenv come from libc. The last argument, 1, overwrites a value that is
        /// already set.
        /// </summary>
        [DllImport("libc")]
        static extern int setenv(string name, string value, int overwrite);

        [DllImport("libc")]
        static extern int unsetenv(string name);

        [Fact]
        public void DeviceProfileReadsTapiRepliesAndPlus82Numbers()
        {
            string[] names = { "DEVICE_MODEL", "DEVICE_MANUFACTURER", "DEVICE_REVISION", "DEVICE_SERIAL", "DEVICE_SUBSCRIBER", "DEVICE_PHONE" };
            try
            {
                string[] values = { "MODEL-7", "Maker", "R2", "35123", "45123", "+821099998888" };
                for (int n = 0; n < names.Length; n++)
                    setenv(names[n], values[n], 1);
                DeviceProfile dp = new DeviceProfile();
                // A +82 phone number comes back with a leading 0 instead, and Telco is LGT here
                // even before IsProfileOK is called.
                Assert.Equal(new[] { "MODEL-7", "Maker", "R2", "35123", "45123", "01099998888", "LGT" },
                    new[] { dp.Model, dp.Manufacture, dp.Revision, dp.SerialNumber, dp.SubscriberID, dp.PhoneNumber, dp.Telco });
                Assert.True(dp.IsProfileOK());
                Assert.Equal("LGT", dp.Telco);

                setenv("DEVICE_PHONE", "+82111234567", 1);
                byte[] request = new Fep402O().GetBytes();
                // The phone number is the OTP_ID field of the 402 request, written after the
                // header at FIELD_OFFSET and padded to 11 bytes: "0111234567 ".
                Assert.Equal("0111234567 ", Encoding.Default.GetString(request, FepHeader.SIZE + Fep402O.FIELD_OFFSET[Fep402O.OTP_ID], 11));

                setenv("DEVICE_REVISION", "", 1);
                setenv("DEVICE_PHONE", "", 1);
                dp = new DeviceProfile();
                Assert.Equal("", dp.Revision);
                // With no phone number, PhoneNumber is 11 spaces and Telco stays empty until
                // IsProfileOK, which returns true and sets it to SMP.
                Assert.Equal("           ", dp.PhoneNumber);
                Assert.Equal("", dp.Telco);
                Assert.True(dp.IsProfileOK());
                Assert.Equal("SMP", dp.Telco);
            }
            finally
            {
                // All six variables are cleared even on failure, so later DeviceProfile instances
                // are not affected.
                foreach (string name in names)
                    unsetenv(name);
            }
        }

        [Fact]
        public void CheckDataFileStatesAndTheEightyFiveByteRule()
        {
            Start();
            // The first Start stores data. On the second, with no password, the set screen opens
            // with nIndex 2 and 종료 as the second soft key.
            MainForm f = Start();
            Assert.Equal(MainForm.MenuNum.UserPassWordSetView, f.menuNum);
            Assert.Equal(2, f.mUserPassWordSetView.nIndex);
            Assert.Equal("종료", f.Menu.MenuItems[1].Text);

            using (RegistryKey key = Setting())
            {
                byte[] sealedData = (byte[])key.GetValue(f.DATAFILE_NAME_OTP_1);
                // Changing a byte of the OTP_1 value still lets the start reach the set screen.
                sealedData[2] = 0;
                key.SetValue(f.DATAFILE_NAME_OTP_1, sealedData);
            }
            Assert.Equal(MainForm.MenuNum.UserPassWordSetView, Start().menuNum);

            using (RegistryKey key = Setting())
                key.SetValue(f.DATAFILE_NAME_OTP_2, new byte[84]);
            f = Start();
            Assert.Contains("데이터 파일 읽기에 실패", Msg(f));
            Assert.Equal((MainForm.MenuNum)0, f.displayMsg.menuNum);

            using (RegistryKey key = Setting())
                key.DeleteValue(f.DATAFILE_NAME_OTP_2);
            f = Start();
            Assert.Contains("데이터 파일 읽기에 실패", Msg(f));
        }

        [Fact]
        public void ReadDataFileTellsDeviceKeyPassWordAndWrong()
        {
            MainForm f = Issued(false);
            // ReadDataFile gives 2 when the data opens with the device serial, 0 when the given
            // password matches and 1 otherwise. Once a password is set, the device serial gets 1
            // as well.
            Assert.Equal(2, f.ReadDataFile(new DeviceProfile().SerialNumber));
            f = WithPassWordOn(f, "4321");
            Assert.Equal(0, f.ReadDataFile("4321"));
            Assert.Equal(1, f.ReadDataFile("1234"));
            Assert.Equal(1, f.ReadDataFile(new DeviceProfile().SerialNumber));
        }

        [Fact]
        public void PassWordScreensRejectShortOrDifferentEntries()
        {
            MainForm f = Issued(true);
            Type(f, "UserPassWordSetView", "textBoxNew", "123");
            Type(f, "UserPassWordSetView", "textBoxAgain", "123");
            Menu(f, "확인");
            // Three digits fall outside the 4 to 8 digit range. Two different entries are rejected
            // as well, and the set screen stays open.
            Assert.Contains("4~8자리", Msg(f));
            Menu(f, "확인");
            Type(f, "UserPassWordSetView", "textBoxNew", "1234");
            Type(f, "UserPassWordSetView", "textBoxAgain", "1235");
            Menu(f, "확인");
            Assert.Contains("일치하지 않습니다", Msg(f));
            Menu(f, "확인");
            Assert.Equal(MainForm.MenuNum.UserPassWordSetView, f.menuNum);
            Menu(f, "취소");
            Assert.Equal(MainForm.MenuNum.OtpView, f.menuNum);
            // Cancelling leaves the data without a password, so the device serial still gets 2.
            Assert.Equal(2, f.ReadDataFile(new DeviceProfile().SerialNumber));

            f = WithPassWordOn(f, "1234");
            Menu(f, "메뉴>5. 시리얼번호 보기");
            Type(f, "UserPassWordCheckView", "textBoxPass", "12");
            Menu(f, "확인");
            Assert.Contains("4~8자리", Msg(f));
            // An entry that is too short gets the range message but does not count as a failure. A
            // wrong four-digit entry counts as one, and the right password sets failCount back to
            // 0.
            Assert.Equal(0, f.failCount);
            Menu(f, "확인");
            Type(f, "UserPassWordCheckView", "textBoxPass", "9999");
            Menu(f, "확인");
            Assert.Contains("1회 오류", Msg(f));
            Menu(f, "확인");
            Assert.Equal(MainForm.MenuNum.UserPassWordCheckView, f.menuNum);
            Type(f, "UserPassWordCheckView", "textBoxPass", "1234");
            Menu(f, "확인");
            Assert.Equal(0, f.failCount);
        }

        [Fact]
        public void ServerViewsShowCannotConnectWhileNoServerRuns()
        {
            MainForm f = Issued(false);
            Server.Stop();
            Server = null;
            try
            {
                Menu(f, "메뉴>6. 도움말");
                Assert.Contains("서버에 연결할 수 없습니다", Msg(f));
                Menu(f, "확인");
                Assert.Equal(MainForm.MenuNum.OtpView, f.menuNum);
                Menu(f, "시간설정");
                Assert.Contains("서버에 연결할 수 없습니다", Msg(f));
                Menu(f, "확인");
                Menu(f, "메뉴>1. 이용내역 조회");
                // The period is set and DisplayUseHistory is called directly instead of tapping a
                // picture box. After the message, the form stays on UseHistory.
                f.detailUseHistory.PeriodNo = "1";
                f.detailUseHistory.DisplayUseHistory();
                Assert.Contains("서버에 연결할 수 없습니다", Msg(f));
                Menu(f, "확인");
                Assert.Equal(MainForm.MenuNum.UseHistory, f.menuNum);
                Menu(f, "상위");
                Menu(f, "메뉴>2. 오류횟수 초기화");
                Menu(f, "확인");
                Assert.Contains("서버에 연결할 수 없습니다", Msg(f));
            }
            finally
            {
                // The finally block restarts the server that the test stopped.
                StartServer(0);
            }
        }

        static MainForm WithPassWordOn(MainForm f, string pass)
        {
            // With no password stored yet, menu 3 opens the set screen directly. The two confirms
            // set the password and close the success message.
            Menu(f, "메뉴>3. 잠금비밀번호 변경");
            Type(f, "UserPassWordSetView", "textBoxNew", pass);
            Type(f, "UserPassWordSetView", "textBoxAgain", pass);
            Menu(f, "확인");
            Menu(f, "확인");
            return f;
        }

        static byte[] Seal(byte[] key, string text)
        {
            byte[] plain = Encoding.Default.GetBytes(text);
            // The cipher buffer is sized by SEED.EncryptLength for the plain byte count and
            // encrypted with FepHeader.CIPHER_ROUND rounds.
            byte[] cipher = new byte[SEED.EncryptLength(plain.Length)];
            SEED.Encrypt(key, key.Length, FepHeader.CIPHER_ROUND, plain, plain.Length, cipher);
            return cipher;
        }

        static byte[] Reply(string sharedKey, string errorCode, byte[] body)
        {
            // Every reply uses a 452 header. Only the shared key and the error code vary.
            FepHeader h = new FepHeader("452");
            h.SharedKey = sharedKey;
            h.ErrorCode = errorCode;
            MemoryStream m = new MemoryStream();
            m.Write(h.GetBytes(), 0, FepHeader.SIZE);
            m.Write(body, 0, body.Length);
            return m.ToArray();
        }

        static byte[] Shifted(byte[] reply)
        {
            // The three leading bytes stay zero, and the reply starts at index 3.
            byte[] b = new byte[3 + reply.Length];
            reply.CopyTo(b, 3);
            return b;
        }

        static string Field(string text, int width)
        {
            // Pads by encoded byte count, not by characters. For example, "1234567890123456" in
            // width 20 gets 4 spaces. Text wider than width makes the space count negative and
            // throws.
            return text + new string(' ', width - Encoding.Default.GetByteCount(text));
        }

        static Fep453I Page(string body)
        {
            // The page body is sealed under an all-zero 20-byte key with error code 0000.
            byte[] key = new byte[20];
            Fep453I i = new Fep453I();
            i.CipherKey = key;
            byte[] b = Reply("", "0000", Seal(key, body));
            i.SetBytes(b, 0, b.Length);
            return i;
        }

        static byte[] ReadAll(NetworkStream s, int len)
        {
            byte[] b = new byte[len];
            for (int i = 0; i < len; )
                i += s.Read(b, i, len - i);
            return b;
        }

        /// <summary>FepIO.SendReceive of "ping" against a peer on the server's port that answers as peer says.</summary>
        static byte[] Peer(Action<NetworkStream> peer)
        {
            // The shared server is stopped so the one-shot listener can take its port. It is
            // restarted only if one was running, so tests that set Server to null stay without it.
            bool own = Server != null;
            if (own)
                Server.Stop();
            TcpListener listener = new TcpListener(IPAddress.Loopback, Port);
            // ReuseAddress lets the listener bind the port the stopped server has just released.
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            Thread t = new Thread(delegate ()
            {
                // The thread accepts a single client, runs the peer script on its stream and
                // closes the connection.
                using (TcpClient c = listener.AcceptTcpClient())
                    peer(c.GetStream());
            });
            t.Start();
            byte[] reply = FepIO.SendReceive(Encoding.ASCII.GetBytes("ping"), 0, 4);
            // Joining before Stop lets the peer script finish, and its assertions run, before the
            // listener goes away.
            t.Join();
            listener.Stop();
            if (own)
                StartServer(0);
            return reply;
        }
    }
}
