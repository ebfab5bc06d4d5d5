// Stand-in for the host application's native side (the host is not on these machines): the
// proxy-level server interfaces that the host calls on a managed server wrapper.
namespace Autodesk.Revit.Proxy.DB.Structure
{
    public interface IHoleDefinitionServerBase : ProxyInterfaceBase
    {
        bool HoleDefinition(HoleDefinitionServiceDataProxy data);
    }

    public interface IModifyConnectionParametersServerBase : ProxyInterfaceBase
    {
        bool ModifyConnectionParameters(ModifyConnectionParametersServiceDataProxy data);
    }
}

namespace Autodesk.Revit.Proxy.DB.Steel
{
    public interface IFramingProfileServerBase : ProxyInterfaceBase
    {
        bool FramingProfileUpdate(FramingProfileServiceDataProxy data);
    }
}
