/*
 * Lets native code call a managed IFramingProfileServer through its proxy interface:
 * FramingProfileUpdate turns the data proxy into a FramingProfileServiceData with Proxy2API and
 * returns the server's bool.
 */
using System;
using System.Runtime.InteropServices;


namespace Autodesk.Revit.DB.Steel
{
    internal class IFramingProfileServerManagedWrapper : Autodesk.Revit.DB.ExternalService.IExternalServerManagedWrapper, Autodesk.Revit.Proxy.DB.Steel.IFramingProfileServerBase
    {
        internal IFramingProfileServerManagedWrapper(IFramingProfileServer managedInstance)
            : base(managedInstance)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool FramingProfileUpdate(Proxy.DB.Steel.FramingProfileServiceDataProxy data)
    {
        FramingProfileServiceData convertedData = null;
        Toolbox.Convert.Proxy2API(data, out convertedData);
        return getManagedIFramingProfileServer().FramingProfileUpdate(convertedData);
    }

    internal IFramingProfileServer getManagedIFramingProfileServer()
    {
        // The 'as' cast gives null rather than throwing if the held instance is not an
        // IFramingProfileServer.
        return m_managedInstance as IFramingProfileServer;
    }
};    
}
