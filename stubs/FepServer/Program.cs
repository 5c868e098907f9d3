// Console start of the OTP server stand-in (see Server.cs). Settings: FEP_PORT (default 20004),
// FEP_DATA (default $HOME/.fep-server.dat), FEP_SERVICE (the service name sent on issue),
// FEP_CLOCK_OFFSET (seconds its clock runs ahead, default 0).
using System;
using System.IO;
using System.Threading;

namespace FepServer
{
    internal static class Program
    {
        private static void Main()
        {
            int port = int.Parse(Environment.GetEnvironmentVariable("FEP_PORT") ?? "20004");
            string data = Environment.GetEnvironmentVariable("FEP_DATA")
                ?? Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? ".", ".fep-server.dat");
            string service = Environment.GetEnvironmentVariable("FEP_SERVICE") ?? "OTP 인증 서비스";
            int offset = int.Parse(Environment.GetEnvironmentVariable("FEP_CLOCK_OFFSET") ?? "0");
            Server server = new Server(port, data, service, offset);
            server.Start();
            Console.WriteLine("OTP server stand-in on 127.0.0.1:" + port + ", data " + data);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
