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
		private static TcpListener _listener;

		public static void StartFromEnvironment()
		{
			if (!Uri.TryCreate(Environment.GetEnvironmentVariable("http_proxy") ?? "", UriKind.Absolute, out var proxy) || proxy.Host != "127.0.0.1")
				return;
			lock (typeof(LicenseServerStub))
			{
				if (_listener != null)
					return;
				_listener = new TcpListener(IPAddress.Loopback, proxy.Port);
			}
			var listener = _listener;
			listener.Start();
			new Thread(() => { while (_listener == listener) try { Answer(listener.AcceptTcpClient()); } catch (Exception) { } }) { IsBackground = true }.Start();
		}

		/// <summary>Stops answering, so the licence server cannot be reached until the next start.</summary>
		public static void Stop()
		{
			lock (typeof(LicenseServerStub))
			{
				_listener?.Stop();
				_listener = null;
			}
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
