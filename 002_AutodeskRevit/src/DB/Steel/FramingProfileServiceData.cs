using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;


namespace Autodesk.Revit.DB.Steel
{
    ///<summary>
    /// Contains arguments for framing profile update server.
    /// </summary>
    public class FramingProfileServiceData : System.IDisposable
    {
        // cache the proxy object and its data, to speed-up calls.
        internal Proxy.DB.Steel.FramingProfileServiceDataProxy m_proxy;

        // because C# does not support friend classes, the ctor cannot be private. To prevent 
        // generation of a default ctor, which is never used, we mark it "internal".
        internal FramingProfileServiceData(object proxy)
        {
            // The "as" cast leaves m_proxy null when the argument is not a
            // FramingProfileServiceDataProxy; no exception is raised here.
            m_proxy = proxy as Proxy.DB.Steel.FramingProfileServiceDataProxy;
        }

        /// <summary>
        /// Frees unmanaged memory allocated for this object.
        /// </summary>
        private void Destroy()
        {
            ReleaseUnmanagedResources(true);
        }

        /// <summary>
        /// Releases resources when the FramingProfileServiceData object is finalized.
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
            // Only an explicit dispose touches the proxy, because during finalization the proxy
            // may already have been collected.
            if (disposing)
            {
                // Guards against a null proxy left by a failed cast in the constructor.
                if (m_proxy != null)
                {
                    m_proxy.Dispose();
                }
            }
        }

        /// <summary>
        /// True if this object is still valid in Revit.
        /// </summary>
        /// <remarks>
        /// Depending on user actions FramingProfileServiceData can become disconnected from underlying database data.
        /// This is a user-level invisible operation, but API user can still use the given FramingProfileServiceData instance.
        /// The only information that can be extracted is information stored in FramingProfileServiceData.
        /// </remarks>
        public bool IsValidObject
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Throws NullReferenceException if the constructor received an object of another
                // type.
                return m_proxy.IsValidObject;
            }
        }

        internal Proxy.DB.Steel.FramingProfileServiceDataProxy getProxy()
        {
            return m_proxy;
        }

        internal Proxy.DB.Steel.FramingProfileServiceDataProxy getProxyAsFramingProfileServiceDataProxy()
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
            // Disposing already released the proxy, so the finalizer pass is skipped.
            GC.SuppressFinalize(this);
        }
    }
}
