using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.Toolbox
{
    /// <summary>
    /// Conversions between the native side's proxies and the public API classes; null stays null.
    /// </summary>
    internal static class Convert
    {
        internal static void Proxy2API(Proxy.DB.Structure.HoleDefinitionServiceDataProxy proxy, out HoleDefinitionServiceData data)
        {
            data = proxy == null ? null : new HoleDefinitionServiceData(proxy);
        }

        internal static void Proxy2API(Proxy.DB.Structure.ModifyConnectionParametersServiceDataProxy proxy, out ModifyConnectionParametersServiceData data)
        {
            data = proxy == null ? null : new ModifyConnectionParametersServiceData(proxy);
        }

        internal static void Proxy2API(Proxy.DB.Steel.FramingProfileServiceDataProxy proxy, out FramingProfileServiceData data)
        {
            data = proxy == null ? null : new FramingProfileServiceData(proxy);
        }
    }
}
