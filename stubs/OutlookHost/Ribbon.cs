// Stands in for Office's ribbon objects: IRibbonUI (counts invalidations) and IRibbonControl.
using evdeza.company.outlook.addin;

namespace OutlookStub
{
	public class RibbonUI : IRibbonUI
	{
		public int Invalidated { get; private set; }
		public int ControlsInvalidated { get; private set; }

		public void Invalidate() { Invalidated++; }
		public void InvalidateControl(string ControlID) { ControlsInvalidated++; }
	}

	public class RibbonControl : IRibbonControl
	{
		public string Id { get; set; }
		public object Context { get; set; }
		public string Tag { get; set; }
	}
}
