// Stands in for Outlook itself: loads the add-in as Outlook does, opens mails, raises events, calls the ribbon callbacks and sends.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using evdeza.company.outlook.addin;

namespace OutlookStub
{
	public class Host
	{
		public const string ProgId = "evdeza.company.outlook.addin.Connect";
		public const string ComposeRibbonId = "Microsoft.Outlook.Mail.Compose";
		public const string ExplorerRibbonId = "Microsoft.Outlook.Explorer";

		public Application App { get; } = new Application();
		public RibbonUI Ribbon { get; } = new RibbonUI();
		public object Addin { get; private set; }
		public string ComposeXml { get; private set; }
		public string ExplorerXml { get; private set; }
		public string SentFolder { get; }
		public string LastSent { get; private set; }
		public int ApplicationSinks => App.Events.Count;
		public int InspectorsSinks => App.Inspectors.Events.Count;

		public Host(string sentFolder)
		{
			SentFolder = sentFolder;
			LicenseServerStub.StartFromEnvironment();
		}

		public void Load()
		{
			// Outlook creates the add-in through COM activation of its registered ProgId; this
			// stub instead searches the add-in's assembly by reflection for the class whose
			// ProgIdAttribute matches and creates it directly.
			var type = typeof(_IDTExtensibility2).Assembly.GetTypes().First(t => t.GetCustomAttribute<ProgIdAttribute>()?.Value == ProgId);
			Addin = Activator.CreateInstance(type);
			Array custom = new object[0];
			((_IDTExtensibility2)Addin).OnConnection(App, ext_ConnectMode.ext_cm_Startup, null, ref custom);
			ComposeXml = ((IRibbonExtensibility)Addin).GetCustomUI(ComposeRibbonId);
			ExplorerXml = ((IRibbonExtensibility)Addin).GetCustomUI(ExplorerRibbonId);
			Invoke((string)XDocument.Parse(ExplorerXml).Root.Attribute("onLoad"), Ribbon);
		}

		public MailItem Compose(string[] to, string subject, string body, string[] attachmentFiles, string html = null)
		{
			var mail = new MailItem(this) { Subject = subject, Body = body };
			if (html != null)
			{
				mail.HTMLBody = html;
				mail.BodyFormat = 2; // olFormatHTML
			}
			foreach (var address in to ?? new string[0])
				mail.Recipients.List.Add(new Recipient { Address = address });
			foreach (var file in attachmentFiles ?? new string[0])
				mail.Attachments.Add(file, 1, mail.Attachments.Count + 1, Path.GetFileName(file));
			App.ActiveInspector = new Inspector { CurrentItem = mail };
			foreach (IInspectorsEvents sink in App.Inspectors.Events.Sinks)
				sink.NewInspector(App.ActiveInspector);
			return mail;
		}

		public object Callback(string controlId, string attribute)
		{
			var element = Find(ComposeXml, controlId);
			object context = App.ActiveInspector;
			if (element == null)
			{
				element = Find(ExplorerXml, controlId);
				context = App.ActiveExplorer;
			}
			if (element == null)
				throw new ArgumentException("No control " + controlId);
			var callback = (string)element.Attribute(attribute) ?? throw new ArgumentException(controlId + " has no " + attribute);
			return Invoke(callback, new RibbonControl { Id = controlId, Context = context, Tag = (string)element.Attribute("tag") ?? "" });
		}

		public string Label(string controlId) => (string)Callback(controlId, "getLabel");
		public bool Enabled(string controlId) => (bool)Callback(controlId, "getEnabled");
		public object Image(string controlId) => Callback(controlId, "getImage");
		public void Click(string controlId) => Callback(controlId, "onAction");

		public string Send() => Send((MailItem)App.ActiveInspector?.CurrentItem ?? throw new InvalidOperationException("No mail open"));

		public string Send(MailItem mail)
		{
			bool cancel = false;
			foreach (IApplicationEvents_11 sink in App.Events.Sinks)
				sink.ItemSend(mail, ref cancel);
			if (cancel)
				return null;
			Directory.CreateDirectory(SentFolder);
			// Unlike Outlook, which passes the mail to its transport, this stub writes it to a new
			// numbered folder under SentFolder (one more than the folders already there, so the
			// third send goes to "3") holding body.txt and one file per attachment.
			var folder = Path.Combine(SentFolder, (Directory.GetDirectories(SentFolder).Length + 1).ToString());
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "body.txt"), "Subject: " + mail.Subject + "\nBodyFormat: " + mail.BodyFormat + "\n\n" + (mail.BodyFormat == 2 ? mail.HTMLBody : mail.Body));
			foreach (var attachment in mail.Attachments.List)
				File.WriteAllBytes(Path.Combine(folder, attachment.DisplayName), attachment.Data);
			if (App.ActiveInspector?.CurrentItem == mail)
				App.ActiveInspector = null;
			return LastSent = folder;
		}

		public void Quit()
		{
			Array custom = new object[0];
			((_IDTExtensibility2)Addin).OnBeginShutdown(ref custom);
			((_IDTExtensibility2)Addin).OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
		}

		private static XElement Find(string xml, string controlId)
		{
			return XDocument.Parse(xml).Descendants().FirstOrDefault(e => (string)e.Attribute("id") == controlId);
		}

		private object Invoke(string callback, object control)
		{
			try
			{
				return Addin.GetType().InvokeMember(callback, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase, null, Addin, new[] { control });
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}
	}
}
