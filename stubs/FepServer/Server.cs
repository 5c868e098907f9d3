// Stand-in for the OTP (FEP) server, which can't be had here. It listens on 127.0.0.1, takes one
// request a connection framed as FepIO frames it ('S', five ASCII digits of length, body) and
// answers in the layouts the program's Fep classes read: 451 issues a serial and key, 452 resets
// the count of wrong uses, 453 pages the use history, 454 gives the help text, 407 the clock.
// Every OTP is checked against the user's key and this server's clock; users and their uses are
// kept in a data file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using welnerex.Net;
using welnerex.Util;

namespace FepServer
{
    public class User
    {
        public string Serial;
        public int OtpId;
        public string Key;
        public string Hash;
        public int Errors;
    }

    public class Use
    {
        public int OtpId;
        public DateTime Time;
        public bool Right;
        public string Name;
    }

    public class Server
    {
        /// <summary>From this many wrong uses on, only a right 452 is served.</summary>
        public const int REFUSE_FROM = 5;
        const int PAGE_SIZE = 9;
        const int OTP_STEP = 30;
        static readonly string[] HELP =
        {
            "OTP 번호는 30초마다 새로 만들어집니다.",
            "회원사 사이트에서 화면의 OTP 번호 7자리를 입력하세요.",
            "OTP 번호를 5회 이상 잘못 입력하면 [메뉴]-[오류횟수 초기화]를 실행하세요.",
            "OTP 번호가 맞지 않으면 [시간설정]으로 시간을 맞추세요.",
        };

        public readonly List<User> Users = new List<User>();
        public readonly List<Use> Uses = new List<Use>();
        readonly int port;
        readonly string dataPath;
        readonly string service;
        readonly int clockOffset;
        readonly Random random = new Random();
        TcpListener listener;
        Thread thread;

        public Server(int port, string dataPath, string service, int clockOffset)
        {
            this.port = port;
            this.dataPath = dataPath;
            this.service = service;
            this.clockOffset = clockOffset;
            Load();
        }

        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            listener.Stop();
            thread.Join();
        }

        void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                using (client)
                {
                    try
                    {
                        NetworkStream stream = client.GetStream();
                        byte[] head = Read(stream, 6);
                        byte[] reply = Handle(Read(stream, int.Parse(Encoding.ASCII.GetString(head, 1, 5))));
                        byte[] frame = new byte[6 + reply.Length];
                        frame[0] = FepHeader.SCODE_BYTE;
                        Encoding.ASCII.GetBytes(reply.Length.ToString("00000")).CopyTo(frame, 1);
                        reply.CopyTo(frame, 6);
                        stream.Write(frame, 0, frame.Length);
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("request dropped: " + e.Message);
                    }
                }
            }
        }

        static byte[] Read(Stream stream, int len)
        {
            byte[] b = new byte[len];
            for (int i = 0; i < len; )
            {
                int r = stream.Read(b, i, len - i);
                if (r <= 0)
                    throw new IOException("short request");
                i += r;
            }
            return b;
        }

        public byte[] Handle(byte[] req)
        {
            FepHeader header = new FepHeader();
            header.SetBytes(req, 0, req.Length, null);
            switch (header.TrCode)
            {
                case "451":
                    return Issue(req, header.SharedKey);
                case "407":
                    byte[] clock = BitConverter.GetBytes(Clock());
                    Array.Reverse(clock);
                    return Reply("407", clock);
                case "452":
                case "453":
                case "454":
                    return Check(req, header.TrCode, header.SharedKey.Trim());
            }
            return Error(header.TrCode, "9999", "처리할 수 없는 거래입니다.");
        }

        int Clock()
        {
            return OtpCore.GetTime() + clockOffset;
        }

        /// <summary>451: a new user; the body goes both ways under the ASCII bytes of the header key.</summary>
        byte[] Issue(byte[] req, string sharedKey)
        {
            byte[] key = Encoding.Default.GetBytes(sharedKey);
            byte[] plain = new byte[req.Length];
            if (SEED.Decrypt(key, key.Length, FepHeader.CIPHER_ROUND, req, FepHeader.SIZE, req.Length - FepHeader.SIZE, plain) <= 0)
            {
                byte[] text = Encoding.Default.GetBytes("발급 요청을 읽을 수 없습니다.");
                byte[] hexKey = StringUtil.HexToBytes(sharedKey);
                byte[] cipher = new byte[SEED.EncryptLength(text.Length)];
                SEED.Encrypt(hexKey, hexKey.Length, FepHeader.CIPHER_ROUND, text, text.Length, cipher);
                return Reply("451", "9001", cipher);
            }
            User user = new User();
            user.Serial = Digits(16);
            user.OtpId = 10000001 + Users.Count;
            user.Key = Hex(20);
            user.Hash = Hex(32);
            Users.Add(user);
            Save();
            MemoryStream body = new MemoryStream();
            Put(body, user.Serial, 20);
            Put(body, user.OtpId.ToString("00000000000"), 11);
            Put(body, user.Key, 40);
            Put(body, user.Hash, 64);
            Put(body, service, 80);
            return Reply("451", Encrypt(key, body.ToArray()));
        }

        /// <summary>452, 453, 454: the body must decrypt under the key of an OTP of the user's
        /// around this server's clock and carry that OTP and the user's OTP id.</summary>
        byte[] Check(byte[] req, string tr, string hash)
        {
            User user = Users.Find(u => u.Hash == hash);
            if (user == null)
                return Error(tr, "9002", "등록되지 않은 사용자입니다.");
            string name = tr == "452" ? "오류횟수 초기화" : tr == "453" ? "이용내역 조회" : "도움말";
            byte[] plain = new byte[req.Length];
            byte[] key = null;
            string otp = null;
            foreach (int step in new int[] { 0, -OTP_STEP, OTP_STEP })
            {
                OtpCore.setTimeGap(clockOffset + step);
                byte[] seed = StringUtil.HexToBytes(user.Key);
                Fep452O keyMaker = new Fep452O();
                keyMaker.SharedKey = user.Hash;
                keyMaker.Otp = OtpCore.GetPassword(user.OtpId, seed, seed.Length).ToString();
                keyMaker.SetKey();
                int n = SEED.Decrypt(keyMaker.CipherKey, keyMaker.CipherKey.Length, FepHeader.CIPHER_ROUND, req, FepHeader.SIZE, req.Length - FepHeader.SIZE, plain);
                string padded = keyMaker.Otp.PadLeft(7, '0') + " ";
                int otpId;
                if (n >= 14 + 8 && Encoding.Default.GetString(plain, n - 8, 8) == padded
                    && int.TryParse(Encoding.Default.GetString(plain, 3, 11).Trim(), out otpId) && otpId == user.OtpId)
                {
                    key = keyMaker.CipherKey;
                    otp = padded;
                    break;
                }
            }
            Use use = new Use();
            use.OtpId = user.OtpId;
            use.Time = DateTime.Now;
            use.Right = key != null;
            use.Name = name;
            Uses.Add(use);
            if (key == null)
                user.Errors++;
            else if (tr == "452")
                user.Errors = 0;
            Save();
            if (key == null)
                return Error(tr, "9003", "OTP 번호가 맞지 않습니다. (오류 " + user.Errors + "회)");
            if (user.Errors >= REFUSE_FROM)
                return Error(tr, "9004", "OTP 오류 " + user.Errors + "회로 이용하실 수 없습니다. 오류횟수를 초기화하세요.");
            MemoryStream body = new MemoryStream();
            if (tr == "453")
            {
                if (!Page(body, user, Encoding.Default.GetString(plain, 46, 1), int.Parse(Encoding.Default.GetString(plain, 42, 4))))
                    return Error(tr, "9005", "조회기간이 올바르지 않습니다.");
            }
            else if (tr == "454")
            {
                Put(body, string.Join("|", HELP), Encoding.Default.GetByteCount(string.Join("|", HELP)));
            }
            Put(body, otp, 8);
            return Reply(tr, Encrypt(key, body.ToArray()));
        }

        /// <summary>Writes one page of the user's uses in the period, newest first.</summary>
        bool Page(MemoryStream body, User user, string period, int pageNo)
        {
            int days = period == "1" ? 7 : period == "2" ? 15 : period == "3" ? 30 : 0;
            if (days == 0)
                return false;
            DateTime end = DateTime.Now;
            DateTime start = end.Date.AddDays(1 - days);
            List<Use> found = Uses.FindAll(u => u.OtpId == user.OtpId && u.Time >= start);
            found.Sort((a, b) => b.Time.CompareTo(a.Time));
            int totalPage = Math.Max(1, (found.Count + PAGE_SIZE - 1) / PAGE_SIZE);
            int page = Math.Min(Math.Max(pageNo, 1), totalPage);
            int first = (page - 1) * PAGE_SIZE;
            int count = Math.Min(PAGE_SIZE, found.Count - first);
            Put(body, start.ToString("yyyy-MM-dd"), 10);
            Put(body, end.ToString("yyyy-MM-dd"), 10);
            Put(body, totalPage.ToString("0000"), 4);
            Put(body, page.ToString("0000"), 4);
            Put(body, count.ToString("00"), 2);
            for (int i = first; i < first + count; i++)
            {
                Put(body, found[i].Time.ToString("yyyy-MM-dd"), 10);
                Put(body, found[i].Time.ToString("HH:mm:ss"), 8);
                Put(body, found[i].Right ? "정상" : "오류", 40);
                Put(body, found[i].Name, 40);
            }
            return true;
        }

        static byte[] Encrypt(byte[] key, byte[] plain)
        {
            byte[] cipher = new byte[SEED.EncryptLength(plain.Length)];
            SEED.Encrypt(key, key.Length, FepHeader.CIPHER_ROUND, plain, plain.Length, cipher);
            return cipher;
        }

        static byte[] Reply(string tr, byte[] body)
        {
            return Reply(tr, "0000", body);
        }

        /// <summary>A header with a blank key, then the body.</summary>
        static byte[] Reply(string tr, string errorCode, byte[] body)
        {
            FepHeader header = new FepHeader(tr);
            header.ErrorCode = errorCode;
            MemoryStream reply = new MemoryStream();
            byte[] head = header.GetBytes();
            reply.Write(head, 0, head.Length);
            reply.Write(body, 0, body.Length);
            return reply.ToArray();
        }

        static byte[] Error(string tr, string errorCode, string text)
        {
            return Reply(tr, errorCode, Encoding.Default.GetBytes(text));
        }

        /// <summary>text's bytes in a field of width bytes, padded with spaces.</summary>
        static void Put(MemoryStream body, string text, int width)
        {
            byte[] field = Encoding.Default.GetBytes(new string(' ', width));
            byte[] b = Encoding.Default.GetBytes(text);
            Array.Copy(b, field, Math.Min(b.Length, width));
            body.Write(field, 0, width);
        }

        string Digits(int count)
        {
            StringBuilder s = new StringBuilder();
            s.Append((char)('1' + random.Next(9)));
            while (s.Length < count)
                s.Append((char)('0' + random.Next(10)));
            return s.ToString();
        }

        static string Hex(int bytes)
        {
            byte[] b = new byte[bytes];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(b);
            return BitConverter.ToString(b).Replace("-", "");
        }

        void Load()
        {
            if (!File.Exists(dataPath))
                return;
            foreach (string line in File.ReadAllLines(dataPath))
            {
                string[] f = line.Split('\t');
                if (f[0] == "U")
                {
                    User user = new User();
                    user.Serial = f[1];
                    user.OtpId = int.Parse(f[2]);
                    user.Key = f[3];
                    user.Hash = f[4];
                    user.Errors = int.Parse(f[5]);
                    Users.Add(user);
                }
                else if (f[0] == "L")
                {
                    Use use = new Use();
                    use.OtpId = int.Parse(f[1]);
                    use.Time = DateTime.ParseExact(f[2], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    use.Right = f[3] == "1";
                    use.Name = f[4];
                    Uses.Add(use);
                }
            }
        }

        void Save()
        {
            List<string> lines = new List<string>();
            foreach (User u in Users)
                lines.Add(string.Join("\t", "U", u.Serial, u.OtpId.ToString(), u.Key, u.Hash, u.Errors.ToString()));
            foreach (Use u in Uses)
                lines.Add(string.Join("\t", "L", u.OtpId.ToString(), u.Time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), u.Right ? "1" : "0", u.Name));
            File.WriteAllLines(dataPath, lines.ToArray());
        }
    }
}
