/*
 * Runs one blocking request/response exchange. It waits for a dial-up connection, opens TCP, and
 * sends the SCODE block, a five-digit ASCII length and then the body. It reads the same framing
 * back and returns the reply body. Once the socket is connected, every failure closes it, requests
 * a disconnect and returns null.
 */
using System;
using System.Net.Sockets;
using System.Net;

using OpenNETCF.Net;

using welnerex.Util;

namespace welnerex.Net
{
	public class FepIO
	{
		/// <summary>
		/// The host and port come from the FEP_ADDR and FEP_PORT environment variables, with
		/// defaults used when they are unset.
		/// </summary>
		protected static string INET_ADDR = Environment.GetEnvironmentVariable("FEP_ADDR") ?? "203.0.113.10";
		protected static int INET_PORT = int.Parse(Environment.GetEnvironmentVariable("FEP_PORT") ?? "20004");
		private static ConnectionManager connMgr = null;

		public static byte[] SendReceive(byte[] send, int off, int len)
		{
			byte[] scode;
			byte[] result = null;
			byte[] buffer = null;

			byte[] length = { 0, 0, 0, 0, 0 };
			scode = new byte[FepHeader.SCODE_LENGTH];
			Socket socket = null;
			IPEndPoint ep = null;

			bool foundDun = false;

			//Open a DUN connection
			connMgr = new ConnectionManager();
			connMgr.Connect();
			// The status is polled once a second. The wait gives up with null after about 26
			// seconds, as cnt counts down from 25 to 0.
			int cnt = 25;
			while(!foundDun)
			{
				if (connMgr.Status != ConnectionStatus.Connected)
				{
                    System.Threading.Thread.Sleep(1000);
					if (cnt == 0) 
					{
                        return null;
					}
				    cnt--;
				}
				else foundDun = true;
			}

			try
			{
				ep = new IPEndPoint(IPAddress.Parse(INET_ADDR), INET_PORT);
				// Create the socket
				socket = new Socket(ep.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
				if (socket != null)
					socket.Connect(ep);
			}
			catch(SocketException)
			{
			}
			catch(Exception)
			{
			}
			// Connect errors are swallowed above, so success is judged here from the socket state.
			if (socket == null || !socket.Connected)
            {
                if (socket != null)
                {
					socket.Close();
					connMgr.RequestDisconnect();
				}
				return null;
            }

			int r, i, j, tmp;

			try
			{
				// Encode length
				i = length.Length-1;
				// Writes len as five ASCII digits, most significant first. For example, 123
				// becomes "00123", and only the low five digits of a larger value are kept.
				tmp = len;
				while(i >= 0) {
					length[i] = (byte)((tmp % 10) + '0');
					tmp /= 10;
					i--;
				}

				scode[0] = FepHeader.SCODE_BYTE;
	
				socket.Send(scode, 0, scode.Length, SocketFlags.None);
			
				// Send length
				socket.Send(length, 0, length.Length, SocketFlags.None);
			
				// Send body
				socket.Send(send, off, len, SocketFlags.None);

				// Receive SCODE
				r = socket.Receive(scode, 0, scode.Length, SocketFlags.None);
				// The reply must begin with a full SCODE block whose first byte matches.
				if((r != scode.Length) || (scode[0] != FepHeader.SCODE_BYTE)) {
					socket.Close();
					connMgr.RequestDisconnect();
					return null;
				}

				// Receive length
				r = socket.Receive(length, 0, length.Length, SocketFlags.None);
				if(r != length.Length) {
					socket.Close();
					connMgr.RequestDisconnect();
					return null;
				}
				
				// The digits are built up as a negative number and then negated. For "00123", j
				// reaches -123 and becomes 123.
				i=0;j=0;
				while(i < length.Length) {
					tmp = length[i]-'0';
					j *= 10;
					j -= tmp;
					i++;
				}
				j *= -1;

				buffer = new byte[j];
				// Receive may return fewer bytes than requested, so the loop continues until j
				// bytes arrive. A result of zero or less means the peer closed the connection.
				for(i=0;i < j;)
				{
					r = socket.Receive(buffer, i, buffer.Length-i, SocketFlags.None);
					if(r <= 0)
					{
						socket.Close();
						connMgr.RequestDisconnect();
						return null;
					}
					i += r;
				}

				// close
				socket.Close();
				connMgr.RequestDisconnect();
				result = buffer;
			}
			catch(SocketException)
			{
				socket.Close();
				connMgr.RequestDisconnect();
				return null;
			}
			catch(Exception)
			{
				socket.Close();
				connMgr.RequestDisconnect();
				return null;
			}

			return result;
		}
	}
}
