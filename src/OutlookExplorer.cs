/*
 * Tracks one Outlook explorer window: Initialize creates and advises an event sink for it and
 * attaches close and selection handlers, and the close handler unadvises the sink and clears it so
 * it stops receiving callbacks after the window closes.
 */
using System.Windows;

namespace evdeza.company.outlook.addin
{
	internal class OutlookExplorer
	{
		private object _explorer = null;
		private OutlookExplorerEvents _explorerEvents = null;

		public OutlookExplorer()
		{
		}

		public void Initialize(object explorer)
		{
			_explorer = explorer;
			_explorerEvents = new OutlookExplorerEvents(explorer);
			_explorerEvents.Advise();
			
			// register event handlers for explorer events
			_explorerEvents.OnClose += new ExplorerEvents_10_Close(explorerEvents_OnClose);
			_explorerEvents.OnSelectionChange += new ExplorerEvents_10_SelectionChange(explorerEvents_OnSelectionChange);
		}

		private void explorerEvents_OnSelectionChange()
		{
		}

		private void explorerEvents_OnClose()
		{
			if (_explorerEvents != null)
				_explorerEvents.Unadvise();
			_explorerEvents = null;
		}
	}
}
