/*
 * Lets native code call a managed IHoleDefinitionServer through its proxy interface:
 * HoleDefinition turns the data proxy into a HoleDefinitionServiceData with Proxy2API and returns
 * the server's bool.
 */
using System;
using System.Runtime.InteropServices;


namespace Autodesk.Revit.DB.Structure
{
    internal class IHoleDefinitionServerManagedWrapper : Autodesk.Revit.DB.ExternalService.IExternalServerManagedWrapper, Autodesk.Revit.Proxy.DB.Structure.IHoleDefinitionServerBase
    {
        internal IHoleDefinitionServerManagedWrapper(IHoleDefinitionServer managedInstance)
            : base(managedInstance)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool HoleDefinition(Proxy.DB.Structure.HoleDefinitionServiceDataProxy data)
    {
        HoleDefinitionServiceData convertedData = null;
        Toolbox.Convert.Proxy2API(data, out convertedData);
        return getManagedIHoleDefinitionServer().HoleDefinition(convertedData);
    }

    internal IHoleDefinitionServer getManagedIHoleDefinitionServer()
    {
        // The 'as' cast gives null rather than throwing if the held instance is not an
        // IHoleDefinitionServer.
        return m_managedInstance as IHoleDefinitionServer;
    }
};    
}
