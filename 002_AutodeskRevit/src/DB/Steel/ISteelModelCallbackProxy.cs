/*
 * Adapts a native wrapper object to the ISteelModelCallback interface and ties that wrapper's
 * lifetime to this object's disposal. The constructor stores the wrapper, and both accessors
 * return that same reference. Dispose calls Dispose(bool), which calls ReleaseUnmanagedResources;
 * only the disposing-true path disposes the wrapper.
 */
namespace Autodesk.Revit.DB.Steel
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.ExternalService;
    using Autodesk.Revit.Proxy;
    using Autodesk.Revit.Proxy.DB;
    using Autodesk.Revit.Proxy.DB.Steel;
    using Autodesk.Revit.Proxy.UI;
    using Autodesk.Revit.UI;

    internal partial class ISteelModelCallbackProxy : ISteelModelCallback, IDisposable
    {
        private Autodesk.Revit.Proxy.DB.Steel.ISteelModelCallbackNativeWrapper m_proxy;
        internal ISteelModelCallbackProxy(object pNativeWrapper)
        {
            // The as cast leaves m_proxy null when the argument is null or of another type, so
            // callers of the accessors must handle a null wrapper.
            this.m_proxy = pNativeWrapper as Autodesk.Revit.Proxy.DB.Steel.ISteelModelCallbackNativeWrapper;
        }

        private void ReleaseManaged()
        {
            this.ReleaseUnmanagedResources(true);
        }

        private void ReleaseUnmanaged()
        {
            this.ReleaseUnmanagedResources(false);
        }

        protected virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // When disposing is false nothing is released. The null check stops disposal from
            // throwing when the constructor's cast produced null.
            if (disposing && (object)this.m_proxy != null)
            {
                ((IDisposable)this.m_proxy).Dispose();
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ReleaseUnmanagedResources(true);
            }
            else
            {
                ReleaseUnmanagedResources(false);
            }
        }

        internal Autodesk.Revit.Proxy.DB.Steel.ISteelModelCallbackNativeWrapper getProxy()
        {
            return this.m_proxy;
        }
        internal Autodesk.Revit.Proxy.DB.Steel.ISteelModelCallbackNativeWrapper getProxyAsISteelModelCallbackBase()
        {
            return this.m_proxy;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
