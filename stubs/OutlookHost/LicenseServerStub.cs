// Stands in for the licence server (license.example): reached through http_proxy on 127.0.0.1, it refuses every check.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace OutlookStub
{
	public static class LicenseServerStub
	{
		private static bool _started;

		public static void StartFromEnvironment()
		{
			if (!Uri.TryCreate(Environment.GetEnvironmentVariable("http_proxy") ?? "", UriKind.Absolute, out var proxy) || proxy.Host != "127.0.0.1")
				return;
			lock (typeof(LicenseServerStub))
			{
				if (_started)
					return;
				_started = true;
			}
			var listener = new TcpListener(IPAddress.Loopback, proxy.Port);
			listener.Start();
			new Thread(() => { while (true) try { Answer(listener.AcceptTcpClient()); } catch (Exception) { } }) { IsBackground = true }.Start();
		}

		private static void Answer(TcpClient client)
		{
			using (client)
			using (var stream = client.GetStream())
			{
				var head = new StringBuilder();
				while (!head.ToString().EndsWith("\r\n\r\n"))
				{
					int b = stream.ReadByte();
					if (b < 0)
						return;
					head.Append((char)b);
				}
				var body = Encoding.UTF8.GetBytes("{\"Result\":\"Invalid\",\"Message\":\"The licence is not valid.\"}");
				var response = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
				stream.Write(response, 0, response.Length);
				stream.Write(body, 0, body.Length);
			}
		}
	}
}
