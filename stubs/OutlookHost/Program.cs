// Stands in for Outlook's window: loads the add-in, then runs typed commands from standard input.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace OutlookStub
{
	/// <summary>
	/// Builds a Host from the argument after --sent, or "sent" if there is none, and loads it. It
	/// then runs one command per line of standard input, skipping blank and # lines and echoing
	/// each command after "&gt; ". An exception prints an error line and the loop goes on. Quit or
	/// the end of input sets Quitting, which frees a thread held in the unhandled-exception
	/// handler.
	/// </summary>
	public static class Program
	{
		private static readonly ManualResetEvent Quitting = new ManualResetEvent(false);

		public static void Main(string[] args)
		{
			int sent = Array.IndexOf(args, "--sent");
			// Outlook goes on when the add-in throws on another thread: the error is printed and that thread waits
			// for quit, since Mono ends the process once this handler returns.
			AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
			{
				Console.WriteLine("error: " + e.ExceptionObject.GetType().FullName + ": " + ((Exception)e.ExceptionObject).Message);
				Quitting.WaitOne();
				Environment.Exit(0);
			};
			var host = new Host(sent >= 0 && sent + 1 < args.Length ? args[sent + 1] : "sent");
			host.Load();
			Console.WriteLine("loaded: application sinks " + host.ApplicationSinks + ", inspectors sinks " + host.InspectorsSinks);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line == "" || line.StartsWith("#"))
					continue;
				var parts = line.Split(new[] { ' ' }, 2);
				var arg = parts.Length > 1 ? parts[1].Trim() : "";
				Console.WriteLine("> " + line);
				try
				{
					switch (parts[0])
					{
						case "compose":
							var values = Regex.Matches(arg, @"(\w+)=(.*?)(?=\s+\w+=|$)").Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
							values.TryGetValue("subject", out var subject);
							values.TryGetValue("body", out var body);
							values.TryGetValue("html", out var html);
							var mail = host.Compose(List(values, "to"), subject, body, List(values, "attach"), html);
							Console.WriteLine("composed: " + mail.Attachments.Count + " attachments, ribbon invalidated " + host.Ribbon.Invalidated);
							break;
						case "xml":
							Console.WriteLine(arg == "explorer" ? host.ExplorerXml : host.ComposeXml);
							break;
						case "label":
							Console.WriteLine(host.Label(arg));
							break;
						case "enabled":
							Console.WriteLine(host.Enabled(arg));
							break;
						case "image":
							Console.WriteLine(host.Image(arg)?.GetType().FullName ?? "null");
							break;
						case "visible":
							Console.WriteLine(host.Callback(arg, "getVisible"));
							break;
						case "click":
							host.Click(arg);
							Console.WriteLine("clicked");
							break;
						case "send":
							Console.WriteLine(host.Send() ?? "cancelled");
							break;
						case "quit":
							host.Quit();
							Console.WriteLine("quit: application sinks " + host.ApplicationSinks + ", inspectors sinks " + host.InspectorsSinks);
							Quitting.Set();
							return;
						default:
							Console.WriteLine("unknown command");
							break;
					}
				}
				catch (Exception e)
				{
					Console.WriteLine("error: " + e.GetType().FullName + ": " + e.Message);
				}
			}
			Quitting.Set();
		}

		private static string[] List(System.Collections.Generic.Dictionary<string, string> values, string key)
		{
			return values.TryGetValue(key, out var value) ? value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
		}
	}
}
