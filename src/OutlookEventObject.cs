/*
 * Base for COM event sinks: Advise casts the subclass's event source to IConnectionPointContainer,
 * finds the connection point whose interface GUID matches T, and registers this object, keeping
 * the cookie that Unadvise needs.
 */
using System;
using System.Runtime.InteropServices;

namespace evdeza.company.outlook.addin
{
	public abstract class OutlookEventObject<T>
	{
		protected System.Runtime.InteropServices.ComTypes.IConnectionPoint _connectionPoint = null;
		protected int _sinkCookie = -1;

		public OutlookEventObject()
		{
		}

		public void Advise()
		{
			System.Runtime.InteropServices.ComTypes.IConnectionPointContainer icpc = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)GetEventObject();
			Guid interfaceToFind = typeof(T).GUID;
			icpc.FindConnectionPoint(ref interfaceToFind, out _connectionPoint);
			_connectionPoint.Advise(this, out _sinkCookie);
		}

		public void Unadvise()
		{
			// Must follow a successful Advise, since the stored cookie identifies this sink; the
			// connection point is released afterwards.
			_connectionPoint.Unadvise(_sinkCookie);
			if (Marshal.IsComObject(_connectionPoint))
				Marshal.ReleaseComObject(_connectionPoint);
		}

		protected virtual object GetEventObject()
		{
			return null;
		}
	}
}
