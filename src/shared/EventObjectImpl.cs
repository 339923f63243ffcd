/*
 * Base for COM event sinks. Advise finds the connection point for interface T on the object that
 * GetEventObject returns, which subclasses must override, and registers this object as the sink.
 * Unadvise must come after Advise: it disconnects using the stored cookie and releases the
 * connection point.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.InteropServices;

namespace evdeza.company.outlook.addin.shared
{
    public abstract class EventObjectImpl<T>
    {
        protected IConnectionPoint _connectionPoint = null;
        protected int _sinkCookie = -1;

        public EventObjectImpl()
        {

        }

        public void Advise()
        {
            IConnectionPointContainer outlookConnectionPointContainer = (IConnectionPointContainer)GetEventObject();
            Guid interfaceId = typeof(T).GUID;
            outlookConnectionPointContainer.FindConnectionPoint(ref interfaceId, out _connectionPoint);
            _connectionPoint.Advise(this, out _sinkCookie);
        }

        public void Unadvise()
        {
            _connectionPoint.Unadvise(_sinkCookie);
            Marshal.ReleaseComObject(_connectionPoint);
        }

        protected virtual object GetEventObject() { return null; }
    }
}
