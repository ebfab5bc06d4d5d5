/*
 * Lets native code call a managed IModifyConnectionParametersServer through its proxy interface:
 * ModifyConnectionParameters turns the data proxy into a ModifyConnectionParametersServiceData
 * with Proxy2API, hands it to the server and returns the server's bool unchanged.
 */
using System;
using System.Runtime.InteropServices;


namespace Autodesk.Revit.DB.Structure
{
    internal class IModifyConnectionParametersServerManagedWrapper : Autodesk.Revit.DB.ExternalService.IExternalServerManagedWrapper, Autodesk.Revit.Proxy.DB.Structure.IModifyConnectionParametersServerBase
    {
        internal IModifyConnectionParametersServerManagedWrapper(IModifyConnectionParametersServer managedInstance)
            : base(managedInstance)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool ModifyConnectionParameters(Proxy.DB.Structure.ModifyConnectionParametersServiceDataProxy data)
    {
        ModifyConnectionParametersServiceData convertedData = null;
        Toolbox.Convert.Proxy2API(data, out convertedData);
        return getManagedIModifyConnectionParametersServer().ModifyConnectionParameters(convertedData);
    }

    internal IModifyConnectionParametersServer getManagedIModifyConnectionParametersServer()
    {
        // The 'as' cast gives null rather than throwing if the held instance is not an
        // IModifyConnectionParametersServer.
        return m_managedInstance as IModifyConnectionParametersServer;
    }
};    
}
