using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;


namespace Autodesk.Revit.DB.Steel
{
    /// <summary>
    /// Provides managed access to a native steel element.
    /// </summary>
    internal partial class ISteelElementProxy : ISteelElement, System.IDisposable
    {
        // cache the proxy interface, to speed-up calls.
        private Proxy.DB.Steel.ISteelElementNativeWrapper m_proxy;

        // because C# does not support friend classes, the ctor cannot be private. To prevent 
        // generation of a default ctor, which is never used, we mark it "internal".
        internal ISteelElementProxy(object pNativeWrapper)
        {
            // The "as" cast leaves m_proxy null when the argument is not an
            // ISteelElementNativeWrapper.
            m_proxy = pNativeWrapper as Proxy.DB.Steel.ISteelElementNativeWrapper;
        }

        /// <summary>
        /// Frees unmanaged memory allocated for this object.
        /// </summary>
        private void Destroy()
        {
            ReleaseUnmanagedResources(true);
        }

        /// <summary>
        /// Releases resources when the ISteelElementProxy object is finalized.
        /// </summary>
        private void Finalizer()
        {
            ReleaseUnmanagedResources(false);
        }

        /// <summary>
        /// Frees unmanaged memory allocated for this object.
        /// </summary>
        protected virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Only an explicit dispose touches the native wrapper, because during finalization it
            // may already have been collected.
            if (disposing)
            {
                // Guards against a null wrapper left by a failed cast in the constructor.
                if (m_proxy != null)
                {
                    m_proxy.Dispose();
                }
            }
        }


        internal Proxy.DB.Steel.ISteelElementNativeWrapper getProxy()
        {
            return m_proxy;
        }

        internal Proxy.DB.Steel.ISteelElementNativeWrapper getProxyAsISteelElementBase()
        {
            return m_proxy;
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

        public void Dispose()
        {
            Dispose(true);
            // Disposing already released the wrapper, so the finalizer pass is skipped.
            GC.SuppressFinalize(this);
        }
    };
}
