/*
 * Public disposable handle around an internal geometry-data proxy object. Validity is read
 * directly from the proxy, and two internal accessors return the same proxy reference. Dispose
 * calls Dispose(true), which calls ReleaseUnmanagedResources(true). That step disposes the proxy
 * if one is held, while the false path releases nothing.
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

    public class SteelElementGeometryData : IDisposable
    {
        public bool IsValidObject
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // There is no null check here, so if the constructor's cast yielded null this
                // throws NullReferenceException instead of returning false.
                return this.m_proxy.IsValidObject;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // The proxy was already disposed on the line above, so any finalizer is suppressed.
            GC.SuppressFinalize(this);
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

        internal Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryDataProxy getProxy()
        {
            return this.m_proxy;
        }
        internal Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryDataProxy getProxyAsSteelElementGeometryDataProxy()
        {
            return this.m_proxy;
        }
        /// <summary>
        /// Because the field is internal rather than private, other code in the assembly can read
        /// or replace the proxy without going through the accessors.
        /// </summary>
        internal Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryDataProxy m_proxy;
        internal SteelElementGeometryData(object proxy)
        {
            // The as cast yields null for a null argument or any other type, and the disposal path
            // tolerates that.
            this.m_proxy = proxy as Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryDataProxy;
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
            if (disposing && (object)this.m_proxy != null)
            {
                ((IDisposable)this.m_proxy).Dispose();
            }
        }
    }
}
