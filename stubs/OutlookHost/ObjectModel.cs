// Stands in for Outlook's object model: the members the add-in calls late-bound, and its connection points.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using evdeza.company.outlook.addin;

namespace OutlookStub
{
	public class ConnectionPoint : IConnectionPoint
	{
		private readonly Dictionary<int, object> _sinks = new Dictionary<int, object>();
		private readonly IConnectionPointContainer _container;
		private readonly Guid _iid;
		private int _cookie;

		public ConnectionPoint(IConnectionPointContainer container, Guid iid) { _container = container; _iid = iid; }

		public int Count => _sinks.Count;
		public List<object> Sinks => _sinks.Values.ToList();

		public void Advise(object pUnkSink, out int pdwCookie) { _sinks[pdwCookie = ++_cookie] = pUnkSink; }
		public void Unadvise(int dwCookie) { _sinks.Remove(dwCookie); }
		public void GetConnectionInterface(out Guid pIID) { pIID = _iid; }
		public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { ppCPC = _container; }
		/// <summary>
		/// This stub throws here, whereas COM connection points enumerate their advised sinks.
		/// </summary>
		public void EnumConnections(out IEnumConnections ppEnum) { throw new NotImplementedException(); }
	}

	public abstract class EventSource : IConnectionPointContainer
	{
		private readonly Guid _iid;
		public readonly ConnectionPoint Events;

		protected EventSource(Type events) { _iid = events.GUID; Events = new ConnectionPoint(this, _iid); }

		public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
		{
			if (riid != _iid) throw new COMException("No connection point", unchecked((int)0x80040200));
			ppCP = Events;
		}

		public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { throw new NotImplementedException(); }
	}

	public class Application : EventSource
	{
		public Application() : base(typeof(IApplicationEvents_11)) { }

		public Inspector ActiveInspector { get; set; }
		public Explorer ActiveExplorer { get; set; } = new Explorer();
		public Inspectors Inspectors { get; } = new Inspectors();
	}

	public class Inspectors : EventSource
	{
		public Inspectors() : base(typeof(IInspectorsEvents)) { }
	}

	public class Inspector
	{
		public object CurrentItem { get; set; }
	}

	public class Explorer
	{
		/// <summary>
		/// Always null in this stub, as though no inline reply were open; Outlook returns the
		/// inline response item while one is open in the reading pane.
		/// </summary>
		public object ActiveInlineResponse => null;
	}

	public class MailItem
	{
		private readonly Host _host;

		public MailItem(Host host) { _host = host; Attachments = new Attachments(this); }

		public string Subject { get; set; }
		public string Body { get; set; }
		public string HTMLBody { get; set; }
		public int BodyFormat { get; set; } = 1;
		public Recipients Recipients { get; } = new Recipients();
		public Attachments Attachments { get; }
		public UserProperties UserProperties { get; } = new UserProperties();
		/// <summary>
		/// Save does nothing in this stub, unlike Outlook, which stores the item.
		/// </summary>
		public void Save() { }
		public void Send() { _host.Send(this); }
	}

	public class Recipients
	{
		public readonly List<Recipient> List = new List<Recipient>();

		public int Count => List.Count;
		public Recipient this[int index] => List[index - 1];
	}

	public class Recipient
	{
		public string Address { get; set; }
	}

	public class Attachments
	{
		public readonly List<Attachment> List = new List<Attachment>();
		private readonly MailItem _parent;

		public Attachments(MailItem parent) { _parent = parent; }

		public int Count => List.Count;
		public Attachment this[int index] => List[index - 1];

		/// <summary>
		/// The type argument is ignored here; Outlook uses it to choose the kind of attachment
		/// created.
		/// </summary>
		public Attachment Add(string source, int type, int position, string displayName)
		{
			var attachment = new Attachment(_parent) { FileName = Path.GetFileName(source), DisplayName = displayName ?? Path.GetFileName(source), Position = position, Data = File.ReadAllBytes(source) };
			List.Add(attachment);
			return attachment;
		}
	}

	public class Attachment
	{
		public Attachment(MailItem parent) { Parent = parent; PropertyAccessor = new PropertyAccessor(this); }

		public string FileName { get; set; }
		public string DisplayName { get; set; }
		public int Position { get; set; }
		public MailItem Parent { get; }
		public PropertyAccessor PropertyAccessor { get; }
		public byte[] Data { get; set; }

		public void SaveAsFile(string path) { File.WriteAllBytes(path, Data); }
		public void Delete() { Parent.Attachments.List.Remove(this); }
	}

	public class PropertyAccessor
	{
		private const string AttachDataBin = "http://schemas.microsoft.com/mapi/proptag/0x37010102";
		private readonly Attachment _attachment;

		public PropertyAccessor(Attachment attachment) { _attachment = attachment; }

		public object GetProperty(string schemaName)
		{
			if (schemaName != AttachDataBin) throw new COMException("Property unknown: " + schemaName);
			return _attachment.Data;
		}

		public void SetProperty(string schemaName, object value)
		{
			if (schemaName != AttachDataBin) throw new COMException("Property unknown: " + schemaName);
			_attachment.Data = (byte[])value;
		}
	}

	public class UserProperties
	{
		public readonly List<UserProperty> List = new List<UserProperty>();

		public UserProperty this[string name] => List.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));

		/// <summary>
		/// The type argument is ignored here, while Outlook creates the property with that type.
		/// </summary>
		public UserProperty Add(string name, int type)
		{
			var property = new UserProperty(this) { Name = name };
			List.Add(property);
			return property;
		}
	}

	public class UserProperty
	{
		private readonly UserProperties _parent;

		public UserProperty(UserProperties parent) { _parent = parent; }

		public string Name { get; set; }
		public object Value { get; set; }

		public void Delete() { _parent.List.Remove(this); }
	}
}
