namespace Autodesk.Revit.DB.Steel
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A steel element's geometry history, over its native object in the manner of
    /// SteelElementGeometryData: the native object is the only state, and every member reads it.
    /// </summary>
    public class SteelElementGeometryHistoryData : IDisposable
    {
        internal Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryHistoryDataProxy m_proxy;

        internal SteelElementGeometryHistoryData(object proxy)
        {
            // The "as" cast leaves m_proxy null for a wrong type instead of throwing, so failures
            // surface later on first use.
            this.m_proxy = proxy as Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryHistoryDataProxy;
        }

        public bool IsValidObject
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_proxy.IsValidObject;
            }
        }

        internal Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryHistoryDataProxy getProxy()
        {
            return this.m_proxy;
        }

        public void Dispose()
        {
            // A wrapper built over an object of another type has nothing to release.
            if ((object)this.m_proxy != null)
            {
                ((IDisposable)this.m_proxy).Dispose();
            }
        }
    }
}
