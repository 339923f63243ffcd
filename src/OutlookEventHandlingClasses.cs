/*
 * Wraps Outlook COM event sources in managed sink objects that forward each callback to a .NET
 * event. Each sink keeps the source object passed to its constructor and returns it from
 * GetEventObject. The base class's Advise uses that object to find the connection point for the
 * sink's interface and register the sink. Callbacks that have a .NET counterpart are relayed only
 * when a handler is attached, so events arriving before subscription are dropped. The remaining
 * interface methods are empty.
 */
using System.Security.Cryptography;

namespace evdeza.company.outlook.addin
{
	/// <summary>
	/// ClassInterfaceType.None stops COM from generating a class interface, so the connection point
	/// sees only the event interface this sink implements; each sink below carries the same
	/// attribute.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public sealed class OutlookApplicationEvents : OutlookEventObject<IApplicationEvents_11>, IApplicationEvents_11
	{
		public event ApplicationEvents_11_ItemSendEventHandler OnItemSend;
		public event ApplicationEvents_11_NewMailExEventHandler OnNewMailEx;

		private object _evtObj = null;
		public OutlookApplicationEvents(object evtObj)
		{
			_evtObj = evtObj;
		}

		protected override object GetEventObject()
		{
			return _evtObj;
		}

		#region IApplicationEvents_11 Members

		/// <summary>
		/// Cancel is passed by reference, so a handler that sets it to true reaches Outlook and the
		/// item is not sent; with no handler it stays as Outlook passed it.
		/// </summary>
		public void ItemSend(object Item, ref bool Cancel)
		{
			if (OnItemSend != null)
				OnItemSend(Item, ref Cancel);
		}

		/// <summary>
		/// Empty bodies let Outlook raise the events this sink does not forward without any effect.
		/// </summary>
		public void NewMail()
		{
		}

		public void Reminder(object Item)
		{
		}

		public void OptionsPagesAdd(object Pages)
		{
		}

		public void Startup()
		{
		}

		public void Quit()
		{
		}

		public void AdvancedSearchComplete(object SearchObject)
		{
		}

		public void AdvancedSearchStopped(object SearchObject)
		{
		}

		public void MAPILogonComplete()
		{
		}

		/// <summary>
		/// EntryIDCollection is handed on unparsed, so any splitting into separate entry IDs is
		/// left to the subscriber.
		/// </summary>
		public void NewMailEx(string EntryIDCollection)
		{
			if (OnNewMailEx != null)
				OnNewMailEx(EntryIDCollection);
		}

		#endregion
	}

	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public sealed class OutlookInspectorsEvents : OutlookEventObject<IInspectorsEvents>, IInspectorsEvents
	{
		public event IInspectorsEvents_NewInspectorEventHandler OnNewInspector;

		private object _evtObj = null;

		public OutlookInspectorsEvents(object evtObj)
		{
			_evtObj = evtObj;
		}

		protected override object GetEventObject()
		{
			return _evtObj;
		}

		#region IInspectorsEvents Members

		public void NewInspector(object Inspector)
		{
			if (OnNewInspector != null)
				OnNewInspector(Inspector);
		}

		#endregion
	}
	
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public sealed class OutlookItemEvents : OutlookEventObject<ItemEvents_10>, ItemEvents_10
	{
		public event ItemEvents_10_CloseEventHandler OnClose;

		private object _evtObj = null;

		public OutlookItemEvents(object evtObj)
		{
			_evtObj = evtObj;
		}

		protected override object GetEventObject()
		{
			return _evtObj;
		}

		#region ItemEvents_10 Members

		/// <summary>
		/// As with ItemSend, cancel travels by reference, so a handler that sets it keeps the item
		/// from closing.
		/// </summary>
		public void Close(ref bool cancel)
		{
			if (OnClose != null)
				OnClose(ref cancel);
		}

		#endregion
	}

	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public sealed class OutlookExplorerEvents : OutlookEventObject<ExplorerEvents_10>, ExplorerEvents_10
	{
		public event ExplorerEvents_10_SelectionChange OnSelectionChange;
		public event ExplorerEvents_10_Close OnClose;

		private object _evtObj = null;

		public OutlookExplorerEvents(object evtObj)
		{
			_evtObj = evtObj;
		}

		protected override object GetEventObject()
		{
			return _evtObj;
		}

		#region ExplorerEvents_10 Members

		public void SelectionChange()
		{
			if (OnSelectionChange != null)
				OnSelectionChange();
		}

		public void Close()
		{
			if (OnClose != null)
				OnClose();
		}

		#endregion
	}

	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public sealed class OutlookExplorersEvents : OutlookEventObject<IExplorersEvents>, IExplorersEvents
	{
		public event IExplorersEvents_NewExplorer OnNewExplorer;

		private object _evtObj = null;

		public OutlookExplorersEvents(object evtObj)
		{
			_evtObj = evtObj;
		}

		protected override object GetEventObject()
		{
			return _evtObj;
		}

		#region IExplorersEvents Members

		public void NewExplorer(object Explorer)
		{
			if (OnNewExplorer != null)
				OnNewExplorer(Explorer);
		}

		#endregion
	}
}
